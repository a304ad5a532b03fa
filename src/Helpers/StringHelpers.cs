/*
 * Finds the first "<img " tag in an HTML string and returns the value of the first src="..."
 * attribute after it. It returns null when the input is empty or when the tag, the attribute or
 * the closing quote is missing.
 */
using System;

namespace MELLERIX.Helpers
{
    public static class StringHelpers
    {
        public static string ExtractImageFromUrl(this string html)
        {
            if (string.IsNullOrEmpty(html))
            {
                return null;
            }
            var imgTagStart = html.IndexOf("<img ", StringComparison.Ordinal);
            if (imgTagStart < 0)
            {
                return null;
            }
            // If src=" is missing, IndexOf gives -1 and adding 5 gives 4, which the check below
            // catches. For <img src="a.png"> the slice is a.png.
            var srcStart = html.IndexOf("src=\"", imgTagStart, StringComparison.Ordinal) + 5;
            var srcEnd = html.IndexOf("\"", srcStart, StringComparison.Ordinal);
            if (srcStart < 5 || srcEnd < 0)
            {
                return null;
            }
            return html.Substring(srcStart, srcEnd - srcStart);
        }
    }
}
