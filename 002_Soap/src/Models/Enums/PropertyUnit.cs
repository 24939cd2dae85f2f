/*
 * Unit systems Generic, Metric and Imperial, pinned to 0, 1 and 2.
 */
namespace Soap.Models.Enums
{
    public enum PropertyUnit
    {
        Generic = 0,
        Metric = 1,
        Imperial = 2
    }
}
