using System.Collections.Generic;

namespace SolnoTec.ExtensionMethods
{
    public static class ListExtensions
    {
        /// <summary>
        /// Shallow copy, so a list can be walked while its items remove themselves from the
        /// original.
        /// </summary>
        public static List<T> Clone<T>(this List<T> list)
        {
            return new List<T>(list);
        }
    }
}
