/*
 * String helpers that upper-case a first character and strip angle-bracket tags.
 */
using System;
namespace dorlaro.models
{
    public static class StringExtension
    {
        /// <summary>
        /// Null, empty or whitespace input comes back unchanged. Only the first character changes,
        /// so "hello World" becomes "Hello World".
        /// </summary>
        public static string CapitalizeFirst(this string str)
        {
            if(String.IsNullOrWhiteSpace(str)) { return str; }
            return $"{str[0].ToString().ToUpper()}{str.Substring(1)}"; ;
        }

        /// <summary>
        /// Keeps only the characters outside '&lt;' ... '&gt;', so "a&lt;b&gt;c" gives "ac". A
        /// stray '&gt;' is dropped, an unclosed '&lt;' drops the rest of the string, and a null
        /// source throws.
        /// </summary>
        public static string StripTagsCharArray(this string source)
        {
            var array = new char[source.Length];
            int arrayIndex = 0;
            bool inside = false;

            for (int i = 0; i < source.Length; i++)
            {
                char let = source[i];
                if (let == '<')
                {
                    inside = true;
                    continue;
                }
                if (let == '>')
                {
                    inside = false;
                    continue;
                }
                if (!inside)
                {
                    array[arrayIndex] = let;
                    arrayIndex++;
                }
            }
            return new string(array, 0, arrayIndex);
        }
    }
}
