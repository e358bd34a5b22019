/*
 * Lists two search strategies, ArraySort and Linq, as an enum whose zero default is ArraySort.
 */
namespace UnityEngine.UI.Extensions
{
    public enum AutoCompleteSearchType
    {
        ArraySort,
        Linq
    }
}
