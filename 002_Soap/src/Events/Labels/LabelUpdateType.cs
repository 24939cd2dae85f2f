using Soap.Events.Labels;
using System.Security.Cryptography;
using Soap.MVVM;
using Soap.NewDocLoader.Explorer;
using Autodesk.Revit.DB.Mechanical;
using ApplicationServicesLayer.Backend;
using Soap.BackendlessTypes;
using MelreNix.BackendAccess;
using Soap.MVVM.Commands;
using Soap.Mapping;
using MelreNix.Model;
using MelreNix.Http;



namespace Soap.Events.Labels
{
    /// <summary>
    /// Adds MovedToAnotherCategory to the category event kinds, because a single label can change
    /// category.
    /// </summary>
    public enum LabelUpdateType
    {
        Created,
        Updated,
        Deleted,
        Renamed,
        MovedToAnotherCategory
    }
}
