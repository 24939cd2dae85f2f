/*
 * Coordinate base choices, ProjectBasePoint 0, SurveyPoint 1 and InternalOrigin 2, so an unset
 * field holds ProjectBasePoint, the zero value.
 */
using Soap.Extensions;

namespace Soap.Models.Enums;

public enum CoordinateBaseType
{
    [LocalizedDescription("CoordinateBaseType_ProjectBasePoint")]
    ProjectBasePoint = 0,

    [LocalizedDescription("CoordinateBaseType_SurveyPoint")]
    SurveyPoint = 1,

    [LocalizedDescription("CoordinateBaseType_InternalOrigin")]
    InternalOrigin = 2,
}
