using System.IO;

namespace Soap.Extensions
{
    public static class FileSystemInfos
    {
        /// <summary>
        /// Delete only an empty directory, recursively deletes all files first.
        /// </summary>
        /// <param name="fileSystemInfo">This is the object that we'll clear the directory for or delete the file (when passing in a file system object)</param>
        /// <param name="keeThisOne">Set to true to clear the directory and keep this directory.</param>
        public static void ClearDirectory(this FileSystemInfo fileSystemInfo, bool keeThisOne = false)
        {
            try
            {
                if (fileSystemInfo.Exists)
                {
                    var di = fileSystemInfo as DirectoryInfo;
                    if (di != null && di.Exists)
                        foreach (var fi in di.GetFileSystemInfos())
                            ClearDirectory(fi);

                    // Clears read-only and other attributes, since Delete fails on a read-only
                    // file.
                    fileSystemInfo.Attributes = FileAttributes.Normal;
                    if (!keeThisOne) fileSystemInfo.Delete();
                }
            }
            catch
            {
                // ignored
            }
        }
    }
}
