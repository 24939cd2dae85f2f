/*
 * Builds a display tree of property items grouped by property type. Each type has one top node,
 * with optional first- and second-level grouping nodes that are found or created by caption, and
 * item leaves that carry a property identity. EnsurePropertyNodes finds or creates the top node
 * for a type through GetPropertyNode, which sets its caption, icon and an empty child collection.
 * The static CreateItemNode overload that takes a change record picks which identity to show and
 * works out a mapping label. It then chooses grouping captions per property type, from the
 * identity, the Revit or cloud document, or CustomPropertyOrganizationManager, and hands them to
 * the instance overload that inserts the leaf. A leaf that matches an existing child by caption
 * and guid is merged into it rather than added twice.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Soap.CloudProperties.Models;
using Soap.Extensions;
using Soap.GuardianPropertyContract;
using Soap.LoadIntersepter.InterseptedElements;
using Soap.Model;
using Soap.Models;
using Soap.Properties;
using Soap.Utils;
using static Soap.Utils.RevitUtils;
using MelreNix.Model;
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media.Imaging;

namespace Soap.PropertyRepresentation
{
    /// <summary>
    /// Top node for one property type; its Dependencies hold the grouping nodes and item leaves
    /// built by the CreateItemNode overloads.
    /// </summary>
    public class PropertyTypeNode : ItemNode
    {
        /// <summary>
        /// Passes nulls to the base; caption, property type, icon and children are set afterwards,
        /// as GetPropertyNode does through its new() constraint.
        /// </summary>
        public PropertyTypeNode() : base(null, null)
        {
        }

        /// <summary>
        /// Returns the list entry whose PropertyType equals the given value, creating and appending
        /// one if none matches, so repeated calls for one type share a single node. The argument
        /// must have a value, since .Value on an empty nullable throws InvalidOperationException.
        /// </summary>
        internal static PropertyTypeNode EnsurePropertyNodes(List<PropertyTypeNode> propertyTypeNodes, PropertyType? propertyType)
        {
            var propertyNode = propertyTypeNodes.FirstOrDefault(x => x.PropertyType == propertyType.Value);
            if (propertyNode == null)
            {
                propertyNode = GetPropertyNode<PropertyTypeNode>(propertyType.Value);
                // Appending mutates the caller's list, so the next lookup for this type finds this
                // node instead of creating another.
                propertyTypeNodes.Add(propertyNode);
            }
            return propertyNode;
        }

        /// <summary>
        /// Adds at most one leaf for a change record. Nothing is added when the record is null, no
        /// property identity is found, or the grouping step for the type yields nothing or says to
        /// skip. isTransactionInsight changes both which identity is chosen and whether mapping
        /// details stay on the leaf.
        /// </summary>
        public static void CreateItemNode(PropertyTypeNode propertyNode, IChangeRecord changeRecord, IDocumentWrapper documentWrapper, bool isTransactionInsight = false)
        {
            if (changeRecord == null) { return; }

            // documentWrapper itself is dereferenced, so it must be non-null; either returned
            // document may be null, and the branches below check before using them.
            Document document = documentWrapper.GetRevitDocument();
            CloudDocument cloudDocument = documentWrapper.GetCloudDocument();
            var propertyType = propertyNode.PropertyType;
            PropertyIdentity pi = null;
            // The record's CurrentPI wins only outside transaction insight; with
            // isTransactionInsight set, the identity is always derived from the element below.
            if (changeRecord.CurrentPI != null && !isTransactionInsight)
            {
                pi = changeRecord.CurrentPI;
            }
            else
            {
                // Without a mapping state the element's own identity is used. With one, the
                // mapping's destination identity is used only outside transaction insight, when
                // the mapping is processed, has a DestPTI, and the change type is Modified or
                // Added. For example, a processed mapping on a Deleted change still shows the
                // element's identity.
                pi = changeRecord.MappingState == null
                    ? (changeRecord?.GetOrCreateElementPIII()?.PI)
                    : (!isTransactionInsight && changeRecord.IsMappingProcessed == true && changeRecord.MappingState.DestPTI != null && (changeRecord.PostProcessingOrOriginalChangeType_int == (int)MelreNix.Analytics.POCO.ChangeType.Modified || changeRecord.PostProcessingOrOriginalChangeType_int == (int)MelreNix.Analytics.POCO.ChangeType.Added)
                        ? changeRecord.MappingState.GetDestinationPI(changeRecord?.GetOrCreateElementPIII()?.PI)
                        : (changeRecord?.GetOrCreateElementPIII()?.PI)
                    );
            }
            // Without an identity there is nothing to label or group, so the record is skipped.
            if (pi == null) { return; }

            // These stay null unless the record carries a processed mapping or is an
            // allow-this-time V2 record, and they reach the leaf only in transaction insight.
            MappingContainerNode mappingContainer = null;
            string mappingContainerDescription = null;
            bool? wasRenameCandidate = null;
            // True only when both flags are true; a null mapping state or an unprocessed mapping
            // gives false.
            bool isExistingAndUnchangedMapping = changeRecord.MappingState?.IsExistingAndUnchangedMapping == true && changeRecord.IsMappingProcessed == true;

            if (changeRecord.IsMappingProcessed == true && changeRecord.MappingState != null)
            {
                // A container is built for every processed mapping, but a description is set only
                // for transitive ones. Rename is used when the state was a rename candidate;
                // otherwise Map is used, unless it is a cleanup mapping, which gets no
                // description.
                mappingContainer = MappingContainerNode.Create(changeRecord);

                if (mappingContainer.IsTransitiveMapping)
                {
                    wasRenameCandidate = changeRecord.MappingState.WasRenameCandidate;
                    if (wasRenameCandidate == true)
                    {
                        mappingContainerDescription = Resources.ContentLoader_View_Rename;
                    }
                    else if (!mappingContainer.IsCleanupMapping)
                    {
                        mappingContainerDescription = Resources.ContentLoader_View_Map;
                    }
                }
            }
            else if (changeRecord is Soap.Models.ChangeRecordV2 v2)
            {
                // Records without a processed mapping can still get the allow-this-time label, but
                // only when they are ChangeRecordV2 instances.
                if (v2.IsAllowThisTime == true)
                {
                    mappingContainerDescription = Resources.ContentLoader_View_AllowThisTime;
                }
            }


            // Fill patterns are grouped one level deep by the identity's fill pattern type name;
            // an empty name puts the leaf straight under the top node.
            if (propertyType == MelreNix.Model.PropertyType.FillPattern)
            {
                var parentName = pi.FillPatternTypeName;
                propertyNode.CreateItemNode(parentName, null, pi.ItemName, pi, changeRecord.IsUsed, changeRecord.UsageCount, mappingContainerDescription, wasRenameCandidate, mappingContainer, isExistingAndUnchangedMapping, isTransactionInsight: isTransactionInsight);
            }
            else if (propertyType == MelreNix.Model.PropertyType.LinePattern || propertyType == MelreNix.Model.PropertyType.Material || propertyType == MelreNix.Model.PropertyType.LoadClassification || propertyType == MelreNix.Model.PropertyType.ViewFilter || propertyType == MelreNix.Model.PropertyType.ViewTemplate)
            {
                // These types have no grouping level, so each leaf sits directly under the top
                // node.
                propertyNode.CreateItemNode(null, null, pi.ItemName, pi, changeRecord.IsUsed, changeRecord.UsageCount, mappingContainerDescription, wasRenameCandidate, mappingContainer, isExistingAndUnchangedMapping, isTransactionInsight: isTransactionInsight);
            }
            else if (propertyType == MelreNix.Model.PropertyType.Subcategory || propertyType == MelreNix.Model.PropertyType.LineStyle)
            {
                var categoryTypeLabel = Soap.Utils.RevitUtils.GetCategoryTypeLabel(pi.CategoryTypeCode);

                // Defaults describe a non-family context and are replaced only when the Revit
                // document is still valid and is a family document.
                bool isFamilyDocument = false;
                long contextCategoryId = -1;
                int contextCategoryTypeInt = -1;
                long? hostCategoryId = null;
                if (document?.IsValidObject == true)
                {
                    isFamilyDocument = document.IsFamilyDocument;
                    if (isFamilyDocument == true)
                    {
                        // Missing owner or host categories fall back to -1 here, while outside a
                        // family document hostCategoryId stays null.
                        contextCategoryId = document.OwnerFamily?.FamilyCategoryId?.GetIdValue() ?? -1;
                        contextCategoryTypeInt = (int)(document.OwnerFamily?.FamilyCategory?.CategoryType ?? CategoryType.Invalid);
                        hostCategoryId = Soap.Utils.RevitUtils.GetFamilyHostCategory(document)?.Id?.GetIdValue() ?? -1;
                    }
                }

                // The organization manager decides both the grouping parent and whether to hide
                // the entry; whether the identity lacks a CategoryId is passed as its own flag.
                var subCategoryOrganizationInfo =
                    CustomPropertyOrganizationManager.GetOrganizationalParent_subCategory(
                        pi.CategoryTypeCode,
                        !pi.CategoryId.HasValue,
                        pi.CategoryId,
                        -1,
                        isFamilyDocument,
                        contextCategoryId,
                        contextCategoryTypeInt,
                        hostCategoryId);

                // A null result or a set Skip flag means the entry is not shown at all.
                if (subCategoryOrganizationInfo != null && !subCategoryOrganizationInfo.Skip)
                {
                    if (propertyType == MelreNix.Model.PropertyType.LineStyle)
                    {
                        // Line styles still have to pass the skip check, but are placed flat
                        // without the computed parent.
                        propertyNode.CreateItemNode(null, null, pi.ItemName, pi, changeRecord.IsUsed, changeRecord.UsageCount, mappingContainerDescription, wasRenameCandidate, mappingContainer, isExistingAndUnchangedMapping, isTransactionInsight: isTransactionInsight);
                    }
                    else
                    {
                        // Subcategories go two levels deep: the manager's level-one parent,
                        // carrying its sort value, then the identity's ParentName.
                        categoryTypeLabel = subCategoryOrganizationInfo.Level1Parent;
                        propertyNode.CreateItemNode(categoryTypeLabel, pi.ParentName, pi.ItemName, pi, changeRecord.IsUsed, changeRecord.UsageCount, mappingContainerDescription, wasRenameCandidate, mappingContainer, isExistingAndUnchangedMapping, subCategoryOrganizationInfo.Level1ParentSortValue, isTransactionInsight: isTransactionInsight);
                    }
                }
            }
            else if (propertyType == MelreNix.Model.PropertyType.SharedParameter)
            {
                string parentName = null;
                // The parameter type label becomes the single grouping level; if no label is
                // produced, the parameter is left out of the tree entirely.
                if (pi.ItemForgeTypeIdObject != null)
                {
                    parentName = Soap.Utils.RevitUtils.GetLabelForParameterType(pi.ItemForgeTypeIdObject);
                }
                if (!string.IsNullOrEmpty(parentName))
                {
                    propertyNode.CreateItemNode(parentName, null, pi.ItemName, pi, changeRecord.IsUsed, changeRecord.UsageCount, mappingContainerDescription, wasRenameCandidate, mappingContainer, isExistingAndUnchangedMapping, isTransactionInsight: isTransactionInsight);
                }
            }
            else if (propertyType == MelreNix.Model.PropertyType.ExternalFamily)
            {
                // A non-null result is used as is, with no Skip check in this branch; a null
                // result falls back to grouping built from the identity.
                var familyOrganizationInfo = CustomPropertyOrganizationManager.GetOrganizationalParent_externalType(
                    pi.CategoryTypeCode,
                    pi.FamilyCategoryId,
                    pi.FamilyCategoryName,
                    pi.ParentName,
                    pi.ItemName,
                    pi.ElementClassName);
                if (familyOrganizationInfo == null)
                {
                    string parentName = null;
                    // A null CategoryTypeCode becomes -1, so it never matches Annotation.
                    // Annotation families group under the category type label, others under the
                    // family category name, or under the Others resource when that name is empty.
                    if ((pi.CategoryTypeCode ?? -1) == (int)CategoryType.Annotation)
                    {
                        parentName = Soap.Utils.RevitUtils.GetCategoryTypeLabel(pi.CategoryTypeCode, true);
                    }
                    string categoryName;
                    if (!string.IsNullOrEmpty(parentName))
                    {
                        categoryName = parentName;
                    }
                    else
                    {
                        categoryName = pi.FamilyCategoryName;
                        if (string.IsNullOrEmpty(categoryName))
                        {
                            categoryName = Soap.Properties.Resources.ContentLoader_View_Others;
                        }
                    }
                    // In the fallback, the identity's ParentName supplies the second level beneath
                    // the chosen category caption.
                    propertyNode.CreateItemNode(categoryName, pi.ParentName, pi.ItemName, pi, changeRecord.IsUsed, changeRecord.UsageCount, mappingContainerDescription, wasRenameCandidate, mappingContainer, isExistingAndUnchangedMapping, isTransactionInsight: isTransactionInsight);
                }
                else
                {
                    propertyNode.CreateItemNode(familyOrganizationInfo.Level1Parent, familyOrganizationInfo.Level2Parent, pi.ItemName, pi, changeRecord.IsUsed, changeRecord.UsageCount, mappingContainerDescription, wasRenameCandidate, mappingContainer, isExistingAndUnchangedMapping, isTransactionInsight: isTransactionInsight);
                }
            }
            else if (propertyType == MelreNix.Model.PropertyType.SystemFamily)
            {
                // Stays -1 when the document, its owner family or its family category is missing.
                int familyCategoryTypeInt = -1;
                if (document?.OwnerFamily?.FamilyCategory?.CategoryType != null)
                {
                    familyCategoryTypeInt = (int)document.OwnerFamily.FamilyCategory.CategoryType;
                }
                // With a cloud document the identity is changed in place before grouping, so PNm,
                // FCatID and FCatNm stay altered for every later reader of pi.
                if (cloudDocument != null)
                {
                    // Looked up by the identity's CloudPropertyGuid; a miss takes the else branch
                    // below.
                    var systemFamilyType = cloudDocument?.GetCloudPropertyByGuid(pi.CloudPropertyGuid);
                    if (systemFamilyType != null)
                    {
                        // PNm is replaced by the name derived from the cloud details' system
                        // family kind. The category is copied only when FCatNm is empty and the
                        // cloud details carry a category.
                        pi.PNm = Soap.Utils.RevitUtils.GetSystemFamilyName(systemFamilyType.SystemFamilyTypeDetails?.SystemFamilyKind);
                        if (string.IsNullOrEmpty(pi.FCatNm))
                        {
                            if (systemFamilyType.SystemFamilyTypeDetails?.Category != null)
                            {
                                pi.FCatID = systemFamilyType.SystemFamilyTypeDetails?.Category.CategoryId;
                                pi.FCatNm = systemFamilyType.SystemFamilyTypeDetails?.Category.CategoryName;
                            }
                        }
                    }
                    else
                    {
                        // With no cloud match, a non-empty PNm is converted to a
                        // GuardianPropertyKinds value. Unless that value is None, PNm is rewritten
                        // through the same GetSystemFamilyName call using the kind's integer.
                        if (!string.IsNullOrEmpty(pi.PNm))
                        {
                            var gpk = Soap.Utils.RevitUtils.GetGuardianPropertyKindEnum(pi.PNm);
                            if (gpk != GuardianPropertyKinds.None)
                            {
                                pi.PNm = Soap.Utils.RevitUtils.GetSystemFamilyName((int)gpk);
                            }
                        }
                    }
                }

                // A Revit document takes precedence and supplies family-document context. With
                // only a cloud document, a two-argument overload groups by ParentName and
                // FamilyCategoryName. With neither, the info stays null and nothing is added.
                CustomPropertyOrganizationManager.FamilyOrganizationInfo familyOrganizationInfo = null;
                if (document != null)
                {
                    familyOrganizationInfo = CustomPropertyOrganizationManager.GetOrganizationalParent_systemType(
                        pi.CategoryTypeCode,
                        pi.FamilyCategoryId,
                        pi.FamilyCategoryName,
                        pi.ParentName,
                        pi.ElementClassName,
                        document.IsFamilyDocument,
                        document?.OwnerFamily?.FamilyCategoryId?.GetIdValue() ?? -1,
                        familyCategoryTypeInt);
                }
                else if (cloudDocument != null)
                {
                    familyOrganizationInfo = CustomPropertyOrganizationManager.GetOrganizationalParent_systemType(pi.ParentName, pi.FamilyCategoryName);
                }

                // A non-null info whose Skip is false is the only path that adds the leaf for
                // system families.
                if (familyOrganizationInfo != null && familyOrganizationInfo.Skip == false)
                {
                    propertyNode.CreateItemNode(familyOrganizationInfo.Level1Parent, familyOrganizationInfo.Level2Parent, pi.ItemName, pi, changeRecord.IsUsed, changeRecord.UsageCount, mappingContainerDescription, wasRenameCandidate, mappingContainer, isExistingAndUnchangedMapping, isTransactionInsight: isTransactionInsight);
                }
            }
        }

        /// <summary>
        /// Adds grouping nodes only, never leaves, for a list of system family names. It does
        /// nothing for a null list, a list of only blank names, or a top node of another type.
        /// </summary>
        public static void CreateItemNode(PropertyTypeNode propertyNode, Document document, List<string> familyNames)
        {
            if (familyNames != null)
            {
                // This check gates the whole loop only; once it passes, every name in the list,
                // blank ones included, is sent to the manager.
                if (familyNames.Any(x => !string.IsNullOrWhiteSpace(x)))
                {
                    if (propertyNode.PropertyType == MelreNix.Model.PropertyType.SystemFamily)
                    {
                        int familyCategoryTypeInt = -1;
                        if (document?.OwnerFamily?.FamilyCategory?.CategoryType != null)
                        {
                            familyCategoryTypeInt = (int)document.OwnerFamily.FamilyCategory.CategoryType;
                        }
                        familyNames.ForEach(x =>
                        {
                            // Each name goes in the parent-name position with the category
                            // arguments null, so grouping comes from the name and the document's
                            // family context; document is read directly here, so it must be
                            // non-null.
                            var familyOrganizationInfo = CustomPropertyOrganizationManager.GetOrganizationalParent_systemType(
                                    null,
                                    null,
                                    null,
                                    x,
                                    null,
                                    document.IsFamilyDocument,
                                    document?.OwnerFamily?.FamilyCategoryId?.GetIdValue() ?? -1,
                                    familyCategoryTypeInt);
                            // Non-skipped names create level-one and level-two nodes through the
                            // instance overload, which reuses nodes with equal captions, so
                            // repeated names add nothing new.
                            if (!familyOrganizationInfo.Skip)
                            {
                                propertyNode.CreateItemNode(familyOrganizationInfo.Level1Parent, familyOrganizationInfo.Level2Parent, null);
                            }
                        });
                    }
                }
            }
        }


        /// <summary>
        /// Finds or creates the level-one node under this node, then the level-two node under it,
        /// or directly under this node when level one is empty. Captions match by ordinal equality.
        /// The sort value is applied only when the level-one node is created, so an existing node
        /// keeps its first value.
        /// </summary>
        public void CreateItemNode(string level1Caption, string level2Caption, string level1CaptionSortValue = null)
        {
            ItemNode level1ItemNode = null;
            ItemNode level2ItemNode = null;

            if (!string.IsNullOrEmpty(level1Caption))
            {
                level1ItemNode = Dependencies.OfType<ItemNode>().FirstOrDefault(x => x.Caption == level1Caption);

                if (level1ItemNode == null)
                {
                    level1ItemNode = new ItemNode(null, null)
                    {
                        Caption = level1Caption,
                        CaptionSortValue = level1CaptionSortValue
                    };
                    Dependencies.Add(level1ItemNode);
                }
            }
            if (!string.IsNullOrEmpty(level2Caption))
            {
                if (level1ItemNode != null)
                {
                    level2ItemNode = level1ItemNode.Dependencies.OfType<ItemNode>().FirstOrDefault(x => x.Caption == level2Caption);
                }
                else
                {
                    // Without a level-one node, the level-two lookup and insert happen at top
                    // level, so that caption competes with level-one captions there.
                    level2ItemNode = Dependencies.OfType<ItemNode>().FirstOrDefault(x => x.Caption == level2Caption);
                }
                if (level2ItemNode == null)
                {
                    level2ItemNode = new ItemNode(null, null)
                    {
                        Caption = level2Caption
                    };
                    if (level1ItemNode != null)
                    {
                        level1ItemNode.Dependencies.Add(level2ItemNode);
                    }
                    else
                    {
                        Dependencies.Add(level2ItemNode);
                    }
                }
            }
        }

        /// <summary>
        /// Creates a top node for a property type with its caption and PropertyType set, plus a
        /// resource icon for the listed types. System and external families share one icon;
        /// unlisted types get no image.
        /// </summary>
        public static T GetPropertyNode<T>(PropertyType propertyType) where T : SoapNonElementItemBase, new()
        {
            var top = new T()
            {
                Caption = SoapInterceptedItemBase.GetTopNodeCaptionByPropertyType(propertyType),
                PropertyType = propertyType
            };
            if (propertyType == MelreNix.Model.PropertyType.FillPattern)
            {
                top.Image = new BitmapImage(new Uri("/Guardian;component/Resources/FillPatterns16.png", UriKind.Relative));
            }
            else if (propertyType == MelreNix.Model.PropertyType.LinePattern)
            {
                top.Image = new BitmapImage(new Uri("/Guardian;component/Resources/LinePatterns16.png", UriKind.Relative));
            }
            else if (propertyType == MelreNix.Model.PropertyType.Material)
            {
                top.Image = new BitmapImage(new Uri("/Guardian;component/Resources/Materials16.png", UriKind.Relative));
            }
            else if (propertyType == MelreNix.Model.PropertyType.Subcategory)
            {
                top.Image = new BitmapImage(new Uri("/Guardian;component/Resources/ObjectStyles16.png", UriKind.Relative));
            }
            else if (propertyType == MelreNix.Model.PropertyType.LineStyle)
            {
                top.Image = new BitmapImage(new Uri("/Guardian;component/Resources/LineStyles16.png", UriKind.Relative));
            }
            else if (propertyType == MelreNix.Model.PropertyType.SharedParameter)
            {
                top.Image = new BitmapImage(new Uri("/Guardian;component/Resources/SharedParameter16.png", UriKind.Relative));
            }
            else if (propertyType == MelreNix.Model.PropertyType.ViewFilter)
            {
                top.Image = new BitmapImage(new Uri("/Guardian;component/Resources/ViewFilter16.png", UriKind.Relative));
            }
            else if (propertyType == MelreNix.Model.PropertyType.ViewTemplate)
            {
                top.Image = new BitmapImage(new Uri("/Guardian;component/Resources/ViewTemplate16.png", UriKind.Relative));
            }
            else if (propertyType == MelreNix.Model.PropertyType.ExternalFamily)
            {
                top.Image = new BitmapImage(new Uri("/Guardian;component/Resources/Families16.png", UriKind.Relative));
            }
            else if (propertyType == MelreNix.Model.PropertyType.SystemFamily)
            {
                top.Image = new BitmapImage(new Uri("/Guardian;component/Resources/Families16.png", UriKind.Relative));
            }
            else if (propertyType == MelreNix.Model.PropertyType.LoadClassification)
            {
                top.Image = new BitmapImage(new Uri("/Guardian;component/Resources/LoadClassification16.png", UriKind.Relative));
            }

            // Replaces any collection the constructor set, so every new top node starts with no
            // children.
            top.Dependencies = new ObservableCollection<IPropertyBaseItem>();
            return top;
        }

        /// <summary>
        /// Places one leaf under the deepest available grouping level, creating the levels by
        /// caption as the simpler overload does. It merges the leaf into a matching sibling instead
        /// of adding a duplicate. pi is read when a new level-two node is made, so it must be
        /// non-null then.
        /// </summary>
        public void CreateItemNode(string level1Caption, string level2Caption, string itemCaption, Soap.GuardianPropertyContract.IPropertyIdentity pi, bool? isUsed, int? usageCount, string description, bool? wasRenameCandidate, MappingContainerNode mappingContainer, bool isExistingAndUnchangedMapping, string level1CaptionSortValue = null, bool isTransactionInsight = false)
        {
            ItemNode level1ItemNode = null;
            ItemNode level2ItemNode = null;
            ItemNode itemNode = null;

            if (!string.IsNullOrEmpty(level1Caption))
            {
                level1ItemNode = Dependencies.OfType<ItemNode>().FirstOrDefault(x => x.Caption == level1Caption);
                if (level1ItemNode == null)
                {
                    level1ItemNode = new ItemNode(null, null)
                    {
                        Caption = level1Caption,
                        CaptionSortValue = level1CaptionSortValue
                    };
                    Dependencies.Add(level1ItemNode);
                }
            }
            if (!string.IsNullOrEmpty(level2Caption))
            {
                if (level1ItemNode != null)
                {
                    level2ItemNode = level1ItemNode.Dependencies.OfType<ItemNode>().FirstOrDefault(x => x.Caption == level2Caption);
                }
                else
                {
                    level2ItemNode = Dependencies.OfType<ItemNode>().FirstOrDefault(x => x.Caption == level2Caption);
                }

                if (level2ItemNode == null)
                {
                    level2ItemNode = new ItemNode(null, null)
                    {
                        Caption = level2Caption
                    };

                    // A new level-two node gets the family suffix when the identity's PropertyType
                    // code is 100 and it has a ParentName; an existing node keeps whatever suffix
                    // it already had.
                    if (pi.PropertyType == 100 && !string.IsNullOrEmpty(pi.ParentName))
                    {
                        level2ItemNode.ExplicitCaptionSuffix = Resources.Common_FamilySuffix;
                    }

                    if (level1ItemNode != null)
                    {
                        level1ItemNode.Dependencies.Add(level2ItemNode);
                    }
                    else { Dependencies.Add(level2ItemNode); }
                }
            }

            itemNode = new ItemNode(itemCaption, pi);
            itemNode.IsUsed = isUsed;
            itemNode.UsageCount = usageCount;
            // Description, tooltip and mapping details are kept only in transaction insight;
            // otherwise the mapping fields are cleared even if the caller passed them.
            if (isTransactionInsight)
            {
                if (!string.IsNullOrEmpty(description))
                {
                    itemNode.Description = description;
                    // A tooltip is set only when the description is non-empty and the rename flag
                    // is known. True gives the rename text; false gives the replace text formatted
                    // with the container's destination description, which string.Format renders
                    // empty when the container is null.
                    if (wasRenameCandidate.HasValue)
                    {
                        if (wasRenameCandidate.Value)
                        {
                            itemNode.DescriptionTooltip = Resources.ContentLoader_View_Desc_Rename;
                        }
                        else
                        {
                            itemNode.DescriptionTooltip = string.Format(Resources.ContentLoader_View_Desc_Replace, mappingContainer?.DestinationPropertyDescription);
                        }
                    }
                }
                itemNode.MappingContainer = mappingContainer;
                itemNode.IsExistingAndUnchangedMapping = isExistingAndUnchangedMapping;
            }
            else
            {
                itemNode.MappingContainer = null;
                itemNode.IsExistingAndUnchangedMapping = false;
            }

            // The leaf goes under level two if present, else under level one, else under this top
            // node.
            ItemNode parentItemNode = null;
            if (level2ItemNode != null)
            {
                parentItemNode = level2ItemNode;
            }
            else if (level1ItemNode != null)
            {
                parentItemNode = level1ItemNode;
            }
            else
            {
                parentItemNode = this;
            }
            if (parentItemNode != null)
            {
                // Captions must be equal. If both the new and the existing node have a non-empty
                // GuidValue, those must match too; otherwise the caption alone decides. For
                // example, "Concrete" with guid A and "Concrete" with guid B stay separate, but
                // guid A merges into a guidless "Concrete".
                var existingParentItemNode = parentItemNode.Dependencies.OfType<ItemNode>().FirstOrDefault(x =>
                {
                    if (string.Equals(x.Caption, itemNode.Caption))
                    {
                        if (!string.IsNullOrEmpty(itemNode?.PI?.GuidValue))
                        {
                            if (!string.IsNullOrEmpty(x?.PI?.GuidValue))
                            {
                                return string.Equals(x.PI?.GuidValue, itemNode?.PI?.GuidValue);
                            }
                        }
                        return true;
                    }
                    return false;
                });
                if (existingParentItemNode == null)
                {
                    parentItemNode.Dependencies.Add(itemNode);
                }
                else
                {
                    // Merging fills gaps without overwriting. IsUsed is taken unless already true;
                    // UsageCount is taken when null or 0; description, tooltip and container only
                    // when null; and the unchanged flag when false. For example, an existing count
                    // of 0 and a new count of 3 gives 3, while 2 and 5 keeps 2.
                    if (existingParentItemNode.IsUsed != true)
                    {
                        existingParentItemNode.IsUsed = itemNode.IsUsed;
                    }
                    if ((existingParentItemNode.UsageCount ?? 0) == 0)
                    {
                        existingParentItemNode.UsageCount = itemNode.UsageCount;
                    }
                    if (existingParentItemNode.Description == null)
                    {
                        existingParentItemNode.Description = itemNode.Description;
                    }
                    if (existingParentItemNode.DescriptionTooltip == null)
                    {
                        existingParentItemNode.DescriptionTooltip = itemNode.DescriptionTooltip;
                    }
                    if (existingParentItemNode.MappingContainer == null)
                    {
                        existingParentItemNode.MappingContainer = itemNode.MappingContainer;
                    }
                    if (existingParentItemNode.IsExistingAndUnchangedMapping == false)
                    {
                        existingParentItemNode.IsExistingAndUnchangedMapping = itemNode.IsExistingAndUnchangedMapping;
                    }
                }
            }
        }
    }
}
