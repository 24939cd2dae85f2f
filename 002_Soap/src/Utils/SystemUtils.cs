/*
 * File helpers: deletion that resets attributes first and swallows every error, empty text file
 * creation, and size lookup that reports 0 for missing files. GetFileInfo turns a path the
 * FileInfo constructor rejects into null, and DeleteFile passes its result to DeleteReadOnly.
 */
using System.IO;

namespace Soap.Utils
{
    static class SystemUtils
    {
        internal static void DeleteFile(string filePath)
        {
            try
            {
                if (string.IsNullOrEmpty(filePath) == false && File.Exists(filePath))
                {
                    var fileInfo = GetFileInfo(filePath);

                    if (fileInfo is null)
                        return;

                    DeleteReadOnly(fileInfo);
                }
            }
            catch
            {
                // ignored
            }
        }

        internal static void CreateTextFile(string filePath)
        { 
            // File.CreateText creates or truncates the file, and the using declaration closes it
            // at once, leaving an empty file.
            using var sw = File.CreateText(filePath);
        }
        internal static long GetFileSize(string filePath)
        {
            var fileInfo = GetFileInfo(filePath);
            if (fileInfo is not null && fileInfo.Exists)
                return fileInfo.Length;

            return 0;
        }

        public static FileInfo GetFileInfo(string filePath)
        {
            try
            {
               return new FileInfo(filePath);
            }
            catch { }

            return null;
        }

        /// <summary>
        /// Recurses into directories so children are removed before their parent. Attributes are
        /// reset to Normal before each delete so read-only entries can go; any failure silently
        /// stops that entry.
        /// </summary>
        static void DeleteReadOnly(this FileSystemInfo fileSystemInfo)
        {
            try
            {
                if (fileSystemInfo is DirectoryInfo dir)
                    foreach (var item in dir.GetFileSystemInfos())
                        item.DeleteReadOnly();

                if (fileSystemInfo.Exists)
                {
                    fileSystemInfo.Attributes = FileAttributes.Normal;
                    fileSystemInfo.Delete();
                }
            }
            catch { }
        }
    }
}
