/*
 * Reacts to Revit document changes with window closing, label saving, project-cookie recovery and
 * change analytics. It closes groups of Revit dialogs by window title using Win32 messages. It
 * saves project-information labels when the project information element changes, and recovers the
 * project cookie after a Transfer Project Standards transaction. Committed transactions go from
 * AddElementsToAnalytics through id filtering and the sync-transaction check into
 * GetEventChangest, which builds, deduplicates and pushes a changeset; undo and redo only flag
 * earlier records. Shared state lives in RevitSessionLocal.Instance (new elements, id dictionary,
 * cookie cache) and in the options of the reset-cookie external event.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using ProjectInfo = Autodesk.Revit.DB.ProjectInfo;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Newtonsoft.Json.Linq;
using Soap;
using Soap.Analytics;
using Soap.Extensions;
using Soap.Labels;
using Soap.LoadIntersepter;
using Soap.Mapping;
using Soap.Models;
using Soap.Revit.ExternalEvents;
using Soap.RevitKnowledgebase.Analytics;
using Soap.Utils;
using Soap.Windows.Win32;
using MelreNix.Analytics.POCO;
using ChangeType = MelreNix.Analytics.POCO.ChangeType;
using MelreNix.Model;
using Soap.LoadIntersepter.InterseptedElements;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Visibility = System.Windows.Visibility;

namespace Soap.Revit.Applications
{
    public partial class SoapApplication : IExternalApplication
    {
        #region Fixing Additional Duplicates/Ignored
        /// <summary>
        /// Closes the child dialogs of view template editing, and optionally the template dialog
        /// that owns them. The child lookups are queued on the UI dispatcher and run later on the
        /// UI thread. The parent close below is posted straight away from the calling thread, so it
        /// can be posted before the child lookups have run.
        /// </summary>
        private static void CloseModifyViewTemplatesDialogs(bool closeModifyViewTemplateDialog = false)
        {
            UIUtils.UIDispatcher.BeginInvoke(new Action(() =>
            {

                // The title is built from ModifiedViewTemplateName, so this only matches while
                // that static holds the name of the template being edited.
                CloseWindow(Functions.FindWindow(null, $"Visibility/Graphic Overrides for {ModifiedViewTemplateName}"));
                CloseWindow(Functions.FindWindow(null, "Graphic Display Options"));
                CloseWindow(Functions.FindWindow(null, "View Range"));
                CloseWindow(Functions.FindWindow(null, "Far Clipping"));
                CloseWindow(Functions.FindWindow(null, "Depth Clipping"));
                CloseWindow(Functions.FindWindow(null, "Edit Color Scheme"));
                CloseWindow(Functions.FindWindow(null, "Color Schemes"));
                CloseWindow(Functions.FindWindow(null, "Rendering Setttings"));
            }
           ));
            if (closeModifyViewTemplateDialog)
            {
                // FindWindow returns 0 when no top-level window has the title, so the Assign View
                // Template dialog is tried as a second choice.
                int hwnd = Functions.FindWindow(null, "View Templates");
                if (hwnd == 0)
                    hwnd = Functions.FindWindow(null, "Assign View Template");

                Functions.PostMessage(hwnd, Constants.WM_CLOSE, 0, 0);
            }
        }

        /// <summary>
        /// Each child dialog of type editing is closed with PostMessage, which queues WM_CLOSE and
        /// returns at once. The type properties window is closed with SendMessage, which waits
        /// until that window has handled the message. The children are therefore queued before the
        /// parent is closed.
        /// </summary>
        public static void CloseModifyTypeAssociatedDialogs(bool closeModifyTypeDialog = false)
        {
            CloseWindow(Functions.FindWindow(null, "Edit Assembly"));
            CloseWindow(Functions.FindWindow(null, "Format"));
            CloseWindow(Functions.FindWindow(null, "Associate Global Parameter"));
            CloseWindow(Functions.FindWindow(null, "Ordinate Dimension Settings"));
            CloseWindow(Functions.FindWindow(null, "Routing Preferences"));
            CloseWindow(Functions.FindWindow(null, "Dimension Equality Formula"));
            CloseWindow(Functions.FindWindow(null, "Assign View Template"));

            // The type properties window is found by a resource string, so its title follows the
            // resource values rather than a literal.
            if (closeModifyTypeDialog)
                Functions.SendMessage(Functions.FindWindow(null, Properties.Resources.Commoon_Types_Properties_Window_Name), Constants.WM_CLOSE, 0, 0);
        }

        /// <summary>
        /// Queues WM_CLOSE without waiting. A handle of 0 from a failed FindWindow is passed
        /// through unchanged.
        /// </summary>
        private static void CloseWindow(int windowHandle)
        {
            Functions.PostMessage(windowHandle, Constants.WM_CLOSE, 0, 0);
        }
        #endregion Fixing Additional Duplicates/Ignored


        #region Guardian Project Info / Change Detection events
        /// <summary>
        /// Watches the modified ids for the project information element. On the first match it
        /// reads the project-information labels and saves them in the background when there are
        /// any. The loop breaks either way, so one event starts at most one save. Exceptions are
        /// caught and ignored, so nothing thrown here leaves the event handler.
        /// </summary>
        private static void HandleElementChanges(Document document,
                                                string projectGuid,
                                                DocumentChangedEventArgs e)
        {
            try
            {
                var modifiedElementIds = e.GetModifiedElementIds();
                if (modifiedElementIds != null && modifiedElementIds.Any())
                {
                    foreach (var eid in modifiedElementIds)
                    {
                        // When the document has no project information, the null-conditional
                        // yields null and no id matches.
                        if (eid == document.ProjectInformation?.Id)
                        {
                            List<LabelCategory> categories = LabelManagerHelper.Instance.GetProjectInformationLabels(document);

                            // The property pattern is true for a null list as well as an empty
                            // one, so neither starts a save.
                            if (categories is not { Count: > 0 })
                            {
                                break;
                            }

                            // The save runs on the thread pool and is not awaited. The event
                            // handler returns at once, and the catch below does not cover failures
                            // inside the save.
                            Task.Run(() => LabelManagerHelper.Instance.SaveSharedParameterProjectLabelsAsync(projectGuid, categories).ConfigureAwait(false));
                            break;                            
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns the stored document cookie unless this change is a standards transfer. A
        /// transfer here means a non-family document, a workspace guid, the
        /// transfer-project-standards transaction name (compared ignoring case) and a ProjectInfo
        /// element among the modified ids. In that case the cookie is taken from the multi-cookie
        /// JSON for this workspace instead. For example, transactions ["transfer project
        /// standards"] with ProjectInfo modified returns the JSON-derived value, while any other
        /// transaction returns fixedProjectCookie.
        /// </summary>
        private static string FixOrGetProjectCookeiAfterTransferProjectStandards(IList<string> transactions, IEnumerable<ElementId> modifiedElementIds, Document document, string workspaceGuid)
        {
            var isTransferProjectStadndards = false;
            // The stored cookie is read before the branch, so its value is taken before the cache
            // reset below.
            var fixedProjectCookie = MappingHelper.GetSoapDocumentCookie(document);
            var projectCookie = default(string);

            // The cheap checks come first, so elements are only resolved when the transaction name
            // already matches.
            if (!document.IsFamilyDocument &&
                !string.IsNullOrEmpty(workspaceGuid) &&
                transactions != null &&
                transactions.Contains(InterceptedTransactionHelper.TransactioName_TransferProjectStandards, StringComparer.InvariantCultureIgnoreCase) &&
                    modifiedElementIds.Select(x => document.GetElement(x) as ProjectInfo).FirstOrDefault(x => x != null) != null)
            {
                isTransferProjectStadndards = true;

                // The cookie cache is cleared before the multi-cookie JSON is read again from the
                // cookie candidate element.
                RevitSessionLocal.Instance.ResetDocumentProjectCookieCache();

                var multiCookieJson = default(string);

                multiCookieJson = RevitSessionLocal.Instance.GetMultiCookieJson(MappingHelper.GetCookieCandidateElementUniqueId(document));

                projectCookie = MappingHelper.GetProjectCookieFromMultiCookieJson(multiCookieJson, workspaceGuid, false);

                // The IsPending check stops the event from being raised again while an earlier
                // request is still queued. The options are static and are set before Raise,
                // because the handler reads them later when it runs.
                if (!ResetProjectCookieExternalEvent.IsPending)
                {
                    ResetProjectCookieEvent.Options.CorrectMultiCookieJson = multiCookieJson;
                    ResetProjectCookieExternalEvent.Raise();
                }
            }

            if (!isTransferProjectStadndards)
                return fixedProjectCookie;

            // Whatever the JSON lookup returned, including null, replaces the stored cookie for a
            // transfer.
            return projectCookie;
        }
        #endregion Guardian Project Info / Change Detection events

        #region Analytics - AddEvents
        /// <summary>
        /// Routes each change event by its undo operation, and only when the whole Guardian feature
        /// is active. A group rollback is ignored. Rollback and undo flag the stored records as
        /// undone, and redo flags them as redone. Only a commit builds new change records. Any
        /// other operation does nothing.
        /// </summary>
        private static void AddElementsToAnalytics(Document document, string projectCookie, DocumentChangedEventArgs e, OperationTracker ot)
        {
            if (!GuardianPausedFeatureFlags.IsWholeGuadianActive)
            {
                return;
            }

            // A rolled-back transaction group returns here before any flagging happens.
            if (e.Operation == UndoOperation.TransactionGroupRolledBack)
            {
                return;
            }

            if (e.Operation == UndoOperation.TransactionRolledBack ||
                e.Operation == UndoOperation.TransactionUndone)
            {
                AnalyticsStorageHelper.FlagUndone(e.GetTransactionNames(), projectCookie);
            }
            else if (e.Operation == UndoOperation.TransactionRedone)
            {
                AnalyticsStorageHelper.FlagRedone(e.GetTransactionNames(), projectCookie);
            }
            else if (e.Operation == UndoOperation.TransactionCommitted)
            {
                DiagnosticLogging.Instance.LogIfEnabled(() => $"In {nameof(AddElementsToAnalytics)} - {nameof(e.Operation)} == {nameof(UndoOperation.TransactionCommitted)}", () => ot);
                var addedElements = e?.GetAddedElementIds();
                DiagnosticLogging.Instance.LogIfEnabled(() => $"In {nameof(AddElementsToAnalytics)} - got {nameof(addedElements)}, {addedElements?.Count() ?? 0}", () => ot);
                var modifiedElements = e?.GetModifiedElementIds();
                DiagnosticLogging.Instance.LogIfEnabled(() => $"In {nameof(AddElementsToAnalytics)} - got {nameof(modifiedElements)}, {modifiedElements?.Count() ?? 0}", () => ot);
                // Added and modified ids are filtered through
                // GetElementIdsExceptImportsInFamilies. Deleted ids are passed on unfiltered.
                // ot.Forward() hands the tracker to each callee.
                var addedElementIds = GetElementIdsExceptImportsInFamilies(addedElements, document, ot.Forward());
                DiagnosticLogging.Instance.LogIfEnabled(() => $"In {nameof(AddElementsToAnalytics)} - {nameof(addedElementIds)} = GetElementIdsExceptImportsInFamilies done, {addedElementIds?.Count ?? 0}", () => ot);
                var modifiedElementIds = GetElementIdsExceptImportsInFamilies(modifiedElements, document, ot.Forward());
                DiagnosticLogging.Instance.LogIfEnabled(() => $"In {nameof(AddElementsToAnalytics)} - {nameof(modifiedElementIds)} = GetElementIdsExceptImportsInFamilies done, {modifiedElementIds?.Count ?? 0}", () => ot);

                // The returned changeset is not used here, because GetEventChangest pushes it to
                // analytics itself.
                GetEventChangestValidated(document, projectCookie,
                    e.GetTransactionNames(),
                    addedElementIds,
                    modifiedElementIds,
                    e.GetDeletedElementIds(), ot.Forward());
            }
        }

        /// <summary>
        /// True only for a single transaction whose name equals the cloud-sync or fill-pattern
        /// resource name (ordinal, case-sensitive). A list holding one of these next to other names
        /// returns false.
        /// </summary>
        private static bool IsGuardianSyncRelatedTransaction(IList<string> transactions)
        {
            var onlyTransactionName = transactions?.FirstOrDefault();
            
            return transactions.Count == 1 &&
                        (
                            string.Equals(onlyTransactionName, Properties.Resources.Guardian_Transaction_CloudSync)               //Sync
                            ||
                            string.Equals(onlyTransactionName, Properties.Resources.Guardian_Transaction_GuardianFillPatterns)  //FillPattern
                        );
        }

        /// <summary>
        /// Returns null without recording anything for Guardian's own sync or fill-pattern
        /// transactions, and otherwise builds and pushes the changeset.
        /// </summary>
        private static ChangesetV2 GetEventChangestValidated(Document document,
                                                             string projectCookie,
                                                             IList<string> transactionNames,
                                                             ICollection<ElementId> addedElementIds,
                                                             ICollection<ElementId> modifiedElementIds,
                                                             ICollection<ElementId> deletedElementIds,
                                                             OperationTracker ot)
        {
            if (IsGuardianSyncRelatedTransaction(transactionNames))
                return null;

            return GetEventChangest(document, projectCookie, transactionNames, addedElementIds, modifiedElementIds, deletedElementIds, ot.Forward());
        }

        /// <summary>
        /// Builds one changeset for the event, with one record per qualifying added, modified or
        /// deleted element. It then removes duplicate records and pushes the changeset to analytics
        /// storage. On any exception it logs with the document properties and returns null, and
        /// records already built are dropped.
        /// </summary>
        internal static ChangesetV2 GetEventChangest(Document document,
                                                   string projectCookie,
                                                   IList<string> transactionNames,
                                                   IEnumerable<ElementId> addedElements,
                                                   IEnumerable<ElementId> modifiedElements,
                                                   IEnumerable<ElementId> deletedElements, OperationTracker ot)
        {
            // Deletions use inclusion rules. A deleted element is recorded only when some rule
            // matches, so a null or empty rule list records no deletions.
            bool matchesElementDeletedInclusionRules(PropertyIdentity elementPIInfo)
            {
                //inclusion rules
                var inclusionRules = ElementAnalyticsQualifierRule.DeletedInclusionRules;
                if (inclusionRules != null && inclusionRules.Any())
                {
                    foreach (var rule in inclusionRules)
                    {
                        PropertyType? propertyType = default;
                        // The raw value is cast only when it is a defined enum member. For
                        // example, an undefined value such as 99 reaches the rule as null rather
                        // than as an undefined enum value.
                        if (Enum.IsDefined(typeof(PropertyType), elementPIInfo.PropertyType))
                            propertyType = (PropertyType)elementPIInfo.PropertyType.Value;
                        if (rule.MatchesRule(ChangeType.Deleted, propertyType, transactionNames, elementPIInfo.ItemName.GetElementOrCategoryName()))
                        {
                            return true;
                        }
                    }
                }

                return false;
            }

            try
            {
                var newChangeset = AnalyticsStorageHelper.CreateBasicChangeset(document, projectCookie, transactionNames);
                
                if (addedElements != null)
                {
                    foreach (var id in addedElements)
                    {
                        // GetChangeRecordForElement returns null for elements it does not record,
                        // and those elements are skipped here. Recorded ones are also registered
                        // as new elements in the session.
                        var newChangeRecord = GetChangeRecordForElement(document, id, ChangeType.Added, true, transactionNames, true);

                        if (newChangeRecord != null)
                        {
                            RevitSessionLocal.Instance.AddNewElement(document, projectCookie, id);
                            newChangeset.ChangeRecords.Add(newChangeRecord.Clone());

                            // For a new FamilySymbol, its Family is registered as a new session
                            // element as well. This is skipped when this event already lists the
                            // family as added or modified. The family gets no change record of its
                            // own here.
                            if (string.Equals(newChangeRecord.ElementPIInfo.ElementClassName, "FamilySymbol"))
                            {
                                //Adding the family too
                                if ((document.GetElement(id) as FamilySymbol)?.Family is Family family && 
                                    !addedElements.Contains(family.Id) && 
                                    !modifiedElements.Contains(family.Id))
                                {
                                    RevitSessionLocal.Instance.AddNewElement(document, projectCookie, family.Id);
                                }
                            }
                        }
                    }
                }
                if (modifiedElements != null)
                {
                    
                    foreach (var id in modifiedElements)
                    {
                        var newChangeRecord = GetChangeRecordForElement(document, id, ChangeType.Modified, true, transactionNames, true);

                        if (newChangeRecord != null)
                        {
                            newChangeset.ChangeRecords.Add(newChangeRecord.Clone());
                        }
                    }
                }
                // Deleted elements can no longer be read from the document, so they are resolved
                // through the session id dictionary. Each key holds the stored element data,
                // including the unique id and property values, and each value holds the Revit id
                // value.
                var IdDictionary = RevitSessionLocal.Instance.GetIDDictionary(document);
                if (IdDictionary != null && deletedElements != null)
                {
                    foreach (var id in deletedElements)
                    {
                        // Ids missing from the dictionary are skipped. Each deleted id scans the
                        // dictionary twice, once in Any and once in FirstOrDefault.
                        if (IdDictionary.Any(x => x.Value == id.GetIdValue()))
                        {

                            var matchingIdDict = IdDictionary.FirstOrDefault(x => x.Value == id.GetIdValue());
                            var deletedChangeRecord = AnalyticsStorageHelper.CreateBasicChangeRecord(ChangeType.Deleted);

                            deletedChangeRecord.SetRevitUniqueId(matchingIdDict.Key.RUid);
                            deletedChangeRecord.SetRevitId(matchingIdDict.Value);
                            // The property info of the deleted record is filled from the stored
                            // dictionary key, because the element itself is gone.
                            deletedChangeRecord.GetOrCreateElementPIII().PI?.AcquireValues(matchingIdDict.Key);

                            if (deletedChangeRecord != null && deletedChangeRecord.ElementPIInfo != null)
                            {
                                if (matchesElementDeletedInclusionRules(deletedChangeRecord.ElementPIInfo))
                                {
                                    newChangeset.ChangeRecords.Add(deletedChangeRecord.Clone());
                                }
                            }
                        }

                    }
                }

                // Distinct keeps the first record of each group that the comparer treats as equal.
                // Added records come before modified ones and modified before deleted, so an
                // element listed in several groups keeps its earliest record whenever the comparer
                // equates them.
                var equalityComparer = new MainDocumentChangeRecordEqualityComparer<ChangeRecordV2>();

                if (newChangeset.ChangeRecords != null)
                {
                    newChangeset.ChangeRecords = newChangeset.ChangeRecords.Distinct(equalityComparer).ToList();
                }

                if (newChangeset != null)
                {
                    // The push happens before returning, so callers that ignore the result still
                    // record the changeset.
                    AnalyticsStorageHelper.PushToAnaytics(document, new List<ChangesetV2>() { newChangeset });
                }

                return newChangeset;
            }
            catch (Exception ex)
            {
                DiagnosticLogging.Instance.LogException(ex, PropertyContainer.Create().CollectDocumentProperties(document));
            }

            return null;
        }

        #region skip elements for analytics

        /// <summary>
        /// Returns true when the element should be left out of analytics. Rule-based checks run
        /// only when runExclusionRules is set. The legacy checks run whenever those rules have not
        /// already chosen to skip, so either path alone can cause a skip.
        /// </summary>
        public static bool SkipElementForAnalytics(Autodesk.Revit.DB.Document document, 
                                                   object elementOrCategory, 
                                                   PropertyType? propertyType, 
                                                   ChangeType changeType,
                                                   IList<string> transactionNames,
                                                   bool runExclusionRules)
        {
            var doesExclusionRuleMatch = false;

            if (runExclusionRules)
            {
                doesExclusionRuleMatch = SkipElementForAnalytics_RuleBased_InclusionAndExclusion(document, elementOrCategory, propertyType, changeType, transactionNames);                
            }
            if (!doesExclusionRuleMatch)
            {
                doesExclusionRuleMatch = SkipElementForAnalytics_legecy(document, elementOrCategory, propertyType, changeType);                
            }
            return doesExclusionRuleMatch;
        }

        /// <summary>
        /// Added elements are skipped when any added-exclusion rule matches. Modified elements are
        /// skipped unless some modified-inclusion rule matches, so an empty inclusion list skips
        /// every modification. Deleted and other change types are never skipped here.
        /// </summary>
        public static bool SkipElementForAnalytics_RuleBased_InclusionAndExclusion(Autodesk.Revit.DB.Document document,
                                                   object elementOrCategory,
                                                   PropertyType? propertyType, 
                                                   ChangeType changeType,
                                                   IList<string> transactionNames)
        {
            bool matchesElementAddedExclusionRules()
            {
                //exclusion rules
                var exclusionRules = ElementAnalyticsQualifierRule.AddedExclusionRules;
                if (exclusionRules != null && exclusionRules.Any())
                {
                    foreach (var rule in exclusionRules)
                    {
                        if (rule.MatchesRule(ChangeType.Added,
                                            propertyType,
                                            transactionNames,
                                            elementOrCategory.GetElementOrCategoryName()))
                        {
                            return true;
                        }
                    }
                }

                return false;
            }

            bool matchesElementModifiedInclusionRules()
            {
                //inclusion rules
                var inclusionRules = ElementAnalyticsQualifierRule.ModifiedInclusionRules;
                if (inclusionRules != null && inclusionRules.Any())
                {
                    foreach (var rule in inclusionRules)
                    {
                        if (rule.MatchesRule(ChangeType.Modified,
                                            propertyType,
                                            transactionNames,
                                            elementOrCategory.GetElementOrCategoryName()))
                        {
                            return true;
                        }
                    }
                }

                return false;
            }

            if (changeType == ChangeType.Added)
            {
                return matchesElementAddedExclusionRules();
            }
            else if (changeType == ChangeType.Modified)
            {                
                if (!matchesElementModifiedInclusionRules())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Legacy skip checks by property type, using organizational parents from
        /// CustomPropertyOrganizationManager. Property types that none of the branches handle
        /// return false.
        /// </summary>
        public static bool SkipElementForAnalytics_legecy(Autodesk.Revit.DB.Document document, 
                                                   object elementOrCategory, 
                                                   PropertyType? propertyType, 
                                                   ChangeType changeType)
        {
            if (propertyType != null)
            {
                // A system-family element must be an ElementType whose organizational parent
                // exists and is not marked Skip; otherwise it is skipped. An external family is
                // handled differently: a FamilySymbol with no parent is kept, and a Family is
                // skipped only when IsOwnerFamily is true.
                if (propertyType == PropertyType.SystemFamily || propertyType == PropertyType.ExternalFamily)
                {
                    CustomPropertyOrganizationManager.FamilyOrganizationInfo familyOrganizationalParent = null;
                    if (propertyType == PropertyType.SystemFamily)
                    {
                        if (elementOrCategory is ElementType elementType)
                        {
                            familyOrganizationalParent = CustomPropertyOrganizationManager.GetOrganizationalParent_systemType(elementType, document);
                        }
                        else
                            return true;

                        if (familyOrganizationalParent == null)
                            return true;

                        if (familyOrganizationalParent.Skip == true)
                            return true;
                    }
                    if (propertyType == PropertyType.ExternalFamily)
                    {
                        if (elementOrCategory is FamilySymbol familySymbol)
                        {
                            familyOrganizationalParent = CustomPropertyOrganizationManager.GetOrganizationalParent_externalType(familySymbol);
                        }
                        else if (elementOrCategory is Family familyValue)
                        {
                            if (familyValue.IsOwnerFamily)
                                return true;
                            else
                                return false;
                        }

                        if (familyOrganizationalParent == null)
                        {
                            return false;
                        }

                        if (familyOrganizationalParent.Skip == true)
                            return true;
                    }
                }
                else if (propertyType == PropertyType.Subcategory)
                {
                    Autodesk.Revit.DB.Category category = null;
                    if (elementOrCategory is Autodesk.Revit.DB.Element element)
                    {
                        // For an element, the category is looked up from the element's id value,
                        // and -1 is used when the id is missing.
                        category = Soap.Utils.RevitUtils.GetCategoryOrNull(document, element?.Id?.GetIdValue() ?? -1);
                    }
                    else
                        category = elementOrCategory as Autodesk.Revit.DB.Category;

                    if (category != null)
                    {
                        // Fixed id checks. A category is skipped when it has no parent and its id
                        // is -1 or higher, or when its parent id is -1 or higher. It is also
                        // skipped when its own id or its parent id equals -2000196. For example, a
                        // subcategory whose parent id is 12345 is skipped here. One with a parent
                        // id of -2001000 and its own id of -2001001 goes on to the parent lookup.
                        if (category.Parent == null && category?.Id?.GetIdValue() is long l1 && l1 >= -1)
                            return true;
                        if (category.Parent != null && category?.Parent?.Id?.GetIdValue() is long l2 && l2 >= -1)
                            return true;
                        if (category.Parent != null && category?.Id?.GetIdValue() is long l3 && l3 == -2000196)
                            return true;
                        if (category.Parent != null && category?.Parent?.Id?.GetIdValue() is long l4 && l4 == -2000196)
                            return true;

                        // A subcategory with no organizational parent is skipped as orphaned, and
                        // so is one whose parent is marked Skip. A null category is skipped as
                        // well.
                        var subCategoryParent = Soap.LoadIntersepter.InterseptedElements.CustomPropertyOrganizationManager.GetOrganizationalParent_subCategory(document, category);
                        if (subCategoryParent == null)
                            return true;//orphaned subcategory

                        if (subCategoryParent.Skip == true)
                            return true;
                    }
                    else
                    {
                        return true;
                    }
                }
                else if (propertyType == PropertyType.FillPattern)
                {
                    if (elementOrCategory is Autodesk.Revit.DB.FillPatternElement fillpattern)
                    {
                        // Only a fill pattern named exactly "<Solid fill>" (ordinal comparison) is
                        // skipped. All other fill patterns are kept.
                        if (string.Equals(fillpattern.Name, "<Solid fill>"))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }
        #endregion skip elements for analytics        
        #endregion
    }
}
