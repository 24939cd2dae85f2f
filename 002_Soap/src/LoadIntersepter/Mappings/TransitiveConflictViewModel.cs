/*
 * Builds the tree shown by the transitive conflict dialog from a collection of mapping previews.
 * Each working set becomes a root node, its previews are grouped by property type, and for a few
 * property types they are grouped again by parent name. Each leaf pairs a preview's old and new
 * mapping. A leaf is flagged when its old mapping matches a live mapping in the set's session
 * layer, and it gets the original details when the old mapping matches the cloud copy. The
 * constructor builds the tree at once, so both inputs must be supplied before it runs, and every
 * level is then sorted by caption.
 */
#region Namespace Declarations

using Soap.GuardianPropertyContract;
using Soap.LoadIntersepter.InterseptedElements;
using Soap.Mapping;
using Soap.MVVM;
using Soap.NewDocLoader.Explorer;
using Soap.PropertyRepresentation;
using MelreNix.Model;

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

#endregion

namespace Soap.LoadIntersepter.Mappings
{
    public class TransitiveConflictViewModel : ViewModelBase
    {

        #region Private Members

        WorkingSetMappingPreviewCollection _transitiveEffectList;
        GuardianPropertyManager _guardianProjectProperty;
        /// <summary>
        /// Root nodes of the tree, one per working set, rebuilt from scratch by PrepareMappingTree.
        /// </summary>
        List<ItemNode> _setWisePropertyTypeNodes;
        private ObservableCollection<ItemNode> _selectedElements;

        #endregion

        #region Public Properties

        public WorkingSetMappingPreviewCollection TransitiveEffectList
        {
            get => _transitiveEffectList;
            set
            {
                // Assigning an equal value is ignored, so no change notification is raised; the
                // other setters follow the same rule.
                if (Equals(_transitiveEffectList, value)) return;
                _transitiveEffectList = value;
                this.RefreshProperty(() => TransitiveEffectList);
            }
        }

        public GuardianPropertyManager GuardianProjectProperty
        {
            get => _guardianProjectProperty;
            set
            {
                if (Equals(_guardianProjectProperty, value)) return;
                _guardianProjectProperty = value;
                this.RefreshProperty(() => GuardianProjectProperty);
            }
        }

        public List<ItemNode> SetWisePropertyTypeNodes
        {
            get => _setWisePropertyTypeNodes;
            set
            {
                if (Equals(_setWisePropertyTypeNodes, value)) return;
                _setWisePropertyTypeNodes = value;
                this.RefreshProperty(() => SetWisePropertyTypeNodes);
            }
        }

       
        public ObservableCollection<ItemNode> SelectedElements
        {
            get => _selectedElements;
            set
            {
                if (Equals(_selectedElements, value)) return;
                _selectedElements = value;
                this.RefreshProperty(() => SelectedElements);

                // Raised again by name so listeners bound by name also refresh when the
                // selection collection is replaced.
                RefreshProperty(nameof(SelectedElements));
            }
        }
        #endregion

        #region Constructor
        public TransitiveConflictViewModel(WorkingSetMappingPreviewCollection transitiveEffectList, 
            GuardianPropertyManager guardianProjectProperty)
        {

            this.TransitiveEffectList = transitiveEffectList;
            this.GuardianProjectProperty = guardianProjectProperty;
            this.SelectedElements = new ObservableCollection<ItemNode>();
            this.PrepareMappingTree();
        }
        #endregion

        /// <summary>
        /// Finds the first intercepted item of the given property type under the guardian tree
        /// root. It then scans that item's flattened entities for one whose original source
        /// identifier conceptually equals the mapping's source identifier. Any missing link in the
        /// chain gives null. Every entity in the flat list must implement IMappableItem, or the
        /// cast throws.
        /// </summary>
        IPropertyItem GetEntityByMappingInfo(PropertyType propertyType, Models.MappingInfo mappingInfo)
        {
            SoapInterceptedItemBase intItem =
                this.GuardianProjectProperty
                ?.PropertyTreeRoot
                ?.Dependencies
                ?.OfType<SoapInterceptedItemBase>()
                ?.FirstOrDefault(x => x.PropertyType == propertyType);

            if (intItem != null)
            {
                foreach (IPropertyItem item in intItem.GetFlatListOfElementEntities(true))
                {
                    if (((IMappableItem)item).original_SourcePropertyIdentifier?.AreConceptuallyEqual(mappingInfo?.SourcePropertyIdentifier, false) == true)
                    {
                        return item;
                    }
                }
            }

            return null;
        }

        public void PrepareMappingTree()
        {
            // Starts a fresh list, so calling this again replaces the tree instead of appending to
            // it.
            this.SetWisePropertyTypeNodes = new List<ItemNode>();


            // TransitiveEffectList must be non-null here, since it is dereferenced without a
            // check.
            foreach (var mappingPreviewSet in this.TransitiveEffectList.WorkingSetMappingPreviewList)
            {
                
                EntityMappingWorkingSet entityMappingWorkingSet = mappingPreviewSet.MappingWorkingSet;
                // If the working set is null, setMappings is null too, and no leaf will be flagged
                // as matching a session mapping.
                List<Models.MappingInfo> setMappings = entityMappingWorkingSet?.GetSessionMappingSet();
                List<PropertyTypeNode> propertyTypeNodes = new List<PropertyTypeNode>();

                // False sorts before true, so previews with no parent name come first, and within
                // a property type parentless entries are added ahead of grouped ones. Like the
                // next line, this reads the new mapping when a preview has no old one.
                foreach (MappingPreview mappingPreview in mappingPreviewSet.MappingPreviews.OrderBy(x => !string.IsNullOrEmpty((x.OldMappingInfo ?? x.NewMappingInfo)?.SourcePropertyIdentifier?.ParentName)))
                {
                    // The old mapping drives grouping and captions. The new mapping is used only
                    // for previews that add a mapping with no prior one.
                    Models.MappingInfo mappingInfo = mappingPreview.OldMappingInfo ?? mappingPreview.NewMappingInfo;

                    PropertyType? propertyType = mappingInfo?.MappingPropertyType;

                    // Previews whose mapping carries no property type are dropped and never reach
                    // the tree.
                    if (!propertyType.HasValue)
                        continue;

                    if (propertyType == PropertyType.Subcategory)
                    {
                        //LineStyle mappings is of category "Lines", but distinguished by their property type (which we cannot model)
                        if (Soap.Utils.RevitUtils.IsLineStyleCategory(mappingInfo?.SourcePropertyIdentifier?.CategoryId))
                        {
                            // Reclassified line styles get their own property type node. LineStyle
                            // is not a parent-grouped type, so these leaves sit directly under
                            // that node.
                            propertyType = PropertyType.LineStyle;
                        }
                    }

                    // Nodes are looked up per set, so all previews of one property type share a
                    // single node within that set.
                    PropertyTypeNode propertyTypeNode = propertyTypeNodes.FirstOrDefault(x => x.PropertyType == propertyType.Value);

                    if (propertyTypeNode == null)
                    {
                        propertyTypeNode = PropertyTypeNode.GetPropertyNode<PropertyTypeNode>(propertyType.Value);
                        propertyTypeNodes.Add(propertyTypeNode);
                    }

                    //===BEGIN: CALCULATE PARENT==============================================
                    IPropertyBaseItem parentNode = null;

                    // Parent grouping applies only to external families, system families and
                    // subcategories. All other leaves attach straight to the property type node.
                    if (IsParentNodeApplicable(propertyType.Value))
                    {
                        if (mappingInfo.SourcePropertyIdentifier.PropertyType == (int)PropertyType.TemplateParameter
                            && string.IsNullOrEmpty(mappingInfo.SourcePropertyIdentifier.ParentName))
                        {
                            //Work around: Type parameters parent name is EMPTY. They have the `static null` parent node (i.e.
                            //for some reason `Type Parameters` is not the parent of a type parameter mapping
                            parentNode = null;
                        }
                        else
                        {
                            // A null parent name falls back to the Others caption, but an empty
                            // one stays empty, so it forms its own group.
                            string parentName = GetParentNodeName(mappingInfo);

                            // Groups are matched by caption, so previews with the same parent name
                            // land under one shared node.
                            parentNode = propertyTypeNode.Dependencies.FirstOrDefault(x => x.Caption == parentName);

                            if (parentNode == null)
                            {
                                parentNode = new ItemNode(parentName, null);

                                propertyTypeNode.Dependencies.Add(parentNode);
                            }
                        }
                    }
                    //===END: CALCULATE PARENT==============================================

                    //This purpose to highlight the old mapping that has been modified (if any)
                    MappingTransitiveAndStateInfo mappingStateModel = new MappingTransitiveAndStateInfo();
                    mappingStateModel.ExistingMapping = mappingPreview.OldMappingInfo;
                    mappingStateModel.AffectedMapping = mappingPreview.NewMappingInfo;

                    // The old mapping is compared only against this set's session mappings; the
                    // permanent layer is not consulted here.
                    Models.MappingInfo matchingMappingInfo = this.GetConceptuallyMatchingExistingMapping(setMappings, mappingStateModel.ExistingMapping);
                    mappingStateModel.matchesWithAMapsetMapping = matchingMappingInfo != null;
                    
                    #region ========REFRESH MODEL VALUES============================ 
                    mappingStateModel.Caption = mappingInfo?.SourcePropertyIdentifier?.ItemName ;
                    mappingStateModel.ExplicitCaptionSuffix = mappingInfo?.SourcePropertyIdentifier?.ParentItemSuffix ;


                    // The original source, destination, author and date are filled only when an
                    // old mapping exists and is conceptually the same as the cloud copy. Otherwise
                    // they keep their defaults.
                    if (mappingPreview.OldMappingInfo != null && entityMappingWorkingSet?.IsConceptuallySameAsInCloud(mappingPreview.OldMappingInfo) == true)
                    {
                        mappingStateModel.Original_SourcePIOnLoad = mappingPreview.OldMappingInfo?.SourcePropertyIdentifier;
                        mappingStateModel.Original_DestPIOnLoad = mappingPreview.OldMappingInfo?.DestinationPropertyIdentifier;
                        mappingStateModel.Original_ModifiedBy = mappingPreview.OldMappingInfo?.ModifiedByName;
                        mappingStateModel.Original_ModifiedFriendlyDate = mappingPreview.OldMappingInfo?.ModifiedFriendlyDate;
                    }
                    #endregion

                    // A parent node exists only for grouped property types, so every other leaf
                    // hangs directly off its property type node.
                    if (parentNode != null)
                    {
                        parentNode.Dependencies.Add(mappingStateModel);
                    }
                    else
                    {
                        propertyTypeNode.Dependencies.Add(mappingStateModel);
                    }
                }

                // Sorts property types, parent groups and leaves by caption before they are
                // attached to the set node.
                propertyTypeNodes = Organize(propertyTypeNodes);

                ItemNode setWiseNode = new ItemNode(entityMappingWorkingSet.Caption, null);

                foreach (var propertyTypeNode in propertyTypeNodes)
                {
                    setWiseNode.AddDependency(propertyTypeNode);
                }

                // Adding to a List raises no notification. The sorted list assigned after the loop
                // is a new instance, so the setter notifies the view then.
                this.SetWisePropertyTypeNodes.Add(setWiseNode);
            }
            //===END: ITERATE EACH SET========================================
            
            //Sort it
            this.SetWisePropertyTypeNodes = this.SetWisePropertyTypeNodes.OrderBy(x => x.Caption).ToList();
        }


        //Sort recursively without ever losing dependence
        public static List<T> Organize<T>(List<T> nodes) where T : IPropertyBaseItem
        {
            // A null list is returned unchanged. Otherwise the nodes are sorted by caption, and
            // each node with children has its Dependencies replaced by a new sorted collection,
            // recursing to every depth. For example, children captioned B, A and C become A, B, C.
            // Because the collection is replaced rather than reordered, holders of the old
            // collection do not see the new order.
            if (nodes != null)
            {
                List<T> organizedNodes = nodes.OrderBy(x => x.Caption).ToList();

                foreach (var node in organizedNodes)
                {
                    if (node.Dependencies?.Any() == true)
                    {
                        List<IPropertyBaseItem> restOrganized = Organize(node.Dependencies?.ToList());

                        if (restOrganized != null)
                        {
                            node.Dependencies = new ObservableCollection<IPropertyBaseItem>(restOrganized);
                        }
                        else
                        {
                            node.Dependencies = null;
                        }
                    }
                }

                return organizedNodes;
            }
            
            return nodes;
        }

        /// <summary>
        /// Search for a mapping that is conceptually similar given a list of mappings.
        /// Returns the matching mapping or none.
        /// </summary>
        Models.MappingInfo GetConceptuallyMatchingExistingMapping(IList<Soap.Models.MappingInfo> mappingInfos, Models.MappingInfo mappingInfoToCompare)
        {
            if (mappingInfos != null)
            {
                // Skips mappings marked deleted, mappings whose MappingId is not above zero, and
                // mappings with unsaved model changes.
                foreach (Models.MappingInfo squareMing in mappingInfos.Where(x  => x.IsDeleted != true && x.MappingId > 0 && !x.IsModelDirty))
                {
                    if (Models.MappingInfo.AreConceptuallyEqual(squareMing, mappingInfoToCompare, true))
                    {

                        // Conceptual equality alone is not enough: the one-time flag must also
                        // agree. The first candidate meeting both tests is returned.
                        if (squareMing.IsOneTimeMapping == mappingInfoToCompare.IsOneTimeMapping)
                        {
                            return squareMing;
                        }

                    }
                }
            }

            return null;
        }

        public static bool IsParentNodeApplicable(PropertyType propertyType)
        {
            // Subcategory stays parent-grouped only while it keeps that type. Line-style entries
            // recast as LineStyle are not grouped.
            return (propertyType == PropertyType.ExternalFamily
                || propertyType == PropertyType.SystemFamily
                || propertyType == PropertyType.Subcategory);
        }

        public static string GetParentNodeName(Models.MappingInfo mappingInfo)
        {
            // For example, a ParentName of "Doors" gives "Doors", while a null ParentName or
            // identifier gives the localized Others caption.
            return mappingInfo?.SourcePropertyIdentifier?.ParentName ?? Properties.Resources.ContentLoader_View_Others;
        }
    }
}
