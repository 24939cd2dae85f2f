/*
 * Describes one run of the property scan: the Revit document, the property types to cover, the
 * intercepted transaction names, and which kind of run it is (incoming change, duplicate
 * detection, project-wide, cloud or dialog sync, protection, viewport selection, or a subset). The
 * constructor is private, so contexts are built only through the static CreateContextFor_
 * factories, and each factory sets its own mix of flags. The Should_ and Is_ methods turn those
 * flags into yes/no answers for each scan step. Several of them also weigh the admin rights from a
 * GuardianContext, the interaction mode, and transaction checks done by
 * InterceptedTransactionHelper and WorkspaceTransactionInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Soap;
using Soap.LoadIntersepter.InterseptedElements;
using Soap.Models;
using Soap.Revit.Applications;
using Soap.Utils;
using MelreNix.Model;

namespace Soap.NewDocLoader.Explorer
{
    public class InvocationContext
    {
        /// <summary>
        /// LoadFamilySharedParameters starts true here. Only the factories that take a
        /// loadFamilySharedParameters argument can change it; the rest keep true.
        /// </summary>
        private InvocationContext(Document document)
        {
            RevitDocument = document;
            LoadFamilySharedParameters = true;
        }

        public Document RevitDocument { get; set; }
        public bool IsSyncPropertyTypeForSyncContext { get; set; } = false;
        public bool IsSyncCounterpart { get; set; } = false;
        public bool IsIncomingContext { get; set; } = false;
        public bool IsIncomingCancelled { get; set; } = false;
        public bool IsDuplicateDetectionContext { get; set; } = false;
        /// <summary>
        /// Starts null, and none of the factories here assigns it.
        /// </summary>
        public List<ChangesetV2> EventChangesetList { get; set; } = null;
        public bool IsAllProjectPropertiesContext { get; set; } = false;
        public bool IsAllCloudPropertiesContext { get; set; } = false;
        public bool IsContextSubSet { get; set; } = false;
        public bool IsFamilyProtectionContext_Overwrite { get; set; } = false;
        public bool IsTypeProtectionContext { get; set; } = false;
        public bool IsFamilyProtectionContext_Mirror { get; set; } = false;

        public bool InComingCase_Has_FamilyLoadedIntoDocument_EventOccured { get; set; } = false;

        public bool IsFamilyProtectionContext_MirrorProtection { get; set; } = false; //when mirror is enabled then mirror & Overwrite are both enabled. if mirror is disabled and protect is enabled then overwrite = true and mirror = false
        public bool IsViewTypeViewportSelectionContext { get; set; } = false;
        public bool LoadFamilySharedParameters { get; set; }

        /// <summary>
        /// Only the incoming and duplicate-detection factories set this. In every other context it
        /// stays null, and that null is what the transaction-based checks below receive.
        /// </summary>
        public List<string> Transactions { get; set; }
        public List<Element> LimitedElementList { get; set; }
        /// <summary>
        /// Every factory assigns this list. It is null only when a factory is given null, or when
        /// GetPropertyTypeFromTransaction returns null because Transactions was null.
        /// </summary>
        public List<PropertyType> ForPropertyTypes { get; set; }
        public GuardianInteractionMode InteractionMode { get; set; }
        /// <summary>
        /// A second read-only name for the same value; it always equals InteractionMode.
        /// </summary>
        public GuardianInteractionMode InteractionMode_Mapping => InteractionMode;

        /// <summary>
        /// Each of the three Does... properties is false outside an incoming context. The
        /// &amp;&amp; short-circuits, so the helper is then never called with a Transactions list
        /// that may be null.
        /// </summary>
        public bool DoesIncomingConextHaveTransactionForFamilyRenumberingDetection
        {
            get
            {
                return IsIncomingContext && InterceptedTransactionHelper.HasAnyFamilyRenumberingDetectionTransaction(Transactions);
            }
        }

        public bool DoesIncomingContextHaveCADExplodeTransaction
        {
            get
            {
                return IsIncomingContext && (InterceptedTransactionHelper.HasAnyCADExplodeTransaction(Transactions));
            }
        }

        public bool DoesIncomingContextHaveAnyNonLoadFamilyTransaction
        {
            get
            {
                // This helper returns a nullable bool; a null answer counts as false.
                return IsIncomingContext && (InterceptedTransactionHelper.HasAnyNonLoadFamilyTransaction(Transactions) ?? false);
            }
        }

        public bool SkipHiddenNamesakes { get; set; } = false;



        /// <summary>
        /// In incoming runs, init uses the single-click scan. The same flag turns on wide preview
        /// generation and the update of out-of-sync properties.
        /// </summary>
        public bool Should_OnInit_UseSingleClickScan()
        {
            return IsIncomingContext;
        }
        /// <summary>
        /// Change records at init are made only for incoming and duplicate-detection runs, because
        /// those are the contexts driven by a list of transactions.
        /// </summary>
        public bool Should_OnInit_CreateChangeRecords()
        {
            return IsIncomingContext || IsDuplicateDetectionContext;
        }

        /// <summary>
        /// Only a duplicate-detection run stops at the second duplicate it finds. All other
        /// contexts keep checking.
        /// </summary>
        public bool Should_DuplicateCheck_SkipOnSecondDuplicate()
        {
            return IsDuplicateDetectionContext;
        }


        /// <summary>
        /// Duplicates are re-evaluated after processing only in project-wide and cloud runs, the
        /// two contexts that cover whole property sets.
        /// </summary>
        public bool Should_OnPostProcessing_ReevaluateDuplicate()
        {
            return IsAllProjectPropertiesContext || IsAllCloudPropertiesContext;
        }


        /// <summary>
        /// Returns false without adding anything when the list is null. Otherwise it adds the type
        /// at most once and returns true, even when the type was already present. For example, with
        /// the list {ViewFilter}, adding ViewFilter leaves the list unchanged and still returns
        /// true.
        /// </summary>
        public bool AddPropertyType(PropertyType propertyType)
        {
            if (ForPropertyTypes == null)
                return false;

            if (!ForPropertyTypes.Contains(propertyType))
                ForPropertyTypes.Add(propertyType);

            return true;
        }



        public bool Should_OnInit_GeneratePreviewWide()
        {
            return IsIncomingContext;
        }

        /// <summary>
        /// Always true, so the object tree is built in every context.
        /// </summary>
        public bool Should_OnInit_BuildObjectTree()
        {
            return true;
        }

        /// <summary>
        /// In an incoming run, duplicates are skipped only for a non-admin user in Silent mode.
        /// Admins, and non-admins in any other mode, gather them. Outside incoming runs, the
        /// duplicate-detection and cloud flags decide. For example, incoming with a standard user
        /// in Silent gives false, while incoming with a standard user in another mode gives true.
        /// </summary>
        public bool Should_OnInit_GatherDuplicate(GuardianContext guardianContext)
        {
            if (IsIncomingContext)
            {
                if (!guardianContext.HasAdminPriviledges)
                {
                    if (InteractionMode == GuardianInteractionMode.Silent)
                    {
                        return false;
                    }
                    return true;
                }

                return true;
            }
            else
            {
                return IsDuplicateDetectionContext || IsAllCloudPropertiesContext;
            }
        }

        /// <summary>
        /// Same rules as Should_OnInit_GatherDuplicate, with one difference. The non-admin Silent
        /// case returns false only after InComingCase_Has_FamilyLoadedIntoDocument_EventOccured has
        /// been set; before that event, family duplicates are still gathered.
        /// </summary>
        public bool Should_OnInit_GatherDuplicate_Family(GuardianContext guardianContext)
        {
            if (IsIncomingContext)
            {
                if (!guardianContext.HasAdminPriviledges)
                {
                    if (InteractionMode == GuardianInteractionMode.Silent)
                    {
                        if (InComingCase_Has_FamilyLoadedIntoDocument_EventOccured == true)
                        {
                            return false; /// for Silent+StandardUser, We do not gather duplicate, since the InterseptedLoad accomplished that .
                        }
                    }
                    return true;
                }

                return true;
            }
            else
            {
                return IsDuplicateDetectionContext || IsAllCloudPropertiesContext;
            }


        }

        /// <summary>
        /// True in only one case: an incoming run with a non-admin user in Silent mode, where
        /// IsAllTransaction_allItemWillBeUsed holds for Transactions and the type is not
        /// SharedParameter. A non-admin in any other mode falls through to false. For example, that
        /// Silent case with Family gives true, and the same case with SharedParameter gives false.
        /// </summary>
        public bool Should_OnInit_ScanTransitiveMappingONLY_PropertyType(GuardianContext guardianContext, PropertyType propertyType)
        {
            if (IsIncomingContext)
            {
                if (!guardianContext.HasAdminPriviledges)
                {
                    if (InteractionMode == GuardianInteractionMode.Silent)
                    {
                        if (WorkspaceTransactionInfo.IsAllTransaction_allItemWillBeUsed(Transactions))
                        {
                            if (propertyType == PropertyType.SharedParameter)
                                return false;/// skip SharedParameter
                            else
                                return true;/// Family, System Family & ViewFilter
                        }
                        else { return false; } /// Return false and skip everything incoming change context.
                    }
                }
                else
                {
                    return false; ///on AdminUser, we look all properties. Not sub Set.
                }

            }
            else { return false; }
            return false;
        }


        /// <summary>
        /// Marked obsolete. True only in an incoming run whose Transactions holds at least one name
        /// from the helper's DuplicateFamilyTransctions list.
        /// </summary>
        [System.Obsolete]
        public bool Should_OnInit_ShouldCheckForDuplicateFamilies()
        {
            if (IsIncomingContext && InterceptedTransactionHelper.DuplicateFamilyTransctions.Any(x => Transactions.Contains(x)))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Only CreateContextFor_ContextSubset sets IsContextSubSet, so usage counts are acquired
        /// only for subset contexts.
        /// </summary>
        public bool Should_OnInit_AcquireUsageCount()
        {
            return IsContextSubSet;
        }

        /// <summary>
        /// Mappings are loaded unless the context is a sync counterpart, duplicate detection,
        /// either family protection kind, viewport selection or type protection.
        /// CreateContextFor_FamilyProtection always sets Mirror or Overwrite, so family protection
        /// contexts never load mappings.
        /// </summary>
        public bool Should_OnInit_LoadMappings()
        {
            return !IsSyncCounterpart && !IsDuplicateDetectionContext && !IsFamilyProtectionContext_Mirror && !IsFamilyProtectionContext_Overwrite && !IsViewTypeViewportSelectionContext && !IsTypeProtectionContext;
        }
        /// <summary>
        /// Mappings are applied in incoming, duplicate-detection, project-wide and subset contexts.
        /// Cloud and dialog sync runs do not apply them.
        /// </summary>
        public bool Should_OnInit_ApplyMappings()
        {
            return IsIncomingContext || IsDuplicateDetectionContext || IsAllProjectPropertiesContext || IsContextSubSet;
        }

        /// <summary>
        /// For a GuardianProjectPropertyManager, the project's applicable user interaction settings
        /// decide. The result is true only in an incoming run with AutoMergeIncomingDupFamilies
        /// equal to true; a null settings object counts as false. Any other manager type needs only
        /// an incoming run. The guardianContext argument is not read.
        /// </summary>
        public bool Should_OnInit_SetMappingForRenumberedDuplicateFamilies(GuardianContext guardianContext, GuardianPropertyManager gpm)
        {
            if (gpm is GuardianProjectPropertyManager guardianProjectPropertyManager)
            {
                var userSetting = guardianProjectPropertyManager.ProjectGuid.GetApplicableUserInteractionSettings();
                return IsIncomingContext && userSetting?.AutoMergeIncomingDupFamilies == true;
            }
            else
            {
                return IsIncomingContext;
            }

        }

        /// <summary>
        /// Only incoming runs use one-time removal. It is turned off for the same case that also
        /// turns off the family and property scans: a non-admin in Silent mode where all
        /// transactions use all items.
        /// </summary>
        public bool Should_OnInit_SetunusedToOneTimeRemoval(GuardianContext guardianContext)
        {
            if (IsIncomingContext)
            {
                ///First Check if user is Standard user, then check if the Mode is Silent, we do not call One time removal checker.
                if (guardianContext.HasAdminPriviledges == false && InteractionMode == GuardianInteractionMode.Silent && WorkspaceTransactionInfo.IsAllTransaction_allItemWillBeUsed(Transactions))
                {
                    return false;
                }
                else { return true; }
            }
            else { return false; }

        }

        /// <summary>
        /// All items are marked hard-used unless the run is project-wide, cloud, sync-for-sync
        /// (this includes the single and multiple dialogs), a sync counterpart, or a protection or
        /// selection run. So incoming, duplicate-detection, subset, view template and view filter
        /// contexts do mark them.
        /// </summary>
        public bool Should_OnInit_MarkHardUsed_all()
        {
            return !IsAllProjectPropertiesContext && !IsAllCloudPropertiesContext && !IsSyncPropertyTypeForSyncContext && !IsSyncCounterpart && !IsFamilyProtectionContext_Mirror && !IsFamilyProtectionContext_Overwrite && !IsViewTypeViewportSelectionContext && !IsTypeProtectionContext;
        }

        /// <summary>
        /// Unmapped change records are marked out of scope only outside incoming,
        /// duplicate-detection, protection and selection contexts. Project-wide, cloud, dialog sync
        /// and subset runs are therefore included.
        /// </summary>
        public bool Should_PreProcessing_MarkChangeRecOfAllUnmappedAsOutofScope()
        {
            return !IsIncomingContext && !IsDuplicateDetectionContext && !IsFamilyProtectionContext_Mirror && !IsFamilyProtectionContext_Overwrite && !IsViewTypeViewportSelectionContext && !IsTypeProtectionContext;
        }


        /// <summary>
        /// Does not look at IsIncomingContext; only admin rights and the interaction mode count.
        /// </summary>
        public bool Is_NormalUser_withSilentMode(GuardianContext guardianContext)
        {
            if (guardianContext.HasAdminPriviledges == false && InteractionMode == GuardianInteractionMode.Silent)
            {
                return true;
            }
            else { return false; }
        }

        /// <summary>
        /// The same test as Is_NormalUser_withSilentMode, with the added condition that
        /// IsAllTransaction_allItemWillBeUsed must hold for Transactions.
        /// </summary>
        public bool Is_NormalUser_AndAllWouldBeUsedTransaction_withSilentMode(GuardianContext guardianContext)
        {
            if (guardianContext.HasAdminPriviledges == false && InteractionMode == GuardianInteractionMode.Silent && WorkspaceTransactionInfo.IsAllTransaction_allItemWillBeUsed(Transactions))
            {
                return true;
            }
            else { return false; }
        }

        /// <summary>
        /// Families are scanned in every duplicate-detection run. They are also scanned in every
        /// incoming run except one: a non-admin in Silent mode whose transactions all use every
        /// item.
        /// </summary>
        public bool Should_OnInit_ScanFamilies(GuardianContext guardianContext)
        {
            if (IsIncomingContext)
            {
                if (!guardianContext.HasAdminPriviledges)
                {
                    if (InteractionMode == GuardianInteractionMode.Silent && WorkspaceTransactionInfo.IsAllTransaction_allItemWillBeUsed(Transactions))
                    {
                        return false;
                    }
                }

                return true;
            }

            
            if (IsDuplicateDetectionContext)
            {
                return true;
            }

            return false;
        }

        ///Used to check if for any transaction the firstInit.Properties Scan is skipped.
        public bool Should_OnInit_ScanProperties(GuardianContext guardianContext)
        {
            // The incoming rule is the same as in Should_OnInit_ScanFamilies, but
            // duplicate-detection runs do not scan properties.
            if (IsIncomingContext)
            {
                if (!guardianContext.HasAdminPriviledges)
                {
                    if (InteractionMode == GuardianInteractionMode.Silent && WorkspaceTransactionInfo.IsAllTransaction_allItemWillBeUsed(Transactions))
                    {
                        return false;
                    }
                }

                return true;
            }
            return false;
        }
        public bool Should_OnInit_UpdateOutOfSyncedProperties()
        {
            return IsIncomingContext;
        }

        /// <summary>
        /// Both relation-cache steps are off in every context.
        /// </summary>
        public bool Should_OnItemUpdate_InvalidateRelationCache()
        {
            return false;
        }

        public bool Should_OnItemUpdate_RescanRelationCache()
        {
            return false;
        }

        /// <summary>
        /// Sync info is repopulated in project-wide, cloud, incoming and sync-for-sync runs. Since
        /// the dialog and counterpart factories set IsSyncPropertyTypeForSyncContext, those runs
        /// are included too.
        /// </summary>
        public bool Should_OnItemUpdate_RepopulateSyncInfo()
        {
            return IsAllProjectPropertiesContext || IsAllCloudPropertiesContext || IsIncomingContext || IsSyncPropertyTypeForSyncContext;
        }



        /// <summary>
        /// Covers all property types. The interaction mode is taken from GetMostPublicInteraction
        /// over the same transaction names and document.
        /// </summary>
        public static InvocationContext CreateContextFor_Incoming(List<string> transactionList, Document document)
        {
            return new InvocationContext(document)
            {
                IsIncomingContext = true,
                Transactions = transactionList,
                ForPropertyTypes = Global.AllPropertyTypes,
                InteractionMode = WorkspaceTransactionInfo.GetMostPublicInteraction(transactionList, document)
            };
        }

        /// <summary>
        /// ForPropertyTypes is assigned after the initializer because
        /// GetPropertyTypeFromTransaction reads Transactions, which must already be set. If it were
        /// assigned inside the initializer, the method would see null and return null.
        /// </summary>
        public static InvocationContext CreateContextFor_DuplicateDetection(List<string> transactionList, Document document)
        {
            var invocationContext = new InvocationContext(document)
            {
                IsDuplicateDetectionContext = true,
                Transactions = transactionList
            };
            /// Only consider the Property Transactions that are supposed to trigger duplicate check.
            invocationContext.ForPropertyTypes = invocationContext.GetPropertyTypeFromTransaction();
            return invocationContext;
        }

        /// <summary>
        /// Sets no transactions and leaves InteractionMode at its default.
        /// </summary>
        public static InvocationContext CreateContextFor_ProjectProperties(Document document)
        {
            return new InvocationContext(document)
            {
                IsAllProjectPropertiesContext = true,
                ForPropertyTypes = Global.AllPropertyTypes,
            };
        }

        /// <summary>
        /// A cloud run also counts as sync-for-sync and skips hidden namesakes. It therefore
        /// repopulates sync info but does not mark items hard-used.
        /// </summary>
        public static InvocationContext CreateContextFor_CloudProperties(List<PropertyType> forPropertyTypes, Document document, bool loadFamilySharedParameters = true)
        {
            return new InvocationContext(document)
            {
                IsAllCloudPropertiesContext = true,
                ForPropertyTypes = forPropertyTypes,
                IsSyncPropertyTypeForSyncContext = true,
                SkipHiddenNamesakes = true,
                LoadFamilySharedParameters = loadFamilySharedParameters

            };
        }

        /// <summary>
        /// No run-kind flag is set besides IsSyncPropertyTypeForSyncContext. Mappings load but are
        /// not applied, and unmapped change records are marked out of scope.
        /// </summary>
        public static InvocationContext CreateContextFor_SinglePropertyTypeDialog(PropertyType propertyType, Document document, bool loadFamilySharedParameters = true)
        {
            var invocationContext = new InvocationContext(document);
            invocationContext.IsSyncPropertyTypeForSyncContext = true;
            invocationContext.SkipHiddenNamesakes = true;
            invocationContext.ForPropertyTypes = new List<PropertyType> { propertyType };
            invocationContext.LoadFamilySharedParameters = loadFamilySharedParameters;
            return invocationContext;
        }

        /// <summary>
        /// When isForMirrorProtection is true, Mirror and MirrorProtection are true and Overwrite
        /// is false. When it is false, only Overwrite is true. Either way, one of the two flags is
        /// set, which disables mapping loading and hard-use marking.
        /// </summary>
        public static InvocationContext CreateContextFor_FamilyProtection(bool isForMirrorProtection, Document document)
        {
            var invocationContext = new InvocationContext(document);
            invocationContext.IsSyncPropertyTypeForSyncContext = false;
            invocationContext.SkipHiddenNamesakes = true;
            invocationContext.ForPropertyTypes = new List<PropertyType> { PropertyType.ExternalFamily };
            invocationContext.IsFamilyProtectionContext_MirrorProtection = isForMirrorProtection;
            invocationContext.IsFamilyProtectionContext_Overwrite = !isForMirrorProtection;
            invocationContext.IsFamilyProtectionContext_Mirror = isForMirrorProtection;
            return invocationContext;
        }

        /// <summary>
        /// Covers external and system families, and sets IsTypeProtectionContext, which turns off
        /// mapping loading and hard-use marking.
        /// </summary>
        public static InvocationContext CreateContextFor_TypeProtection(Document document)
        {
            var invocationContext = new InvocationContext(document);
            invocationContext.IsSyncPropertyTypeForSyncContext = false;
            invocationContext.SkipHiddenNamesakes = true;
            invocationContext.ForPropertyTypes = new List<PropertyType> { PropertyType.ExternalFamily, PropertyType.SystemFamily };
            invocationContext.IsTypeProtectionContext = true;
            return invocationContext;
        }

        //is also used for Element Category protection since our fallback mechanism for element category is transitive property.
        public static InvocationContext CreateContextFor_ViewTemplateProtection(Document document)
        {
            var invocationContext = new InvocationContext(document);
            invocationContext.IsSyncPropertyTypeForSyncContext = false;
            invocationContext.ForPropertyTypes = new List<PropertyType> { PropertyType.ViewTemplate };
            return invocationContext;
        }
        /// <summary>
        /// SkipHiddenNamesakes keeps its default of false, as in the view template factory above.
        /// </summary>
        public static InvocationContext CreateContextFor_ViewFilterProtection(Document document)
        {
            var invocationContext = new InvocationContext(document);
            invocationContext.IsSyncPropertyTypeForSyncContext = false;
            invocationContext.ForPropertyTypes = new List<PropertyType> { PropertyType.ViewFilter };
            return invocationContext;
        }
        /// <summary>
        /// Hidden namesakes are deliberately kept. This factory covers system families only.
        /// </summary>
        public static InvocationContext CreateContextFor_ViewTypeViewportSelection(Document document)
        {
            var invocationContext = new InvocationContext(document);
            invocationContext.IsSyncPropertyTypeForSyncContext = false;
            invocationContext.SkipHiddenNamesakes = false;
            invocationContext.ForPropertyTypes = new List<PropertyType> { PropertyType.SystemFamily };
            invocationContext.IsViewTypeViewportSelectionContext = true;
            return invocationContext;
        }



        /// <summary>
        /// The same setup as the single-type dialog, but for a list of types that the caller
        /// supplies.
        /// </summary>
        public static InvocationContext CreateContextFor_MultiplePropertySyncDialog(List<PropertyType> propertyTypes, Document document, bool loadFamilySharedParameters = true)
        {
            var invocationContext =
                new InvocationContext(document)
                {
                    IsSyncPropertyTypeForSyncContext = true,
                    SkipHiddenNamesakes = true,
                    ForPropertyTypes = propertyTypes,
                    LoadFamilySharedParameters = loadFamilySharedParameters
                };
            return invocationContext;
        }

        /// <summary>
        /// IsSyncCounterpart turns off mapping loading and hard-use marking for this context.
        /// </summary>
        public static InvocationContext CreateContextFor_AsSyncCounterpart(List<PropertyType> forPropertyTypes, Document revitDocument, bool loadFamilySharedParameters = true)
        {
            var invocationContext =
                new InvocationContext(revitDocument)
                {
                    ForPropertyTypes = forPropertyTypes,
                    IsSyncCounterpart = true,
                    IsSyncPropertyTypeForSyncContext = true,
                    LoadFamilySharedParameters = loadFamilySharedParameters
                };
            return invocationContext;
        }


        /// <summary>
        /// The subset maps in the interaction mode of the context it is taken from.
        /// </summary>
        public static InvocationContext CreateContextFor_ContextSubset(PropertyType propertyType, Document revitDocument, GuardianInteractionMode interactionMode)
        {
            // All other run-kind flags stay false. IsContextSubSet alone therefore decides the
            // answers: ApplyMappings and AcquireUsageCount return true.
            var invocationContext = new InvocationContext(revitDocument);
            invocationContext.ForPropertyTypes = new List<PropertyType> { propertyType };
            invocationContext.IsContextSubSet = true;
            invocationContext.InteractionMode = interactionMode;
            return invocationContext;
        }

        /// <summary>
        /// Returns null when Transactions is null. Otherwise it keeps the property type of each
        /// helper entry whose name exactly equals (ordinal, case-sensitive) one of the transaction
        /// names. The result follows the helper's order, and a type repeats when several matching
        /// names map to it. For example, a matching name mapped to LineStyle gives [LineStyle,
        /// LinePattern].
        /// </summary>
        public List<PropertyType> GetPropertyTypeFromTransaction()
        {
            if (Transactions != null)
            {
                var TransactionsRelatedPropTypes =
                InterceptedTransactionHelper
                    .DuplicatePropertyTransactions_WithPropertyType
                    .Where(x => Transactions.Any(y => String.Equals(y, x.Item1)))
                    .Select(x => x.Item2).ToList();
                if (TransactionsRelatedPropTypes.Contains(PropertyType.LineStyle))           // Special case of line style, need to also check line pattern with line style changes,
                    if (!TransactionsRelatedPropTypes.Contains(PropertyType.LinePattern))    // since line pattern are stored as the Parameters of the current LineStyle 
                        TransactionsRelatedPropTypes.Add(PropertyType.LinePattern);
                        
                return TransactionsRelatedPropTypes;
            }
            return null;

        }

    }
}
