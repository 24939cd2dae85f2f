/*
 * Provides bindable row objects for showing mappings as flat lists, either grouped by a caption or
 * as parent and child rows, plus a small holder for display options. Every settable property
 * compares the new value with the old one, returns early when they are equal, and otherwise calls
 * RefreshProperty for itself and for each read-only property computed from it, so bound views
 * re-read those values. ParentChildFlatMappingInfo rows are built through three static factories:
 * parent, child and non-mapping parent. A child row reads its parent name through
 * ParentPCFlatInfo, so a chain of child rows resolves to the name held by the topmost parent.
 */
using System;
using System.Linq;
using MelreNix.Model;
using System.Windows;
using System.Windows.Controls;
using Soap.MVVM;
using Soap.Properties;
using Soap.Models;

namespace Soap.Mapping 
{
    /// <summary>
    /// Represents a mapping info, grouped, in "flat" format once the child and parent structure is removed
    /// </summary>
    public class GroupedFlatMappingInfo : NotifyPropertyBase
    {
        /// <summary>
        /// Fixed separator placed before, between and after the parts of CompositeDescription.
        /// </summary>
        private const string TRIPLE_PADDING = "        ~        ";

        /// <summary>
        /// Setting the group refreshes CompositeDescription and GroupName as well, because both
        /// read GroupCaption from this value.
        /// </summary>
        private MappingGroupHolder _group;

        public MappingGroupHolder Group
        {
            get { return _group; }
            set
            {
                // Uses object.Equals, so assigning the same instance or an equal value raises no
                // notifications.
                if (Equals(_group, value)) { return; }
                _group = value;
                RefreshProperty(nameof(CompositeDescription));
                RefreshProperty(nameof(GroupName));
                RefreshProperty(nameof(Group));
            }
        }

        private MappingInfo _mappingInfo;

        public MappingInfo MappingInfo
        {
            get { return _mappingInfo; }
            set
            {
                if (Equals(_mappingInfo, value)) { return; }
                // Every computed property below reads MappingInfo, so each one is refreshed after
                // the field changes.
                _mappingInfo = value;
                RefreshProperty(nameof(CompositeDescription));
                RefreshProperty(nameof(SourceName));
                RefreshProperty(nameof(SourceAnnotation));
                RefreshProperty(nameof(DestName));
                RefreshProperty(nameof(DestAnnotation));
                RefreshProperty(nameof(MappingPropertyType));
                RefreshProperty(nameof(MappingInfo));
            }
        }

        /// <summary>
        /// Joins the group caption, destination item name and source item name with TRIPLE_PADDING.
        /// For example, caption "A", destination "X" and no source identifier give
        /// pad+"A"+pad+"X"+pad, because null parts concatenate as empty strings. Without a mapping
        /// only pad+caption is returned.
        /// </summary>
        public string CompositeDescription
        {
            get
            {
                if (MappingInfo != null) 
                { return TRIPLE_PADDING + Group?.GroupCaption + TRIPLE_PADDING + MappingInfo?.DestinationPropertyIdentifier?.ItemName + TRIPLE_PADDING + (MappingInfo?.SourcePropertyIdentifier?.ItemName ?? string.Empty); }
                return TRIPLE_PADDING + Group.GroupCaption;
            }
        }

        public string GroupName { get => Group?.GroupCaption; }

        public string SourceName { get => MappingInfo?.SourcePropertyIdentifier?.ItemName; }

        public string SourceAnnotation { get => MappingInfo?.SourcePropertyIdentifier?.ShortGuid; }

        /// <summary>
        /// Unlike SourceName, this reads the mapping's destination description rather than the
        /// destination identifier's item name.
        /// </summary>
        public string DestName { get => MappingInfo?.DestinationPIDescription; }

        public string DestAnnotation { get => MappingInfo?.DestinationPropertyIdentifier?.ShortGuid; }

        /// <summary>
        /// Nullable because it is null whenever MappingInfo is null.
        /// </summary>
        public PropertyType? MappingPropertyType { get => MappingInfo?.MappingPropertyType; }
    }

    /// <summary>
    /// One row in a flattened parent and child list: a parent mapping, a child mapping linked to
    /// its parent row, or a family placeholder with no mapping.
    /// </summary>
    public class ParentChildFlatMappingInfo : NotifyPropertyBase
    {
        private const string TRIPLE_PADDING = "        ~        ";

        /// <summary>
        /// Decides whether ParentName is taken from ParentPCFlatInfo or from this row's own data.
        /// </summary>
        private bool isChildMappingInfoRecord;

        public bool IsChildMappingInfoRecord
        {
            get { return isChildMappingInfoRecord; }
            set 
            {
                if (isChildMappingInfoRecord == value) return;
                isChildMappingInfoRecord = value;
                RefreshProperty(nameof(ParentName));
                RefreshProperty(nameof(GroupName));
                RefreshProperty(nameof(CompositeDescription));
                RefreshProperty(nameof(IsChildMappingInfoRecord));
            }
        }

        /// <summary>
        /// Parent row reference, read only when IsChildMappingInfoRecord is true.
        /// </summary>
        private ParentChildFlatMappingInfo parentPCFlatInfo;

        public ParentChildFlatMappingInfo ParentPCFlatInfo
        {
            get { return parentPCFlatInfo; }
            set
            {
                if (Equals(parentPCFlatInfo, value)) { return; }
                parentPCFlatInfo = value;
                RefreshProperty(nameof(ParentName));
                RefreshProperty(nameof(GroupName));
                RefreshProperty(nameof(CompositeDescription));
                RefreshProperty(nameof(ParentPCFlatInfo));
            }
        }

        /// <summary>
        /// Display name used when there is no mapping or the mapping's source item name is null.
        /// </summary>
        private string nonMappingParentName;

        public string NonMappingParentName
        {
            get { return nonMappingParentName; }
            set
            {
                if(string.Equals(nonMappingParentName, value)) { return; }
                nonMappingParentName = value;
                RefreshProperty(nameof(ParentName));
                RefreshProperty(nameof(GroupName));
                RefreshProperty(nameof(CompositeDescription));
                RefreshProperty(nameof(ItemName));
                RefreshProperty(nameof(SourceName));
                RefreshProperty(nameof(NonMappingParentName));
            }
        }

        public string ParentName
        {
            // A child row reads its parent's ParentName directly, so its ParentPCFlatInfo must be
            // set before this is read. Otherwise the source item name is used, falling back to
            // NonMappingParentName. For example, a child of a parent whose source item is "Fam"
            // reports "Fam".
            get => IsChildMappingInfoRecord ? ParentPCFlatInfo.ParentName : MappingInfo?.SourcePropertyIdentifier?.ItemName ?? NonMappingParentName;
        }

        public string ItemName
        {
            // Same expression as SourceName.
            get => MappingInfo?.SourcePropertyIdentifier?.ItemName ?? NonMappingParentName;
        }

        private MappingInfo mappingInfo;

        public MappingInfo MappingInfo
        {
            get { return mappingInfo; }
            set
            {
                if (Equals(mappingInfo, value)) { return; }
                mappingInfo = value;
                RefreshProperty(nameof(ParentName));
                RefreshProperty(nameof(GroupName));
                RefreshProperty(nameof(CompositeDescription));
                RefreshProperty(nameof(ItemName));
                RefreshProperty(nameof(IsParentMapping));
                RefreshProperty(nameof(DestinationParentSuffix));
                RefreshProperty(nameof(SourceParentSuffix));
                RefreshProperty(nameof(DestParentSuffix));
                RefreshProperty(nameof(SourceName));
                RefreshProperty(nameof(DestName));
                RefreshProperty(nameof(MappingVersion));
                RefreshProperty(nameof(MappingPropertyType));
                RefreshProperty(nameof(MappingInfo));
            }
        }

        /// <summary>
        /// True when the source identifier has no parent name. Because the whole chain is
        /// null-conditional, a row without a mapping also counts as a parent mapping.
        /// </summary>
        public bool IsParentMapping => MappingInfo?.SourcePropertyIdentifier?.ParentName == null;

        public string DestinationParentSuffix
        {
            get
            {
                // Only parent mappings get the family suffix on the destination side.
                return IsParentMapping ? Resources.Common_FamilySuffix : string.Empty;
            }
        }

        /// <summary>
        /// Creates an instance of <see cref="ParentChildFlatMappingInfo"/> with the given parameters. This creates a parent item that has no filtered displayed child item associated with it. All filtered items are displayed from here.
        /// </summary>
        /// <param name="mappingInfo"></param>
        /// <returns></returns>
        public static ParentChildFlatMappingInfo CreateParentItem(MappingInfo mappingInfo)
        {
            return new ParentChildFlatMappingInfo { IsChildMappingInfoRecord = false, MappingInfo = mappingInfo };
        }

        /// <summary>
        /// This represents an item that is not a mapping. It is used to display mapping families that there are no mappings within that match the filter criteria.
        /// </summary>
        /// <param name="nonMappingParentName"></param>
        /// <returns></returns>
        public static ParentChildFlatMappingInfo CreateNonMappingParentItem(string nonMappingParentName)
        {
            return new ParentChildFlatMappingInfo {IsChildMappingInfoRecord = false, NonMappingParentName = nonMappingParentName };
        }

        /// <summary>
        /// Creates an instance of <see cref="ParentChildFlatMappingInfo"/> with the given parameters. This creates a child item that has a parent item associated with it.
        /// </summary>
        /// <param name="mappingInfo"></param>
        /// <param name="parentPCFlatInfo"></param>
        /// <returns></returns>
        public static ParentChildFlatMappingInfo CreateChildItem(MappingInfo mappingInfo, ParentChildFlatMappingInfo parentPCFlatInfo)
        {
            // Object initializer assignments run in the written order, so the child flag is set
            // before the mapping and the parent row.
            return new ParentChildFlatMappingInfo { IsChildMappingInfoRecord = true, MappingInfo = mappingInfo, ParentPCFlatInfo = parentPCFlatInfo };
        }

        /// <summary>
        /// Built from GroupName, which is ParentName, so a parent and all its children share the
        /// same group segment. A parent "Fam" gives pad+"Fam"+pad, and each of its children gives
        /// pad+"Fam"+pad+"zzz"+pad. The parent's string is a prefix of its children's, so an
        /// ordinal sort puts the parent first.
        /// </summary>
        public string CompositeDescription
        {
            get
            {
                string groupName = GroupName;
                string pad = TRIPLE_PADDING;
                if (IsChildMappingInfoRecord)
                    return pad + groupName + pad + "zzz" + pad;
                return pad + groupName + pad;
            }
        }

        public string SourceName => MappingInfo?.SourcePropertyIdentifier?.ItemName ?? NonMappingParentName;

        public string SourceParentSuffix
        {
            get
            {
                // Rows without a source item name, including non-mapping rows, always show the
                // family suffix.
                if (MappingInfo?.SourcePropertyIdentifier?.ItemName == null)
                    return Resources.Common_FamilySuffix;

                // Parent mappings take the suffix stored on the mapping itself, and child mappings
                // get no suffix.
                return IsParentMapping ? MappingInfo?.SourceParentSuffix : string.Empty;
            }
        }

        /// <summary>
        /// Null when there is no mapping. A mapping without a destination item name shows the
        /// Mapping_Remove resource text instead.
        /// </summary>
        public string DestName => MappingInfo != null ? MappingInfo.DestinationPropertyIdentifier?.ItemName ?? Resources.Mapping_Remove : null;

        /// <summary>
        /// Child rows get no destination suffix, and parent rows use the mapping's own suffix,
        /// which is null when there is no mapping.
        /// </summary>
        public string DestParentSuffix => IsParentMapping ? MappingInfo?.DestParentSuffix : string.Empty;

        /// <summary>
        /// Null for non-mapping rows.
        /// </summary>
        public int? MappingVersion => MappingInfo?.VersionNo;

        /// <summary>
        /// Alias of ParentName, so grouping a parent and its children follows the parent chain.
        /// </summary>
        public string GroupName  { get => ParentName; }

        public PropertyType? MappingPropertyType { get => MappingInfo?.MappingPropertyType; }
    }


    /// <summary>
    /// Class similar to a <see cref="ListBoxGroup"/>, except it only displays the name of the group provided by the PropertyName of the MappingInfo object
    /// </summary>
    public class MappingGroupHolder: NotifyPropertyBase
    {
        /// <summary>
        /// Caption shown for the group. GroupedFlatMappingInfo reads it for GroupName and
        /// CompositeDescription.
        /// </summary>
        private string groupCaption;

        public string GroupCaption
        {
            get { return groupCaption; }
            set 
            {
                // string.Equals treats two nulls as equal, so resetting a null caption to null
                // raises nothing.
                if(string.Equals(groupCaption, value)) { return; }
                groupCaption = value;
                RefreshProperty(nameof(GroupCaption));
                RefreshProperty("GroupCaption");
            }
        }

        /// <summary>
        /// Visibility flag for the group, with change notification only when the value actually
        /// changes.
        /// </summary>
        private bool _isVisible;

        public bool IsVisible
        {
            get { return _isVisible; }
            set 
            {
                if (_isVisible == value) { return; }
                _isVisible = value;
                RefreshProperty(nameof(IsVisible));
                RefreshProperty("IsVisible");
            }
        }
    }

    /// <summary>
    /// Simple class to unify the display options for a list of mappings
    /// </summary>
    public class MappingDisplayContext : NotifyPropertyBase
    {
        private bool showFilteredItems;

        /// <summary>
        /// When true, the list will not be filtered by the filter string in the TextBox
        /// </summary>
        public bool ShowFilteredItems
        {
            get { return showFilteredItems; }
            set 
            {
                if (showFilteredItems == value) { return;}
                showFilteredItems = value;
                RefreshProperty(nameof(ShowFilteredItems));
                RefreshProperty("ShowFilteredItems");
            }
        }

        /// <summary>
        /// Predicate applied to each MappingInfo. Delegate equality compares the target and the
        /// method, so assigning an equal delegate raises no notification.
        /// </summary>
        private Func<MappingInfo, bool> _filterFunc;

        public Func<MappingInfo, bool> FilterFunc
        {
            get { return _filterFunc; }
            set 
            {
                if (Equals(_filterFunc, value)) { return; }
                _filterFunc = value;
                RefreshProperty(nameof(FilterFunc));
            }
        }
    }
}
