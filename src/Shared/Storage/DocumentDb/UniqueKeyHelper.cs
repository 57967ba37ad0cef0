using System;

namespace Shared.Storage.DocumentDb
{
    public static class UniqueKeyHelper
    {
        /// <summary>
        /// Makes a key that differs from the given one and from any other made here.
        /// </summary>
        public static string UniquifyString(string value)
        {
            return value + "-" + Guid.NewGuid().ToString("N");
        }
    }
}
