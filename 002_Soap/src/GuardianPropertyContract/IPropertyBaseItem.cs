/*
 * Describes a node of the property tree. Each node carries caption and description text for
 * display, a Parent link and a Dependencies collection of child nodes, flags for mapping, cleanup,
 * locking and hard use, and the context that operations on it run in. Children are added one by
 * one through AddDependency, and they can be reordered, emptied or marked as lazily loaded.
 * Changes travel upward through RaisePropateToParentEvent together with PropagateToParentsEvent,
 * whose handler receives the source item.
 */
namespace Soap.GuardianPropertyContract
{
    using Soap.GuardianProperties;
    using Soap.NewDocLoader.Explorer;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;

    public interface IPropertyBaseItem
    {
        bool CanBeDisallowed { get; set; }

        bool CanMappingBeRemoved { get; }

        string Caption { get; set; }

        string CaptionWithSuffix { get; }

        bool CanToggleCleanup { get; }

        string CaptionAnnotation { get; }

        string CaptionAnnotationTooltip { get; }

        string CaptionSuffix { get; }

        string CaptionSortValue { get; set; }

        /// <summary>
        /// The collection is observable, so a bound tree sees children being added or removed. Its
        /// elements are typed as IPropertyBaseItem, so group nodes and leaf nodes can sit under the
        /// same parent.
        /// </summary>
        ObservableCollection<IPropertyBaseItem> Dependencies { get; set; }

        string Description { get; set; }

        string DescriptionTooltip { get; set; }

        bool HasDependencies { get; }

        bool HasLazyLoadedDependencies { get; set; }

        System.Windows.Media.Imaging.BitmapSource Image { get; set; }

        bool IsCheckableItem { get; set; }

        bool IsCleanupMapping { get; }

        bool IsHardUsed { get; }

        bool IsHardUsed_CannotDelete { get; set; }

        bool IsHardUsed_Rules { get; set; }

        bool IsLocked { get; }

        bool IsMapped { get; }

        bool IsProcessable { get; }

        bool IsUnLocked { get; }

        IPropertyBaseItem Parent { get; set; }

        MelreNix.Model.PropertyType? PropertyType { get; set; }

        /// <summary>
        /// The DocumentEntityManager is read-only here, while Context below can be replaced from
        /// outside.
        /// </summary>
        Soap.NewDocLoader.DocumentLevel.DocumentEntityManagerBase DocumentEntityManager { get; }

        // dedicated context which is used to perform / is to perform all operations
        // relevant to the current item
        PropertyExplorerContext Context { get; set; }

        string Name { get; }

        void AddDependency(IPropertyBaseItem childItem);

        bool CanBeMappedForCleanup();

        bool CanBeMappedForTransitive();

        bool CanBeRenamed();

        void RefreshVisibilityProperties();

        /// <summary>
        /// Both propertyItemIsAllowed and check are nullable, so a caller can pass an undecided
        /// third value as well as true or false.
        /// </summary>
        void PropagateExternalFamily(bool? propertyItemIsAllowed, GuardianPropertyManager guardianPropertyManager, IEnumerable<IPropertyBaseItem> entitiesToPropagateFor, bool? check, bool oneTimeMapping);

        void OrderDependencies();

        void EmptyAllDependencies();

        void RefreshProperty(string propertyName);

        /// <summary>
        /// RefreshProperty takes a single property name, while RefreshAllProperties takes none.
        /// </summary>
        void RefreshAllProperties();

        event PropagateToParentHandler PropagateToParentsEvent;

        void RaisePropateToParentEvent();

        /// <summary>
        /// IMappableItem declares an overload of this method that adds
        /// keepEmptyPropertyItemParents, and IPropertyItem inherits both forms.
        /// </summary>
        bool SearchInPropertyName(string searchText);
    }
}
