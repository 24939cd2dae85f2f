/*
 * Names the kinds of change reported for a label category.
 */
namespace Soap.Events.Labels
{
    public enum LabelCategoryUpdateType
    {
        Created,
        Updated,
        Deleted,
        Renamed
    }
}
