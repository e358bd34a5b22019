/*
 * Turns numbers into display text. FormatNumber prints floored integers below a million, a
 * mantissa with a word or short suffix per power of a thousand up to 1E111, and E-notation beyond
 * that. FormatKilo divides by a thousand from 1000 up, and the two time helpers split seconds into
 * hours, minutes and seconds.
 */
using System;
using UnityEngine;

namespace meldenex.utils
{
    public class Formater
    {
        static string Space = " ";
        static string FormatE2 = "E2";
        /// <summary>
        /// Three decimals in the mantissa.
        /// </summary>
        static string FormatE3 = "E3";

        /// <summary>
        /// Lowercasing before the split lets "e+" split E3 and E2 output such as "1.235e+006".
        /// </summary>
        static string[] Separator = new string[] { "e+" };

        static string[] wordSuffixes = new[] {
	        "Million",
	        "Billion",
	        "Trillion",
	        "Quadrillion",
	        "Quintillion",
	        "Sextillion",
            "Septillion",
            "Octillion",
            "Nonillion",
            "Decillion",
	        "Undecillion",
            "Duodecillion",
            "Tredecillion",
            "Quattuordecillion",
            "Quindecillion",
            "Sexdecillion",
            "Septdecillion",
            "Octodecillion",
            "Novemdecillion",
            "Vigintillion",
	        "Unvigintillion",
            "Duovigintillion",
            "Trevigintillion",
            "Quattuorvigintillion",
            "Quinvigintillion",
            "Sexvigintillion",
            "Septvigintillion",
            "Octovigintillion",
            "Novemvigintillion",
            "Trigintillion",
	        "Untrigintillion",
            "Duotrigintillion",
            "Tretrigintillion",
            "Quattuortrigintillion",
            "Quintrigintillion",
            "Sextrigintillion"
        };

        /// <summary>
        /// Parallel to wordSuffixes: the same index gives the short form of the same word.
        /// </summary>
        static string[] wordSuffixesShort = new[] {
            "M",
            "B",
            "T",
            "Qu",
            "Qi",
            "Sx",
            "Sp",
            "Oc",
            "No",
            "De",
            "UD",
            "DD",
            "TD",
            "QuD",
            "QiD",
            "SxD",
            "SpD",
            "OcD",
            "NoD",
            "Vi",
            "Un",
            "DV",
            "TV",
            "QuV",
            "QiV",
            "SxV",
            "SpV",
            "OcV",
            "NoV",
            "Tg",
            "UT",
            "DT",
            "TT",
            "QuT",
            "QiT",
            "SxT"
        };


        public static string FormatKilo(double value)
        {
            // Values under 1000 print unchanged, fraction included.
            if (value < 1000d)
            {
                return value.ToString();
            } else
            {
                //  mil 
                // No rounding, so 1234 gives "1.234k".
                return value / 1000d + "k";
            }
        }


        public static string FormatNumber(double value, bool shortSuffix = false)
        {
            string part1 = string.Empty;
            string part2 = string.Empty;

            if (value < 1E6d)
            {
                // Values under a million lose their fraction through a float, so 999.9 gives "999
                // ".
                part1 = Mathf.FloorToInt((float)value).ToString();

                part2 = string.Empty;
            }
            else if (value < 1E111d)
            {
                //  mil 

                string exp = value.ToString(FormatE3);
                string[] splited = exp.ToLower().Split(Separator, StringSplitOptions.None);
                double mantissa = Convert.ToDouble(splited[0]);
                int exponent = Convert.ToInt32(splited[1]);

                // E3 turns 1234567 into mantissa 1.235 and exponent 6. Each index covers three
                // exponents, and subtracting 2 maps exponents 6 to 8 to the first suffix, so
                // exponent 13 gives index 4 - 2 = 2, Trillion or T. The remainder of exponent / 3
                // then scales the mantissa, so 6e13 has remainder 1 and shows as 60 T.
                int selectIndex = exponent / 3;

                // the string will be 6e+13
                // this means 10 elevato 13
                // quard
                if (shortSuffix)
                {
                    part2 = wordSuffixesShort[selectIndex - 2];
                }
                else
                {
                    part2 = wordSuffixes[selectIndex - 2];
                }


                // trillion for example
                int mod = exponent % 3;
                // Convert and ToString use the current culture, which must match the format
                // output. G15 rounds off the product's binary tail, so 2.001 * 10 shows 20.01.
                part1 = (mantissa * Math.Pow(10, mod)).ToString("G15");
            }
            else
            {
                // to long

                string exp = value.ToString(FormatE2);
                // Past 1E111 the mantissa keeps two decimals and the exponent is written out, so
                // 1.5e120 prints "1.5 E+120".
                string[] splited = exp.ToLower().Split(Separator, StringSplitOptions.None);
                // Non-numeric text such as positive infinity has no "e+" and yields a single part.
                if (splited.Length == 2)
                {
                    double mantissa = Convert.ToDouble(splited[0]);
                    int exponent = Convert.ToInt32(splited[1]);

                    part1 = mantissa.ToString();
                    part2 = "E+" + exponent;
                }
           
                else{

                    // infinity!

                    if (double.IsInfinity(value))
                    {
                        return "Infinity!";
                    }
                    // Other values that cannot be split, such as NaN, are logged, and the result
                    // is just the space between two empty parts.
                    Debug.Log("Could not split components for string: " + exp);
                }
            }

            // Below a million part2 is empty, so the result ends with a trailing space.
            return part1 + Space + part2;

        }


        public static string FormatTime(double seconds)
        {
            // 3725 seconds splits into 1 hour, 2 minutes and 5 seconds.
            double hours = Math.Floor(seconds / 3600);
            double minutes = Math.Floor((seconds % 3600) / 60);
            double s = Math.Floor(seconds % 60);

            // Shows the largest nonzero unit and the next one down: 3725 gives "1h 02m", 125 gives
            // "2m 05s" and 7 gives "07s".
            if (hours > 0)
            {
                return string.Format("{0}h {1}m",
                  hours.ToString(), minutes.ToString("00"));
            }
            else if (minutes > 0)
            {
                return string.Format("{0}m {1}s",
                minutes.ToString(), s.ToString("00"));
            }

            return string.Format("{0}s", s.ToString("00"));
        }

        /// <summary>
        /// Same split as FormatTime, but returns only the largest nonzero unit; under a minute the
        /// seconds are two digits with no unit, so 7 gives "07".
        /// </summary>
        public static string FormatTimeSingle(double seconds)
        {
            double hours = Math.Floor(seconds / 3600);
            double minutes = Math.Floor((seconds % 3600) / 60);
            double s = Math.Floor(seconds % 60);

            if (hours > 0)
            {
                return hours.ToString() + "h";
            }
            else if (minutes > 0)
            {
                return minutes.ToString() + "m";
            }
            return s.ToString("00");
        }
    }
}
