/*
 * Names the kinds of change reported for a label. It shares its first four names and values with
 * LabelCategoryUpdateType and adds MovedToAnotherCategory at 4.
 */
using Soap.Events.Labels;
using System.Security.Cryptography;
using Soap.MVVM;
using Soap.NewDocLoader.Explorer;
using Autodesk.Revit.DB.Mechanical;
using Soap.Mapping;
using MelreNix.Model;



namespace Soap.Events.Labels
{
    public enum LabelUpdateType
    {
        Created,
        Updated,
        Deleted,
        Renamed,
        MovedToAnotherCategory
    }
}
