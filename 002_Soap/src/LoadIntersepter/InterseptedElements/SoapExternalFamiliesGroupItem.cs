/*
 * Organizes external family and family type entities into a checkable tree and performs name
 * matching, duplicate scanning, mapping and merging against a Revit document. Append files each
 * entity under an organizational parent or a category group. Later walks rely on that depth,
 * reading families one level and types two levels below the top groups. Mappings are matched by
 * name, then carried out by renaming, or by repointing references to a destination type and
 * deleting the source. Duplicate scans share a set of checked ids so that placed elements are not
 * compared again. Merges run inside one transaction group with failure handling registered
 * throughout.
 */
using Autodesk.Revit.DB;
using MelreNix.Model;
using Soap.ProgressDialogs;
using Soap.RevitKnowledgebase;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Imaging;
using Newtonsoft.Json;
using RevitAPI = Autodesk.Revit.DB;
using Soap.GuardianPropertyContract;
using Soap.Mapping;
using Soap.Mapping.ClientModel;
using Soap.Utils;
using Soap.LoadIntersepter.Mappings;
using Soap.LoadIntersepter.RevitKnowledgebase;
using Soap.Models;
using System.IO;
using System.Text.RegularExpressions;
using Soap.Extensions;
using Soap.NewDocLoader.DocumentLevel;
using Soap.NewDocLoader.Entity;
using Soap.NewDocLoader.Explorer;
using Soap.NewDocLoader.FamilyMapper;
using Soap.NewDocLoader.Processor;
using Soap.VisualHierarchy;

namespace Soap.LoadIntersepter.InterseptedElements
{
    /// <summary>
    /// Group node for the external family property type. GetFlatListOfElementEntities reads this
    /// node's tree by depth: family nodes one level below its direct children and type nodes two
    /// levels below. Every placement in AddEntityToHierarchy_single has to keep that shape, or
    /// those walks return the wrong items.
    /// </summary>
    public class SoapExternalFamiliesGroupItem : SoapInterceptedItemBase<FamilySymbol>, IConcretePropertyTypeGroupItem
    {
        /// <summary>
        /// Backing field for VisualTree. It is assigned only in the setter, so every change goes
        /// through the equality check and the change notification.
        /// </summary>
        private PropertyHierarchyItem _hierarchyItem;


        /// <summary>
        /// PropertyType is set before AcquireImageAndName because the caption is looked up from
        /// PropertyType. Calling them in the other order would look up the caption before the type
        /// is known.
        /// </summary>
        public SoapExternalFamiliesGroupItem(PropertyExplorerContext context)
        {
            IsCheckableItem = true;
            CanBeDisallowed = true;
            Context = context;

            PropertyType = MelreNix.Model.PropertyType.ExternalFamily;
            AcquireImageAndName();
        }

        public PropertyHierarchyItem VisualTree
        {
            get => _hierarchyItem;
            set
            {
                // Assigning the same item again returns early, so no PropertyChanged notification
                // is raised for a reassignment that changes nothing.
                if (Equals(_hierarchyItem, value))
                    return;
                _hierarchyItem = value;
                OnPropertyChanged(nameof(VisualTree));
            }
        }

        /// <summary>
        /// Single-entity path. No batch list is passed, so a type whose family node is not yet in
        /// its category group gets its parent from the in-scope family lookup or the bag rather
        /// than from a batch. Returns whether any node was attached.
        /// </summary>
        public override bool Append(IPropertyItem familySymbolEntity)
        {
            return AddEntityToHierarchy_single(familySymbolEntity);
        }

        /// <summary>
        /// Types are placed before families. When there is no organizational info, a type whose
        /// parent family is in the batch pulls that family node into its category group. When the
        /// family's own turn comes, the caption check finds it already present and it is not added
        /// twice.
        /// </summary>
        public override void Append(IEnumerable<IPropertyItem> interseptedExternalFamilyEntities)
        {

            foreach (var interseptedExternalFamilyEntity in interseptedExternalFamilyEntities.Where(x => ReflectionUtils.Is(x.UPI.Type, typeof(FamilySymbol))).ToList())
            {
                AddEntityToHierarchy_single(interseptedExternalFamilyEntity, interseptedExternalFamilyEntities);
            }

            foreach (var interseptedExternalFamilyEntity in interseptedExternalFamilyEntities.Where(x => ReflectionUtils.Is(x.UPI.Type, typeof(Family))).ToList())
            {
                AddEntityToHierarchy_single(interseptedExternalFamilyEntity, interseptedExternalFamilyEntities);
            }
        }

        /// <summary>
        /// Places one family or type entity in the tree. It returns true if any node was attached,
        /// including a newly created container, not only the entity itself.
        /// interseptedExternalFamilyEntities is the batch from the list overload and is read only
        /// when looking for a type's parent family.
        /// </summary>
        private bool AddEntityToHierarchy_single(IPropertyItem familyOrSymbolEntity, IEnumerable<IPropertyItem> interseptedExternalFamilyEntities = null)
        {
            bool isAdded = false;

            UniversalPropertyInfo upi = familyOrSymbolEntity.UniversalPropertyInfo;


            // Organizational placement is looked up first. When info is returned, Level1Parent
            // names the top group and Level2Parent the family-level node under it. The mirror flag
            // defaults to false when there is no context or invocation context.
            CustomPropertyOrganizationManager.FamilyOrganizationInfo orgInfo = CustomPropertyOrganizationManager.GetOrganizationalParent_externalType(upi, Context?.InvocationContext?.IsFamilyProtectionContext_Mirror ?? false);

            // Families and types go through identical code when organizational info exists. They
            // differ only without it: a family goes straight under its category group, while a
            // type first needs its family node.
            if (ReflectionUtils.Is(familyOrSymbolEntity.UPI.Type, typeof(Family)))
            {
                if (orgInfo != null)
                {
                    // A Skip result leaves the entity out of the tree, and the method returns
                    // false.
                    if (!orgInfo.Skip)
                    {
                        SoapGroupItem top = GetOrCreateGroupItem(orgInfo.Level1Parent);

                        // The level-2 node is matched by caption under the top group. If it is
                        // missing, the in-scope family whose name equals the entity's ParentName
                        // is used, or failing that the family is loaded into the bag from
                        // ParentId. The node is then attached under the top group.
                        IPropertyItem sg = top.Dependencies.OfType<IPropertyItem>().FirstOrDefault(x => x.Caption == orgInfo.Level2Parent);

                        if (sg == null)
                        {
                            sg = DocumentEntityManager.ExternalFamilies_InScope.FirstOrDefault(x => !x.UPI.IsFamilySymbol && string.Equals(x.UniversalPropertyInfo.Name, familyOrSymbolEntity.UniversalPropertyInfo.ParentName));
                            if (sg == null)
                            {
                                sg = DocumentEntityManager.AddEntityToBag(new ElementIdWrapper(familyOrSymbolEntity.UniversalPropertyInfo.ParentId), true);
                            }

                            if (sg != null)
                            {
                                top.AddDependency(sg);
                                isAdded = true;
                            }
                        }
                        if (sg != null)
                        {
                            IPropertyItem sg1 = sg;
                            // Duplicates are judged by caption. A second entity with the same
                            // caption under this node is not added, even if it refers to a
                            // different element.
                            if (!sg1.Dependencies.Any(x => string.Equals(x.Caption, familyOrSymbolEntity.Caption)))
                            {
                                sg1.AddDependency(familyOrSymbolEntity);
                                isAdded = true;
                            }
                        }
                    }
                }
                else
                {
                    // Without organizational info, the parent category decides the group.
                    // Annotation categories share one group named by the category type label,
                    // while other categories get a group per category. cat may be null; type then
                    // has no value, and the category group is requested with a null category.
                    Category cat = familyOrSymbolEntity.UniversalPropertyInfo.ParentCategory;
                    var type = cat?.CategoryType;
                    SoapGroupItem genCatGropu = null;
                    if (type.HasValue)
                    {
                        if (type == RevitAPI.CategoryType.Annotation)
                        {
                            genCatGropu = GetOrCreateGroupItem(RevitUtils.GetCategoryTypeLabel(type.Value));
                        }
                    }


                    // genCatGropu is still null whenever GetOrCreateCategoryGroupItem is reached,
                    // so that call always receives null as its second argument here.
                    var catSg = genCatGropu ?? GetOrCreateCategoryGroupItem(cat, genCatGropu);
                    // The family is added under the category group when no child there has the
                    // same caption.
                    if (catSg?.Dependencies != null)
                    {
                        if (!catSg.Dependencies.Any(x => string.Equals(x.Caption, familyOrSymbolEntity.Caption)))
                        {
                            catSg.AddDependency(familyOrSymbolEntity);
                            isAdded = true;
                        }
                    }
                }
            }
            else if (orgInfo != null)
            {
                // Same placement as the family branch above. The type is attached under the
                // level-2 node found or created for its parent family's name.
                if (!orgInfo.Skip)
                {
                    SoapGroupItem top = GetOrCreateGroupItem(orgInfo.Level1Parent);

                    IPropertyItem sg = top.Dependencies.OfType<IPropertyItem>().FirstOrDefault(x => x.Caption == orgInfo.Level2Parent);

                    if (sg == null)
                    {
                        sg = DocumentEntityManager.ExternalFamilies_InScope.FirstOrDefault(x => !x.UPI.IsFamilySymbol && string.Equals(x.UniversalPropertyInfo.Name, familyOrSymbolEntity.UniversalPropertyInfo.ParentName));
                        if (sg == null)
                        {
                            sg = DocumentEntityManager.AddEntityToBag(new ElementIdWrapper(familyOrSymbolEntity.UniversalPropertyInfo.ParentId), true);
                        }

                        if (sg != null)
                        {
                            top.AddDependency(sg);
                            isAdded = true;
                        }
                    }
                    if (sg != null)
                    {
                        IPropertyItem sg1 = sg;
                        if (!sg1.Dependencies.Any(x => string.Equals(x.Caption, familyOrSymbolEntity.Caption)))
                        {
                            sg1.AddDependency(familyOrSymbolEntity);
                            isAdded = true;
                        }
                    }
                }
            }
            else
            {
                // A type with no organizational info is placed under its family node. That node in
                // turn sits in the category group, which is chosen the same way as for families.
                Category cat = familyOrSymbolEntity.UniversalPropertyInfo.ParentCategory;
                var type = cat?.CategoryType;
                SoapGroupItem genCatGropu = null;
                if (type.HasValue)
                {
                    if (type == RevitAPI.CategoryType.Annotation)
                    {
                        genCatGropu = GetOrCreateGroupItem(RevitUtils.GetCategoryTypeLabel(type.Value));
                    }
                }

                var catSg = genCatGropu ?? GetOrCreateCategoryGroupItem(cat, genCatGropu);


                IPropertyBaseItem familyParentOfFamilySymbolSg = null;
                // A null familyId means the type reports no parent family. Such types go under a
                // shared placeholder node named NullCategoryNodeName inside the category group.
                ElementId familyId = familyOrSymbolEntity?.UniversalPropertyInfo?.ParentId;
                if (familyId != null)
                {
                    // First the family node is looked for among the category group's children, by
                    // comparing the wrapper's integer id with the integer value of the parent id.
                    foreach (var item in catSg.Dependencies.OfType<IPropertyItem>())
                    {
                        if (item.UPI.Type.Is(typeof(Family)) && item.UPI.ElementIdWrapper.ElementIdInt == familyId.GetIdValue())
                        {
                            familyParentOfFamilySymbolSg = item;
                            break;
                        }
                    }
                    // This block runs only when called from the list overload. The batch is
                    // searched by element id. If the family is not in the batch and no child of
                    // the category group has that id, it is loaded into the bag from ParentId, and
                    // the result is attached to the category group.
                    if (familyParentOfFamilySymbolSg == null && interseptedExternalFamilyEntities != null)
                    {
                        familyParentOfFamilySymbolSg = interseptedExternalFamilyEntities.FirstOrDefault(x => x.UniversalPropertyInfo.ElementIdWrapper.ElementId == familyId);

                        if (familyParentOfFamilySymbolSg == null)
                        {
                            if (!catSg.Dependencies.Any(x => (x as IPropertyItem).UniversalPropertyInfo?.ElementIdWrapper?.ElementId == familyId))
                            {                                
                                familyParentOfFamilySymbolSg = DocumentEntityManager.AddEntityToBag(new ElementIdWrapper(familyOrSymbolEntity.UniversalPropertyInfo.ParentId), true);
                            }                            
                        }

                        catSg.AddDependency(familyParentOfFamilySymbolSg);
                        isAdded = true;
                    }
                }
                else
                {
                    SoapGroupItem nullCatsg = null;
                    // The placeholder node is created once per category group and reused
                    // afterwards. It is not checkable and takes the context of the entity that
                    // caused its creation.
                    foreach (var item in catSg.Dependencies.OfType<SoapGroupItem>())
                    {
                        if (item.Caption == NullCategoryNodeName)
                        {
                            nullCatsg = item;
                            break;
                        }
                    }

                    if (nullCatsg == null)
                    {
                        nullCatsg = new SoapGroupItem(NullCategoryNodeName) { IsCheckableItem = false, Context = familyOrSymbolEntity.Context };
                        catSg.AddDependency(nullCatsg);
                        isAdded = true;
                    }
                    familyParentOfFamilySymbolSg = nullCatsg;
                }

                // Last resort: the parent is matched by family name among in-scope families.
                // Types are excluded, so only a family with that name can match.
                if (familyParentOfFamilySymbolSg == null)
                {
                    familyParentOfFamilySymbolSg = DocumentEntityManager.ExternalFamilies_InScope.FirstOrDefault(x => !x.UPI.IsFamilySymbol && string.Equals(x.UniversalPropertyInfo.Name, familyOrSymbolEntity.UniversalPropertyInfo.ParentName));
                    // If no in-scope family has that name, the parent is loaded into the bag by
                    // ParentId. This is skipped when the category group already holds a node with
                    // that id.
                    if (familyParentOfFamilySymbolSg == null)
                    {
                        if (!catSg.Dependencies.Any(x => (x as IPropertyItem).UniversalPropertyInfo?.ElementIdWrapper?.ElementId == familyId))
                        {
                            familyParentOfFamilySymbolSg = DocumentEntityManager.AddEntityToBag(new ElementIdWrapper(familyOrSymbolEntity.UniversalPropertyInfo.ParentId), true);
                        }
                    }

                    if (familyParentOfFamilySymbolSg != null)
                    {
                        catSg.AddDependency(familyParentOfFamilySymbolSg);
                        isAdded = true;
                    }
                }
                // Finally the type is attached under its family node. It is skipped when a child
                // with the same caption already exists there.
                if (familyParentOfFamilySymbolSg != null)
                {
                    if (!familyParentOfFamilySymbolSg.Dependencies.Any(x => string.Equals(x.Caption, familyOrSymbolEntity.Caption)))
                    {
                        familyParentOfFamilySymbolSg.AddDependency(familyOrSymbolEntity);
                        isAdded = true;
                    }
                }
            }

            return isAdded;
        }

        public override void RemoveEntity(IPropertyItem propertyItem)
        {
            if (propertyItem != null)
            {
                // The entity is detached from its direct parent first. When the grandparent is a
                // tree root, it then prunes its empty children, and the change is propagated
                // upward starting from the removed entity.
                IPropertyBaseItem dummyParent = propertyItem.Parent;
                if (dummyParent != null)
                {
                    dummyParent.Dependencies.Remove(propertyItem);
                }

                IPropertyBaseItem actualFamilyGroup = dummyParent?.Parent;

                if (actualFamilyGroup != null && !dummyParent.Dependencies.Any())
                {
                    actualFamilyGroup.Dependencies.Remove(actualFamilyGroup);
                }
                IPropertyTreeRoot catGroup = actualFamilyGroup as IPropertyTreeRoot;

                catGroup?.RemoveEmptyDependencies();

                propertyItem.PropagateToParents();
            }
        }


        public override void AcquireImageAndName()
        {
            // The image is a relative pack URI into an assembly's resources. The caption comes
            // from the shared per-property-type lookup, so it depends on PropertyType being set
            // first.
            Image = new BitmapImage(new Uri(@"/Guardian;component/Resources/Families16.png", UriKind.Relative));

            Caption = SoapInterceptedItemBase.GetTopNodeCaptionByPropertyType(PropertyType);
        }

        /// <summary>
        /// Reads the tree by depth rather than by element type. OfType is applied only at the end,
        /// so intermediate nodes of any kind are traversed.
        /// </summary>
        public override IEnumerable<IPropertyItem> GetFlatListOfElementEntities(bool lowestLevelElementEntities = true)
        {
            if (lowestLevelElementEntities)
            {
                // true: items two levels below the direct children, which are the types under
                // families under groups.
                return Dependencies.SelectMany(x => x.Dependencies).SelectMany(x => x.Dependencies).OfType<IPropertyItem>();
            }
            else
            {
                // false: items one level below the direct children, which are the family nodes
                // that most callers in this file iterate.
                return Dependencies.SelectMany(x => x.Dependencies).OfType<IPropertyItem>();
            }
        }

        /// <summary>
        /// Returns the direct children unfiltered: the top-level group and category nodes.
        /// </summary>
        public IEnumerable<IPropertyBaseItem> GetFlatListOfFamilyParentGroupItems()
        {
            return Dependencies;
        }

        /// <summary>
        /// This is an iterator. Nothing runs until the caller enumerates, and the side effects on
        /// each item (mapping removal, hard-use flags) happen as enumeration reaches it. When the
        /// parent is not a ContentLoader, the sequence is empty.
        /// </summary>
        public override IEnumerable<Tuple<IPropertyItem, bool>> MarkItemsForHardUse(IEnumerable<IPropertyItem> limitedList)
        {
            if (Parent is ContentLoader)
            {
                if (limitedList == null)
                {
                    // Without a limited list, every family node is walked and each of its type
                    // children is tested.
                    var entities = GetFlatListOfElementEntities(false);
                    foreach (var familyEntity in entities)
                    {
                        Document revitDocument = familyEntity.GPM.MainDocumentWrapper.GetRevitDocument();
                        foreach (var item in familyEntity.Dependencies.OfType<IPropertyItem>())
                        {
                            if (item.UPI.IsFamilySymbol)
                            {
                                // includeRelatedElements is the negation of the special-case
                                // checkout result. A type qualifies when its usage count is above
                                // zero or the checkout returned false. For example, a type with
                                // usage 0 whose checkout returns true is skipped, while the same
                                // type whose checkout returns false is yielded.
                                var includeRelatedElements = !RevitKBManager.CheckoutRelatedElementsForSpecialCases(revitDocument, item.GetRevitElement());
                                if (item.PropertyUsageCount.GetValueOrDefault(0) > 0 || includeRelatedElements)
                                {
                                    // The mapping is removed before the flags are set. Its boolean
                                    // result is yielded with the item as the tuple's second value.
                                    var removeMapping = GuardianPropertyManager.RemoveMappingOnToBeHardUsed(item, includeRelatedElements);
                                    item.IsHardUsed_Rules = true;
                                    if (!familyEntity.IsHardUsed_Rules)
                                    {
                                        // A qualifying type also marks its family node as hard
                                        // used.
                                        familyEntity.IsHardUsed_Rules = true;
                                    }
                                    if (item is RevitEntity revitEntity)
                                    {
                                        // IsUsageCheckoutUnsuccessful records the same
                                        // failed-checkout condition that made
                                        // includeRelatedElements true.
                                        revitEntity.IsUsageCheckoutUnsuccessful = includeRelatedElements;
                                    }

                                    yield return new Tuple<IPropertyItem, bool>(item, removeMapping);
                                }
                            }
                        }
                        // After its types are processed, the family's children are replaced by a
                        // new collection sorted by CaptionSortValue. Code holding the old
                        // collection instance keeps the old order.
                        if (familyEntity.Dependencies.Any())
                        {
                            familyEntity.Dependencies = new System.Collections.ObjectModel.ObservableCollection<IPropertyBaseItem>(familyEntity.Dependencies.OrderBy(d => d.CaptionSortValue).ToList());
                        }

                        // The family is fetched from the document by the entity's element or
                        // category id to compare its real types with the tree.
                        Family actualFamily = revitDocument?.GetElement(familyEntity.GetElementOrCategoryId()) as Family;

                        if (actualFamily != null)
                        {
                            var dependentIds = familyEntity?.Dependencies?.Select(x => (x as IMappableItem)?.GetElementOrCategoryId()).WhereNN().ToList();

                            // A family whose document element has type ids missing from its child
                            // nodes is marked hard used, even if none of its shown types
                            // qualified. For example, a family with three types in the document
                            // but two in the tree is marked.
                            if (actualFamily.GetFamilySymbolIds().Any(x => !dependentIds.Contains(x)))
                            {
                                familyEntity.IsHardUsed_Rules = true;
                            }
                        }
                    }
                }
                else
                {
                    // With a limited list, only items of this group's property type are
                    // considered, and the family is flagged through item.Parent. This branch has
                    // no re-sort and no hidden-type check.
                    foreach (var item in limitedList.OfType<IPropertyItem>().Where(x => x.PropertyType == PropertyType))
                    {
                        if (item.UPI.IsFamilySymbol)
                        {
                            var includeRelatedElements = !RevitKBManager.CheckoutRelatedElementsForSpecialCases(item.GPM.MainDocumentWrapper.GetRevitDocument(), item.GetRevitElement());

                            if (item.PropertyUsageCount.GetValueOrDefault(0) > 0 || includeRelatedElements)
                            {
                                var removeMapping = GuardianPropertyManager.RemoveMappingOnToBeHardUsed(item, includeRelatedElements);
                                item.IsHardUsed_Rules = true;
                                if (item.Parent != null)
                                {
                                    if (!item.Parent.IsHardUsed_Rules)
                                    {
                                        item.Parent.IsHardUsed_Rules = true;
                                    }
                                }
                                if (item is RevitEntity revitEntity)
                                {
                                    revitEntity.IsUsageCheckoutUnsuccessful = includeRelatedElements;
                                }

                                yield return new Tuple<IPropertyItem, bool>(item, removeMapping);
                            }
                        }
                    }
                }
            }
        }

        public override void ApplyMappingFromMapset(EntityMappingWorkingSet entityMappingWorkingSet, bool ignorePrevMappingContainer, IEnumerable<IPropertyItem> propertyItems)
        {
            // Only mappings not marked deleted whose source property type equals this group's type
            // are used. The types are compared as integer values of the two enums.
            var mapping = entityMappingWorkingSet.GetMappingForAssignment().Where(x => !(x.IsDeleted ?? false) && x.SourcePropertyIdentifier?.PropertyType != null && (int)x.SourcePropertyIdentifier?.PropertyType == (int)PropertyType);

            // propertyItems, when given, replaces the default set of family nodes one level below
            // the top groups.
            var allItemsMaySplit = propertyItems ?? GetFlatListOfElementEntities(false);

            foreach (var item in mapping)
            {
                // An empty ParentName means a family-level mapping. It goes to the first family
                // entity with exactly that name that is not already mapped, or to any such entity
                // when ignorePrevMappingContainer is true. The search then stops, so at most one
                // entity receives it.
                if (string.IsNullOrEmpty(item.SourcePropertyIdentifier.ParentName))
                {
                    string familyName = item.SourcePropertyIdentifier?.ItemName;
                    if (!string.IsNullOrEmpty(familyName))
                    {
                        foreach (var eitity in allItemsMaySplit)
                        {
                            var familySymbols = eitity.Dependencies.OfType<IPropertyItem>().Where(x => (ignorePrevMappingContainer || x.MappingContainer == null) && x.UPI.Type.Is(typeof(Family)) && string.Equals(x.Name, familyName)).ToList();

                            if (ignorePrevMappingContainer || eitity.MappingContainer == null)
                            {
                                if ((eitity.UPI.Type.Is(typeof(Family)) && (string.Equals(eitity.Name, familyName))))
                                {
                                    entityMappingWorkingSet.ApplyMappingToEntity(eitity, item);
                                    break;
                                }

                            }
                        }
                    }
                }
                else
                {
                    // Otherwise it is a type-level mapping. Every child type of every entity whose
                    // name equals ItemName and whose ParentName equals the mapping's ParentName
                    // receives it, with no early stop, so one mapping can land on several types.
                    string familyTypeName = item.SourcePropertyIdentifier?.ItemName;
                    string familyName = item.SourcePropertyIdentifier?.ParentName;
                    if (!string.IsNullOrEmpty(familyName) && !string.IsNullOrEmpty(familyTypeName))
                    {
                        foreach (var eitity in allItemsMaySplit)
                        {
                            foreach (var familySymbol in eitity.Dependencies.OfType<IPropertyItem>().Where(x => (ignorePrevMappingContainer || x.MappingContainer == null) && x.UPI.Type.Is(typeof(FamilySymbol)) && string.Equals(x.Name, familyTypeName)).Where(x => x.UPI.ParentName == familyName).ToList())
                            {
                                entityMappingWorkingSet.ApplyMappingToEntity(familySymbol, item);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Returns the names of the other types in the selected type's family, which count as names
        /// already taken. The bag is used when its item list is complete. Siblings are matched by a
        /// shared ParentId, and the selected element's own id is excluded.
        /// </summary>
        public static List<string> GetTakenExternalFamilyNames(IPropertyItem selectedElement, DocumentEntityManagerBase documentEntityManager)
        {
            var existingExternalFamiliiesBag = documentEntityManager.GetBagFor(MelreNix.Model.PropertyType.ExternalFamily);
            if (existingExternalFamiliiesBag?.IsItemsListComplete == true)
            {
                return existingExternalFamiliiesBag.AllItems.Where(x => x.UPI.ParentId == selectedElement.UPI.ParentId && x.UPI.ElementIdWrapper.ElementId != selectedElement.UPI.ElementIdWrapper.ElementId).Select(x => x.Name).ToList();

            }
            else
            {
                // Falls back to reading the family's type ids from the document. Returns null when
                // the document is unavailable or the selected element is not a type with a family.
                // An empty list means the family has no other types.
                var document = documentEntityManager.DocumentWrapper.GetRevitDocument();
                var familySymbol = selectedElement.GetRevitElement() as FamilySymbol;
                if (document != null)
                {
                    if (familySymbol?.Family != null)
                    {
                        List<string> oterFamilitySymbolNames = new List<string>();
                        foreach (var item in familySymbol.Family.GetFamilySymbolIds())
                        {
                            if (item != familySymbol.Id)
                            {
                                var famSym = document.GetElement(item);
                                if (famSym != null)
                                {
                                    oterFamilitySymbolNames.Add(famSym.Name);
                                }
                            }
                        }
                        return oterFamilitySymbolNames;
                    }
                }
                return null;
            }
        }


        /// <summary>
        /// Returns the families whose name, with a trailing renumbering removed, equals the given name.
        /// If there are none, the families whose name equals the given name are returned.
        /// </summary>
        /// <param name="document"></param>
        /// <param name="isMainDocument"></param>
        /// <param name="familyBeginningWith"></param>
        /// <param name="allFamilyList"></param>
        /// <param name="inScopeOnly"></param>
        /// <param name="currentFamilyNameToIgnore"></param>
        /// <returns></returns>
        public static List<Family> GetExternalFamiliesByBeginning(Document document, bool isMainDocument, string familyBeginningWith, IEnumerable<Family> allFamilyList, bool inScopeOnly, string currentFamilyNameToIgnore)
        {
            // Example: familyBeginningWith "Chair", with families Chair, Chair1, Chair12 and
            // Chair3, and Chair3 as currentFamilyNameToIgnore. Chair3 is dropped first. Chair1 and
            // Chair12 split to "Chair" and are returned, while plain Chair has no number and does
            // not split. Only when no renumbered name matches are exact matches returned, which
            // here would be Chair.
            var dupWithRenumberingIgnored = allFamilyList.Where(x => !string.Equals(x.Name, currentFamilyNameToIgnore));
            List<Family> renumberedResult = dupWithRenumberingIgnored.Where(x => string.Equals(SplitRenumeredFamilyIfMatch(x.Name, false, false)?.Item1, familyBeginningWith)).ToList();
            if (renumberedResult != null && renumberedResult.Any())
            {
                return renumberedResult;
            }
            return dupWithRenumberingIgnored.Where(x => !string.IsNullOrEmpty(x.Name) && x.Name.Equals(familyBeginningWith)).ToList();
        }

        /// <summary>
        /// An identifier without ParentName is matched among families by name; one with ParentName
        /// is matched among types by family name and type name. With ignoreCase, the number of
        /// case-insensitive matches is reported (for example 2 when both "Door" and "DOOR" exist)
        /// and the first is returned. Without it, the count is set to 0 and the match is exact.
        /// </summary>
        public static Element GetMatchingExternalFamilyFromDocument(Document document, bool isMainDocument, PropertyIdentifier propertyIdentifier
            , bool ignoreCase, out int numberOfMatchForIgnoreCase, DocumentEntityManagerBase documentEntityManager, bool inScopeOnly)
        {
            if (string.IsNullOrEmpty(propertyIdentifier.ParentName))
            {
                if (ignoreCase)
                {
                    var existingFamilySymbols = ElementStore.GetAllExternalFamily(document, isMainDocument, documentEntityManager, inScopeOnly)
                    .Where(x =>
                    string.Equals(x.Name, propertyIdentifier.ItemName, StringComparison.OrdinalIgnoreCase)
                    );
                    numberOfMatchForIgnoreCase = existingFamilySymbols.Count();
                    return existingFamilySymbols.FirstOrDefault();
                }
                else
                {
                    numberOfMatchForIgnoreCase = 0;
                    return ElementStore.GetAllExternalFamily(document, isMainDocument, documentEntityManager, inScopeOnly)
                   .Where(x => string.Equals(x.Name, propertyIdentifier.ItemName))
                   .FirstOrDefault();
                }
            }
            else
            {
                if (ignoreCase)
                {
                    var existingFamilySymbols = ElementStore.GetAllFamilySymbols(document, isMainDocument, documentEntityManager, inScopeOnly)
                    .Where(x =>
                    string.Equals(x?.Family?.Name, propertyIdentifier.ParentName, StringComparison.OrdinalIgnoreCase)
                    && string.Equals(x.Name, propertyIdentifier.ItemName, StringComparison.OrdinalIgnoreCase)
                    );
                    numberOfMatchForIgnoreCase = existingFamilySymbols.Count();
                    return existingFamilySymbols.FirstOrDefault();
                }
                else
                {

                    numberOfMatchForIgnoreCase = 0;
                    return ElementStore.GetAllFamilySymbols(document, isMainDocument, documentEntityManager, inScopeOnly)
                   .Where(x => string.Equals(x?.Family?.Name, propertyIdentifier.ParentName) && string.Equals(x.Name, propertyIdentifier.ItemName))
                   .FirstOrDefault();
                }
            }
        }

        protected override FamilySymbol GetMatchingElementFromDocument(Document document, bool isMainDocument, PropertyIdentifier propertyIdentifier, bool isForDestination
            , DocumentEntityManagerBase documentEntityManager, bool inScopeOnly)
        {
            int ignored;
            // Exact-case lookup used by the base class. The case-insensitive match count is
            // discarded, and the result is cast to FamilySymbol.
            var result = GetMatchingExternalFamilyFromDocument(document, isMainDocument, propertyIdentifier, false, out ignored, documentEntityManager, inScopeOnly) as FamilySymbol;
            return result;
        }

        internal static Family GetMatchingElementFromDocument(Document document, long? categoryIdIntVal, string familyName)
        {
            // When a category id is given, the family must also belong to that category, compared
            // as integer id values. Otherwise the first family with the exact name is returned,
            // whatever its category.
            if (categoryIdIntVal != null)
            {
                return new FilteredElementCollector(document).OfClass(typeof(Family)).OfType<Family>().Where(x => x.Name == familyName && x.FamilyCategory?.Id?.GetIdValue() == categoryIdIntVal.Value).FirstOrDefault();
            }

            return new FilteredElementCollector(document).OfClass(typeof(Family)).OfType<Family>().Where(x => x.Name == familyName).FirstOrDefault();
        }

        /// <summary>
        /// Groups the document's families that compare equal through their wrappers. The result
        /// maps a family entity to its duplicate elements. An empty list marks an entity that was
        /// compared with at least one candidate and matched none. The global scan flag and failure
        /// handling are set up here and undone in finally, also on cancellation or early return.
        /// </summary>
        public static Dictionary<IPropertyItem, List<dynamic>> FindMatchingDuplicateExternalFamilies(Document document, DocumentEntityManagerBase documentEntityManager, IEnumerable<IPropertyItem> interseptedEntities, ProgressViewHelper progressHelper, Func<double, bool?> continueScanningCheckFunc = null)
        {


            var withDuplicates = new Dictionary<IPropertyItem, List<dynamic>>();


            try
            {
                Global.ARE_FAMILY_BEING_SCANNED_BY_SOAP = true;
                FailureUtils.RegisterForFailureHandling(document.Application);
                // Shared with FindMatchingDuplicateFamilies and
                // AddItemToDuplicateSetAndAllDupList. Ids in this set are not compared again.
                HashSet<long> allDuplicateCheckedIds = new HashSet<long>();

                var totalCountInProjectToPrepareForDuple = interseptedEntities.Count();
                int currentIteration = 0;

                // Defaults to false when there is no invocation context.
                var skipOnSecondDuplicate = documentEntityManager.InvocationContext?.Should_DuplicateCheck_SkipOnSecondDuplicate() ?? false;

                // Candidates are all families in the main document, not limited to scope. Each one
                // is paired with its entity from the in-scope family list, or added to the bag
                // when that list has none. A null result leaves the family out of the candidates.
                var allFamilySymbolsByDoc = ElementStore.GetAllExternalFamily(document, true, documentEntityManager, false);

                List<IPropertyItem> interceptedFamilyItems = new List<IPropertyItem>();

                var preProcesssedItemsForSpeedUp = documentEntityManager.ExternalFamilies_InScope_OnlyFamilies;

                foreach (var family in allFamilySymbolsByDoc)
                {
                    IPropertyItem corresPondingIntEntity =  preProcesssedItemsForSpeedUp?.FirstOrDefault(x => x.UPI?.ElementIdWrapper.ElementId == family.Id);

                    if (corresPondingIntEntity == null)
                    {
                        corresPondingIntEntity = documentEntityManager.AddEntityToBag(family.Id);
                    }
                    if (corresPondingIntEntity != null)
                    {
                        interceptedFamilyItems.Add(corresPondingIntEntity);
                    }
                }

                // Wrappers are constructed up front for batch and candidate items that lack one,
                // because the comparison reads RevitFamilyWrapper on both sides.
                interseptedEntities.Where(x => x.RevitFamilyWrapper == null).ToList().ForEach(x => new RevitFamilyWrapper(x));
                interceptedFamilyItems.Where(x => x.RevitFamilyWrapper == null).ToList().ForEach(x => new RevitFamilyWrapper(x));


                foreach (var entity in interseptedEntities)
                {
                    // Cancellation returns the groups found so far.
                    if (progressHelper?.IsCancelledByUser() == true)
                    {
                        return withDuplicates;
                    }
                    // Progress for the caller's check is the fraction of entities passed; for
                    // example, 3 of 12 gives 0.25. A null answer from continueScanningCheckFunc
                    // counts as continue, while false ends the outer loop.
                    double scanningProgressValue = (double)currentIteration / (double)totalCountInProjectToPrepareForDuple;
                    if (continueScanningCheckFunc != null)
                    {
                        if (!(continueScanningCheckFunc(scanningProgressValue) ?? true))
                        {
                            break;
                        }
                    }
                    // The caption goes to the second bar when the view shows two bars, and
                    // otherwise to the first.
                    if (progressHelper?.ProgressViewModel?.ShowDoubleProgressBar == true)
                    {
                        progressHelper?.SetProgress(progress2CaptionOrNull: "Families - " + entity.Caption, progress2value: currentIteration++, progress2maxValue: totalCountInProjectToPrepareForDuple);
                    }
                    else
                    {
                        progressHelper?.SetProgress(progress1CaptionOrNull: "Families - " + entity.Caption, value: currentIteration++, maxValue: totalCountInProjectToPrepareForDuple);
                    }
                    // An entity whose id is already in the set was placed in a group while another
                    // family was being scanned. It is recorded through AddScannedDuplicateElements
                    // instead of being scanned again, and in skip mode this alone ends the scan.
                    if (!allDuplicateCheckedIds.Contains(entity.UPI.ElementIdWrapper.ElementId.GetIdValue()))
                    {
                        if (progressHelper != null)
                        {
                            progressHelper.SetProgress();
                        }
                        if (entity.GetRevitElement() is Family fam)
                        {
                            // Only families with the same parent category are compared, so
                            // families in different categories are not grouped by this method.
                            var itemWithSameCategory = interceptedFamilyItems.Where(x => x.UPI?.ParentCategoryId == entity.UPI.ParentCategoryId);
                            FindMatchingDuplicateFamilies(entity, itemWithSameCategory, withDuplicates, MelreNix.Model.PropertyType.ExternalFamily
                              , ProgressHelper: progressHelper, allDuplicateCheckedIds: allDuplicateCheckedIds, continueScanningCheckFunc: continueScanningCheckFunc, continueScanningProgressValue: scanningProgressValue);
                        }
                            
                    }
                    else
                    {
                        AddScannedDuplicateElements(withDuplicates, entity, MelreNix.Model.PropertyType.ExternalFamily);
                        if (skipOnSecondDuplicate)
                        {
                            break;
                        }
                        continue;
                    }

                    // In skip mode the scan stops as soon as there is more than one group with
                    // duplicates. This gives an early "duplicates exist" answer instead of a
                    // complete list.
                    if (skipOnSecondDuplicate && withDuplicates.Count(x => x.Value.Count > 0) > 1)
                        break;

                }
            }
            finally
            {
                Global.ARE_FAMILY_BEING_SCANNED_BY_SOAP = false;
                FailureUtils.UnregisterForFailureHandling(document.Application);
            }
            return withDuplicates;
        }

        /// <summary>
        /// Auto-maps incoming families whose names look renumbered back to their original. It acts
        /// only when the invocation context reports the renumbering-detection transaction and the
        /// project's settings enable auto merge. For example, "Chair2" is mapped to "Chair" only if
        /// the earlier duplicate scan recorded Chair's id among Chair2's duplicate ids.
        /// </summary>
        public void SetIncomingRevitIncrementedFamilyMappingToItsPotentialOriginal(GuardianPropertyManager gpm, Func<IPropertyItem, bool> itemPredicate, bool oneTimeMapping = true)
        {
            InvocationContext invocationContext = gpm?.InvocationContext;
            GuardianProjectPropertyManager projectPropertyManager = gpm as GuardianProjectPropertyManager;
            Document document = projectPropertyManager.MainDocumentWrapper.GetRevitDocument();
            if (invocationContext.DoesIncomingConextHaveTransactionForFamilyRenumberingDetection)
            {
                if (SoapCommonUtils.GetApplicableUserInteractionSettings(projectPropertyManager.ProjectGuid, true)?.AutoMergeIncomingDupFamilies ?? false)
                {
                    foreach (var familyItem in GetFlatListOfElementEntities(false))
                    {
                        if (familyItem.RevitFamilyWrapper == null)
                        {
                            // A missing wrapper is created and stored on the item before the
                            // checks that read it.
                            familyItem.RevitFamilyWrapper = new RevitFamilyWrapper(familyItem);
                        }
                        // A family is considered only if it passes itemPredicate, is unmapped, can
                        // be mapped, and is not already the destination of another mapping.
                        if (itemPredicate(familyItem) && familyItem.RevitFamilyWrapper != null && !familyItem.IsMapped && familyItem.CanBeMappedForTransitive() && !gpm.IsEntityDestinationToAnyMapping(familyItem))
                        {
                            PropertyIdentifierWithItemElementId destinationPI = GetPIwIDForOriginalFamilyForPotentiallyRenumberedFamily(document, familyItem);
                            if (destinationPI != null)
                            {
                                if (familyItem.DuplicateElementIds?.Any(x => x.ElementIdInt == destinationPI.ItemElementId) ?? false)
                                {
                                    familyItem.CreateMappingTo(gpm, destinationPI, oneTimeMapping, false, null, true, null);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True for 1 through 9 only. Null, 0 and 10 fail, so only single-digit renumbering counts.
        /// </summary>
        private static bool isNumberPartInAcceptableRange(int? numberPart)
        {
            return numberPart.HasValue && numberPart.Value >= 1 && numberPart.Value <= 9;
        }

        private PropertyIdentifierWithItemElementId GetPIwIDForOriginalFamilyForPotentiallyRenumberedFamily(Document document, IPropertyItem familyItem)
        {
            // Searches all families in the main document, not only those in scope.
            var allFamilies = ElementStore.GetAllExternalFamily(document, true, DocumentEntityManager, false);
            return GetPIwIDForOriginalFamilyForPotentiallyRenumberedFamily(document, familyItem.Name, allFamilies);
        }

        /// <summary>
        /// Maps a possibly renumbered name back to its original. "Chair3" splits to ("Chair", 3).
        /// If a family named "Chair" exists it is returned; otherwise the lowest-numbered other
        /// ChairN is returned, so Chair1 wins over Chair12. Names like "Chair12" or "Chair" yield
        /// null at the split.
        /// </summary>
        internal static PropertyIdentifierWithItemElementId GetPIwIDForOriginalFamilyForPotentiallyRenumberedFamily(Document document, string familyName, IEnumerable<Family> familyList)
        {
            Tuple<string, int> splitName = SplitRenumeredFamilyIfMatch(familyName, false, true);
            if (splitName != null && isNumberPartInAcceptableRange(splitName.Item2))
            {
                string familyPart = splitName.Item1;
                List<Family> candidateFamilies = GetExternalFamiliesByBeginning(document, true, familyPart, familyList, false, familyName);

                // The candidate list may come from the renumbered query, which excludes an exact
                // base-name match, so the original is looked up in the full family list. If it is
                // absent, the search falls back to the lowest-numbered sibling.
                Family originalFamily = familyList.FirstOrDefault(x => string.Equals(x.Name, familyPart));
                if (originalFamily != null)
                {
                    return PropertyIdentifierWithItemElementId.CreatePropertyIdentifierWithItemId(originalFamily, MelreNix.Model.PropertyType.ExternalFamily);
                }

                var lowestRenumberedFamily = candidateFamilies
                    .Where(x => !string.Equals(x.Name, familyName))
                    .Select(x => (Family: x, SplitName: SplitRenumeredFamilyIfMatch(x.Name, false, false)))
                    .ToList()
                    .Where(x => x.SplitName != null)
                    .OrderBy(x => x.SplitName?.Item2)
                    .FirstOrDefault();

                // With no candidates, FirstOrDefault yields the default tuple, whose SplitName is
                // null, so null is returned.
                if (lowestRenumberedFamily.SplitName != null)
                {
                    return PropertyIdentifierWithItemElementId.CreatePropertyIdentifierWithItemId(lowestRenumberedFamily.Family, MelreNix.Model.PropertyType.ExternalFamily);
                }
                return null;
            }
            return null;
        }

        /// <summary>
        /// Splits a trailing number off a name. The pattern also matches an empty tail, so a name
        /// without digits gets an empty number part and returns null. "Door2" gives ("Door", 2);
        /// "Door12" gives ("Door", 12) unless onlyIfInSingleDigitRange is set, in which case it
        /// gives null.
        /// </summary>
        public static Tuple<string, int> SplitRenumeredFamilyIfMatch(string familyName, bool mustHaveASpaceBeforeNumber, bool onlyIfInSingleDigitRange)
        {
            string pattern = mustHaveASpaceBeforeNumber ? " ([\\d]*)$" : "([\\d]*)$";
            if (string.IsNullOrEmpty(familyName))
            {
                return null;
            }
            if (Regex.IsMatch(familyName, pattern))
            {
                string numberPart = Regex.Match(familyName, pattern).Value;
                string namePart = familyName;
                if (numberPart.Length > 0)
                {
                    namePart = familyName.Substring(0, familyName.Length - numberPart.Length);
                }
                // Names ending in "-" or "x" before the digits are rejected. For example, "Beam-2"
                // is not split, and neither is "Panel2x4", whose name part would be "Panel2x".
                if (namePart.EndsWith("-") || StringUtils.StringEndsWith(namePart, "x", true))
                {
                    return null;
                }
                // Without the space requirement, a space before the digits rejects the name, so
                // "Door 2" is not split in this mode. With the requirement, the space is part of
                // the match and is removed together with the digits, so "Door 2" gives ("Door",
                // 2).
                if (!mustHaveASpaceBeforeNumber && namePart.EndsWith(" "))
                {
                    return null;
                }
                // int.TryParse also rejects digit runs too long for an int, such as a twelve-digit
                // suffix, and the result is then null.
                if (!string.IsNullOrWhiteSpace(namePart) && !string.IsNullOrWhiteSpace(numberPart) && int.TryParse(numberPart, out int number))
                {
                    if (!onlyIfInSingleDigitRange || isNumberPartInAcceptableRange(number))
                    {
                        return new Tuple<string, int>(namePart, number);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Compares one family entity with candidates, skipping any candidate whose id is already
        /// checked. A match adds the candidate element to the primary's list and marks both ids
        /// checked; a mismatch marks only the primary. A false answer from
        /// continueScanningCheckFunc ends this inner loop only, and the caller asks again for its
        /// next entity.
        /// </summary>
        private static void FindMatchingDuplicateFamilies(IPropertyItem primartyEntity, IEnumerable<IPropertyItem> searchInElements
          , Dictionary<IPropertyItem, List<dynamic>> withDuplicates, PropertyType? propertyType,
         ProgressViewHelper ProgressHelper,
        HashSet<long> allDuplicateCheckedIds = null, Func<double, bool?> continueScanningCheckFunc = null, double continueScanningProgressValue = 0.0)
        {
            bool itemAdded = false;

            foreach (var item in searchInElements)
            {
                if (ProgressHelper?.IsCancelledByUser() == true)
                {
                    return;
                }

                if (continueScanningCheckFunc != null)
                {
                    if (!(continueScanningCheckFunc(continueScanningProgressValue) ?? true))
                    {
                        break;
                    }
                }
                // A candidate without an id resolves to -1 here, so it is still compared unless -1
                // is in the set.
                if (!allDuplicateCheckedIds.Contains(item?.UPI?.ElementIdWrapper?.ElementId?.GetIdValue() ?? -1))
                {
                    if (primartyEntity.RevitFamilyWrapper.IsFamilyEqualsTo(item.RevitFamilyWrapper))
                    {

                        itemAdded = true;
                        // The primary's PropertyType is filled in from the argument only when it
                        // has none.
                        if (!primartyEntity.PropertyType.HasValue && propertyType.HasValue)
                        {
                            primartyEntity.PropertyType = propertyType.Value;
                        }
                        AddItemToDuplicateSetAndAllDupList(primartyEntity, (item as IPropertyItem).GetDataObject() as Element, withDuplicates, allDuplicateCheckedIds);
                    }
                    else
                    {
                        if (!allDuplicateCheckedIds.Contains(primartyEntity.UPI.ElementIdWrapper.ElementIdInt))
                        {
                            allDuplicateCheckedIds.Add(primartyEntity.UPI.ElementIdWrapper.ElementIdInt);
                        }
                    }
                }
            }
            if (!itemAdded && searchInElements?.Any() == true && !withDuplicates.ContainsKey(primartyEntity))
            {
                //all elements were checked in the entity matching process and no element matched this entity. 
                withDuplicates.Add(primartyEntity, new List<dynamic> { });
            }
        }

        /// <summary>
        /// Appends the element to the primary's list, creating the list on the first match. When a
        /// set is given, both the element id and the primary's id are marked checked. Example:
        /// primary 100 matching 205 and then 310 gives {100: [205, 310]} and checked ids 100, 205
        /// and 310.
        /// </summary>
        private static void AddItemToDuplicateSetAndAllDupList(IPropertyItem primartyEntity, Element item
            , Dictionary<IPropertyItem, List<dynamic>> withDuplicates, HashSet<long> allDuplicateCheckedIds)
        {
            if (withDuplicates.ContainsKey(primartyEntity))
            {
                withDuplicates[primartyEntity].Add(item);
            }
            else
            {
                withDuplicates.Add(primartyEntity, new List<dynamic> { item });
            }
            if (allDuplicateCheckedIds != null)
            {
                if (!allDuplicateCheckedIds.Contains(item.Id.GetIdValue()))
                {
                    allDuplicateCheckedIds.Add(item.Id.GetIdValue());
                }
                if (!allDuplicateCheckedIds.Contains(primartyEntity.UPI.ElementIdWrapper.ElementIdInt))
                {
                    allDuplicateCheckedIds.Add(primartyEntity.UPI.ElementIdWrapper.ElementIdInt);
                }
            }
        }

   
        /// <summary>
        /// Same grouping for family types, but the candidates are the other types of the same
        /// family, read from the document and excluding ids already checked. The comparison is
        /// delegated to FindMatchingDuplicates. Unlike the family scan, this sets no global flag,
        /// registers no failure handling, and passes null progress captions.
        /// </summary>
        public static Dictionary<IPropertyItem, List<dynamic>> FindMatchingDuplicateExternalTypes(Document document, DocumentEntityManagerBase documentEntityManager, IEnumerable<IPropertyItem> interseptedEntities, ProgressViewHelper progressHelper, Func<double, bool?> continueScanningCheckFunc = null)
        {
            var withDuplicates = new Dictionary<IPropertyItem, List<dynamic>>();
            HashSet<long> allDuplicateCheckedIds = new HashSet<long>();

            var totalCountInProjectToPrepareForDuple = interseptedEntities.Count();
            int currentIteration = 0;

            var skipOnSecondDuplicate = documentEntityManager.InvocationContext?.Should_DuplicateCheck_SkipOnSecondDuplicate() ?? false;


            foreach (var entity in interseptedEntities)
            {
                if (progressHelper?.IsCancelledByUser() == true)
                {
                    return withDuplicates;
                }
                if (continueScanningCheckFunc != null)
                {
                    // Progress fraction as in the family scan; for example, 5 of 20 gives 0.25. A
                    // null answer continues.
                    if (!(continueScanningCheckFunc((double)currentIteration / (double)totalCountInProjectToPrepareForDuple) ?? true))
                    {
                        break;
                    }
                }
                if (progressHelper?.ProgressViewModel?.ShowDoubleProgressBar == true)
                {
                    progressHelper?.SetProgress(progress2CaptionOrNull: null, progress2value: currentIteration++, progress2maxValue: totalCountInProjectToPrepareForDuple);
                }
                else
                {
                    progressHelper?.SetProgress(progress1CaptionOrNull: null, value: currentIteration++, maxValue: totalCountInProjectToPrepareForDuple);
                }
                if (!allDuplicateCheckedIds.Contains(entity.UPI.ElementIdWrapper.ElementId.GetIdValue()))
                {
                    FamilySymbol familySymbol = entity.GetRevitElement() as FamilySymbol;
                    if (familySymbol?.Family != null)
                    {
                        // The query is lazy, so both the checked-id filter and GetElement run as
                        // FindMatchingDuplicates enumerates, and they see ids added to the set up
                        // to that point. Elements come from the entity's own document.
                        var itemsToScanForDuplicate = familySymbol.Family.GetFamilySymbolIds()
                            .Where(x => x != familySymbol.Id && !allDuplicateCheckedIds.Contains(x.GetIdValue()))
                            .Select(x => entity.DocumentEntityManager.DocumentWrapper.GetRevitDocument().GetElement(x));
                        FindMatchingDuplicates(entity, itemsToScanForDuplicate, withDuplicates, MelreNix.Model.PropertyType.ExternalFamily, progressHelper, skipOnSecondDuplicate, allDuplicateCheckedIds);
                    }
                }
                else
                {
                    // As in the family scan, an already grouped type is recorded without a new
                    // comparison, and in skip mode this ends the loop.
                    AddScannedDuplicateElements(withDuplicates, entity, MelreNix.Model.PropertyType.ExternalFamily);
                    if (skipOnSecondDuplicate)
                    {
                        break;
                    }

                    continue;
                }
                if (skipOnSecondDuplicate && withDuplicates.Count(x => x.Value.Count > 0) > 1)
                    break;

            }
            return withDuplicates;
        }
        /// <summary>
        /// Collects the ids of types to delete under each family node. Each collected entity is
        /// also recorded in DeletedItems now, before any deletion happens.
        /// </summary>
        public override IList<ElementId> GetElementIdsForCleanup(ProcessingResult processingResult)
        {
            List<ElementId> elementIdsForDeletion = new List<ElementId>();
            var entities = GetFlatListOfElementEntities(false);
            elementIdsForDeletion.AddRange(gatherFamiliesForDeletion(entities, processingResult));
            return elementIdsForDeletion;
        }
        /// <summary>
        /// Static variant for a flat list. Entities are first filtered to the external family
        /// property type with a processing payload, then the same rule is applied.
        /// </summary>
        public static IList<ElementId> GetElementIdsForCleanup(IEnumerable<IPropertyItem> entitiesToProcess, ProcessingResult processingResult)
        {
            List<ElementId> elementIdsForDeletion = new List<ElementId>();
            elementIdsForDeletion.AddRange(gatherFamiliesForDeletion_FamilySymbols(entitiesToProcess, processingResult));
            return elementIdsForDeletion;
        }

        private IList<ElementId> gatherFamiliesForDeletion(IEnumerable<IPropertyItem> familyEntities, ProcessingResult processingResult)
        {
            List<ElementId> elementIdsForDeletion = new List<ElementId>();

            foreach (IPropertyItem familyEntity in familyEntities)
            {
                foreach (IPropertyBaseItem dependency in familyEntity.Dependencies)
                {
                    IPropertyItem propItem = dependency as IPropertyItem;
                    // A type is selected only when it is unmapped and not allowed; mapped types
                    // are left here. Family nodes themselves are not collected, only their
                    // FamilySymbol children.
                    if (propItem != null && !propItem.IsMapped)
                    {
                        if (!propItem.GetIsAllowed())
                        {
                            if (propItem.UPI.Type.Is(typeof(FamilySymbol)))
                            {
                                elementIdsForDeletion.Add(propItem.UPI.ElementIdWrapper.ElementId);

                                processingResult.DeletedItems.Add(propItem);
                            }
                        }
                    }
                }
            }
            return elementIdsForDeletion;
        }

        private static IList<ElementId> gatherFamiliesForDeletion_FamilySymbols(IEnumerable<IPropertyItem> familySymbolEntities, ProcessingResult processingResult)
        {
            List<ElementId> elementIdsForDeletion = new List<ElementId>();
            foreach (IPropertyItem propItem in familySymbolEntities.Where(x => x.PropertyType.GetValueOrDefault() == MelreNix.Model.PropertyType.ExternalFamily && x.HasProcessingPayload))
            {
                if (propItem != null && !propItem.IsMapped)
                {
                    if (!propItem.GetIsAllowed())
                    {
                        if (propItem.UPI.Type.Is(typeof(FamilySymbol)))
                        {
                            elementIdsForDeletion.Add(propItem.UPI.ElementIdWrapper.ElementId);
                            processingResult.DeletedItems.Add(propItem);
                        }
                    }
                }
            }
            return elementIdsForDeletion;
        }
        public static PropertyItemProcessingDetails ProcessMappingExternalFamilies_Family(IEnumerable<IPropertyItem> familiyEntitiesToProcess, PropertyProcessingContext processingContext, Document revitDocument, bool isMainDocument, bool incomingOnly, bool processSharedFamilies)
        {
            // Family-level renames: only entities flagged as rename candidates are passed on. Type
            // mappings go through ProcessMappingExternalFamilies.
            return ProcessMappingForEntityListNEW_FamilyRenames(familiyEntitiesToProcess.Where(x=> x?.MappingContainer?.IsRenameCandidate ?? false), processingContext, revitDocument, isMainDocument, incomingOnly, processSharedFamilies);
        }

        private static PropertyItemProcessingDetails ProcessMappingForEntityListNEW_FamilyRenames(IEnumerable<IPropertyItem> entitiesToProcess, PropertyProcessingContext processingContext, Document document, bool isMainDocument, bool incomingOnly, bool processSharedFamilies)
        {
            var details = new PropertyItemProcessingDetails();

            List<IPropertyItem> familyEntitiesToProcess = new List<IPropertyItem>();
            // Only family entities with a processing payload are taken. Shared and non-shared
            // families are handled in separate calls selected by processSharedFamilies, so a full
            // run needs one call with each value.
            foreach (IPropertyItem entity in entitiesToProcess.Where(x => x.HasProcessingPayload))
            {
                IPropertyItem parentFamilyItem = null;
                if (entity.UPI.Type.Is(typeof(Family)))
                {
                    parentFamilyItem = entity;
                }
                if (parentFamilyItem != null)
                {
                    var isSharedFamily = parentFamilyItem.UPI.IsSharedFamily;
                    if (processSharedFamilies && !isSharedFamily)
                    {
                        //WE DO NOT WANT TO PROCESS NON SHARED FAMILIES IN CURRENT ITERATION.
                        continue;
                    }
                    if (!processSharedFamilies && isSharedFamily)
                    {
                        //WE DO NOT WANT TO PROCESS SHARED FAMILIES IN CURRENT ITERATION.
                        continue;
                    }
                    familyEntitiesToProcess.Add(parentFamilyItem);
                }
            }
            foreach (IPropertyItem familyEntity in familyEntitiesToProcess)
            {
                // Details are folded together with Combine after each family, so modified items
                // accumulate across the list.
                details = PropertyItemProcessingDetails.Combine(ProcessEntityMappingNEW_familyRenames(processingContext, document, isMainDocument, incomingOnly, processSharedFamilies, familyEntity), details);
            }
            return details;
        }
        /// <summary>
        /// Renames a family to its mapping destination name. In the main document the family comes
        /// from the entity; otherwise it is looked up by the source identifier. The rename is
        /// skipped when a family with the destination name already exists, so this step does not
        /// merge. HasMappingEdits tells the caller whether anything was renamed.
        /// </summary>
        public static PropertyItemProcessingDetails ProcessEntityMappingNEW_familyRenames(PropertyProcessingContext processingContext, Document document, bool isMainDocument, bool incomingOnly, bool processSharedFamilies, IPropertyItem familyEntity )
        {
            bool hasMappingEdits = false;
            PropertyItemProcessingDetails details = new PropertyItemProcessingDetails();
            var item = familyEntity.MappingContainer?.MappingInfo;
            if (item != null)
            {
                Family sourceFamily;
                if (isMainDocument)
                {
                    sourceFamily = familyEntity.GetRevitElement() as Family;
                }
                else
                {
                    sourceFamily = SoapInterceptedItemBase.GetMatchingElementFromDocument(document, isMainDocument, item.SourcePropertyIdentifier, false) as Family;
                }
                if (sourceFamily != null && item.DestinationPropertyIdentifier != null)
                {

                    // This flag is true when the names differ, ignoring case. It
                    // is passed to the destination lookup as is.
                    bool namesDiffer = !string.Equals(item.SourcePropertyIdentifier.ItemName, item.DestinationPropertyIdentifier.ItemName, StringComparison.OrdinalIgnoreCase);
                    var familyAlreadyExistsInDest = SoapInterceptedItemBase.GetMatchingElementFromDocument(document, isMainDocument, item.DestinationPropertyIdentifier, true, namesDiffer) as Family;
                    if (familyAlreadyExistsInDest == null)
                    {
                        // Special characters are stripped before assignment, so the family's new
                        // name can differ from ItemName. The entity and its types then take the
                        // name read back from the family.
                        sourceFamily.Name =RevitUtils.RemoveElementNameSpecialChars( item.DestinationPropertyIdentifier.ItemName);
                        details.ModifiedItems.Add(familyEntity);                       
                        UpdateFamilyAndSymbolsUPI(document, familyEntity, sourceFamily);
                        hasMappingEdits = true;

                    }
                }
            }
            details.HasMappingEdits = hasMappingEdits;
            return details;
        }

        /// <summary>
        /// Brings the entity tree in line with the new name. The family node's Name and each child
        /// type's ParentName are set to the name now on the family, so later lookups by ParentName,
        /// such as type-level mapping, still find them.
        /// </summary>
        private static void UpdateFamilyAndSymbolsUPI(Document document,IPropertyItem familyEntity,Family sourceFamily)
        {
          UniversalPropertyInfo.Create(sourceFamily, document, true, false);
          familyEntity.UPI.Name = sourceFamily.Name;
          familyEntity.Dependencies.Where(x => (x as IPropertyItem)?.UPI?.IsFamilySymbol == true).ToList().ForEach(x => (x as IPropertyItem).UPI.ParentName = sourceFamily.Name);
        }


       
        /// <summary>
        /// Runs the type mappings in two passes, rename candidates first and the rest second, and
        /// combines the details. Each pass processes every mapped type under a family, so the
        /// rename-candidate flag passed to each pass is what keeps a type from being handled twice.
        /// </summary>
        public static PropertyItemProcessingDetails ProcessMappingExternalFamilies(IEnumerable<IPropertyItem> entitiesToProcess, PropertyProcessingContext processingContext, Document revitDocument, bool isMainDocument, bool incomingOnly, bool processSharedFamilies)
        {
            var renameEnities = entitiesToProcess.Where(x => x?.MappingContainer?.IsRenameCandidate??false);
            var allOtherEntities = entitiesToProcess.Except(renameEnities);
            var renameDetail = ProcessMappingForEntityListNEW(renameEnities, processingContext, revitDocument, isMainDocument, incomingOnly, processSharedFamilies,true);
            var allOtherDetail = ProcessMappingForEntityListNEW(allOtherEntities, processingContext, revitDocument, isMainDocument, incomingOnly, processSharedFamilies, false);
            return PropertyItemProcessingDetails.Combine(renameDetail, allOtherDetail);
        }

        private static PropertyItemProcessingDetails ProcessMappingForEntityListNEW(IEnumerable<IPropertyItem> entitiesToProcess, PropertyProcessingContext processingContext, Document document, bool isMainDocument, bool incomingOnly, bool processSharedFamilies,bool processRenameCandidates)
        {
            var details = new PropertyItemProcessingDetails();

            List<IPropertyItem> familyEntitiesToProcess = new List<IPropertyItem>();
            foreach (IPropertyItem entity in entitiesToProcess.Where(x => x.HasProcessingPayload))
            {
                IPropertyItem parentFamilyItem = null;
                // Type entities are turned into their parent family nodes, with each family listed
                // once, so types of the same family share one processing call. Family entities and
                // types without a parent item are ignored here.
                if (entity.UPI.Type.Is(typeof(FamilySymbol)))
                {
                    parentFamilyItem = entity.Parent as IPropertyItem;
                }
                if (parentFamilyItem != null)
                {
                    var isSharedFamily = parentFamilyItem.UPI.IsSharedFamily;
                    if (processSharedFamilies && !isSharedFamily)
                    {
                        //WE DO NOT WANT TO PROCESS NON SHARED FAMILIES IN CURRENT ITERATION.
                        continue;
                    }
                    if (!processSharedFamilies && isSharedFamily)
                    {
                        //WE DO NOT WANT TO PROCESS SHARED FAMILIES IN CURRENT ITERATION.
                        continue;
                    }
                    if (!familyEntitiesToProcess.Contains(parentFamilyItem))
                    {
                        familyEntitiesToProcess.Add(parentFamilyItem);
                    }
                }
            }
            foreach (IPropertyItem familyEntity in familyEntitiesToProcess)
            {
                // inScopeOnly is the inverse of incomingOnly and is used for the source and
                // destination lookups.
                details = PropertyItemProcessingDetails.Combine(ProcessEntityMappingNEW(processingContext, document, isMainDocument, incomingOnly, processSharedFamilies, familyEntity, processingContext.DocumentEntityManager, !incomingOnly, processRenameCandidates), details);
            }
            return details;
        }
        /// <summary>
        /// Processes every mapped type under a family node whose rename-candidate flag equals
        /// processRenameCandidates; a missing flag counts as false. With a destination identifier,
        /// the type is merged into an existing type of that name or renamed. Without one, it is
        /// deleted.
        /// </summary>
        public static PropertyItemProcessingDetails ProcessEntityMappingNEW(PropertyProcessingContext processingContext, Document document, bool isMainDocument, bool incomingOnly, bool processSharedFamilies, IPropertyItem familyEntity, DocumentEntityManagerBase documentEntityManager, bool inScopeOnly, bool processRenameCandidates)
        {
            bool hasMappingEdits = false;
            PropertyItemProcessingDetails details = new PropertyItemProcessingDetails();
            foreach (IPropertyItem item in familyEntity.Dependencies.OfType<IPropertyItem>().Where(x => x.IsMapped))
            {
                var mapping = item.MappingContainer?.MappingInfo;
                if (mapping != null)
                {
                    if (item.MappingContainer.IsRenameCandidate.GetValueOrDefault(false) == processRenameCandidates)
                    {
                        FamilySymbol symbolInSource;
                        if (isMainDocument)
                        {
                            symbolInSource = item.GetRevitElement() as FamilySymbol;
                        }
                        else
                        {
                            // Outside the main document, the source type is found by the mapping's
                            // source family and type names with exact case.
                            symbolInSource = GetMatchingExternalFamilyFromDocument(document, isMainDocument, mapping.SourcePropertyIdentifier, false, out int nonUsedVal, documentEntityManager, inScopeOnly) as FamilySymbol;
                        }

                        // Usage relations decide whether the source may be deleted. A read-only
                        // usage keeps it, and it is reported as modified instead.
                        var relatedItemInfo = RelatedElementInfo.Create(document, symbolInSource, true, null, null, true);

                        var relationOverview = item?.GPM?.DocumentLevelElementRelationStore?.GetRelationOverview(relatedItemInfo);
                        bool hasReservedUsage = relationOverview?.HasAnyReadonlyUsage ?? false;



                        if (symbolInSource != null)
                        {
                            if (mapping.DestinationPropertyIdentifier != null)
                            {
                                //Check if a famsym exists with the dest name
                                FamilySymbol matchingFamSymbol = GetMatchingExternalFamilyFromDocument(document, isMainDocument, mapping.DestinationPropertyIdentifier, true, out int nonUsedVal, documentEntityManager, inScopeOnly) as FamilySymbol;

                                // A case-insensitive hit on the source itself, such as renaming
                                // "Type A" to "TYPE A", is not treated as an existing destination,
                                // so the rename path is taken.
                                if (symbolInSource.Id == matchingFamSymbol?.Id)
                                {
                                    matchingFamSymbol = null;
                                }

                                if (matchingFamSymbol != null)
                                {
                                    // The destination id is recorded whether or not the source is
                                    // deleted afterwards.
                                    details.AllDestinationIdList.Add(matchingFamSymbol.Id.GetIdValue());
                                    // References are moved to the destination while the source
                                    // still exists; the source is deleted only after this call.
                                    ReplaceExternalFamiliesInKnownPlacesNEW(processingContext, document, isMainDocument, incomingOnly, processSharedFamilies, symbolInSource, matchingFamSymbol);

                                    if (hasReservedUsage)
                                    {
                                        details.ModifiedItems.Add(item);
                                    }
                                    else
                                    {
                                        document.Delete(symbolInSource.Id);
                                        details.DeletedItems.Add(item);
                                    }
                                    hasMappingEdits = true;
                                }
                                else
                                {

                                    // When the type cannot be renamed, nothing is recorded and
                                    // HasMappingEdits is not set for it.
                                    if (symbolInSource.CanBeRenamed)
                                    {
                                        symbolInSource.Name = mapping.DestinationPropertyIdentifier.ItemName;
                                        details.ModifiedItems.Add(item);
                                        hasMappingEdits = true;
                                    }
                                }
                            }
                            else
                            {
                                //Probably no possible scenario, but for sanity check delete unmapped items is done.
                                if (symbolInSource?.IsValidObject == true)
                                {
                                    document.Delete(symbolInSource.Id);
                                    details.DeletedItems.Add(item);
                                    hasMappingEdits = true;
                                }
                            }
                        }
                    }
                }
            }
            details.HasMappingEdits = hasMappingEdits;
            return details;
        }

        public static void ReplaceExternalFamiliesInKnownPlacesNEW(PropertyProcessingContext processingContext, Document document, bool isMainDocument, bool incomingOnly, bool isSharedFamily, FamilySymbol sourceElement, FamilySymbol destElement)
        {
            RevitKBManager.CheckAndReplace(MelreNix.Model.PropertyType.ExternalFamily, processingContext, document, isMainDocument, incomingOnly, sourceElement, destElement);
        }

        public IList<ElementId> GetElementIdsForCleanup_AppearanceAssets()
        {
            // Returns null, so no appearance asset ids come from this group.
            return null;
        }

        public IList<ElementId> GetElementIdsForCleanup_StructuralAndThermalAssets()
        {
            // Returns null, so no structural or thermal asset ids come from this group.
            return null;
        }

        /// <summary>
        /// Resolves the families to merge from the entities and their usage records, runs the
        /// merge, then reports the outcome per entity. A source family that is still present is
        /// reported as modified, with its vanished types as deleted. A vanished source family is
        /// reported as deleted, and the destination as modified.
        /// </summary>
        public static ProcessingResult ProcessMergeFamily(PropertyProcessingContext processingContext, ProcessingOptions processingOptions
            , List<Tuple<string, bool>> familiesEdited, List<IPropertyItem> sourceFamilyEntities_sameDest, IPropertyItem destinationFamilyItem
            , Document mainDocument, bool isMainDocument, ProjectParameterDetail projectParameterDetail, IEnumerable<FamilyInfoAndUsageLevel> FamilyWiseUsage
            , string tempZipFolder)
        {

            var groupedriginalBagFamiliyWiseRevitInfo = FamilyWiseUsage
                .Where(x => x.FamilyRelationOverview?.ElementInfo?.RevitObject?.IsValidObject == true)
                .Select(x => x.FamilyRelationOverview)
                .Select(x => new Tuple<string, bool, RelatedElementInfo>((x.ElementInfo.MainObject as Family).Name, RevitUtils.IsSharedFamily(x.ElementInfo.MainObject as Family), x.ElementInfo))
                .ToList();

            ProgressViewHelper progressHelper = processingContext.ProcessingManager?.ProgressHelper;
            if (destinationFamilyItem != null)
            {
                SetProgress(progressHelper, null, "Preparing for family mapping", null, null, "Loading details for " + destinationFamilyItem.Caption, 2, 100);
            }
            else
            {
                SetProgress(progressHelper, null, "Preparing for family cleanup", null, null, "Loading details", 2, 100);
            }

            RevitFamilyWrapper destinationFamilyItemWrapper = null;
            // The destination's usage record is found by entity first, then by conceptually equal
            // identifiers. If the record's object has a different derived id than the entity's
            // element id, the entity's UPI is rebuilt from that id and a new wrapper made, or,
            // with no related entity, a wrapper is built from the id directly. Otherwise the
            // entity's own wrapper is used.
            var destinationUsageForIndividualFamilySymbol = FamilyWiseUsage.FirstOrDefault(x => x.RelatedEntity == destinationFamilyItem);
            if (destinationFamilyItem != null)
            {
                if (destinationUsageForIndividualFamilySymbol == null)
                {
                    var destPI = destinationFamilyItem.UPI.AsPropertyIdentifier();
                    destinationUsageForIndividualFamilySymbol = FamilyWiseUsage.FirstOrDefault(x => destPI?.AreConceptuallyEqual(x.FamilyRelationOverview?.ElementInfo?.RevitObject?.UPI?.AsPropertyIdentifier()) ?? false);
                }
                if (destinationUsageForIndividualFamilySymbol != null)
                {
                    if (destinationFamilyItem.UPI.ElementIdWrapper.ElementIdInt != destinationUsageForIndividualFamilySymbol.FamilyRelationOverview.ElementInfo.RevitObject.DerivedId.GetIdValue())
                    {
                        if (destinationUsageForIndividualFamilySymbol.RelatedEntity != null)
                        {
                            destinationUsageForIndividualFamilySymbol.RelatedEntity.ReplaceUPI(UniversalPropertyInfo.Create(destinationUsageForIndividualFamilySymbol.FamilyRelationOverview.ElementInfo.RevitObject.DerivedId, mainDocument));
                            destinationFamilyItemWrapper = new RevitFamilyWrapper(destinationUsageForIndividualFamilySymbol.RelatedEntity);
                        }
                        else
                        {
                            destinationFamilyItemWrapper = new RevitFamilyWrapper(mainDocument, destinationUsageForIndividualFamilySymbol.FamilyRelationOverview.ElementInfo.RevitObject.DerivedId);
                        }
                    }
                    else
                    {
                        destinationFamilyItemWrapper = destinationFamilyItem.RevitFamilyWrapper;
                    }
                }
                else
                {
                    destinationFamilyItemWrapper = destinationFamilyItem?.RevitFamilyWrapper;
                }
            }

            List<Tuple<IPropertyItem, RevitFamilyWrapper>> sourceFamilyItemsVsSimilarFamilyInDest = new List<Tuple<IPropertyItem, RevitFamilyWrapper>>();
            foreach (IPropertyItem sourceItem in sourceFamilyEntities_sameDest)
            {
                // Each source likewise uses a wrapper on the usage record's derived id when that
                // differs from the entity's id, and otherwise its existing wrapper or a new one.
                var usageForIndividualFamilySymbol = FamilyWiseUsage.FirstOrDefault(x => x.RelatedEntity == sourceItem);

                if (usageForIndividualFamilySymbol != null && sourceItem.UPI.ElementIdWrapper.ElementIdInt != usageForIndividualFamilySymbol.FamilyRelationOverview.ElementInfo.RevitObject.DerivedId.GetIdValue())
                {
                    RevitFamilyWrapper rfw = new RevitFamilyWrapper(mainDocument, usageForIndividualFamilySymbol.FamilyRelationOverview.ElementInfo.RevitObject.DerivedId);
                    if (rfw != null)
                    {
                        sourceFamilyItemsVsSimilarFamilyInDest.Add(new Tuple<IPropertyItem, RevitFamilyWrapper>(sourceItem, rfw));
                    }
                }
                else
                {
                    var rfw = sourceItem.RevitFamilyWrapper ?? new RevitFamilyWrapper(sourceItem);
                    if (rfw != null)
                    {
                        sourceFamilyItemsVsSimilarFamilyInDest.Add(new Tuple<IPropertyItem, RevitFamilyWrapper>(sourceItem, rfw));
                    }
                }
            }

            // Only the wrappers go to the merge; the pairing with entities is kept for the
            // reporting below.
            var result = ProcessMergeFamilyWrappers(processingContext, processingOptions, familiesEdited, sourceFamilyItemsVsSimilarFamilyInDest.Select(x => x.Item2).ToList(), destinationFamilyItemWrapper, mainDocument, isMainDocument, projectParameterDetail, tempZipFolder);

            SetProgress(progressHelper, null, null, null, null, "Removing types from project", 95, 100);

            var numberOfOldFamiliesInvovled = sourceFamilyItemsVsSimilarFamilyInDest.Count;
            int familyDeletingIteration = 0;
            foreach (var item in sourceFamilyItemsVsSimilarFamilyInDest)
            {
                // After the merge, each source family is looked up again by id. Whether it is
                // still valid decides how it and its types are reported.
                var elementToDelete = mainDocument.GetElement(item.Item2.FamilyId);
                if (elementToDelete?.IsValidObject == true)
                {
                    SetProgress(progressHelper, null, null, null, null, elementToDelete.Name, familyDeletingIteration++, numberOfOldFamiliesInvovled);
                    result.ModifiedItems.Add(item.Item1);
                    if (item.Item1.Dependencies?.Any() == true)
                    {
                        foreach (var sy in item.Item1.Dependencies.OfType<IPropertyItem>())
                        {
                            var revitEnt= mainDocument.GetElement(sy.UPI.ElementIdWrapper.ElementId);
                            // A type whose element is gone or invalid after the merge is reported
                            // as deleted.
                            if (! (revitEnt?.IsValidObject??false))
                            {
                                result.DeletedItems.Add(sy);
                            }
                        }
                    }
                }
                else
                {
                    result.DeletedItems.Add(item.Item1);
                }
            }
            SetProgress(progressHelper, null, null, null, null, null, 98, 100);
            if (destinationFamilyItem != null)
            {
                result.ModifiedItems.Add(destinationFamilyItem);
            }

            // The destination id is added only when the item and its id chain are present.
            if (destinationFamilyItem?.UPI?.ElementIdWrapper?.ElementIdInt != null)
            {
                result.AllDestinationIdList.Add(destinationFamilyItem.UPI.ElementIdWrapper.ElementIdInt);
            }
            SetProgress(progressHelper, null, null, null, null, null, 100, 100);
            return result;
        }


        /// <summary>
        /// Every progress update first sleeps the calling thread for 10 ms, so ten updates add
        /// about 100 ms. With a null progressHelper, only the pause happens.
        /// </summary>
        public static void SetProgress(ProgressViewHelper progressHelper, string mainCaptionOrNull, string progress1CaptionOrNull, int? value, int? maxValue, string progress2CaptionOrNull = null, int? progress2value = null, int? progress2maxValue = null)
        {
            System.Threading.Thread.Sleep(10);
            progressHelper?.SetProgress(mainCaptionOrNull, progress1CaptionOrNull, value, maxValue, progress2CaptionOrNull, progress2value, progress2maxValue);
        }
        /// <summary>
        /// All edits run inside one transaction group that is assimilated at the end, with failure
        /// handling registered throughout and unregistered in finally. With a destination wrapper,
        /// the sources are merged into it. Without one, the source families are deleted in a single
        /// transaction.
        /// </summary>
        public static ProcessingResult ProcessMergeFamilyWrappers(PropertyProcessingContext processingContext, ProcessingOptions processingOptions
            , List<Tuple<string, bool>> familiesEdited, List<RevitFamilyWrapper> mappedFamilyEntities_sameDestWrappers, RevitFamilyWrapper destinationFamilyItemWrapper
            , Document mainDocument, bool isMainDocument, ProjectParameterDetail projectParameterDetail, string tempZipFolder)
        {
            ProcessingResult result = new ProcessingResult();

            ProgressViewHelper progressHelper = processingContext.ProcessingManager.ProgressHelper;
            try
            {
                FailureUtils.RegisterForFailureHandling(mainDocument.Application);

                using (var tg = new TransactionGroup(mainDocument, "Processing Family Merge"))
                {
                    tg.Start();
                    {
                        int mappedFamilyEntityCount = mappedFamilyEntities_sameDestWrappers.Count();
                        string mappedFamilyMergeCaption;
                        // The caption names the single family, or reads like "3 families".
                        if (mappedFamilyEntityCount == 1)
                        {
                            mappedFamilyMergeCaption = mappedFamilyEntities_sameDestWrappers.FirstOrDefault()?.FamilyName;
                        }
                        else
                        {
                            mappedFamilyMergeCaption = mappedFamilyEntityCount + " families";
                        }

                        if (destinationFamilyItemWrapper != null)
                        {
                            var tempResult = mappedFamilyEntities_sameDestWrappers;
                            // Each source's loaded flag is cleared before LoadFamilyDetails, and
                            // the destination below is treated the same way, so details are loaded
                            // again at this point.
                            mappedFamilyEntities_sameDestWrappers.ForEach(x =>
                            {
                                x.IsFamilyDocDataLoaded = false;

                                x.LoadFamilyDetails();
                            });

                            var onDestinationFamilyWrapper = destinationFamilyItemWrapper;

                            Family destFamilyElement = mainDocument.GetElement(destinationFamilyItemWrapper.FamilyId) as Family;


                            string destinationFamilyName = onDestinationFamilyWrapper.FamilyName;
                            bool isDestFamilyShared = RevitUtils.IsSharedFamily(destFamilyElement);
                            var mergeCaption = "Merging " + mappedFamilyMergeCaption + " into " + destinationFamilyItemWrapper.FamilyName;

                            SetProgress(progressHelper, null, mergeCaption, 5, 100, destinationFamilyName ?? "", 30, 100);

                            RevitUtils.IsFamilyOpenInRevitUI(mainDocument, destFamilyElement.Name);

                            SetProgress(progressHelper, null, mergeCaption, 20, null, destinationFamilyName ?? "", 80, 100);

                            onDestinationFamilyWrapper.IsFamilyDocDataLoaded = false;
                            onDestinationFamilyWrapper.LoadFamilyDetails();

                            SetProgress(progressHelper, null, mergeCaption, 25, null, destinationFamilyName ?? "", 100, 100);

                            SetProgress(progressHelper, null, mergeCaption, 30, 100, "Creating new family types", 60, 100);
                            // Collects type name, parameter name and identifier triples while
                            // types are created. They are applied after the destination family has
                            // been edited.
                            List<Tuple<string, string, BroadPropertyIdentifierWithItemElementId>> pendingSharedParameterToFix = new List<Tuple<string, string, BroadPropertyIdentifierWithItemElementId>>();
                            bool destinationFamilyEdited = false;
                            // destinationFamilyEdited is true if any family processed edited the
                            // destination.
                            tempResult.ForEach(fam =>
                            {
                                fam.CreateRemainingFamilyTypesInTargetFamily(processingContext, mainDocument, destinationFamilyItemWrapper, projectParameterDetail, result, pendingSharedParameterToFix, out bool famEdited);
                                destinationFamilyEdited |= famEdited;
                            });

                            SetProgress(progressHelper, null, mergeCaption, 55, 100, destinationFamilyName, 5, 100);
                            {
                                // Shared parameter values and RereferFamilyParticulars are applied
                                // only when some source reported editing the destination.
                                if (destinationFamilyEdited)
                                {
                                    SetNewDestinationTypeParamsWhereSharedFamiliesWereNotAvailableInDestFaily(projectParameterDetail.MainDocument, destFamilyElement, pendingSharedParameterToFix);
                                    if (processingOptions.ExportAffectedFamiliesToZip)
                                    {
                                        var destFileNameWithExtension = RevitUtils.GetFamilyFileNameWithExtension(destinationFamilyName);
                                        var tempFileWithPath = Path.Combine(tempZipFolder, SoapCommonUtils.GetFilSystemCompatibleName(destFileNameWithExtension));
                                    }

                                    SetProgress(progressHelper, null, mergeCaption, 70, 100, destinationFamilyName, 100, 100);

                                    onDestinationFamilyWrapper.RereferFamilyParticulars(destFamilyElement);
                                }

                                SetProgress(progressHelper, null, mergeCaption, null, null, "Replacing instance types", 0, 100);

                                SetProgress(progressHelper, null, mergeCaption, null, null, null, 2, 100);

                                // Instance types are switched to their equivalents after type
                                // creation, and project parameters are set after that.
                                tempResult.ForEach(fam => fam.ChangeMergingFamilyTypeToEquivalentInTargetFamily(processingContext, mainDocument, destinationFamilyItemWrapper, projectParameterDetail, result));

                                SetProgress(progressHelper, null, mergeCaption, 85, null, "Setting project parameters", 0, 100);

                                destinationFamilyItemWrapper.SetProjectParameters(mainDocument, projectParameterDetail);
                                SetProgress(progressHelper, null, mergeCaption, 90, null, "Setting project parameters", 70, 100);
                                foreach (var mappedFamilyEntitiesWrapper in mappedFamilyEntities_sameDestWrappers)
                                {
                                    // The destination is resolved again by identifier after the
                                    // edits. When its id differs from a source family's id, the
                                    // destination family and its type ids are added to
                                    // AddedItemIds, once for each such source.
                                    var matchingDestFamily = SoapInterceptedItemBase.GetMatchingElementFromDocument(mainDocument, isMainDocument, destinationFamilyItemWrapper?.UPI?.AsPropertyIdentifier(), true) as Family;
                                    if (matchingDestFamily != null)
                                    {
                                        var destFamilyId = matchingDestFamily.Id;
                                        if (destFamilyId.GetIdValue() != mappedFamilyEntitiesWrapper.FamilyId.GetIdValue())
                                        {
                                            result.AddedItemIds.Add(matchingDestFamily.Id);
                                            result.AddedItemIds.AddRange(matchingDestFamily.GetFamilySymbolIds());
                                        }
                                    }
                                }
                                // familiesEdited receives the destination name, without
                                // duplicates, only if an earlier step already set
                                // WasDocumentEdited; the assignment to true comes afterwards.
                                if (result.WasDocumentEdited)
                                {
                                    if (!familiesEdited.Any(x => string.Equals(x.Item1, destinationFamilyName)))
                                    {
                                        familiesEdited.Add(new Tuple<string, bool>(destinationFamilyName, isDestFamilyShared));
                                    }
                                }
                                SetProgress(progressHelper, null, mergeCaption, 100, null, "Setting project parameters", 95, 100);

                                result.WasDocumentEdited = true;
                                result.CommittedSuccessfully = true;
                            }
                        }
                        else
                        {
                            // Cleanup path: all source families are deleted in one transaction,
                            // and CommittedSuccessfully reflects the commit status.
                            using (Transaction t = new Transaction(mainDocument))
                            {
                                t.Start("Deleting family");

                                string cleanUpCaption = "Cleaning up " + mappedFamilyMergeCaption;
                                SetProgress(progressHelper, null, cleanUpCaption, 0, null, "Cleaning up family", 0, 100);
                                var numberOfFamiliesInvolved = mappedFamilyEntities_sameDestWrappers.Count;
                                int family_cleanUp_iteration = 0;
                                foreach (var mappedFamilyEntitiesWrapper in mappedFamilyEntities_sameDestWrappers)
                                {
                                    SetProgress(progressHelper, null, cleanUpCaption, family_cleanUp_iteration, numberOfFamiliesInvolved, "Cleaning up - " + mappedFamilyEntitiesWrapper.FamilyName, family_cleanUp_iteration, numberOfFamiliesInvolved);
                                    mainDocument.Delete(mappedFamilyEntitiesWrapper.FamilyId);
                                    result.WasDocumentEdited = true;
                                    family_cleanUp_iteration++;
                                }
                                SetProgress(progressHelper, null, cleanUpCaption, 100, 100, "Finalzying changes", 100, 100);


                                var transactionCommitResult = t.Commit();


                                result.CommittedSuccessfully = transactionCommitResult == TransactionStatus.Committed;
                            }
                        }
                        // Assimilate merges the group's transactions into a single undo step.
                        tg.Assimilate();
                    }
                }
            }
            finally
            {
                FailureUtils.UnregisterForFailureHandling(mainDocument.Application);
            }
            return result;
        }
        /// <summary>
        /// Sets ElementId-typed type parameters on the destination's types after the merge. For
        /// each pending triple, the referenced element is resolved from its identifier, the type is
        /// found by exact name among the destination's types, and the first parameter of that name
        /// storing an ElementId is set to the element's id. Entries with no element, type or
        /// parameter are skipped. This runs in its own transaction.
        /// </summary>
        private static void SetNewDestinationTypeParamsWhereSharedFamiliesWereNotAvailableInDestFaily(Autodesk.Revit.DB.Document mainDocument, Family newDestFamily, List<Tuple<string,string, BroadPropertyIdentifierWithItemElementId>> pendingSharedParameterToFix)
        {
            if (pendingSharedParameterToFix != null && pendingSharedParameterToFix.Any() && newDestFamily != null)
            {
                var typesInNewDest = newDestFamily != null ? newDestFamily.GetFamilySymbolIds()?.Select(x => mainDocument.GetElement(x) as FamilySymbol).ToList() : null;
                using (Transaction t = new Transaction(mainDocument))
                {
                    t.Start("Setting New Types FamilyType Values");
                    foreach (var p in pendingSharedParameterToFix)
                    {
                        var typeName = p.Item1;
                        var paramNameOnTheFamedit= p.Item2;
                        var v = RevitFamilyWrapper.GetMatchingElementFromDocument(mainDocument, true, p.Item3);
                        if (v != null)
                        {
                            var newlyAddedTypePalettedFamilySymbol = typesInNewDest.FirstOrDefault(x => string.Equals(x.Name, typeName));
                            var BroadParamId = newlyAddedTypePalettedFamilySymbol?.GetParameters(paramNameOnTheFamedit)?.FirstOrDefault(x => x.StorageType == StorageType.ElementId);
                            BroadParamId?.Set(v.Id);
                        }
                    }
                    t.Commit();
                }
            }

        }

    }
}
