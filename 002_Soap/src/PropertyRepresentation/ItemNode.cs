using System;
using System.Linq;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using Soap.Utils;
using RA = global::Autodesk.Revit.DB.Architecture;
using way = Soap.Utils.RevitUtils.SharedParams;
using L = Soap.Properties.Resources;
using Soap.PropertyRepresentation;
using System.Xml.Serialization;
using MelreNix.Model;
using Soap.Extensions;
using Soap;
using Soap.GuardianPropertyContract;
using Soap.RevitKnowledgebase;
namespace Soap.PropertyRepresentation
{
    /// <summary>
    /// A tree node for one property item: it holds an optional property identity (PI), its child
    /// items in Dependencies, a link to the mapping container it belongs to and usage data. Each
    /// setter raises change notifications for the derived properties that read its field.
    /// </summary>
    public class ItemNode : SoapNonElementItemBase
    {
        protected void ON(string propertyName) => OnPropertyChanged(propertyName);

		#region Derived

        public bool IsParentItem
        {
            get
            {
                // Only true when Dependencies is non-null and has at least one element; a null
                // collection counts as having no children.
                return Dependencies?.Any() == true;
            }
        }

		#endregion

		#region Reserved

        private bool isExistingAndUnchangedMapping;
        public virtual bool IsExistingAndUnchangedMapping
        {
            get
            {
                return isExistingAndUnchangedMapping;
            }

            set
            {
                if (isExistingAndUnchangedMapping == value)
                    return;
                isExistingAndUnchangedMapping = value;
                ON(nameof(IsExistingAndUnchangedMapping));
            }
        }

        /// <summary>
        /// Returns the node itself, so anything that binds through Payload reaches this same
        /// instance.
        /// </summary>
        public ItemNode Payload
        {
            get
            {
                return this;
            }
        }

        private MappingContainerNode mappingContainer;

		public MappingContainerNode MappingContainer
        {
            get
            {
                return mappingContainer;
            }

            set
            {
                if (Equals(mappingContainer, value))
                    return;
                mappingContainer = value;
                // IsCleanupMapping, IsMapped and CanMappingBeRemoved all read the container, so
                // each is re-announced whenever the container changes.
                ON(nameof(IsCleanupMapping));
                ON(nameof(IsMapped));
				ON(nameof(CanMappingBeRemoved));
                ON(nameof(MappingContainer));
            }
        }

        public override bool IsCleanupMapping
        {
            get
            {
                // With no container this is false rather than null, because of the comparison with
                // true.
                return MappingContainer?.IsCleanupMapping == true;
            }
        }

		/// <summary>
		/// A mapping can be removed exactly when the node has one, meaning a container is set.
		/// </summary>
		public override bool CanMappingBeRemoved => IsMapped;

		public override string Name
		{
			get
			{
				return Caption;
			}
		}

		private RelatedElementInfo rei;
		public RelatedElementInfo Rei
		{
			get
			{
				return rei;
			}
			set
			{
				if (Equals(rei, value))
					return;
				rei = value;
				ON(nameof(Rei));
			}
		}

		#endregion


		#region Data

		public bool IsLeafLevelPropertyItem
		{
			get
			{
				// A node counts as a leaf property item as soon as it carries an identity, whether
				// or not it also has children.
				return PI != null;
			}
		}

		public bool IsScannableForUsage
		{
			get
			{
				// Examples: a LineStyle item with no children is excluded. A Subcategory whose PI
				// has ParentName "Walls" is excluded. A Parameter item with a PI is included.
				return IsLeafLevelPropertyItem && (PropertyType != MelreNix.Model.PropertyType.LineStyle || IsParentItem) && (PropertyType != MelreNix.Model.PropertyType.Subcategory || string.IsNullOrEmpty(PI?.ParentName)) ? true : false;
			}
		}

		private IPropertyIdentity pi;
		public IPropertyIdentity PI
		{
			get
			{
				return pi;
			}
			set
			{
				if (Equals(pi, value))
					return;
				pi = value;
				// CaptionSuffix and CaptionAnnotation both read PI, so they are refreshed along
				// with the two flags.
				ON(nameof(IsLeafLevelPropertyItem));
                ON(nameof(IsScannableForUsage));
                ON(nameof(CaptionSuffix));
                ON(nameof(CaptionAnnotation));
                ON(nameof(PI));
			}
		}

		private int? useageCount;
		public int? UsageCount
		{
			get
			{
				return useageCount;
			}
			set
			{
				// Nullable.Equals treats two nulls as equal, so assigning null again raises no
				// notification.
				if (Nullable.Equals(useageCount, value))
					return;
				useageCount = value;
                ON(nameof(UsageCountOrIndicator));
                ON(nameof(UsageCount));
			}
		}

		private bool? isUsed;
		public bool? IsUsed
		{
			get
			{
				return isUsed;
			}
			set
			{
                if (Nullable.Equals(isUsed, value))
                    return;
                isUsed = value;
                ON(nameof(UsageCountOrIndicator));
                ON(nameof(IsUsed));
            }
        }

        private string explicitCaptionSuffix;
        internal string ExplicitCaptionSuffix
        {
            get
            {
                return explicitCaptionSuffix;
            }
            set
            {
                // The comparison is ordinal, so a change only in letter case still counts as a
                // change.
                if (string.Equals(explicitCaptionSuffix, value, StringComparison.Ordinal))
                    return;
                explicitCaptionSuffix = value;
                ON(nameof(CaptionSuffix));
                ON(nameof(ExplicitCaptionSuffix));
            }
        }

        public override string CaptionSuffix
        {
            get
            {
                // An explicit suffix wins. Otherwise a Parameter identity with no parent gets the
                // family suffix, and every other case gets an empty string.
                if (!string.IsNullOrEmpty(ExplicitCaptionSuffix))
                    return ExplicitCaptionSuffix;
                if (PI != null && PI.PropertyType == (int)MelreNix.Model.PropertyType.Parameter && string.IsNullOrEmpty(PI.ParentName))
                    return L.Common_FamilySuffix;
                return string.Empty;
            }
        }

        public override string CaptionAnnotation
        {
            get
            {
				var guidValue = PI?.GuidValue;
                return !string.IsNullOrEmpty(guidValue) ?
                    way.GetShortGuid(guidValue) :
                    string.Empty;
            }
        }

        public int UsageCountOrIndicator
        {
            get
            {
                // Examples: UsageCount 3 gives 3, and UsageCount 0 gives 0 even when IsUsed is
                // true. With UsageCount null, IsUsed true gives int.MaxValue as a "used, count
                // unknown" marker, and false or null gives 0.
                return UsageCount != null ? (int)UsageCount : IsUsed == true ? int.MaxValue : 0;
            }
        }

		#endregion

        public ItemNode(string caption = null, IPropertyIdentity pi = null)
        {
			Caption = caption;
			PI = pi;
            // Dependencies is assigned after PI, so a new node starts with an empty child
            // collection and IsParentItem false.
            Dependencies = new ObservableCollection<IPropertyBaseItem>();
        }

        public override bool IsMapped
        {
            get
            {
                return mappingContainer != null;
            }
        }

        private object tag;
        public object Tag
        {
            get
            {
                return tag;
            }

            set
            {
                if (Equals(tag, value))
                    return;
                tag = value;
                ON(nameof(Tag));
            }
        }

        /// <summary>
        /// Left empty for this node type; OrderItemNoes does the sorting instead.
        /// </summary>
        public override void OrderDependencies()
        {
        }

        public void OrderItemNoes()
        {
            if (Dependencies is not null)
            {
                // Sorts the children by CaptionSortValue and then replaces Dependencies with a new
                // collection. Anything still holding the old collection keeps the unsorted order.
                var dependencies = Dependencies?.OrderBy(x => x.CaptionSortValue)?.ToList();
                if (dependencies is not null)
                    Dependencies = new ObservableCollection<IPropertyBaseItem>(dependencies);
                else
                    Dependencies = null;
                foreach (var item in Dependencies)
                    (item as ItemNode)?.OrderItemNoes();
            }
        }

        /// <summary>
        /// Nodes of this type never qualify for cleanup mapping.
        /// </summary>
        public override bool CanBeMappedForCleanup() => false;

        /// <summary>
        /// Nodes of this type never qualify for transitive mapping.
        /// </summary>
        public override bool CanBeMappedForTransitive() => false;

        /// <summary>
        /// Searches the descendants recursively but never checks this node's own container.
        /// Example: if a grandchild's container is transitive, both its parent and this node report
        /// true.
        /// </summary>
        public bool HasTransitiveMapping => Dependencies?.OfType<ItemNode>()?.Any(x => x.HasTransitiveMapping || x.MappingContainer is not null && x.MappingContainer.IsTransitiveMapping) == true;
    }
}
