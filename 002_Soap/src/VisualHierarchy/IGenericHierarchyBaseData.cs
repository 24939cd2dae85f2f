/*
 * Hierarchy node contract with caption, sort and tooltip text, a parent link and an observable
 * list of dependencies. It has lock and expansion handling, and the concrete variant adds a
 * nullable IsAllowed, so allowed can be yes, no or unset.
 */
using System.Collections.ObjectModel;

namespace Soap.VisualHierarchy
{
    public interface IGenericHierarchyBaseData
    {
        string Caption { get; set; }
        string CaptionSortValue { get; }
        bool IsCheckableItem { get; }
        string CaptionWithSuffix { get; }
        string Tooltip { get; }
        bool HasDependencies { get; }
        ObservableCollection<IGenericHierarchyBaseData> Dependencies { get; set; }
        IGenericHierarchyBaseData Parent { get; set; }
        bool IsConcreteItem { get; }

        bool IsLocked { get; set; }
        /// <summary>
        /// Returns a bool after handling an expansion change.
        /// </summary>
        bool HandleExpandedChanged();
    }

    public interface IGenericHierarchyConcreteData : IGenericHierarchyBaseData
    {
        bool? IsAllowed { get; set; }
    }
}
