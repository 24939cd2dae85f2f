/*
 * Static helpers used across the code: null-aware string checks, UTC normalisation, JSON deep
 * cloning and serialization, enum and database value conversion, and path handling for workshared
 * cloud paths. It also trims company names, maps legacy command names, detects images in RTF,
 * extracts a project name from a path and generates duplicate names. The only static state is the
 * path prefix strings and the special-character array. Several helpers return null, an empty
 * string or a default value instead of letting exceptions escape.
 */
using Newtonsoft.Json.Serialization;
using MelreNix.SignalR;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace MelreNix.Utils
{
    public class CommonUtils
    {
        public const string GUARDIAN = "Guardian";

        /// <summary>
        /// Two nulls count as equal and one null does not; the comparison is ordinal, and it
        /// ignores case unless ignoreCase is false.
        /// </summary>
        public static bool AreBothEqualOrNull(string str1, string str2, bool ignoreCase = true)
        {
            if (str1 == null && str2 == null)
                return true;

            if (str1 != null && str2 != null)
                return str1.Equals(str2, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
            else
                return false;
        }

        public static DateTime GetCurrentTimeUTC()
        {
            return DateTime.UtcNow;
        }

        public static DateTime EnsureUTC(DateTime dateTime)
        {
            // Local and Unspecified values are converted, and ToUniversalTime treats Unspecified
            // ones as local time. Utc values pass through unchanged.
            if (dateTime.Kind != DateTimeKind.Utc)
                return dateTime.ToUniversalTime();

            return dateTime;
        }

        /// <summary>
        /// A null input passes through as null; otherwise the value is converted as in the overload
        /// above.
        /// </summary>
        public static DateTime? EnsureUTC(DateTime? dateTimeNullable)
        {
            if (dateTimeNullable.HasValue)
                return EnsureUTC(dateTimeNullable.Value);

            return dateTimeNullable;
        }

        /// <summary>
        /// The object is round-tripped through System.Text.Json as UTF-8 bytes, so the copy holds
        /// only what that serializer writes and reads back, which by default means public
        /// properties.
        /// </summary>
        public static T? DeepClone<T>(T source) where T : class
        {
            if (source != null)
            {
                byte[] ownerJsonBytes = JsonSerializer.SerializeToUtf8Bytes(source);
                T? cloned = JsonSerializer.Deserialize<T>(ownerJsonBytes);

                return cloned;
            }
            else
                return default(T); // null
        }

        /// <summary>
        /// Returns enumValue when T defines it, otherwise defaultEnumValue when that is defined,
        /// otherwise default(T). For an enum defining 0 and 1, enumValue 5 with default 1 gives 1.
        /// A non-enum T always gives default(T).
        /// </summary>
        public static T EnumOrDefault<T>(int enumValue, object defaultEnumValue) where T : struct, IConvertible
        {
            if (typeof(T).IsEnum)
            {
                if (System.Enum.IsDefined(typeof(T), enumValue))
                {
                    return (T)System.Enum.ToObject(typeof(T), enumValue);
                }
                else if (System.Enum.IsDefined(typeof(T), defaultEnumValue))
                {
                    return (T)System.Enum.ToObject(typeof(T), defaultEnumValue);
                }
                else
                {
                    // Explicitly return default(T) if even the defaultEnumValue is undefined
                    return default(T);
                }
            }

            return default(T);
        }

        /// <summary>
        /// Null and DBNull become null; anything else goes through Convert.ToInt32, which throws
        /// for values it cannot convert.
        /// </summary>
        public static int? ConvertToNullableInt(object val)
        {
            if (val == null || Convert.IsDBNull(val))
            {
                return null;
            }
            else
            {
                return Convert.ToInt32(val);
            }
        }

        public static long? ConvertToNullableLong(object val)
        {
            if (val == null || Convert.IsDBNull(val))
            {
                return null;
            }
            else
            {
                return Convert.ToInt64(val);
            }
        }

        /// <summary>
        /// These prefixes mark workshared paths on server or cloud storage, which are not file
        /// system paths.
        /// </summary>
        public static string WORKSHARED_SPECIALPATH_RSN = "RSN://";
        public static string WORKSHARED_SPECIALPATH_BIM360 = "BIM 360://";
        public static string WORKSHARED_SPECIALPATH_AUTODESKDOCS = "Autodesk Docs://";
        /// <summary>
        /// The company name is cut at the first of these characters, in this order.
        /// </summary>
        private static string[] specialCharactersForSqlLogin = new string[] { "\\", "[", "]" };

        public static FileInfo? GetProjectPathFileInfo(string centralOrLocalPathFileFullPath)
        {
            if (!string.IsNullOrEmpty(centralOrLocalPathFileFullPath))
            {
                if (centralOrLocalPathFileFullPath.StartsWith(WORKSHARED_SPECIALPATH_RSN))
                {
                    centralOrLocalPathFileFullPath = centralOrLocalPathFileFullPath
                        .Replace(WORKSHARED_SPECIALPATH_RSN,
                        @"\\ftp\");
                }
                else if (centralOrLocalPathFileFullPath.StartsWith(WORKSHARED_SPECIALPATH_BIM360))
                {
                    centralOrLocalPathFileFullPath = centralOrLocalPathFileFullPath
                        .Replace(WORKSHARED_SPECIALPATH_BIM360,
                        @"\\ftp\");
                }
                else if (centralOrLocalPathFileFullPath.StartsWith(WORKSHARED_SPECIALPATH_AUTODESKDOCS))
                {
                    centralOrLocalPathFileFullPath = centralOrLocalPathFileFullPath
                        .Replace(WORKSHARED_SPECIALPATH_AUTODESKDOCS,
                        @"\\ftp\");
                }


                FileInfo? fileInfo = GetFileInfo(centralOrLocalPathFileFullPath);

                return fileInfo;
            }
            return null;
        }

        /// <summary>
        /// The FileInfo constructor throws on malformed paths; that is turned into null. It does
        /// not check whether the file exists.
        /// </summary>
        public static FileInfo? GetFileInfo(string filePath)
        {
            try
            {
                FileInfo fileInfo = new FileInfo(filePath);

                return fileInfo;
            }
            catch
            {

            }

            return null;
        }

        /// <summary>
        /// The prefix is swapped for the UNC-style root to get the directory, and the root is then
        /// swapped back, so a cloud path yields a directory with its original prefix. Any
        /// exception, or a null or empty path, gives null.
        /// </summary>
        public static string? GetProjectDirectoryPath(string centralOrLocalPathFileFullPath)
        {
            try
            {
                if (!string.IsNullOrEmpty(centralOrLocalPathFileFullPath))
                {
                    if (centralOrLocalPathFileFullPath.StartsWith(WORKSHARED_SPECIALPATH_RSN))
                    {
                        centralOrLocalPathFileFullPath = centralOrLocalPathFileFullPath.Replace(WORKSHARED_SPECIALPATH_RSN, @"\\ftp\");

                        return GetFileInfo(centralOrLocalPathFileFullPath)?.DirectoryName?.Replace(@"\\ftp\", WORKSHARED_SPECIALPATH_RSN);
                    }
                    else if (centralOrLocalPathFileFullPath.StartsWith(WORKSHARED_SPECIALPATH_BIM360))
                    {
                        centralOrLocalPathFileFullPath = centralOrLocalPathFileFullPath
                        .Replace(WORKSHARED_SPECIALPATH_BIM360,
                        @"\\ftp\");

                        return GetFileInfo(centralOrLocalPathFileFullPath)?.DirectoryName?.Replace(@"\\ftp\", WORKSHARED_SPECIALPATH_BIM360);
                    }
                    else if (centralOrLocalPathFileFullPath.StartsWith(WORKSHARED_SPECIALPATH_AUTODESKDOCS))
                    {
                        centralOrLocalPathFileFullPath = centralOrLocalPathFileFullPath
                        .Replace(WORKSHARED_SPECIALPATH_AUTODESKDOCS,
                        @"\\ftp\");

                        return GetFileInfo(centralOrLocalPathFileFullPath)?.DirectoryName?.Replace(@"\\ftp\", WORKSHARED_SPECIALPATH_AUTODESKDOCS);
                    }

                    return GetFileInfo(centralOrLocalPathFileFullPath)?.DirectoryName;

                }
            }
            catch (Exception e)
            {

            }
            return null;
        }

        /// <summary>
        /// A null str1 gives false; otherwise EndsWith is used, case-insensitive by default.
        /// </summary>
        public static bool StringEndsWith(string str1, string str2, bool ignoreCase = true)
        {
            if (str1 == null)
                return false;

            return str1.EndsWith(str2, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
        }

        /// <summary>
        /// Each special character cuts the name at its first occurrence, in array order.
        /// "Name[EU]\x" is first cut at "\" to "Name[EU]", then at "[" to "Name".
        /// </summary>
        public static String TrimCompanyNameFromSpecialCharacter(String companyName)
        {
            if (!String.IsNullOrEmpty(companyName))
            {
                String specialCharacter;
                for (int i = 0; i < CommonUtils.specialCharactersForSqlLogin.Length; i++)
                {
                    specialCharacter = specialCharactersForSqlLogin[i];
                    if (companyName.Contains(specialCharacter))
                        companyName = companyName.Substring(0, companyName.IndexOf(specialCharacter));
                }
            }
            return companyName;
        }

        /// <summary>
        /// Maps older command names to their current display names; a new dictionary is built on
        /// every call.
        /// </summary>
        internal static Dictionary<string, string>
            GetSyncedCommandNamesListForOldCommnads()
        {
            return new
            Dictionary<string, string>{
                { "CAD Import", "Insert: Import CAD" },
                { "CAD Explode", "Command: Explode CAD" },
                { "Transfer Project Standards", "Command: Transfer Project Standards" },
                { "Link Revit", "Insert: Link Revit" },
                { "Model In-place", "Command: Model In-Place" },
                { "Purge Unused", "Command: Purge Unused" },
                { "Bind Link", "Command: Bind Revit Link" },
                { "Create Group", "Command: Create Group" }
        };
        }

        /// <summary>
        /// A null object and a serialization failure both give an empty string.
        /// </summary>
        public static string SerializeOrEmpty(object obj,
            Newtonsoft.Json.Formatting formatting = Newtonsoft.Json.Formatting.None)
        {
            if (obj == null)
            {
                return string.Empty;
            }
            else
            {
                try
                {
                    return Newtonsoft.Json.JsonConvert.SerializeObject(
                        obj,
                        formatting
                    );
                }
                catch
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// A plain substring search for the RTF picture control word; null or empty text gives
        /// false.
        /// </summary>
        public static bool DoesRTFHaveImage(string rtfText)
        {
            if (!string.IsNullOrEmpty(rtfText))
            {
                if (rtfText.Contains(@"\pict"))
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Returns the second segment of the path (split on / or \), trimmed.
        /// </summary>
        /// <param name="pathName">Full path to the Revit file</param>
        /// <returns>The trimmed second path segment, or null if the path has fewer than two segments</returns>
        public static string? ExtractProjectNameFromPathName(string? pathName)
        {
            // Empty segments are removed, so leading or doubled separators do not count:
            // "/Hub/Project A/Model.rvt" splits into "Hub", "Project A" and "Model.rvt", and the
            // result is "Project A".
            if (!string.IsNullOrEmpty(pathName))
            {
                try
                {
                    var pathParts = pathName.Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries);

                    if (pathParts.Length >= 2)
                    {
                        var projectFolder = pathParts[1];

                        if (!string.IsNullOrEmpty(projectFolder))
                        {
                            return projectFolder.Trim();
                        }
                    }
                }
                catch
                {
                    // If any parsing fails, return null - caller can fallback to display name extraction
                }
            }

            return null;
        }

        /// <summary>
        /// Generates a unique duplicate name with numbering in brackets following the convention:
        /// Original: "Name", 2nd: "Name (1)", 3rd: "Name (2)", 4th: "Name (3)", etc.
        /// </summary>
        public static string GenerateDuplicateNameWithBrackets(string originalName, List<string> compareStringList)
        {
            // Null, empty or whitespace-only names are returned unchanged.
            if (string.IsNullOrWhiteSpace(originalName)) return originalName;

            string baseName = originalName.Trim();

            // Early-return if compareStringList is null or empty
            if (compareStringList == null || compareStringList.Count == 0)
                return baseName;

            // Clean existing brackets if copying copies
            // Detect whether string is an Original file or a Copy, using Regex should work.
            string stringPattern = @"\((\d+)\)$"; // Regex pattern to match numbers at the end of the string

            int duplicateCount = 0;
            // Each round removes a trailing "(n)" from the base name and adds the next count. With
            // "Wall" and list ["Wall", "Wall (1)"], "Wall" and "Wall (1)" are taken, so the result
            // is "Wall (2)". A bracket suffix is kept when the trimmed original is free. List
            // entries are trimmed and compared ignoring case.
            string newName = baseName;

            // Keep generating names until we find one that doesn't exist
            while (compareStringList.Any(x => string.Equals(x.Trim(), newName, StringComparison.OrdinalIgnoreCase)))
            {
                duplicateCount++;

                // remove numbers from the end of the string
                newName = Regex.Replace(baseName, stringPattern, "").Trim();

                // Add bracket number to the end of the string.
                newName = $"{newName} ({duplicateCount})";
            }

            return newName;
        }
    }
}
