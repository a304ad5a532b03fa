using System;

namespace MELLERIX.Helpers
{
    public static class StringHelpers
    {
        /// <summary>
        /// Takes HTML and returns the src of the first img tag. For `&lt;img src="a.jpg"&gt;` it
        /// returns a.jpg.
        /// </summary>
        public static string ExtractImageFromUrl(this string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return null;
            }
            var imgTagStart = url.IndexOf("<img ", StringComparison.Ordinal);
            if (imgTagStart < 0)
            {
                return null;
            }
            // The 5 skips `src="`. A missing attribute gives -1 + 5 = 4, hence the srcStart < 5
            // check.
            var srcStart = url.IndexOf("src=\"", imgTagStart, StringComparison.Ordinal) + 5;
            var srcEnd = url.IndexOf("\"", srcStart, StringComparison.Ordinal);
            if (srcStart < 5 || srcEnd < 0)
            {
                return null;
            }
            return url.Substring(srcStart, srcEnd - srcStart);
        }
    }
}
