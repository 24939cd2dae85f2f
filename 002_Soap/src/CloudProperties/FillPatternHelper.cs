using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Soap.Models;
using GuardianFillGrid = Soap.Models.FillGrid;
using RevitFillGrid = Autodesk.Revit.DB.FillGrid;

namespace Soap.CloudProperties
{
    /// <summary>
    /// Converts between Revit fill patterns and their cloud property form, and creates or updates
    /// fill pattern elements from a cloud property. Creation and update expect an open transaction.
    /// FillPatternType holds the FillPatternTarget value (0 drafting, 1 model).
    /// </summary>
    public static class FillPatternHelper
    {
        public static CloudProperty GetCloudPropertyForRevitFillPattern(FillPattern fillPattern)
        {
            if (fillPattern == null)
                return null;
            var fillGrids = fillPattern.GetFillGrids()?.Select(x => new GuardianFillGrid
            {
                FillGridAngle = x.Angle,
                FillGridOffset = x.Offset,
                FillGridShift = x.Shift,
                FillGridOrigin = new UVOrigin(x.Origin?.V, x.Origin?.U),
                FillGridSegments = x.GetSegments()?.Select(s => (double?)s).ToList()
            }).ToList() ?? new List<GuardianFillGrid>();
            return new CloudProperty
            {
                PropertyType = (int)MelreNix.Model.PropertyType.FillPattern,
                PropertyBasicInfo = new PropertyBasicInfo { PropertyName = fillPattern.Name },
                FillPatternDetails = new FillPatternPropertyDetails
                {
                    FillGrids = fillGrids,
                    GridCount = fillGrids.Count,
                    FillPatternType = (int)fillPattern.Target,
                    HostOrientation = (int)fillPattern.HostOrientation,
                    IsSolidFill = fillPattern.IsSolidFill,
                    FillPatternLengthPerArea = fillPattern.LengthPerArea,
                    FillPatternLinesPerLength = fillPattern.LinesPerLength,
                    FillPatternStrokesPerArea = fillPattern.StrokesPerArea
                },
                ParameterCollection = new List<GuardianParameter>()
            };
        }

        /// <summary>
        /// Gives a cloud fill pattern an empty grid list when it has none and keeps GridCount in
        /// line with the grids.
        /// </summary>
        public static void InitializeFillPattern(CloudProperty cloudProperty)
        {
            var details = cloudProperty?.FillPatternDetails;
            if (details == null)
                return;
            details.FillGrids ??= new List<GuardianFillGrid>();
            details.GridCount = details.FillGrids.Count;
        }

        public static Element CreateNewFillPattern(Document document, CloudProperty cloudProperty)
        {
            if (document == null || cloudProperty?.PropertyBasicInfo == null || cloudProperty.FillPatternDetails == null)
                return null;
            var fillPattern = new FillPattern(cloudProperty.PropertyBasicInfo.PropertyName,
                (FillPatternTarget)cloudProperty.FillPatternDetails.FillPatternType.GetValueOrDefault(),
                (FillPatternHostOrientation)cloudProperty.FillPatternDetails.HostOrientation.GetValueOrDefault());
            SetFillPatternContent(fillPattern, cloudProperty.FillPatternDetails);
            return FillPatternElement.Create(document, fillPattern);
        }

        public static void UpdateFillpatternInProject(Document document, FillPatternElement fillPatternElement,
            Tuple<CloudProperty, string> cloudPropertyTuple, bool setName, bool setContent, bool setGuid)
        {
            var cloudProperty = cloudPropertyTuple?.Item1;
            if (document == null || fillPatternElement == null || cloudProperty == null)
                return;
            if (setName || setContent)
            {
                var fillPattern = fillPatternElement.GetFillPattern();
                if (setName && !string.IsNullOrEmpty(cloudProperty.PropertyBasicInfo?.PropertyName))
                    fillPattern.Name = cloudProperty.PropertyBasicInfo.PropertyName;
                if (setContent && cloudProperty.FillPatternDetails != null)
                    SetFillPatternContent(fillPattern, cloudProperty.FillPatternDetails);
                fillPatternElement.SetFillPattern(fillPattern);
            }
            if (setGuid)
                PatternGuidHelper.SetCloudPropertyGuid<FillPatternElement>(document, fillPatternElement, cloudPropertyTuple);
        }

        /// <summary>
        /// A solid pattern keeps no grids; otherwise the grids are rebuilt from the cloud details.
        /// </summary>
        private static void SetFillPatternContent(FillPattern fillPattern, FillPatternPropertyDetails details)
        {
            if (details.HostOrientation.HasValue)
                fillPattern.HostOrientation = (FillPatternHostOrientation)details.HostOrientation.Value;
            if (details.IsSolidFill == true || details.FillGrids == null)
                return;
            var grids = details.FillGrids.Where(x => x != null).Select(x =>
            {
                var grid = new RevitFillGrid
                {
                    Angle = x.FillGridAngle.GetValueOrDefault(),
                    Offset = x.FillGridOffset.GetValueOrDefault(),
                    Shift = x.FillGridShift.GetValueOrDefault(),
                    Origin = new UV(x.FillGridOrigin?.U ?? 0, x.FillGridOrigin?.V ?? 0)
                };
                grid.SetSegments(x.FillGridSegments?.Where(s => s.HasValue).Select(s => s.Value).ToList() ?? new List<double>());
                return grid;
            }).ToList();
            fillPattern.SetFillGrids(grids);
        }
    }
}
