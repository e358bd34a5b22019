/*
 * Turns PascalCase type names into spaced display labels, and lets double, long and int values
 * call Formater.FormatNumber as extension methods.
 */
using System.Text;

namespace meldenex.utils
{
    public static class TypeUtil
    {
        /// <summary>
        /// Display name of a type name: PascalCase split into words, so "RawWood" gives "Raw Wood",
        /// "HTPRocketFuel" gives "HTP Rocket Fuel" and "PrintingInk3D" gives "Printing Ink 3D".
        /// </summary>
        public static string GetTypeString(this string type)
        {
            StringBuilder label = new StringBuilder();
            for (int i = 0; i < type.Length; i++)
            {
                char c = type[i];
                // The first character never gets a space before it, so a label never starts with
                // one, and an empty name gives an empty label.
                if (i > 0)
                {
                    char previous = type[i - 1];
                    // This marks the last capital of an acronym as the start of a new word: in
                    // "HTPRocket" the R follows P and comes before o, so a space goes before R.
                    bool nextLower = i + 1 < type.Length && char.IsLower(type[i + 1]);
                    // A digit after a lowercase letter starts a word ("Ink3" gives "Ink 3"). A
                    // capital after a digit with no lowercase letter after it gets no space, so
                    // "3D" stays together.
                    if ((char.IsUpper(c) && (char.IsLower(previous) || (!char.IsLower(previous) && nextLower)))
                        || (char.IsDigit(c) && char.IsLower(previous)))
                        label.Append(' ');
                }
                label.Append(c);
            }
            return label.ToString();
        }

        public static string FormatNumber(this double value, bool shortSuffix = false)
        {
            return Formater.FormatNumber(value, shortSuffix);
        }

        public static string FormatNumber(this long value, bool shortSuffix = false)
        {
            return Formater.FormatNumber(value, shortSuffix);
        }

        public static string FormatNumber(this int value, bool shortSuffix = false)
        {
            return Formater.FormatNumber(value, shortSuffix);
        }
    }
}
