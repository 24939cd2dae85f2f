using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Newtonsoft.Json;
using Soap;
using Soap.GuardianPropertyContract;
using Soap.LoadIntersepter;
using Soap.LoadIntersepter.Mappings;
using Soap.Mapping;
using Soap.Mapping.ClientModel;
using Soap.Models;
using Soap.MVVM;
using Soap.NewDocLoader.DocumentLevel;
using Soap.RevitKnowledgebase;
using Soap.SessionCaching;
using Soap.Utils;
using Soap.VisualHierarchy;
using MelreNix.Model;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using TaskDialog = Autodesk.Revit.UI.TaskDialog;

namespace Soap.NewDocLoader.Explorer
{
	/// <summary>
	/// Higher-level component for managing property handing
	/// </summary>
	public abstract class GuardianPropertyManager : NotifyPropertyBase, IDisposable
	{
		#region Instance Fields

		private PropertyExplorerContext _propertyExplorerContext;
		private Func<ISyncDataProvider> _funcSyncDataProvider;
		private ISyncDataProvider _syncDataProvider;

		private IPropertyTreeRoot _propertyTreeRoot;
		private VisualPropertyTreeRoot _visualTreePrimary;
		private VisualPropertyTreeRoot _visualTreeSecondary;

		private bool _hasDuplicateProcessed;
        private List<PropertyType> _duplicateProcessedCollection = new List<PropertyType>();
		private bool _forIncomingProperties;
		private string _documentName;

		private bool _initCompleted;
		private bool _restrictFunctionalityToOneTimeMapping;
		private EntityMappingWorkingSet _sessionMappingSet;

        private List<IPropertyBaseItem> _itemsToReassessRenameCandidates;
        private bool _suspendRenameCandidateEvaluation;

        #endregion

		#region Main Properties

		/// <summary>
		/// Property transaction context
		/// </summary>
		public virtual PropertyExplorerContext PropertyExplorerContext
		{
			get => _propertyExplorerContext;

			set
			{
				// Reference or value equality stops the whole chain of dependent notifications
				// when the same context is assigned again.
				if (Equals(_propertyExplorerContext, value))
				{
					return;
				}

				_propertyExplorerContext = value;

				// Inform everyone of the change
				RefreshProperty(nameof(Context));
				RefreshProperty(nameof(UISettings));
				RefreshProperty(nameof(InvocationContext));
				RefreshProperty(nameof(InteractionMode));
				RefreshProperty(nameof(InteractionMode_Mapping));
				RefreshProperty(nameof(RestrictToOneTimeMappings));
				RefreshProperty(nameof(DEM));
				RefreshProperty(nameof(DocumentLevelElementRelationStore));
				RefreshProperty(nameof(MainDocumentWrapper));
				RefreshProperty(nameof(PropertyExplorerContext));
			}
		}
		/// <summary>
		/// Property transaction context
		/// </summary>
		public virtual PropertyExplorerContext Context => this.PropertyExplorerContext;
		/// <summary>
		/// Property explorer UI settings
		/// </summary>
		public virtual PropertyExplorerUISettings UISettings => this.Context.UISettings;

		public virtual InvocationContext InvocationContext => this.Context.InvocationContext;

		/// <summary>
		/// Delegate of current sync data provider
		/// </summary>
		public virtual Func<ISyncDataProvider> FuncSyncDataProvider
		{
			get => _funcSyncDataProvider;

			set
			{
				if (Equals(_funcSyncDataProvider, value))
				{
					return;
				}

				_funcSyncDataProvider = value;
				_syncDataProvider = null;

				// Inform everyone of the change
				RefreshProperty(nameof(SyncDataProvider));
				RefreshProperty(nameof(FuncSyncDataProvider));
			}
		}

		/// <summary>
		/// Return SyncDataProvider from current Func
		/// </summary>
		public virtual ISyncDataProvider SyncDataProvider
		{
			get
			{
				// Refresh on as needed basis
				if (_syncDataProvider == null && FuncSyncDataProvider != null)
				{
					_syncDataProvider = FuncSyncDataProvider();
				}

				return _syncDataProvider;
			}
		}

		/// <summary>
		/// ONE-Time use property explorer where global manipulation via transaction is done here
		/// </summary>
		public virtual DocumentEntityManagerBase DEM => this.Context.DocumentEntityManager;

		/// <summary>
		/// The top-most level of the content-descriptor
		/// </summary>
		public virtual IPropertyTreeRoot PropertyTreeRoot
		{
			get => _propertyTreeRoot;
			set
			{
				if (Equals(_propertyTreeRoot, value))
				{
					return;
				}

				// All Has* flags read from this root, so they are re-notified here. Without this,
				// bindings would keep showing the old tree's state.
				_propertyTreeRoot = value;

				// Inform everyone of the change
				RefreshProperty(nameof(HasExternalTypes));
				RefreshProperty(nameof(HasFillPatterns));
				RefreshProperty(nameof(HasSubcategories));
				RefreshProperty(nameof(HasLineStyles));
				RefreshProperty(nameof(HasSharedParameters));
				RefreshProperty(nameof(HasProjectParameters));
				RefreshProperty(nameof(HasViewTemplates));
				RefreshProperty(nameof(HasViewFilters));
				RefreshProperty(nameof(HasLoadClassifications));
				RefreshProperty(nameof(HasSystemTypes));
				RefreshProperty(nameof(HasItems));
				RefreshProperty(nameof(HasLinePatterns));
				RefreshProperty(nameof(HasMaterials));
				RefreshProperty(nameof(HasTransitiveMapping));
				RefreshProperty(nameof(HasCleanupMapping));

				RefreshProperty(nameof(PropertyTreeRoot));
			}
		}

		/// <summary>
		/// Visual representation of property tree
		/// </summary>
		public virtual VisualPropertyTreeRoot VisualTreePrimary
		{
			get => _visualTreePrimary;
			set
			{
				if (Equals(_visualTreePrimary, value))
				{
					return;
				}

				_visualTreePrimary = value;

				// Inform everyone of the change
				RefreshProperty(nameof(VisualTreePrimary));
			}
		}

        /// <summary>
        /// Visual representation of property tree
        /// </summary>
        public virtual VisualPropertyTreeRoot VisualTreeSecondary
        {
            get => _visualTreeSecondary;
            set
            {
                if (Equals(_visualTreeSecondary, value))
                {
                    return;
                }

                _visualTreeSecondary = value;

                // Inform everyone of the change
                RefreshProperty(nameof(VisualTreeSecondary));
            }
        }

		/// <summary>
		/// Boolean indicating content has been processed
		/// </summary>
		public bool HasDuplicateProcessed
		{
			get => _hasDuplicateProcessed;
			set
			{
				if (_hasDuplicateProcessed == value)
				{
					return;
				}

				_hasDuplicateProcessed = value;

				// Inform everyone of the change
				RefreshProperty(nameof(HasDuplicateProcessed));
			}
		}

        /// <summary>
        /// Colletion of category processed
        /// </summary>
        public List<PropertyType> DuplicateProcessedCollection
        {
            get => _duplicateProcessedCollection;
            set
            {
                if (Equals(_duplicateProcessedCollection, value))
                {
                    return;
                }

                _duplicateProcessedCollection = value;

                // Inform everyone of the change
                RefreshProperty(nameof(DuplicateProcessedCollection));
            }
        }

		/// <summary>
		/// If True, the contents are for the Incoming - the default direction is OPPOSITE
		/// </summary>
		public bool ForIncomingProperties
		{
			get => _forIncomingProperties;
			set
			{
				if (_forIncomingProperties == value)
				{
					return;
				}

				_forIncomingProperties = value;

				// Inform everyone of the change
				RefreshProperty(nameof(ForIncomingProperties));
			}
		}

		/// <summary>
		/// ONE-Time use property explorer where intelligence for adding document level FamilyReferences and ElementReferences is effected
		/// This relation cache is universal -- also this represent the primary relations for which change is done by a user
		/// </summary>
		public virtual ElementRelationInfoStore DocumentLevelElementRelationStore => this.Context.ElementRelationStore;

		/// <summary>
		/// Document name
		/// </summary>
		public virtual string DocumentName
		{
			get => _documentName;
			set
			{
				if (string.Equals(_documentName, value))
				{
					return;
				}

				_documentName = value;

				// Inform everyone of the change
				RefreshProperty(nameof(DocumentName));
			}
		}

		/// <summary>
		/// Indicates that the subject Document has external families
		/// </summary>
		public virtual bool HasExternalTypes => PropertyTreeRoot?.ExternalFamiliesGroupItem?.VisualTree?.HasVisibleDependencies ?? false;
		/// <summary>
		/// Indicates that the subject Document has external families types
		/// </summary>
		public virtual bool HasFillPatterns => PropertyTreeRoot?.FillPatterns?.VisualTree?.HasVisibleDependencies ?? false;
		/// <summary>
		/// Indicates that the subject Document has external families types
		/// </summary>
		public virtual bool HasSubcategories => PropertyTreeRoot?.Subcategories?.VisualTree?.HasVisibleDependencies ?? false;
		/// <summary>
		/// Indicates that the subject Document has external families types
		/// </summary>
		public virtual bool HasLineStyles => PropertyTreeRoot?.LineStyles?.VisualTree?.HasVisibleDependencies ?? false;
		/// <summary>
		/// Indicates that the subject Document has external families types
		/// </summary>
		public virtual bool HasSharedParameters => PropertyTreeRoot?.SharedParameters?.VisualTree?.HasVisibleDependencies ?? false;
		/// <summary>
		/// Indicates that the subject Document has external families types
		/// </summary>
		public virtual bool HasProjectParameters => PropertyTreeRoot?.ProjectParameters?.VisualTree?.HasVisibleDependencies ?? false;
		/// <summary>
		/// Indicates that the subject Document has external families types
		/// </summary>
		public virtual bool HasViewTemplates => PropertyTreeRoot?.ViewTemplates?.VisualTree?.HasVisibleDependencies ?? false;
		/// <summary>
		/// Indicates that the subject Document has external families types
		/// </summary>
		public virtual bool HasViewFilters => PropertyTreeRoot?.ViewFilters?.VisualTree?.HasVisibleDependencies ?? false;
		/// <summary>
		/// Indicates that the subject Document has external families types
		/// </summary>
		public virtual bool HasLoadClassifications => PropertyTreeRoot?.LoadClassifications?.VisualTree?.HasVisibleDependencies ?? false;
		/// <summary>
		/// Indicates that the subject Document has external families types
		/// </summary>
		public virtual bool HasSystemTypes => PropertyTreeRoot?.SystemFamilyTypesGroupItem?.VisualTree?.HasVisibleDependencies ?? false;
		/// <summary>
		/// Indicates that the subject Document has any items in the property tree
		/// </summary>
		public virtual bool HasItems
		{
			get
			{
				// HasItemsExceptOthers decides this flag, not the visible-dependency checks used
				// by the other Has* members.
				if (PropertyTreeRoot != null && PropertyTreeRoot.HasItemsExceptOthers)
				{
					return true;
				}

				return false;
			}
		}
		/// <summary>
		/// Indicates that the subject Document has line patterns
		/// </summary>
		public virtual bool HasLinePatterns => PropertyTreeRoot?.LinePatterns?.VisualTree?.HasVisibleDependencies ?? false;
		/// <summary>
		/// Indicates that the subject Document has materials
		/// </summary>
		public virtual bool HasMaterials => PropertyTreeRoot?.Materials?.VisualTree?.HasVisibleDependencies ?? false;

        public virtual bool HasTransitiveMapping => PropertyTreeRoot.HasTransitiveMapping;

        public virtual bool HasCleanupMapping => PropertyTreeRoot.HasCleanupMapping;

		/// <summary>
		/// Bitmap
		/// </summary>
		protected System.Drawing.Bitmap bitmap;

		/// <summary>
		/// Document image view
		/// </summary>
		public virtual BitmapSource Image => bitmap != null ? BitmapSourceUtils.Convert(bitmap) : BitmapSourceUtils.CreateFromResource(@"DefaultProjectPreview.png");

		/// <summary>
		/// No further invocation on this class is allowed/scheduled unless this us set as true - intended to prevent stampede into the algorithm space before its actual ready for it
		/// Besides activities like scanning and update may be halted if its unintentionally modifying content which is still being processed 
		/// </summary>
		public virtual bool InitCompleted
		{
			get => _initCompleted;
			set
			{
				if (_initCompleted == value)
				{
					return;
				}

				_initCompleted = value;

				// Inform everyone of the change
				RefreshProperty(nameof(InitCompleted));
			}
		}

		/// <summary>
		/// Property explorer mode/s which will affect how content items are handled
		/// </summary>
		public virtual GuardianInteractionMode InteractionMode => InvocationContext?.InteractionMode ?? GuardianInteractionMode.Normal;
		/// <summary>
		/// Property explorer mode/s which will affect how content items are handled for mapping
		/// </summary>
		public virtual GuardianInteractionMode InteractionMode_Mapping => InteractionMode;

		/// <summary>
		/// Primary Document wrapper
		/// </summary>
		public virtual IDocumentWrapper MainDocumentWrapper => Context?.DocumentEntityManager?.DocumentWrapper;

		/// <summary>
		/// Event to signal if anything changed in mapping content
		/// </summary>
		public event PropertyItemChangeHandler PropertyItemsRemovedEvent;

		/// <summary>
		/// Contents are to be excuted once only - quasi-idempotent recommendation
		/// 
		/// Quite necessarry as part of current use case (and model builder interaction), client-applictions and custom post-processors are prevented to re-call the service;
		/// Moreover, mapping creation is backed up by a 'project' (which overall process to persist into a source control of some-form, e.g., DB server).
		/// </summary>
		public bool RestrictFunctionalityToOneTimeMapping
		{
			get => _restrictFunctionalityToOneTimeMapping;
			set
			{
				if (_restrictFunctionalityToOneTimeMapping == value)
				{
					return;
				}

				_restrictFunctionalityToOneTimeMapping = value;

				// Inform everyone of the change
				RefreshProperty(nameof(RestrictToOneTimeMappings));
				RefreshProperty(nameof(RestrictFunctionalityToOneTimeMapping));
			}
		}

		/// <summary>
		/// Contents are to be executed once only - quasi-idempotent recommendation
		/// 
		/// Quite necessarry as part of current use case (and model builder interaction), client-applictions and custom post-processors are prevented to re-call the service;
		/// Moreover, mapping creation is backed up by a 'project' (which overall process to persist into a source control of some-form, e.g., DB server).
		/// </summary>
		public bool RestrictToOneTimeMappings => RestrictFunctionalityToOneTimeMapping || InteractionMode != GuardianInteractionMode.Normal;

		/// <summary>
		/// Actions against this will be added to the in-session working set
		/// </summary>
		public virtual EntityMappingWorkingSet SessionMappingSet
		{
			get => _sessionMappingSet;
			set
			{
				if (Equals(_sessionMappingSet, value))
				{
					return;
				}

				_sessionMappingSet = value;

				// Inform everyone of the change
				RefreshProperty(nameof(SessionMappingSet));
			}
		}

		public virtual event EventHandler MappingChanged;

		/// <summary>
		/// Applies current selected mapset and sets the content tree based on that new-mapping-info
		/// </summary>
		/// <param name="reassessAllElementsForRename"></param>
		public virtual void ApplyMapSetToContentTree(bool reassessAllElementsForRename)
		{
			// Only sets that hold permanent mappings are applied. A null set, or one without
			// permanent mappings, leaves the tree as it is. Earlier mapping containers are kept.
			if (SessionMappingSet?.HasPermanentMappings() ?? false)
			{
				PropertyTreeRoot.ApplyMapping(SessionMappingSet, false, reassessAllElementsForRename);
			}
		}

		/// <summary>
		/// All-property item that is supported by MC
		/// </summary>
		/// <returns></returns>
		public virtual IEnumerable<IPropertyTypeGroupItem> GetAllPropertyGroupItems()
		{
			return PropertyTreeRoot.GetAllPropertyGroupItems();
		}

		/// <summary>
		/// Property type item specific
		/// </summary>
		/// <param name="propertyType"></param>
		/// <returns></returns>
		public virtual IPropertyTypeGroupItem GetPropertyGroupItemsByType(PropertyType propertyType)
		{
			return PropertyTreeRoot.GetPropertyGroupItemsByType(propertyType);
		}


		public void UnhighlightOtherDuplicateSets(DuplicatePropertyItemSet highlightedSet)
		{
			IEnumerable<IPropertyTypeGroupItem> ptgiList = PropertyTreeRoot.GetAllPropertyGroupItems();
			if (ptgiList == null)
			{
				return;
			}

			// Unhighlight other duplicate sets
			ptgiList.ToList()?.ForEach(x => x.UnhighlightOtherDuplicateSets(highlightedSet));
		}

		/// <summary>
		/// Retrieve all items from all property types
		/// </summary>
		public virtual IEnumerable<IPropertyItem> GetAllPropertyTypeEntitites(bool lowestLevelElementEntities)
		{
			if (PropertyTreeRoot != null)
			{
				// Each group is flattened separately. A missing group yields an empty list, so the
				// Union chain below never sees null.
				var families = GetGroupItemPropertiesOrBlank(PropertyTreeRoot.ExternalFamiliesGroupItem, lowestLevelElementEntities);
				var systemFamilyTypes = GetGroupItemPropertiesOrBlank(PropertyTreeRoot.SystemFamilyTypesGroupItem, lowestLevelElementEntities);
				var materials = GetGroupItemPropertiesOrBlank(PropertyTreeRoot.Materials, lowestLevelElementEntities);
				var fillPatterns = GetGroupItemPropertiesOrBlank(PropertyTreeRoot.FillPatterns, lowestLevelElementEntities);
				var linePatterns = GetGroupItemPropertiesOrBlank(PropertyTreeRoot.LinePatterns, lowestLevelElementEntities);
				var subcategories = GetGroupItemPropertiesOrBlank(PropertyTreeRoot.Subcategories, lowestLevelElementEntities);
				var invisibleLines = GetGroupItemPropertiesOrBlank(PropertyTreeRoot.LineStyles, lowestLevelElementEntities);
				var parameters = GetGroupItemPropertiesOrBlank(PropertyTreeRoot.SharedParameters, lowestLevelElementEntities);
				var viewFilters = GetGroupItemPropertiesOrBlank(PropertyTreeRoot.ViewFilters, lowestLevelElementEntities);
				var loadClassifications = GetGroupItemPropertiesOrBlank(PropertyTreeRoot.LoadClassifications, lowestLevelElementEntities);
				var viewTemplates = GetGroupItemPropertiesOrBlank(PropertyTreeRoot.ViewTemplates, lowestLevelElementEntities);


				// Union removes duplicates using the items' equality, so an item reachable from
				// two groups is returned once. The result is evaluated lazily on each enumeration.
				return families
					.Union(systemFamilyTypes)
					.Union(materials)
					.Union(fillPatterns)
					.Union(linePatterns)
					.Union(subcategories)
					.Union(invisibleLines)
					.Union(linePatterns)
					.Union(parameters)
					.Union(viewFilters)
					.Union(viewTemplates)
					.Union(loadClassifications);
			}

			// Without a tree, an empty list is returned rather than null.
			return new List<IPropertyItem>();
		}

		/// <summary>
		/// Retrieve all items from all property types
		/// </summary>
		public virtual IEnumerable<IPropertyItem> GetAllMappablePropertyTypeEntitites()
		{
			if (PropertyTreeRoot != null)
			{
				var families = GetGroupItemPropertiesOrBlank(PropertyTreeRoot.ExternalFamiliesGroupItem, true);
				// For external families, both the lowest-level entities and the higher-level ones
				// are included, so mappings held at either level are counted. Every other group
				// uses only the lowest level.
				var families_false = GetGroupItemPropertiesOrBlank(PropertyTreeRoot.ExternalFamiliesGroupItem, false);
				var systemFamilyTypes = GetGroupItemPropertiesOrBlank(PropertyTreeRoot.SystemFamilyTypesGroupItem, true);
				var materials = GetGroupItemPropertiesOrBlank(PropertyTreeRoot.Materials, true);
				var fillPatterns = GetGroupItemPropertiesOrBlank(PropertyTreeRoot.FillPatterns, true);
				var linePatterns = GetGroupItemPropertiesOrBlank(PropertyTreeRoot.LinePatterns, true);
				var subcategories = GetGroupItemPropertiesOrBlank(PropertyTreeRoot.Subcategories, true);
				var invisibleLines = GetGroupItemPropertiesOrBlank(PropertyTreeRoot.LineStyles, true);
				var parameters = GetGroupItemPropertiesOrBlank(PropertyTreeRoot.SharedParameters, true);
				var viewFilters = GetGroupItemPropertiesOrBlank(PropertyTreeRoot.ViewFilters, true);
				var loadClassifications = GetGroupItemPropertiesOrBlank(PropertyTreeRoot.LoadClassifications, true);
				var viewTemplates = GetGroupItemPropertiesOrBlank(PropertyTreeRoot.ViewTemplates, true);


				return families
					.Union(families_false)
					.Union(systemFamilyTypes)
					.Union(materials)
					.Union(fillPatterns)
					.Union(linePatterns)
					.Union(subcategories)
					.Union(invisibleLines)
					.Union(linePatterns)
					.Union(parameters)
					.Union(viewFilters)
					.Union(viewTemplates)
					.Union(loadClassifications);
			}

			return new List<IPropertyItem>();
		}

        /// <summary>
        /// Retrieve all items for specified property type
        /// </summary>
        public virtual IEnumerable<IPropertyItem> GetAllPropertyTypeEntitites(bool lowestLevelElementEntities, PropertyType propertyType)
		{
			// Each type maps to exactly one group. Types not listed here, including project
			// parameters, return null instead of an empty sequence, so callers must check for
			// null.
			if (propertyType == PropertyType.ExternalFamily)
			{
				return GetGroupItemPropertiesOrBlank(PropertyTreeRoot.ExternalFamiliesGroupItem, lowestLevelElementEntities);
			}

			if (propertyType == PropertyType.SystemFamily)
			{
				return GetGroupItemPropertiesOrBlank(PropertyTreeRoot.SystemFamilyTypesGroupItem, lowestLevelElementEntities);
			}

			if (propertyType == PropertyType.Material)
			{
				return GetGroupItemPropertiesOrBlank(PropertyTreeRoot.Materials, lowestLevelElementEntities);
			}

			if (propertyType == PropertyType.FillPattern)
			{
				return GetGroupItemPropertiesOrBlank(PropertyTreeRoot.FillPatterns, lowestLevelElementEntities);
			}

			if (propertyType == PropertyType.LinePattern)
			{
				return GetGroupItemPropertiesOrBlank(PropertyTreeRoot.LinePatterns, lowestLevelElementEntities);
			}

			if (propertyType == PropertyType.Subcategory)
			{
				return GetGroupItemPropertiesOrBlank(PropertyTreeRoot.Subcategories, lowestLevelElementEntities);
			}

			if (propertyType == PropertyType.LineStyle)
			{
				return GetGroupItemPropertiesOrBlank(PropertyTreeRoot.LineStyles, lowestLevelElementEntities);
			}

			if (propertyType == PropertyType.SharedParameter)
			{
				return GetGroupItemPropertiesOrBlank(PropertyTreeRoot.SharedParameters, lowestLevelElementEntities);
			}

			if (propertyType == PropertyType.ViewFilter)
			{
				return GetGroupItemPropertiesOrBlank(PropertyTreeRoot.ViewFilters, lowestLevelElementEntities);
			}

			if (propertyType == PropertyType.LoadClassification)
			{
				return GetGroupItemPropertiesOrBlank(PropertyTreeRoot.LoadClassifications, lowestLevelElementEntities);
			}

			if (propertyType == PropertyType.ViewTemplate)
			{
				return GetGroupItemPropertiesOrBlank(PropertyTreeRoot.ViewTemplates, lowestLevelElementEntities);
			}

			return null;
		}

		/// <summary>
		/// Returns a summary of in-memory changes
		/// </summary>
		public virtual PropertySummaries PropertySummaries { get; } = new PropertySummaries();

		protected async Task<MappingSet> GetMappingAndProjectMapsetInfoAsync(Document document)
		{
			MappingSet mapSet = null;
			var workspaceInfo = Context.GuardianContext.WorkspaceInfo;

			// Initialize SOAP session context
			var sDocumentCookie = MappingHelper.GetSoapDocumentCookie(document);
			// Without a document cookie, nothing is looked up and the result is null.
			if (!string.IsNullOrEmpty(sDocumentCookie))
			{
				// The project info is looked up and kept among the open projects. Only an active project replaces
				// SessionMappingSet. Otherwise the previous session set is kept and null is
				// returned.
				if (SessionLightCache.Instance.GetProjectInfo(sDocumentCookie, true, "GetMappingAndProjectMapsetInfoAsync")?.IsActive == true)
				{
					mapSet = SessionLightCache.Instance.GetMappingSetByProjectCookie(sDocumentCookie);
					SessionMappingSet = new EntityMappingWorkingSet(Context.GuardianPropertyManager, mapSet);
				}
			}

			// All work above runs synchronously, and the result is only wrapped in a completed
			// task.
			return await Task.FromResult(mapSet);
		}

		// Flatten GroupItems and select only the relevant items from the Property Tree Control
		public static IEnumerable<IPropertyItem> GetGroupItemPropertiesOrBlank(IPropertyTypeGroupItem groupItem, bool lowestLevelElementEntities)
		{
			// A null group gives an empty list, so the typed getters below are safe to call before
			// the tree exists.
			return groupItem?.GetFlatListOfElementEntities(lowestLevelElementEntities) ?? new List<IPropertyItem>();
		}

		/// <summary>
		/// Get flat list of all External families 
		/// </summary>
		/// <param name="lowestLevelElementEntities"></param>
		/// <returns></returns>
		public virtual IEnumerable<IPropertyItem> GetExternalFamiliesEntities(bool lowestLevelElementEntities = true)
		{
			return GetGroupItemPropertiesOrBlank(PropertyTreeRoot?.ExternalFamiliesGroupItem, lowestLevelElementEntities);
		}

		/// <summary>
		/// Get flat list of all System Family Types 
		/// </summary>
		/// <param name="lowestLevelElementEntities"></param>
		/// <returns></returns>
		public virtual IEnumerable<IPropertyItem> GetSystemFamilyEntities(bool lowestLevelElementEntities = true)
		{
			return GetGroupItemPropertiesOrBlank(PropertyTreeRoot?.SystemFamilyTypesGroupItem, lowestLevelElementEntities);
		}

		/// <summary>
		/// All View Templates
		/// </summary>
		/// <param name="lowestLevelElementEntities"></param>
		/// <returns></returns>
		public virtual IEnumerable<IPropertyItem> GetViewTemplateEntities(bool lowestLevelElementEntities = true)
		{
			return GetGroupItemPropertiesOrBlank(PropertyTreeRoot?.ViewTemplates, lowestLevelElementEntities);
		}

		/// <summary>
		/// All View Filters
		/// </summary>
		/// <param name="lowestLevelElementEntities"></param>
		/// <returns></returns>
		public virtual IEnumerable<IPropertyItem> GetViewFilterEntities(bool lowestLevelElementEntities = true)
		{
			return GetGroupItemPropertiesOrBlank(PropertyTreeRoot?.ViewFilters, lowestLevelElementEntities);
		}

		/// <summary>
		/// All Load Classifications
		/// </summary>
		/// <param name="lowestLevelElementEntities"></param>
		/// <returns></returns>
		public virtual IEnumerable<IPropertyItem> GetLoadClassificationEntities(bool lowestLevelElementEntities = true)
		{
			return GetGroupItemPropertiesOrBlank(PropertyTreeRoot?.LoadClassifications, lowestLevelElementEntities);
		}

		/// <summary>
		/// All Fill Patterns
		/// </summary>
		/// <param name="lowestLevelElementEntities"></param>
		/// <returns></returns>
		public virtual IEnumerable<IPropertyItem> GetFillPatternEntities(bool lowestLevelElementEntities = true)
		{
			return GetGroupItemPropertiesOrBlank(PropertyTreeRoot?.FillPatterns, lowestLevelElementEntities);
		}

		/// <summary>
		/// All Line Style
		/// </summary>
		/// <returns></returns>
		public virtual IEnumerable<IPropertyItem> GetLineStyleEntities(bool lowestLevelElementEntities = true)
		{
			return GetGroupItemPropertiesOrBlank(PropertyTreeRoot?.LineStyles, lowestLevelElementEntities);
		}

		/// <summary>
		/// All Line Patterns
		/// </summary>
		/// <returns></returns>
		public virtual IEnumerable<IPropertyItem> GetLinePatternEntities(bool lowestLevelElementEntities = true)
		{
			return GetGroupItemPropertiesOrBlank(PropertyTreeRoot?.LinePatterns, lowestLevelElementEntities);
		}

		/// <summary>
		/// All Materials
		/// </summary>
		/// <returns></returns>
		public virtual IEnumerable<IPropertyItem> GetMaterialEntities(bool lowestLevelElementEntities = true)
		{
			return GetGroupItemPropertiesOrBlank(PropertyTreeRoot?.Materials, lowestLevelElementEntities);
		}

		/// <summary>
		/// All Invisible Lines
		/// </summary>
		/// <param name="lowestLevelElementEntities"></param>
		/// <returns></returns>
		public virtual IEnumerable<IPropertyItem> GetSubcategoryEntities(bool lowestLevelElementEntities = true)
		{
			return GetGroupItemPropertiesOrBlank(PropertyTreeRoot?.Subcategories, lowestLevelElementEntities);
		}

		/// <summary>
		/// All Invisible Lines
		/// </summary>
		/// <param name="lowestLevelElementEntities"></param>
		/// <returns></returns>
		public virtual IEnumerable<IPropertyItem> GetLineStylesEntities(bool lowestLevelElementEntities = true)
		{
			return GetGroupItemPropertiesOrBlank(PropertyTreeRoot?.LineStyles, lowestLevelElementEntities);
		}

		/// <summary>
		/// All Parameters
		/// </summary>
		/// <param name="lowestLevelElementEntities"></param>
		/// <returns></returns>
		public virtual IEnumerable<IPropertyItem> GetSharedParameterEntities(bool lowestLevelElementEntities = true)
		{
			return GetGroupItemPropertiesOrBlank(PropertyTreeRoot?.SharedParameters, lowestLevelElementEntities);
		}

		/// <summary>
		/// Handle property item content updates
		/// </summary>
		/// <param name="propertyItems"></param>
		public virtual void HandlePropertiesUpdated(List<IPropertyItem> propertyItems)
		{
			// The acquired flag is reset on every item before the context-dependent steps, so
			// later steps see each item as not yet acquired.
			propertyItems.ForEach(x => x.InMemoryCHAcquired = false);
			// The invocation context decides which of the three steps apply. Invalidation runs
			// before the rescan, so the rescan works on a cleared cache.
			if (this.InvocationContext.Should_OnItemUpdate_InvalidateRelationCache())
			{
				RemoveElementsFromRelationshipCache(propertyItems);
			}

			if (this.InvocationContext.Should_OnItemUpdate_RescanRelationCache())
			{
				ReevaluateElementsFromRelationshipCache(propertyItems);
			}

			if (this.InvocationContext.Should_OnItemUpdate_RepopulateSyncInfo())
			{
				// The existing sync cache is kept, and only these items are repopulated.
				SyncDataProvider?.PopulateSyncItems(propertyItems);
			}

			// Update the engaged properties on the display
			propertyItems.ForEach(x => x.RefreshAllProperties());
		}

		/// <summary>
		/// Remove items from the relationship cache
		/// </summary>
		/// <param name="propertyItems"></param>
		public virtual void RemoveElementsFromRelationshipCache(List<IPropertyItem> propertyItems)
		{
			// default is null context - need not do anything
		}

		/// <summary>
		/// Reevaluate items from the relationship cache
		/// </summary>
		/// <param name="propertyItems"></param>
		public virtual void ReevaluateElementsFromRelationshipCache(List<IPropertyItem> propertyItems)
		{
			// default is null context - need not do anything
		}

		/// <summary>
		/// Handle property item content updates
		/// </summary>
		/// <param name="propertyItems"></param>
		public virtual void HandlePropertiesRemoved(List<IPropertyItem> propertyItems, bool removeFromCache)
		{
			// The order is: cache, data tree, visual tree, then subscribers. Listeners therefore
			// see the item already gone from both trees.
			if (removeFromCache)
			{
				RemoveElementsFromRelationshipCache(propertyItems);
			}

			PropertyTreeRoot.HandlePropertiesRemoved(propertyItems);
			VisualTreePrimary?.HandlePropertiesRemoved(propertyItems);
			PropertyItemsRemovedEvent?.Invoke(propertyItems);
		}

		/// <summary>
		/// Check if supplied entity is a destination in any of the mappings in content-descriptor
		/// </summary>
		/// <param name="interseptedEntity"></param>
		/// <returns></returns>
		public virtual bool IsEntityDestinationToAnyMapping(IPropertyItem interseptedEntity)
		{
			// Lookup is by the identifier derived from the item's UPI, not by item reference.
			var key = interseptedEntity.UPI.AsPropertyIdentifier();
			return this.PropertyTreeRoot.IsEntityDestinationToAnyMapping(key);
		}

		/// <summary>
		/// Handle an instance of entity Mapping/s change
		/// </summary>
		/// <param name="propertyItem"></param>
		public virtual void HandleEntityMappingChanged(IPropertyItem propertyItem)
		{
			// Don't do any post-processing until after Init
			if (InitCompleted)
			{
				// Update summaries				
				if (propertyItem != null)
				{
					ReassessRenameCandidates(new List<IPropertyBaseItem>() { propertyItem });
				}

				// Each of the three summaries enumerates the mappable items again.
				PropertySummaries.MappedItemsCount = GetAllMappablePropertyTypeEntitites()?.Count(x => x.IsMapped) ?? 0;

				// An item counts as dirty if it is allowed this time, if its mapping container is
				// dirty, or if it had an original source but is no longer mapped, which is a
				// removed mapping.
				PropertySummaries.HasAnyDirtyMappings = GetAllMappablePropertyTypeEntitites()?.Any
				(
					x => x.AllowThisTime || x.MappingContainer?.IsDirty == true
						|| x.original_SourcePropertyIdentifier != null && x.IsMapped == false
				) ?? false;

				PropertySummaries.HasAnyExistingUnchangedMapping = GetAllMappablePropertyTypeEntitites()?.Any
				(
					x => x.IsMapped && (x).IsExistingAndUnchangedMapping
				) ?? false;

				// Performe refreshes
				this.PropertySummaries.RefreshProperty(nameof(PropertySummaries.MappedItemsCount));

				// Handle revert presence
				RaiseMappingChanged();
			}
		}

		public virtual void PerformSummaryCounts()
		{
			// Summary counts
			PropertySummaries.NonDeletableElementCount = this.GetAllPropertyTypeEntitites(true)?.Where(x => x.IsHardUsed_CannotDelete)?.Count() ?? 0;
			// Any lowest-level item with a usage count of zero sets this flag. An empty tree gives
			// false.
			PropertySummaries.HasUnusedProperties = this.GetAllPropertyTypeEntitites(true).Any(x => x.PropertyUsageCount == 0);
		}

		/// <summary>
		/// Fire propertychanges fot has-properties -- implement this for extension in dervied classes if need be plus make the actual property itself as virtual to mark to be trivial
		/// </summary>
		public virtual void RefreshHasProperties()
		{
			RefreshProperty(nameof(HasMaterials));
			RefreshProperty(nameof(HasLinePatterns));
			RefreshProperty(nameof(HasFillPatterns));
			RefreshProperty(nameof(HasSubcategories));
			RefreshProperty(nameof(HasLineStyles));
			RefreshProperty(nameof(HasSharedParameters));
			RefreshProperty(nameof(HasViewTemplates));
			RefreshProperty(nameof(HasViewFilters));
			RefreshProperty(nameof(HasSystemTypes));
			RefreshProperty(nameof(HasExternalTypes));
			RefreshProperty(nameof(HasLoadClassifications));

		}

		/// <summary>
		/// Fire propertychanges fot visible-properties -- implement this for extension in dervied classes if need be plus make the actual property itself as virtual to mark to be trivial
		/// </summary>
		public virtual void RefreshVisibilityProperties()
		{
			PropertyTreeRoot?.RefreshVisibilityProperties();
		}

		/// <summary>
		/// Filter by Functions and forget filtering condition 
		/// </summary>
		/// <param name="filterFunction">function to evaluate for an item to be still visible is true</param>
		/// <param name="filterFunction_parentItem">function only for Ctgy/Other parent item</param>
		public void IsolateElementsTemporaryByFunc(Func<IPropertyBaseItem, bool> filterFunction, Func<IPropertyBaseItem, bool> filterFunction_parentItem)
		{
			// The primary visual tree must exist. Visibility flags are refreshed afterwards so
			// bindings follow the new filter.
			VisualTreePrimary.FilterHierarchy(filterFunction, filterFunction_parentItem);
			RefreshVisibilityProperties();
		}

		/// <summary>
		/// Handle entity addition -- if not in-scope, still needs to persist
		/// </summary>
		/// <param name="propertyItem"></param>
		/// <param name="isInScope"></param>
		public virtual void HandlePropertyAdded(IPropertyItem propertyItem, bool isInScope)
		{
			if (isInScope)
			{
				// The visual tree is updated only when the data tree actually added the item,
				// which keeps the two trees from diverging with duplicates. Out-of-scope items are
				// not appended here.
				var added = this.PropertyTreeRoot.AppendToTree(propertyItem);
				if (added)
				{
					// Update the Visual Tree - if mapping info is not validated at this point - dont do the in-lining
					this.VisualTreePrimary?.AppendToTree(propertyItem, setIsAllowed: false);
				}
			}
		}

		/// <summary>
		/// Add an item to the visual tree - used primarily by the other-suggestions tree to show items form the main tree
		/// </summary>
		/// <param name="propertyItem"></param>
		/// <param name="setIsAllowed"></param>
		public void AppendToTree(IPropertyBaseItem propertyItem, bool setIsAllowed)
		{
			// The primary visual tree is updated only; the data tree is not touched.
			this.VisualTreePrimary?.AppendToTree(propertyItem, setIsAllowed: setIsAllowed);
		}

		/// <summary>
		/// Clear filter by Functions and revert to original filtering condition
		/// </summary>
		public virtual void ResetTemporaryVisiblity()
		{
			// Passing null for both functions removes the temporary filter.
			VisualTreePrimary.FilterHierarchy(null, null);
			RefreshVisibilityProperties();
		}

		#endregion

		#region Event Handlers

		// Note: Used for Inplace-mapping changes or Property-Mapping events via SyncDataProvider
		public virtual void RaiseMappingChanged()
		{
			// Raise event that mapping changed
			MappingChanged?.Invoke(this, new EventArgs());
		}

		#endregion

		#region Rename Candidate Management

		/// <summary>
		/// Internal rename
		/// </summary>
		/// <param name="propertyTypesToReassess"></param>
		/// <returns></returns>
		public List<IPropertyItem> GetRenameCandidateProperties(List<PropertyType> propertyTypesToReassess)
		{
			var dem = DEM;
			List<IPropertyItem> entities = new List<IPropertyItem>();
			// Candidates from every bucket are concatenated in this fixed order. Duplicates across
			// buckets are not removed.
			var entities2 = PropertyTreeRoot.ExternalFamiliesGroupItem.GetEntitiesForMainDocumentLevelRenameAcrossBuckets(dem, propertyTypesToReassess);
			entities.AddRange(entities2);

			entities2 = PropertyTreeRoot.SystemFamilyTypesGroupItem.GetEntitiesForMainDocumentLevelRenameAcrossBuckets(dem, propertyTypesToReassess);
			entities.AddRange(entities2);

			entities2 = PropertyTreeRoot.ViewFilters.GetEntitiesForMainDocumentLevelRenameAcrossBuckets(dem, propertyTypesToReassess);
			entities.AddRange(entities2);

			entities2 = PropertyTreeRoot.LoadClassifications.GetEntitiesForMainDocumentLevelRenameAcrossBuckets(dem, propertyTypesToReassess);
			entities.AddRange(entities2);

			entities2 = PropertyTreeRoot.ViewTemplates.GetEntitiesForMainDocumentLevelRenameAcrossBuckets(dem, propertyTypesToReassess);
			entities.AddRange(entities2);


			entities2 = PropertyTreeRoot.FillPatterns.GetEntitiesForMainDocumentLevelRenameAcrossBuckets(dem, propertyTypesToReassess);
			entities.AddRange(entities2);

			entities2 = PropertyTreeRoot.LinePatterns.GetEntitiesForMainDocumentLevelRenameAcrossBuckets(dem, propertyTypesToReassess);
			entities.AddRange(entities2);

			entities2 = PropertyTreeRoot.Materials.GetEntitiesForMainDocumentLevelRenameAcrossBuckets(dem, propertyTypesToReassess);
			entities.AddRange(entities2);

			entities2 = PropertyTreeRoot.Subcategories.GetEntitiesForMainDocumentLevelRenameAcrossBuckets(dem, propertyTypesToReassess);
			entities.AddRange(entities2);

			entities2 = PropertyTreeRoot.LineStyles.GetEntitiesForMainDocumentLevelRenameAcrossBuckets(dem, propertyTypesToReassess);
			entities.AddRange(entities2);

			return entities;
		}

		private List<IPropertyBaseItem> ItemsToReassessRenameCandidates
		{
			get => _itemsToReassessRenameCandidates;
			set
			{
				if (Equals(_itemsToReassessRenameCandidates, value))
				{
					return;
				}

				_itemsToReassessRenameCandidates = value;

				// Inform everyone of the change
				RefreshProperty(nameof(ItemsToReassessRenameCandidates));
			}
		}

		private bool SuspendRenameCandidateEvaluation
		{
			get => _suspendRenameCandidateEvaluation;
			set
			{
				if (_suspendRenameCandidateEvaluation == value)
				{
					return;
				}

				_suspendRenameCandidateEvaluation = value;

				// Inform everyone of the change
				RefreshProperty(nameof(SuspendRenameCandidateEvaluation));
			}
		}

		/// <summary>
		/// Start deferred evaluation of rename candidates - internal nesting is not handled; intended to handle bulk edits 
		/// </summary>
		public bool BeginSuspension_ReassessRenameCandidates()
		{
			// Returns true only for the call that actually started the suspension. A second Begin
			// while already suspended returns false and keeps the existing buffer. Only the caller
			// that got true should call an End method, because nesting is not counted.
			if (this.SuspendRenameCandidateEvaluation == false)
			{
				this.ItemsToReassessRenameCandidates = new List<IPropertyBaseItem>();
				this.SuspendRenameCandidateEvaluation = true;
				return true;
			}

			return false;
		}

		/// <summary>
		/// End deferred evaluation of rename candidates - internal nesting is not handled; intended to handle bulk edits 
		/// </summary>
		public void EndSuspension_ReassessRenameCandidates()
		{
			if (this.SuspendRenameCandidateEvaluation == true)
			{
				// The flag is cleared before reassessing. Otherwise ReassessRenameCandidates would
				// see the suspension still active and just append the buffer to itself again.
				this.SuspendRenameCandidateEvaluation = false;
				if (this.ItemsToReassessRenameCandidates?.Any() == true)
				{
					// reassess the limited set of (distinct) items over session lifecycle
					this.ReassessRenameCandidates(this.ItemsToReassessRenameCandidates.Distinct().ToList());

					// Refresh the summaries of each one of these items as well
					this.ItemsToReassessRenameCandidates.ForEach(x =>	(x as IPropertyItem)?.RefreshDescriptionProperties()	);

					// Clean up
					this.ItemsToReassessRenameCandidates?.Clear();
				}
			}
		}

		/// <summary>
		/// Ends the suspension and throws away everything buffered, without any reassessment or
		/// refresh. Use it when the bulk edit is abandoned.
		/// </summary>
		public void EndSuspension_ReassessRenameCandidates_truncate()
		{
			if (this.SuspendRenameCandidateEvaluation == true)
			{
				this.SuspendRenameCandidateEvaluation = false;
				// The flag goes off before the buffer is cleared, so later calls evaluate
				// immediately again.
				this.ItemsToReassessRenameCandidates?.Clear();
			}
		}

		/// <summary>
		/// Assess rename candidates as their context has likely changed
		/// </summary>
		public virtual void ReassessRenameCandidates(List<IPropertyBaseItem> forSubset = null)
		{
			if (this.SuspendRenameCandidateEvaluation == false)
			{
				// With no subset, the type filter stays null and is passed through as null. It is
				// not turned into an empty list. Items whose PropertyType is null are left out of
				// the filter.
				List<PropertyType> propertyTypesToReassess = forSubset?.Where(x => x.PropertyType != null).Select(x => x.PropertyType.Value).Distinct().ToList();
				var renameCandidateProperties = GetRenameCandidateProperties(propertyTypesToReassess);

				// Candidates are collected first and then handed to the tree together with the
				// subset. The HasTransitiveMapping notification comes after this call so bindings
				// read the reassessed state.
				PropertyTreeRoot.ReassessRenameCandidates(renameCandidateProperties, forSubset);
				RefreshProperty(nameof(HasTransitiveMapping));

				// Refresh the pertinent ones
				renameCandidateProperties.ForEach(x => x?.RefreshDescriptionProperties());
				forSubset?.ForEach(x => (x as IPropertyItem)?.RefreshDescriptionProperties());
			}
			else if (this.ItemsToReassessRenameCandidates != null && forSubset != null && forSubset.Any() == true)
			{
				// Append to the list in suspended mode (possibly duplicated)
				this.ItemsToReassessRenameCandidates.AddRange(forSubset);
			}
		}

		#endregion

		public void RegisterForElementRelationCacheEvents()
		{
			if (this.DocumentLevelElementRelationStore != null)
			{
				// Handlers are added on each call, so calling this twice makes each event fire
				// twice. Dispose removes one registration per event.
				this.DocumentLevelElementRelationStore.ElementConsumerListUpdated += DocumentLevelElementRelationStore_ElementConsumerListUpdated;
				this.DocumentLevelElementRelationStore.ElementConsumedListUpdated += DocumentLevelElementRelationStore_ElementConsumedListUpdated;
			}
		}

		private void UnregisterForElementRelationCacheEvents()
		{
			if (this.DocumentLevelElementRelationStore != null)
			{
				this.DocumentLevelElementRelationStore.ElementConsumerListUpdated -= DocumentLevelElementRelationStore_ElementConsumerListUpdated;
				this.DocumentLevelElementRelationStore.ElementConsumedListUpdated -= DocumentLevelElementRelationStore_ElementConsumedListUpdated;
			}
		}

		private IPropertyItem SearchForItemByUPI(UniversalPropertyInfo upi)
		{
			if (upi != null)
			{
				var propertyType = upi.PropertyType;
				{
					// Lookup goes through the entity manager with its second argument false.
					return DEM.GetPropertyItemByUPI(upi, false);
				}
			}

			return null;
		}

		#region Handle Cache Events
		private void DocumentLevelElementRelationStore_ElementConsumerListUpdated(UniversalPropertyInfo elementUPI, RelationDetailSet relationDetailSet)
		{
			var propertyItem = SearchForItemByUPI(elementUPI);

			// A UPI that cannot be resolved still reaches the overload below, so the
			// unused-property summary is recalculated anyway.
			DocumentLevelElementRelationStore_ElementConsumerListUpdated(propertyItem, relationDetailSet);
		}

		/// <summary>
		/// Acquire usage count and other information from the relation cache
		/// </summary>
		protected virtual void AcquireUsageCountFromRelationStore()
		{
		}

		/// <summary>
		/// Manage decisions about whether an item has hard-dependencies
		/// </summary>
		/// <param name="propertyItem"></param>
		/// <param name="relationDetailSet"></param>
		private void DocumentLevelElementRelationStore_ElementConsumerListUpdated(IPropertyItem propertyItem, RelationDetailSet relationDetailSet)
		{
			// Only a resolved item gets the usage update. The summary below runs for every event.
			if (propertyItem != null)
			{
				// Delegate to element for processing - and this delegate may delegate further
				propertyItem.PropertyItemUsageUpdated(relationDetailSet);
			}

			// Evaluate unused properties after analysis
			this.PropertySummaries.HasUnusedProperties = this.GetAllPropertyTypeEntitites(true).Any(x => x.PropertyUsageCount == 0);
		}

        private void DocumentLevelElementRelationStore_ElementConsumedListUpdated(UniversalPropertyInfo elementUPI, RelationDetailSet relationDetailSet)
        {
		}

		#endregion

		#region Mapping Management

		public async Task SaveMappingAsync(bool bufferChanges = false)
		{
			// Saving happens only in Normal mode and only when a session set exists. In every
			// other mode this returns without persisting.
			if (SessionMappingSet != null && InteractionMode == GuardianInteractionMode.Normal)
			{
				// ConfigureAwait(false) means the code after the await may run off the UI thread.
				await SessionMappingSet.SavePermanentMappings(bufferChanges).ConfigureAwait(false);
			}
		}

		#endregion

		/// <summary>
		/// Check if the scanned items are hardUsed in the derived class if applicable
		/// </summary>
		/// <param name="limitedList"></param>
		public virtual void CheckScannedItemsForHardUsed(List<IPropertyItem> limitedList)
		{
			// Do nothing - implement in derived classes if support/applicability
		}

		#region Methods

		/// <summary>
		/// Returns null when the element or category does not correspond to a supported property
		/// type.
		/// </summary>
		public abstract PropertyType? GetPropertyTypeFromElement(IDocumentWrapper documentWrapper, object elementOrCategory);

		public abstract void Scan_FullScan(bool scanFamilies, bool calledForInit);

        /// <summary>
        /// The flag controls whether incoming items are left out of the destination set built from
        /// the selection.
        /// </summary>
        public abstract Soap.Mapping.MappingDestinationElementSet GetMappingElementsFromMainDocument(List<IPropertyItem> SelectedEntities, bool removeInComingItems);

		public abstract Task<MappingSet> perform_GetMappingAndProjectMapsetInfoAsync(IDocumentWrapper documentWrapper);

		/// <summary>
		/// Scan and preset suggestions as inline/preview
		/// </summary>
		/// <param name="localUISettings"></param>
		/// <param name="forPropertyTypes"></param>
		/// <param name="forSubsetOfProperties"></param>
		/// <param name="forFamilyDuplicateDetection_nullForBoth">0 for non-existing; 1 for existing; null for both</param>
		public abstract void ScanForSuggestionsInline(PropertyExplorerUISettings localUISettings, List<PropertyType> forPropertyTypes, List<IPropertyItem> forSubsetOfProperties = null, bool? forFamilyDuplicateDetection_nullForBoth = true);

        /// <summary>
        /// Save a dialog UI states into a GPMS instance
        /// </summary>
        /// <returns></returns>
        public abstract IEnumerable<MappingSet> GetSelectedMappingSets(); // actually a single instance

        /// <summary>
        /// Push UI back into the Content Descriptor Context
        /// </summary>
        /// <param name="mappingSets">pass singleton</param>
        public abstract void EnsureMappings(IEnumerable<MappingSet> mappingSets);

        /// <summary>
        /// Push UI back into the Content Descriptor Context
        /// </summary>
        /// <param name="newMapsetList"></param>
        /// <returns></returns>
        public abstract bool UpdateSecondaryMapsets(List<MappingSet> newMapsetList, bool checkConflict = false);

		#endregion

		/// <summary>
		/// Persistent working set
		/// </summary>
		public virtual ComparativeViewModel Comparative { get; set; }
		/// <summary>
		/// Persistent working set
		/// </summary>
		public virtual List<MappingAct> MappingActs { get; set; }
		/// <summary>
		/// Persistent working set
		/// </summary>
		public virtual DuplicateDetectionSummary DuplicateDetectionSummary { get; set; }
		/// <summary>
		/// Ctor
		/// </summary>
		protected GuardianPropertyManager()
		{
		}

        /// <summary>
        /// Ensure change-records and optionally remote operation
        /// </summary>
		public void EnsureChangeRecords()
		{
			// In incoming or duplicate-detection contexts, records are made for every mappable
			// item before any change is applied, together with the changesets from the invocation
			// context.
			if (this.InvocationContext.IsIncomingContext || this.InvocationContext.IsDuplicateDetectionContext)
			{
                // Ensure records BEFORE any actual changes incurred !!!
                var dem = this.DEM;
                var items = this.GetAllMappablePropertyTypeEntitites();
                // Entries that are not IChangeset become null through the cast and are then
                // filtered out.
                var changesets = this.InvocationContext.EventChangesetList?.Select(x => x as IChangeset).WhereNN().ToList();
                dem.EnsureChangeRecords(items, changesets);
            }
			else
			{
				// In other contexts, records are made only for items that are currently mapped,
				// without changesets.
				this.DEM.EnsureChangeRecords(this.GetAllMappablePropertyTypeEntitites().Where(x => x.IsMapped), null);
			}
		}

        /// <summary>
        /// Item is well and truly HardUsed - or it be a cleanup mapping - so need not be anymore even if it is something that relied on it -- remove mapping
        /// </summary>
        public static bool RemoveMappingOnToBeHardUsed(IPropertyItem entity, bool removeTransitiveAsWellNonRename = false)
		{
            // The cast is to IMappableItem. An entity without a mapping container counts as not
            // being a rename candidate.
            var renameCandidate = (entity as IMappableItem).MappingContainer?.IsRenameCandidate == true;
            // The mapping is removed when it is a cleanup mapping. When the flag is set, a
            // non-rename mapping is removed as well. Rename candidates survive unless they are
            // cleanup mappings.
            if (entity.IsMapped && (entity.IsCleanupMapping || (removeTransitiveAsWellNonRename && renameCandidate == false)))
			{
				// Remove mapping updating the primary tree
				(entity as IMappableItem).DetachMapping(entity.GPM, false, false);
                return true;
			}

            return false;
		}

		#region IDisposable Members

		/// <summary>
		/// Dispose of contents
		/// </summary>
		public void Dispose()
		{
			// Only the relation-store subscriptions are released. The trees, the session set and
			// the sync provider are left as they are.
			UnregisterForElementRelationCacheEvents();
		}
		#endregion
	}
}
