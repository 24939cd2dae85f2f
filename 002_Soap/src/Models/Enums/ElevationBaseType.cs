/*
 * Elevation base choices, ProjectBasePoint 0, SurveyPoint 1 and Relative 2; an unset field holds
 * ProjectBasePoint.
 */
using Soap.Extensions;

namespace Soap.Models.Enums;

public enum ElevationBaseType
{
    [LocalizedDescription("ElevationBaseType_ProjectBasePoint")]
    ProjectBasePoint = 0,

    [LocalizedDescription("ElevationBaseType_SurveyPoint")]
    SurveyPoint = 1,

    [LocalizedDescription("ElevationBaseType_Relative")]
    Relative = 2,
}
