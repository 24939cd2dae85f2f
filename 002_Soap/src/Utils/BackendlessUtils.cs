/*
 * Escapes and unescapes strings character by character using two matching lookup tables. Escaping
 * doubles single quotes and puts a backslash before double quotes, backslashes, percent and
 * underscore, and turns newline, carriage return and tab into backslash-letter pairs. Unescaping
 * reads the same two-character sequences back, so a string passed through both directions returns
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Soap.Utils
{
    public static class BackendlessUtils
    {
        /// <summary>
        /// Each entry here must have its reverse in UnescapeMap so that Unescape can undo Escape.
        /// </summary>
        private static readonly Dictionary<char, string> EscapeMap = new Dictionary<char, string>
        {
            { '\'', @"''" }, // Single quote escape
            { '"', @"\""" }, // Double quote escape
            { '\\', @"\\" }, // Backslash escape
            { '\n', @"\n" }, // Newline escape
            { '\r', @"\r" }, // Carriage return escape
            { '\t', @"\t" }, // Tab escape
            { '%',  @"\%" }, // Percentage escape
            { '_',  @"\_" }  // Underscore escape
        };

        private static readonly Dictionary<string, char> UnescapeMap = new Dictionary<string, char>
        {
            { @"''", '\'' },          // Single quote unescape
            { @"\""", '\"' },         // Double quote unescape
            { @"\\", '\\' },          // Backslash unescape
            { @"\n", '\n' },          // Newline unescape
            { @"\r", '\r' },          // Carriage return unescape
            { @"\t", '\t' },          // Tab unescape
            { @"\%", '%' },           // Percentage unescape
            { @"\_", '_' }            // Underscore unescape
        };

        /// <summary>
        /// Null and empty input comes back as is; escape selects the direction.
        /// </summary>
        public static string GetEscapedOrUnescapedValue(string value, bool escape = true)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            if (!escape)
            {
                return Unescape(value);
            }

            return Escape(value);
        }

        private static string Escape(string value)
        {
            // Capacity of twice the length covers the worst case, where every character becomes
            // two.
            var sb = new StringBuilder(value.Length * 2);
            int length = value.Length;

            // Example: it's 50% becomes it''s 50\% and a real newline becomes a backslash followed
            // by n.
            for (int i = 0; i < length; i++)
            {
                if (EscapeMap.TryGetValue(value[i], out var escaped))
                {
                    sb.Append(escaped);
                }
                else
                {
                    sb.Append(value[i]);
                }
            }

            return sb.ToString();
        }

        private static string Unescape(string value)
        {
            var sb = new StringBuilder();
            int length = value.Length;

            for (int i = 0; i < length; i++)
            {
                // A pair of single quotes is checked first because it is the only sequence in the
                // table that does not start with a backslash.
                if (i + 1 < value.Length && value[i] == '\'' && value[i + 1] == '\'')
                {
                    sb.Append('\'');
                    i++;
                    continue;
                }
                else if (value[i] == '\\' && i + 1 < value.Length)
                {
                    var escapedSeq = value.Substring(i, 2);
                    // A backslash followed by a character not in the table, as in a\qb, is kept
                    // and the next character is handled on the following pass.
                    if (UnescapeMap.TryGetValue(escapedSeq, out var unescaped))
                    {
                        sb.Append(unescaped);
                        i++; // Skip the next character
                        continue;
                    }
                }

                sb.Append(value[i]);
            }

            return sb.ToString();
        }
    }
}
