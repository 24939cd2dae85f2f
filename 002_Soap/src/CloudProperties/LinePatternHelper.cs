using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Soap.Models;
using GuardianLinePatternSegment = Soap.Models.LinePatternSegment;
using RevitLinePatternSegment = Autodesk.Revit.DB.LinePatternSegment;

namespace Soap.CloudProperties
{
    /// <summary>
    /// Converts between Revit line patterns and their cloud property form, and creates or updates
    /// line pattern elements from a cloud property. Creation and update expect an open transaction.
    /// </summary>
    public static class LinePatternHelper
    {
        public static CloudProperty GetCloudPropertyForRevitLinePattern(LinePattern linePattern)
        {
            if (linePattern == null)
                return null;
            return new CloudProperty
            {
                PropertyType = (int)MelreNix.Model.PropertyType.LinePattern,
                PropertyBasicInfo = new PropertyBasicInfo { PropertyName = linePattern.Name },
                LinePatternDetails = GetLinePatternPropertyDetails(linePattern),
                ParameterCollection = new List<GuardianParameter>()
            };
        }

        /// <summary>
        /// Segment types are stored as the Revit enum's int value (dash, space, dot).
        /// </summary>
        public static LinePatternPropertyDetails GetLinePatternPropertyDetails(LinePattern linePattern)
        {
            if (linePattern == null)
                return null;
            var segments = linePattern.GetSegments()?
                .Select(x => new GuardianLinePatternSegment(x.Length, (int)x.Type))
                .ToList() ?? new List<GuardianLinePatternSegment>();
            return new LinePatternPropertyDetails(patternSegments: segments);
        }

        public static IList<RevitLinePatternSegment> PopulateLinePatternSegmentForSelectedLinePattern(List<GuardianLinePatternSegment> segments)
        {
            return segments?.Where(x => x != null)
                .Select(x => new RevitLinePatternSegment((LinePatternSegmentType)x.SegmentType.GetValueOrDefault(), x.SegmentLength.GetValueOrDefault()))
                .ToList() ?? new List<RevitLinePatternSegment>();
        }

        public static Element CreateNewLinePattern(Document document, CloudProperty cloudProperty)
        {
            if (document == null || cloudProperty?.PropertyBasicInfo == null)
                return null;
            var linePattern = new LinePattern(cloudProperty.PropertyBasicInfo.PropertyName);
            linePattern.SetSegments(PopulateLinePatternSegmentForSelectedLinePattern(cloudProperty.LinePatternDetails?.PatternSegments?.ToList()));
            return LinePatternElement.Create(document, linePattern);
        }

        public static void UpdateLinePatternInProject(Document document, LinePatternElement linePatternElement,
            Tuple<CloudProperty, string> cloudPropertyTuple, bool setName, bool setContent, bool setGuid)
        {
            var cloudProperty = cloudPropertyTuple?.Item1;
            if (document == null || linePatternElement == null || cloudProperty == null)
                return;
            if (setName || setContent)
            {
                var linePattern = linePatternElement.GetLinePattern();
                if (setName && !string.IsNullOrEmpty(cloudProperty.PropertyBasicInfo?.PropertyName))
                    linePattern.Name = cloudProperty.PropertyBasicInfo.PropertyName;
                if (setContent && cloudProperty.LinePatternDetails?.PatternSegments != null)
                    linePattern.SetSegments(PopulateLinePatternSegmentForSelectedLinePattern(cloudProperty.LinePatternDetails.PatternSegments.ToList()));
                linePatternElement.SetLinePattern(linePattern);
            }
            if (setGuid)
                PatternGuidHelper.SetCloudPropertyGuid<LinePatternElement>(document, linePatternElement, cloudPropertyTuple);
        }
    }
}
