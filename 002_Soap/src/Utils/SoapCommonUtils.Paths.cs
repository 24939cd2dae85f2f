using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using MelreNix.Utils;

namespace Soap.Utils
{
    /// <summary>
    /// Model paths (local, network, cloud), the caption sort separator and property type lookup.
    /// The path parsing itself is CommonUtils'.
    /// </summary>
    public static partial class SoapCommonUtils
    {
        /// <summary>
        /// Joins a sort prefix and a caption into one sort key.
        /// </summary>
        public const string STRING_SEPARATOR_TOKEN = "|";

        public static FileInfo GetProjectPathFileInfo(string centralOrLocalPathFileFullPath) => CommonUtils.GetProjectPathFileInfo(centralOrLocalPathFileFullPath);

        public static string GetProjectPathFileName(string centralOrLocalPathFileFullPath) => GetProjectPathFileInfo(centralOrLocalPathFileFullPath)?.Name;

        /// <summary>
        /// The folder of a model path; with keepCloudPrefix a cloud or server model keeps its
        /// "BIM 360://"-style root, else the root is left off.
        /// </summary>
        public static string GetProjectPathDirectory(string centralOrLocalPathFileFullPath, bool keepCloudPrefix)
        {
            var directory = CommonUtils.GetProjectDirectoryPath(centralOrLocalPathFileFullPath);
            if (keepCloudPrefix || directory == null) return directory;
            foreach (var prefix in new[] { CommonUtils.WORKSHARED_SPECIALPATH_RSN, CommonUtils.WORKSHARED_SPECIALPATH_BIM360, CommonUtils.WORKSHARED_SPECIALPATH_AUTODESKDOCS })
            {
                if (directory.StartsWith(prefix)) return directory.Substring(prefix.Length);
            }
            return directory;
        }

        public static string GenerateDuplicateNameWithBrackets(string originalName, List<string> compareStringList) => CommonUtils.GenerateDuplicateNameWithBrackets(originalName, compareStringList);

        public static bool IsCloudProject(string pathName)
        {
            return !string.IsNullOrEmpty(pathName)
                && (pathName.StartsWith(CommonUtils.WORKSHARED_SPECIALPATH_BIM360, StringComparison.OrdinalIgnoreCase)
                    || pathName.StartsWith(CommonUtils.WORKSHARED_SPECIALPATH_AUTODESKDOCS, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// A Revit Server model, a UNC path, or a path on a mapped network drive.
        /// </summary>
        public static bool IsNetworkProject(string pathName)
        {
            if (string.IsNullOrEmpty(pathName) || IsCloudProject(pathName)) return false;
            if (pathName.StartsWith(CommonUtils.WORKSHARED_SPECIALPATH_RSN, StringComparison.OrdinalIgnoreCase) || pathName.StartsWith(@"\\")) return true;
            return GetNetworkDrive(pathName) != null;
        }

        public static bool IsLocalProject(string pathName)
        {
            return !string.IsNullOrEmpty(pathName) && !IsCloudProject(pathName) && !IsNetworkProject(pathName);
        }

        /// <summary>
        /// "X:\folder\file" on a mapped network drive gives "\\server\share\folder\file", so the
        /// same model reads the same from every machine. Other paths come back unchanged.
        /// </summary>
        public static string ReplaceMappedDriveWithOriginal(string path)
        {
            var drive = GetNetworkDrive(path);
            if (drive == null) return path;

            var remoteName = new StringBuilder(512);
            var length = remoteName.Capacity;
            if (WNetGetConnection(drive, remoteName, ref length) != 0) return path;
            return remoteName.ToString().TrimEnd('\\') + path.Substring(drive.Length);
        }

        /// <summary>
        /// "X:" when the path starts on a network drive letter, else null.
        /// </summary>
        private static string GetNetworkDrive(string path)
        {
            if (string.IsNullOrEmpty(path) || path.Length < 2 || path[1] != ':' || !char.IsLetter(path[0])) return null;
            try
            {
                return new DriveInfo(path.Substring(0, 1)).DriveType == DriveType.Network ? path.Substring(0, 2) : null;
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        [DllImport("mpr.dll", CharSet = CharSet.Unicode)]
        private static extern int WNetGetConnection(string localName, StringBuilder remoteName, ref int length);

        /// <summary>
        /// The property type a cloud property's number stands for; null for none or an unknown number.
        /// </summary>
        public static MelreNix.Model.PropertyType? GetPropertyTypeOrNull(int? propertyType)
        {
            if (propertyType == null || !Enum.IsDefined(typeof(MelreNix.Model.PropertyType), propertyType.Value)) return null;
            return (MelreNix.Model.PropertyType)propertyType.Value;
        }
    }
}
