using System.ComponentModel;

namespace Soap.Models;

/// <summary>
/// Descriptions give the labels shown for each kind; None is the default value 0, so an unset field
/// reads as None.
/// </summary>
public enum GuardianPropertyKinds
{
    [Description("None")]
    None,

    [Description("Arrowhead")]
    SystemFamilyType_Arrowhead,

    /// <summary>
    /// The members carry no explicit numbers, so inserting one in the middle shifts every later
    /// value and changes any stored number.
    /// </summary>
    [Description("Angular Dimension Style")]
    SystemFamilyType_DimensionType_Angular,

    [Description("Diameter Dimension Style")]
    SystemFamilyType_DimensionType_Diameter,

    [Description("Linear Dimension Style")]
    SystemFamilyType_DimensionType_Linear,

    [Description("Radial Dimension Style")]
    SystemFamilyType_DimensionType_Radial,

    [Description("Spot Elevations")]
    SystemFamilyType_SpotDimensionType_Elevations,

    [Description("Spot Coordinates")]
    SystemFamilyType_SpotDimensionType_Coordinates,

    [Description("Spot Slopes")]
    SystemFamilyType_SpotDimensionType_Slopes,

    [Description("Line Pattern")]
    LinePattern,

    [Description("Centerline")]
    Centerline,

    [Description("Fill Pattern")]
    FillPattern,

    [Description("Text")]
    SystemFamilyType_Text,

    [Description("Grid")]
    SystemFamilyType_Grid,

    [Description("Level")]
    SystemFamilyType_Level,

    [Description("Symbol")]
    Symbol,

    [Description("Filled region")]
    SystemFamilyType_FilledRegion,

    [Description("Raster Image")]
    RasterImage,

    [Description("Project Parameter")]
    ProjectParameter,

    [Description("Shared Parameter")]
    SharedParameter,

    [Description("Section Tag")]
    SystemFamilyType_SectionTag,

    [Description("Elevation Tag")]
    SystemFamilyType_ElevationTag,

    [Description("Callout Tag")]
    SystemFamilyType_CalloutTag,

    [Description("View Reference")]
    SystemFamilyType_ViewReference,

    /// <summary>
    /// The member name is used as written; renaming it alters serialized names but not the implicit
    /// number.
    /// </summary>
    [Description("Multi-Rebar Annotations")]
    SystemFamilyType_MultiRebarAnnnotations,

    [Description("Tag Label")]
    SystemFamilyType_TagLabel,

    [Description("Viewport")]
    SystemFamilyType_Viewport,

    [Description("Image")]
    Image,

    [Description("Tick Mark")]
    Tick,

    [Description("Line Styles")]
    Linestyles,

    // Short names of the system family type kinds above.
    Arrowhead = SystemFamilyType_Arrowhead,
    DimensionAngular = SystemFamilyType_DimensionType_Angular,
    DimensionDiameter = SystemFamilyType_DimensionType_Diameter,
    DimensionLinear = SystemFamilyType_DimensionType_Linear,
    DimensionRadial = SystemFamilyType_DimensionType_Radial,
    SpotElevation = SystemFamilyType_SpotDimensionType_Elevations,
    SpotCoordinate = SystemFamilyType_SpotDimensionType_Coordinates,
}
