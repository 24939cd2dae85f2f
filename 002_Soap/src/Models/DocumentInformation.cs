using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using Soap.Extensions;
using Soap.Utils;

namespace Soap.Models
{
    [Serializable]
    public class DocumentInformation
    {
        public const string RVT = ".rvt";
        public const string RFA = ".rfa";
        public const string RTE = ".rte";
        public const string RFT = ".rft";

        [JsonProperty(PropertyName = "ComputerName")]
        public string ComputerName { get; set; }

        [JsonProperty(PropertyName = "FileModifiedDate")]
        public DateTime? FileModifiedDate { get; set; }

        [JsonProperty(PropertyName = "FileSize")]
        public long? FileSize { get; set; }

        [JsonProperty(PropertyName = "IsFamily")]
        public bool? IsFamily { get; set; }

        [JsonProperty(PropertyName = "IsProjectTemplate")]
        public bool IsProjectTemplate { get; set; }

        [JsonProperty(PropertyName = "IsWorkshared")]
        public bool? IsWorkshared { get; set; }

        [JsonProperty(PropertyName = "ProjectName")]
        public string ProjectName { get; set; }

        [JsonProperty(PropertyName = "ProjectPath")]
        public string ProjectPath { get; set; }

        /// <summary>The path as Revit gives it, before normalising.</summary>
        [JsonProperty(PropertyName = "UnnormalizedPath")]
        public string UnnormalizedPath { get; set; }

        /// <summary>
        /// Describes the document as it stands: kind, workshared flag, path, size and date of its
        /// file. The path of a known project is taken from its project info.
        /// </summary>
        public static DocumentInformation Create(Document document, ProjectInfo projectInfo = null)
        {
            if (document == null || !document.IsValidObject)
                return null;

            var pathName = document.PathName_normalized();
            var sizeDate = string.IsNullOrEmpty(pathName) ? null : RevitUtils.GetFileDetails_PathSizeDate(pathName);
            return new DocumentInformation
            {
                ComputerName = Environment.MachineName,
                FileSize = sizeDate?.Item1,
                FileModifiedDate = sizeDate?.Item2,
                IsFamily = document.IsFamilyDocument,
                IsProjectTemplate = IsProjectTemplatePath(pathName),
                IsWorkshared = document.IsWorkshared,
                ProjectName = document.Title,
                ProjectPath = projectInfo?.ProjectPath ?? pathName,
                UnnormalizedPath = document.PathName,
            };
        }

        /// <summary>The header of the Revit file at the path, or null when it cannot be read.</summary>
        public static BasicFileInfo ExtractBasicFileInfo(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
                return null;
            try
            {
                return BasicFileInfo.Extract(filePath);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>The header of the document's file, or of the given local file of it.</summary>
        public static BasicFileInfo ExtractBasicFileInfo(Document document, string filePath = null)
        {
            return ExtractBasicFileInfo(filePath ?? document?.PathName);
        }

        /// <summary>Whether the central model of the document has been saved at least once.</summary>
        public static bool IsCentralSaved(Document document)
        {
            return (ExtractBasicFileInfo(document)?.LatestCentralVersion ?? 0) > 0;
        }

        public static bool IsProjectTemplatePath(string pathName)
        {
            return pathName != null && pathName.EndsWith(RTE, StringComparison.OrdinalIgnoreCase);
        }
    }
}
