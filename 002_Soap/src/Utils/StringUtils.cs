/*
 * String helpers for display and matching: camel-case splitting, case-insensitive contains,
 * starts-with and ends-with checks, padding and ellipsis trimming, and a whitespace word filter.
 * Also holds AES string encryption, random password generation and a modal exception dialog
 * launcher. The methods share no mutable state. Encrypt and Decrypt depend on each other: both
 * derive the same key and IV from the static key field and a fixed salt, so one reverses the
 * other.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Autodesk.Revit.DB;
using Soap.MessageDialogs;
using StringComparison = System.StringComparison;


namespace Soap.Utils
{
    static class StringUtils
    {
        /// <summary>
        /// Builds the view model from the exception and the optional Revit document, links it to an
        /// unowned window and shows the window modally. Any failure while creating or showing the
        /// dialog is swallowed, so error reporting cannot itself throw to the caller.
        /// </summary>
        public static void ShowGuardianExceptionDialog(this Exception exception, Document document = null)
        {
            try
            {
                var vm = new GuardianExceptionDialogViewModel(exception, document);
                var w = new GuardianExceptionDialogView(null);
                vm.AssociatedWindow = w;
                w.DataContext = vm;
                w.ShowDialog();
            }
            catch
            {
                // ignored
            }
        }

        public static string SplitCamelCase(this string str)
        {
            // The first pass splits an uppercase run from a following capitalised word, and the
            // second splits each lowercase letter from the next non-lowercase character. For
            // example, "getHTTPResponse" becomes "getHTTP Response" and then "get HTTP Response".
            // Digits count as non-lowercase, so "area2" becomes "area 2".
            str = Regex.Replace(str, @"(\P{Ll})(\P{Ll}\p{Ll})", "$1 $2");
            str = Regex.Replace(str, @"(\p{Ll})(\P{Ll})", "$1 $2");
            return str;
        }

        /// <summary>
        /// Returns false when either string is null or empty. Otherwise it searches with
        /// invariant-culture, case-insensitive comparison rather than ordinal comparison.
        /// </summary>
        public static bool StringContainsIgnoreCase(this string text, string subtextToFind)
        {
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(subtextToFind)) return false;
            return CultureInfo.InvariantCulture.CompareInfo.IndexOf(text, subtextToFind, CompareOptions.IgnoreCase) >= 0;
        }

        /// <summary>
        /// A null source returns false instead of throwing. By default the test is ordinal and
        /// case-insensitive; passing false makes it an exact ordinal match.
        /// </summary>
        public static bool StringStartsWith(this string strValue1, string strValue2, bool ignoreCase = true)
        {
            if (strValue1 == null)
                return false;

            return strValue1.StartsWith(strValue2, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
        }
        /// <summary>
        /// Mirrors StringStartsWith for suffixes, with the same null and case rules.
        /// </summary>
        public static bool StringEndsWith(this string str1, string str2, bool ignoreCase = true)
        {
            if (str1 == null)
                return false;

            return str1.EndsWith(str2, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
        }


        /// <summary>
        /// The text with its last occurrence of find replaced; unchanged when find is not in it.
        /// </summary>
        public static string ReplaceLastOccurrence(this string source, string find, string replace)
        {
            // Empty source or find text returns the source unchanged, so LastIndexOf never runs
            // with an empty pattern.
            if (string.IsNullOrEmpty(source) || string.IsNullOrEmpty(find))
            {
                return source;
            }

            var index = source.LastIndexOf(find, StringComparison.Ordinal);
            // Removes the matched span and inserts the replacement at the same index, treating a
            // null replacement as empty. For example, "a.b.c" with "." and "-" gives "a.b-c".
            return index < 0 ? source : source.Remove(index, find.Length).Insert(index, replace ?? string.Empty);
        }

        /// <summary>
        /// The text with the extension at its end, added when it isn't there already.
        /// </summary>
        public static string AppendIfNotPresent(this string mainstring, string extension)
        {
            return Soap.Models.ProjectInfo.AppendIfNotPresent(mainstring, extension);
        }

        public static bool StringIsBlank(string inputValue)
        {
            return string.IsNullOrEmpty(inputValue);
        }

        public static bool StringIsNotBlank(string inputValue)
        {
            return !string.IsNullOrEmpty(inputValue);
        }

        /// <summary>
        /// A first positional string is always taken as the separator, so Join("a", "b") returns
        /// "b".
        /// </summary>
        public static string Join(string separator = ", ", params string[] values)
        {
            return string.Join(separator, values);
        }

        /// <summary>
        /// Null is returned as is. Longer text is cut to width and shorter text is right-padded
        /// with spaces, so "abc" with width 5 gives "abc  ". For a non-negative width, every
        /// non-null result is exactly width characters long.
        /// </summary>
        public static string FixedWidth(string str, int width = 15)
        {
            if (str is null)
                return str;

            if (str.Length > width)
                return str.Substring(0, width);

            return str.PadRight(width);
        }

        /// <summary>
        /// Keeps substringLength - 3 characters and appends "...", so "Hello World" with 8 gives
        /// "Hello...". When substringLength is below 3, the result is just "...". Null or empty
        /// text gives an empty string.
        /// </summary>
        public static string GetTrimmedStringWithEllipses(string text, int substringLength)
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;

            if (text.Length > substringLength)
                text = text.Remove(Math.Max(0, substringLength - 3)) + "...";

            return text;
        }

        /// <summary>
        /// Two empty inputs count as a match, and exactly one empty input as no match. Otherwise
        /// both are split on whitespace, and the result is true when any filter word occurs
        /// case-insensitively inside any value word. For example, "Wall Type A" matches "typ xyz"
        /// through "Type". A filter of only whitespace yields no words and never matches.
        /// </summary>
        public static bool EvaluateWordBasedFilterMatch(string value, string filterValue)
        {
            if (string.IsNullOrEmpty(value) && string.IsNullOrEmpty(filterValue))
                return true;

            if (string.IsNullOrEmpty(value) || string.IsNullOrEmpty(filterValue))
                return false;

            var filterWords = filterValue.Split([' ', '\t', '\n', '\r'], StringSplitOptions.RemoveEmptyEntries);
            var valueWords = value.Split([' ', '\t', '\n', '\r'], StringSplitOptions.RemoveEmptyEntries);

            foreach (var filterWord in filterWords)
            {
                // Check if any word in the value contains the current filter word
                if (valueWords.Any(valueWord => StringContainsIgnoreCase(valueWord, filterWord)))
                    return true;
            }

            return false;
        }

        #region "VerifySearchContentExists"

        /// <summary>
        /// Marked obsolete with error set, so any call fails to compile. With matchWholeWords false
        /// it is a plain substring test. With true, both strings are split on punctuation and
        /// whitespace, and every search word must equal some source word.
        /// </summary>
        [Obsolete("Another approach, but not in use!", error: true)]
        public static bool VerifySearchContentExists(string sourceString, string searchContent, bool ignoreCase = true, bool matchWholeWords = false)
        {
            if (string.IsNullOrEmpty(sourceString) && string.IsNullOrEmpty(searchContent))
                return true;

            if (string.IsNullOrEmpty(sourceString) || string.IsNullOrEmpty(searchContent))
                return false;

            var comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;

            if (!matchWholeWords)
                return sourceString.IndexOf(searchContent, comparison) >= 0;

            var delimiters = new[] { ' ', '\t', '\n', '\r', ',', '.', ';', ':', '!', '?', '(', ')', '[', ']', '{', '}', '"', '\'', '\\', '/', '-', '_', '+', '=', '<', '>', '|', '&', '%', '$', '#', '@', '*', '^', '~', '`' };

            var sourceWords = sourceString.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
            var searchWords = searchContent.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);

            foreach (var searchWord in searchWords)
            {
                var found = false;
                foreach (var sourceWord in sourceWords)
                {
                    if (string.Equals(sourceWord, searchWord, comparison))
                    {
                        found = true;
                        break;
                    }
                }

                if (!found)
                    return false;
            }

            return true;
        }

        #endregion
        /// <summary>
        /// Passphrase fed to the key derivation in both Encrypt and Decrypt; changing it makes
        /// previously encrypted strings undecryptable.
        /// </summary>
        static string ENCRYPTION_KEY_1 = "ENCRYPTION_KEY_PLACEHOLDER";
        public static string Encrypt(this string clearText)
        {
            string EncryptionKey = ENCRYPTION_KEY_1;
            // Text is encoded as UTF-16, and Decrypt decodes with the same encoding.
            byte[] clearBytes = Encoding.Unicode.GetBytes(clearText);
            using (Aes encryptor = Aes.Create())
            {
                Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes(EncryptionKey, Encoding.ASCII.GetBytes("SALT_PLACEHOLDER")); // Adding a salt for added security
                // Key and IV are read from one derivation stream in a fixed order: the first 32
                // bytes become the key and the next 16 the IV. Decrypt must request the same sizes
                // in the same order to get matching values.
                encryptor.Key = pdb.GetBytes(32); // 256-bit key
                encryptor.IV = pdb.GetBytes(16); // 128-bit IV
                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms, encryptor.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(clearBytes, 0, clearBytes.Length);
                        // Closing the CryptoStream flushes the final padded block into the memory
                        // stream; reading ToArray before this would lose that block.
                        cs.Close();
                    }
                    clearText = Convert.ToBase64String(ms.ToArray());
                }
            }
            return clearText;
        }

        public static string Decrypt(this string cipherText)
        {
            string EncryptionKey = ENCRYPTION_KEY_1;
            // Input must be the Base64 text produced by Encrypt, otherwise FromBase64String throws
            // a FormatException. A wrong key or corrupt data surfaces as a CryptographicException
            // when the stream is closed.
            byte[] cipherBytes = Convert.FromBase64String(cipherText);
            using (Aes encryptor = Aes.Create())
            {
                Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes(EncryptionKey, Encoding.ASCII.GetBytes("SALT_PLACEHOLDER")); // Adding a salt for added security
                encryptor.Key = pdb.GetBytes(32); // 256-bit key
                encryptor.IV = pdb.GetBytes(16); // 128-bit IV
                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms, encryptor.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(cipherBytes, 0, cipherBytes.Length);
                        cs.Close();
                    }
                    cipherText = Encoding.Unicode.GetString(ms.ToArray());
                }
            }
            return cipherText;
        }
        /// <summary>
        /// Character pools for GetPasswordFormat_001; each draw picks one character from one pool.
        /// </summary>
        static string CharSet_SmallChars = "abcdefghijklmnopqrstuvwxyz";
        static string CharSet_CapChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        static string CharSet_Numeric = "0123456789";
        static string CharSet_SpecialChars = "#$@!()_{}";
        public static string GetPasswordFormat_001()
        {
            // Takes a cryptographically random 32-bit value modulo the pool length. For the
            // 10-digit pool, a value of 1234567 selects index 7.
            string getRandomChar(string charArray)
            {
                var bytes = new byte[4];
                using (var rng = RandomNumberGenerator.Create()) rng.GetBytes(bytes);
                int rndIndex = (int)(BitConverter.ToUInt32(bytes, 0) % (uint)charArray.Length);
                return charArray[rndIndex].ToString();
            }
            // Always produces 10 characters in a fixed pattern: two uppercase, two digits, two
            // lowercase, two special, then two uppercase. Every result therefore contains each
            // character class.
            return getRandomChar(CharSet_CapChars) + getRandomChar(CharSet_CapChars) + 
                getRandomChar(CharSet_Numeric) + getRandomChar(CharSet_Numeric) +
                getRandomChar(CharSet_SmallChars) + getRandomChar(CharSet_SmallChars) +
                getRandomChar(CharSet_SpecialChars) + getRandomChar(CharSet_SpecialChars) +
                getRandomChar(CharSet_CapChars) + getRandomChar(CharSet_CapChars);
        }

        public static string RemoveNonAlphanumericCharacters(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return input;
            }
            // Keeps only ASCII letters and digits, so "Level 1-A" becomes "Level1A". Null or empty
            // input is returned unchanged.
            return Regex.Replace(input, "[^a-zA-Z0-9]", "");
        }

    }
}
