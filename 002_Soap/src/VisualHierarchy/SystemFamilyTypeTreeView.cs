/*
 * Builds the display tree for system family types: a root node with up to three category groups,
 * each filled with sorted child nodes whose property kind passes a filter. The filter is the
 * explicit list of preview kinds when that list is non-empty, and otherwise the global check for
 * syncable kinds; the same rule is used when creating cloud default nodes and when choosing
 * children. For a cloud-backed group, default nodes are created for the deeper headings before the
 * tree is read, so they appear among the dependencies that the groups are built from. Child nodes
 * are created on the associated window's dispatcher, and a group is attached only if it received
 * at least one child.
 */
using Soap.CloudProperties.Models;
using Soap.GuardianPropertyContract;
using Soap.MVVM;
using Soap.NewDocLoader.Explorer;
using Soap.Properties;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Soap.Utils;
using System.Windows.Threading;

namespace Soap.VisualHierarchy
{
    public class SystemFamilyTypeTreeView
    {
        /// <summary>
        /// Each access builds a new list; the order here is the order groups appear under the root.
        /// </summary>
        public static List<string> SecondLevelHeads { get { return new List<string>() { Resources.AnnotationSymbols, Resources.DetailItems, Resources.Viewports }; } }

        /// <summary>
        /// Entries are matched against captions and converted to property kinds, so each must equal
        /// the caption the kind lookup expects; two are plain strings rather than resources.
        /// </summary>
        public static List<string> ThirdLevelHeads
        {
            get
            {
                return new List<string>() {Resources.AngularDimensionStyle, Resources.DiameterDimensionStyle, Resources.LinearDimensionStyle,
                                            Resources.RadialDimensionStyle, Resources.Arrowhead, Resources.CalloutTag, Resources.ElevationTag,
                                            Resources.SectionTag, Resources.SpotCoordinates, Resources.SpotElevations, "Alignment Station Labels",
                                            Resources.SpotSlopes, Resources.Text, Resources.TagLabel, Resources.Revit_SystemFamily_Viewport, Resources.ViewReference,
                                            Resources.MultiRebarAnnotations, "Contour Labels", Resources.Grid, Resources.Level, Resources.FilledRegion};                                            
            }
        }

        public static PropertyHierarchyItem PrepareTreeView(GuardianPropertyManager guardianPropertyManager, IEnumerable<Models.GuardianPropertyKinds> previewPropertyKinds, IAssociatedWindow associatedWindow, bool hasLazyLoadedDependencies = false)
        {
            IConcretePropertyTypeGroupItem mainSystemFamily = guardianPropertyManager?.PropertyTreeRoot?.SystemFamilyTypesGroupItem;
            // Without a manager, tree root or system family group there is nothing to show and
            // null is returned.
            if (mainSystemFamily == null)
            {
                return null;
            }
            else
            {
                if (mainSystemFamily is CloudSystemFamilyTypeGroupItem cloudItem)
                {
                    foreach (string thirdLevelPropertyName in ThirdLevelHeads)
                    {
                        Models.GuardianPropertyKinds propertyKind = Soap.Utils.RevitUtils.GetGuardianPropertyKindEnum(thirdLevelPropertyName);
                        // A non-empty preview list takes priority; a null or empty list falls back
                        // to the syncable check.
                        if ((previewPropertyKinds != null && previewPropertyKinds.Any() ? previewPropertyKinds.Contains(propertyKind) : GlobalSync.IsSyncablePropertyKind(propertyKind)))
                        {
                            // Filled region nodes are placed under the Detail Items category;
                            // every other heading uses its own name as the category.
                            string associatedCategoryName = thirdLevelPropertyName == Resources.FilledRegion ? Resources.DetailItems : thirdLevelPropertyName;
                            cloudItem.CreateDefaultNodes(thirdLevelPropertyName, associatedCategoryName, hasLazyLoadedDependencies);
                        }
                    }
                }
                
                PropertyDisplayContext displayContext = new PropertyDisplayContext();
                // The shared display context is passed to every item created below, so hiding leaf
                // levels applies to the whole tree.
                displayContext.HideLeafLevelItems = true;

                PropertyHierarchyItem systemFamilyHierarchyItem = new PropertyHierarchyItem(mainSystemFamily, displayContext, true);
                // Children is set up front so the group helper can add to it.
                if (systemFamilyHierarchyItem.Children == null) { systemFamilyHierarchyItem.Children = new ObservableCollection<PropertyHierarchyItem>(); }

                foreach (string secondLevelHeadName in SecondLevelHeads)
                {
                    AddPropertyHierarchyItem(displayContext, secondLevelHeadName, mainSystemFamily, systemFamilyHierarchyItem, previewPropertyKinds, associatedWindow);
                }

                return systemFamilyHierarchyItem;
            }
        }

        /// <summary>
        /// Looks up the group by exact caption among the system family's dependencies and skips it
        /// when absent.
        /// </summary>
        private static void AddPropertyHierarchyItem(PropertyDisplayContext displayContext, string caption, IConcretePropertyTypeGroupItem mainSystemFamily, PropertyHierarchyItem topLevelPropertyHierarchyItem, IEnumerable<Models.GuardianPropertyKinds> previewPropertyKinds, IAssociatedWindow associatedWindow)
        {
            IPropertyBaseItem propertyBaseItem = mainSystemFamily?.Dependencies?.FirstOrDefault(x => string.Equals(x.Caption, caption));
            if (propertyBaseItem == null) { return; }

            PropertyHierarchyItem propertyHierarchyItem = new PropertyHierarchyItem(propertyBaseItem, displayContext, isForPrimary: true)
            {
                IsExpanded = true,
                Parent = topLevelPropertyHierarchyItem,
                Children = new ObservableCollection<PropertyHierarchyItem>()
            };

            ((DispatcherObject)associatedWindow.GetWindow()).Dispatcher.Invoke(new System.Action(delegate
            {
                // Children are ordered by CaptionSortValue, not by caption text.
                foreach (IPropertyBaseItem innerPropertyBaseItem in propertyBaseItem.Dependencies.OrderBy(x => x.CaptionSortValue))
                {
                    PropertyHierarchyItem childPropertyHierarchyItem = new(innerPropertyBaseItem, displayContext, isForPrimary: true)
                    { 
                        Parent = propertyHierarchyItem,                        
                        Children = new ObservableCollection<PropertyHierarchyItem>()
                    };

                    var preferredKind = Soap.Utils.RevitUtils.GetGuardianPropertyKindEnum(innerPropertyBaseItem.Caption);
                    // Same kind filter as the cloud default nodes, so a kind kept there is also
                    // shown here.
                    if (previewPropertyKinds?.Any() == true ? previewPropertyKinds.Contains(preferredKind) : GlobalSync.IsSyncablePropertyKind(preferredKind))
                    {
                        propertyHierarchyItem.Children.Add(childPropertyHierarchyItem);
                    }
                }
            }));

            // A group with no passing children is left out of the tree entirely.
            if (propertyHierarchyItem.Children.Any())
            {
                topLevelPropertyHierarchyItem.Children.Add(propertyHierarchyItem);
            }
        }
    }
}
