/*
 * Names where mass surface data comes from; Invalid is -1, so EnergyData is 0 and Surface is 1.
 */
namespace Soap.Models.Enums
{
    public enum MassSurfaceDataSource
    {
        Invalid = -1,
        EnergyData,
        Surface
    }
}
