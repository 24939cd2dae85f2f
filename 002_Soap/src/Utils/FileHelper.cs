/*
 * Downloads, saves, opens, deletes and renames local files, and converts file sizes to megabytes.
 * Downloads land in a temp cache under the PathHelper temp folders. The open variants copy the
 * cached file to the Downloads known folder under a free name, then hand it to ProcessUtils.Start.
 * Name collisions are settled by GetNewFileNameIfExists, which both the download-and-open and save
 * paths use. Most methods catch all exceptions and report failure as an empty string or false,
 * though DownloadAndOpenFileAsync has no catch of its own.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Net;

namespace Soap.Utils
{
    public static class FileHelper
    {
        /// <summary>
        /// Buffer size in bytes for the asynchronous FileStream opened in SaveFileAsync.
        /// </summary>
        private const int BufferSize = 4096;
        /// <summary>
        /// Returns the cached path without downloading again when that file already exists. A blank
        /// URL, or one whose path ends with no file name, yields an empty string. Any exception,
        /// including a URI that cannot be parsed, is swallowed.
        /// </summary>
        public static async Task<string> DownloadFileAsync(string url, string folderPath = "")
        {
            var filePath = string.Empty;
            try
            {
                if (!string.IsNullOrWhiteSpace(url))
                {
                    if (string.IsNullOrWhiteSpace(folderPath)) folderPath = PathHelper.GuardianTempFilesFolderPath;

                    // Check if the folder exists
                    if (!Directory.Exists(folderPath))
                        // If it doesn't exist, create the folder
                        Directory.CreateDirectory(folderPath);

                    var fileName = FileHelper.GetFileName(url);

                    if (fileName != null && !string.IsNullOrWhiteSpace(fileName))
                    {
                        // The file is kept in a subfolder named from the URL without its query (half its
                        // SHA-256, to keep the path short), so a repeat of the URL finds it and another URL
                        // with the same file name doesn't.
                        using (var sha256 = SHA256.Create())
                        {
                            var urlHash = sha256.ComputeHash(Encoding.UTF8.GetBytes(new Uri(url).GetLeftPart(UriPartial.Path)));
                            folderPath = Path.Combine(folderPath, BitConverter.ToString(urlHash, 0, 16).Replace("-", ""));
                        }
                        Directory.CreateDirectory(folderPath);
                        filePath = Path.Combine(folderPath, fileName);

                        var fileExists = File.Exists(filePath);

                        if (!fileExists)
                        {
                            // DownloadFileTaskAsync writes straight to filePath, and that file's
                            // presence is what the cache check above tests on later calls.
                            var webClient = new WebClient();

                            await webClient.DownloadFileTaskAsync(url, filePath);

                            return filePath;
                        }
                        else return filePath;
                    }
                }
            }
            catch (Exception)
            {
            }

            return filePath;
        }

        /// <summary>
        /// Same cache logic as DownloadFileAsync, but rooted in the temp images folder instead of
        /// the temp files folder.
        /// </summary>
        public static async Task<string> DownloadImageAsync(string url)
        {
            return await DownloadFileAsync(url, PathHelper.GuardianTempImagesFolderPath);
        }

        /// <summary>
        /// Downloads into the temp cache, copies the file to the save folder, and opens the copy.
        /// Returns the copy's path, or an empty string when nothing was copied. Exceptions from the
        /// copy or folder creation are not caught here.
        /// </summary>
        public static async Task<string> DownloadAndOpenFileAsync(string url, string saveFolderPath = "", string tempFolderPath = "")
        {
            var filePath = string.Empty;
            
            if (string.IsNullOrWhiteSpace(saveFolderPath))
            {
                // An empty folder argument falls back to the user's Downloads folder, resolved
                // through KnownFolders.
                saveFolderPath = KnownFolders.GetPath(KnownFolders.DownloadsGuid);
            }

            if (!string.IsNullOrWhiteSpace(saveFolderPath))
            {
                if (string.IsNullOrWhiteSpace(tempFolderPath)) tempFolderPath = PathHelper.GuardianTempFilesFolderPath;

                var tempFilePath = await FileHelper.DownloadFileAsync(url, tempFolderPath);

                // The existence check is the only sign of a successful download, because
                // DownloadFileAsync swallows its errors.
                if (!string.IsNullOrWhiteSpace(tempFilePath) && File.Exists(tempFilePath))
                {
                    if (!Directory.Exists(saveFolderPath))
                        // If it doesn't exist, create the folder
                        Directory.CreateDirectory(saveFolderPath);

                    var fileName = FileHelper.GetFileName(url);

                    // The cached file stays in the temp folder. The visible copy gets a fresh
                    // name, such as "b1.pdf" when "b.pdf" is already in Downloads, so existing
                    // files there are never overwritten by File.Copy.
                    var saveFilePath = GetNewFileNameIfExists(Path.Combine(saveFolderPath, fileName));

                    if (!string.IsNullOrWhiteSpace(saveFilePath))
                    {
                        File.Copy(tempFilePath, saveFilePath);

                        filePath = saveFilePath;

                        if (!string.IsNullOrWhiteSpace(filePath) && File.Exists(filePath))
                            ProcessUtils.Start(filePath);
                    }
                }
            }
            return filePath;

        }

        public static async Task<string> DownloadAndOpenImageAsync(string url, string saveLocation = "")
        {
            return await DownloadAndOpenFileAsync(url, saveLocation, PathHelper.GuardianTempImagesFolderPath);
        }

        /// <summary>
        /// Takes the last segment of the URI's local path. Unlike the download methods, this throws
        /// if the string is not an absolute URI.
        /// </summary>
        public static string GetFileName(string url)
        {
            var result = string.Empty;
            if (!string.IsNullOrWhiteSpace(url))
            {
                Uri uriResult = new Uri(url);
                result = Path.GetFileName(uriResult.LocalPath);
            }

            return result;
        }

        /// <summary>
        /// Writes the bytes to saveFolderPath/fileName and returns the path written. On a blank
        /// name, or on any error such as null data or an I/O failure, it returns an empty string.
        /// </summary>
        public static async Task<string> SaveFileAsync(byte[] data, string fileName, string saveFolderPath = "", bool canOverride = false)
        {
            var saveLocation = string.Empty;

            try
            {
                if (string.IsNullOrWhiteSpace(saveFolderPath)) saveFolderPath = PathHelper.GuardianTempFilesFolderPath;
                
                // Check if the folder exists
                if (!string.IsNullOrWhiteSpace(saveFolderPath) && !string.IsNullOrWhiteSpace(fileName))
                {
                    if (!Directory.Exists(saveFolderPath))
                        // If it doesn't exist, create the folder
                        Directory.CreateDirectory(saveFolderPath);
                
                    var saveFileLocation = Path.Combine(saveFolderPath, fileName);

                    // Without canOverride, a taken name is replaced by a numbered one. With it,
                    // FileMode.Create below truncates the existing file.
                    if (!canOverride) saveFileLocation = GetNewFileNameIfExists(saveFileLocation);

                    if (!string.IsNullOrWhiteSpace(saveFileLocation))
                    {
                        using (var stream = new FileStream(saveFileLocation, FileMode.Create, FileAccess.Write, FileShare.None, BufferSize, true))
                        {
                            // Asynchronously write the data to the file
                            await stream.WriteAsync(data, 0, data.Length);

                            // Set only after the write completes, so a failed write leaves the
                            // result empty.
                            saveLocation = saveFileLocation;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return saveLocation;
        }

        public static async Task<string> SaveAndOpenFileAsync(byte[] data, string fileName, string saveFolderPath = "", bool canOverride = false)
        {
            string result = string.Empty;

            try
            {
                // ConfigureAwait(false) means ProcessUtils.Start below need not run on the
                // caller's synchronization context.
                result = await SaveFileAsync(data, fileName, saveFolderPath, canOverride).ConfigureAwait(false);
                
                if (!string.IsNullOrWhiteSpace(result) && File.Exists(result))
                    ProcessUtils.Start(result);
            }
            catch (Exception)
            {
            }

            return result;
        }

        public static async Task<string> SaveToDownloadsAndOpenFileAsync(byte[] data, string fileName)
        {
            var path = KnownFolders.GetPath(KnownFolders.DownloadsGuid);
            return await SaveAndOpenFileAsync(data, fileName, path);
        }

        /// <summary>
        /// True only when the file existed and was deleted. A missing file or any exception gives
        /// false.
        /// </summary>
        public static bool DeleteFile(string filePath)
        {
            var result = false;
            try
            {
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                    result = true;
                }
            }
            catch (Exception)
            {
            }

            return result;
        }

        /// <summary>
        /// Looks only directly inside the temp files folder. Files that DownloadFileAsync placed in
        /// its hash-named subfolders are not reached by a bare file name.
        /// </summary>
        public static bool DeleteFileFromTempFolder(string fileName)
        {
            var result = false;

            if (!string.IsNullOrWhiteSpace(fileName))
            {
                result = DeleteFile(Path.Combine(PathHelper.GuardianTempFilesFolderPath, fileName));
            }

            return result;
        }

        /// <summary>
        /// Returns the path unchanged when no file is there, and an empty string for a blank path.
        /// Otherwise it appends the next free number before the extension.
        /// </summary>
        public static string GetNewFileNameIfExists(string filePath)
        {
            var result = string.Empty;

            if (!string.IsNullOrWhiteSpace(filePath))
            {
                if (File.Exists(filePath))
                {
                    var directory = Path.GetDirectoryName(filePath);
                    var extension = Path.GetExtension(filePath);
                    var fileName = Path.GetFileNameWithoutExtension(filePath);

                    // Check if the filename already contains a number
                    var regex = new Regex(@"\(([0-9]+)\)$");
                    int counter = 0;

                    // A trailing "(n)" on the name seeds the counter. For "report(3).pdf", counter
                    // becomes 3 and the name "report", so the first candidate is "report4.pdf".
                    // Plain "report.pdf" starts at 0 and tries "report1.pdf", then "report2.pdf",
                    // and so on.
                    var match = regex.Match(fileName);
                    if (match.Success)
                    {
                        var number = match.Groups[1].Captures[0].Value;

                        if (!string.IsNullOrWhiteSpace(number))
                        {
                            // int.Parse throws for a number too large for an int, and this method
                            // has no catch.
                            counter = int.Parse(number);
                            fileName = fileName.Replace($"({counter})", "");
                        }
                    }
                    // File already exists, add a number to the end
                    do
                    {
                        counter++;
                        filePath = Path.Combine(directory, fileName + counter + extension);
                    } while (File.Exists(filePath));

                    result = filePath;
                }
                else
                {
                    result = filePath;
                }
            }

            return result;
        }

        /// <summary>
        /// Uses 1024-based units, matched case-insensitively, so (2048, "KB") gives 2 and (1.5,
        /// "gb") gives 1536. A null tuple, a blank unit or an unrecognised unit returns 0.
        /// </summary>
        public static double ConvertFileSizeToMB(Tuple<double, string> tuple)
        {
            var result = 0.0;

            if (tuple != null && !string.IsNullOrWhiteSpace(tuple.Item2))
            {
                switch(tuple.Item2.ToLower())
                {
                    case "b":
                        result = tuple.Item1 / (1024 * 1024);
                        break;
                    case "kb":
                        result = tuple.Item1 / 1024;
                        break;
                    case "mb":
                        result = tuple.Item1;
                        break;
                    case "gb":
                        result = tuple.Item1 * 1024; 
                        break;
                    case "tb":
                        result = tuple.Item1 * 1024 * 1024;
                        break;
                }    
            }

            return result;
        }
    }
}
