/*
 * Splits search text on spaces, tabs and line breaks, to tell whether it holds more than one term
 * and to list the terms.
 */
using System.Collections.Generic;

namespace Soap.CompanySettings.ProjectsFeed.Filter
{
    public class SearchAdapter
    {
        /// <summary>
        /// Has no null check, so null text throws when Split is called, while blank text yields no
        /// terms and returns false.
        /// </summary>
        public static bool HasMultiTerm(string searchText)
        {
            // Check if search text contains multiple terms separated by space, tab, or newline
            var terms = searchText.Split(new[] { ' ', '\t', '\n', '\r' }, System.StringSplitOptions.RemoveEmptyEntries);
            return terms != null && terms.Length > 1;
        }

        public static List<string> ParseSearchTerms(string phrase)
        {
            List<string> result = new List<string>();
            // Null or whitespace-only input gives an empty list rather than an exception.
            if (string.IsNullOrWhiteSpace(phrase))
                return result;

            string[] splitTerms = phrase.Split(new[] { ' ', '\t', '\n', '\r' }, System.StringSplitOptions.RemoveEmptyEntries);
            foreach (var t in splitTerms)
            {
                // Split cuts only on the four listed characters, so Trim and the blank check drop
                // other whitespace; a lone form feed between spaces is skipped.
                string tt = t.Trim();
                if (!string.IsNullOrWhiteSpace(tt))
                    result.Add(tt);
            }
            return result;
        }
    }
}
