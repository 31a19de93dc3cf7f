/*
 * Display text helpers. One strips angle-bracket tags. One cuts tag-free text back to a word
 * boundary and adds an ellipsis. One shortens a delimited pair of month names.
 */
using System;
using System.Linq;

namespace JournalApp.Helpers
{
    public class TextHelper
    {
        public TextHelper()
        {
        }

        /// <summary>
        /// Return a string that is atmost 'maxChars' long, and ending with a word boundary
        /// </summary>
        /// <param name="source"></param>
        /// <param name="maxChars"></param>
        /// <param name="delimiter"></param>
        /// <returns></returns>
        public static string GetPartialString(string source, int maxChars, char delimiter)
        {
            // Tags are removed before measuring, so markup does not count toward maxChars.
            string output = StripTagsCharArray(source).Trim();
            if (output.Length > maxChars)
            {
                output = output.Substring(0, maxChars).Trim();
                // After the hard cut, the last piece is always dropped, because it may be a cut
                // word, and the rest is joined again. Example: "The quick brown fox" with maxChars
                // 12 becomes "The quick br", which gives "The quick...". Cut text without a
                // delimiter leaves just "...".
                var words = output.Split(new char[] { delimiter });
                int x = 0;
                output = string.Empty;
                for (x = 0; x < words.Count() - 1; x++)
                {
                    output += words[x];
                    if (x != (words.Count() - 2))
                    {
                        output += delimiter;
                    }
                }
                output += "...";
            }
            return output;
        }

        public static string GetAbbvIssueName(string source, char delimiter, int monthletters)
        {
            string output = string.Empty;
            // Only the first two parts are used. Example: "January/February" with '/' and 3 gives
            // "Jan/Feb", while "May" stays "May". Parts that are already short enough are not
            // trimmed.
            var months = source.Split(new char[] { delimiter });
            var month = months[0];
            if (month.Length > monthletters)
            {
                output = month.Substring(0, monthletters).Trim();
            }
            else
            {
                output = month;
            }
            if (1 < months.Length)
            {
                var month2 = months[1];
                if (month2.Length > monthletters)
                {
                    output += "/" + month2.Substring(0, monthletters).Trim();
                }
                else
                {
                    output += "/" + month2;
                }
            }

            return output;
        }

        public static string StripTagsCharArray(string source)
        {
            // The output can never be longer than the input, so an array of the source's length is
            // enough.
            char[] array = new char[source.Length];
            int arrayIndex = 0;
            bool inside = false;

            // Everything from '<' through the next '>' is skipped. A stray '>' is dropped as well.
            // A '<' that is never closed drops the rest of the string.
            foreach (char let in source)
            {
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
