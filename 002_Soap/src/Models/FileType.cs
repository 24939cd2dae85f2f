/*
 * File kinds, numbered implicitly from Family at 0 to Workshared at 3.
 */
namespace Soap.Models;

public enum FileType
{
    Family,
    Template,
    NonWorkshared,
    Workshared
}
