/*
 * Turns Revit document activity into analytics change records, diagnostic log lines and queued
 * change data, and handles the document-creating and document-created events.
 * GetChangeRecordForElement resolves an id to an element or, failing that, to a category, and
 * GetCategoryChangeRecord builds the category form; both pass the exclusion check before a record
 * is built. On a document change, GatherDocumentChangeElementsForContentUI filters the added,
 * modified and deleted id lists with GetElementIdsExceptImportsInFamilies and
 * CleanupListForCustomRules. It stores them in the shared Storage and then raises the shared
 * ExternalEvent. The Emit methods write the same change lists to the diagnostic log, and only when
 * that log is enabled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media.TextFormatting;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Autodesk.Windows;

using Microsoft.AspNet.SignalR.Client.Transports;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

using Soap.Analytics;
using Soap.CloudProperties;
using Soap.DuplicateInterceptor;
using Soap.Extensions;
using Soap.LoadIntersepter.InterseptedElements;
using Soap.Mapping;
using Soap.Models;
using Soap.Notifications;
using Soap.ProjectCentral;
using Soap.RevitKnowledgebase;
using Soap.Revit.Storage;
using Soap.SessionCaching;
using Soap.SyncTrafficManager.Managers;
using Soap.Utils;

using MelreNix.Analytics.POCO;
using MelreNix.Model;

using ChangeType = MelreNix.Analytics.POCO.ChangeType;
using ProjectInfo = Soap.Models.ProjectInfo;

namespace Soap.Revit.Applications
{
    public partial class SoapApplication : IExternalApplication
    {
        /// <summary>
        /// There are three routes to a record. A GraphicsStyle whose category is non-custom and
        /// whose parent is a line-style category gets a category record. Any other element gets a
        /// record of its own if the exclusion rules do not skip it. An id that resolves to no
        /// element is tried as a category id. Null comes back when nothing resolves, the element is
        /// skipped, or the PI info cannot be set.
        /// </summary>
        public static ChangeRecordV2 GetChangeRecordForElement(Document document, ElementId elementId, ChangeType changeType, bool markAsInScope, IList<string> transactionNames, bool runExclusionRules)
        {
            var element = document.GetElement(elementId);
            if (element != null)
            {
                if (element is GraphicsStyle gs)
                {
                    var category = RevitUtils.GetCategoryOrNull(document, gs.GraphicsStyleCategory.Id.GetIdValue());
                    if (category != null && !RevitUtils.IsCategoryNullOrCustom(category))
                    {
                        // Top-level categories have no parent, so null can reach
                        // IsLineStyleCategory.
                        var parent = category?.Parent?.Id?.GetIdValue();
                        if (RevitUtils.IsLineStyleCategory(parent))
                        {
                            return GetCategoryChangeRecord(document, changeType, markAsInScope, category, transactionNames, runExclusionRules);
                        }
                    }
                }
                else
                {
                    // The property type is computed once and used by both the skip test and
                    // SetElementPIInfoForChangeRecord, so the two always agree.
                    var pi = Soap.NewDocLoader.Explorer.GuardianProjectPropertyManager.GetPropertyTypeFromElement(document, element);
                    if (!SkipElementForAnalytics(document, element, pi, changeType, transactionNames, runExclusionRules))
                    {
                        var cr = AnalyticsStorageHelper.CreateBasicChangeRecord(changeType);
                        // InOriginalScope is set only for Added changes, only when the caller
                        // asks, and only while the family-processing flag is off. Modified and
                        // deleted records keep the default.
                        if (!Global.ARE_FAMILY_BEING_PROCESSED_BY_SOAP && markAsInScope && changeType == ChangeType.Added)
                        {
                            cr.InOriginalScope = true;
                        }
                        cr.SetRevitId(element.Id.GetIdValue());
                        // An element with an empty UniqueId gets the NA constant, so every record
                        // carries some unique id value.
                        if (!string.IsNullOrEmpty(element.UniqueId))
                        {
                            cr.SetRevitUniqueId(element.UniqueId);
                        }
                        else
                        {
                            cr.SetRevitUniqueId(ChangeRecordV2.RevitElementUniqueId_NA_Value);
                        }
                        // A record whose PI info could not be set is dropped, and execution falls
                        // through to the null return.
                        if (ChangeRecordV2.SetElementPIInfoForChangeRecord(cr, document, element, pi))
                        {
                            return cr;
                        }
                    }
                }
            }
            else
            {
                // A null id is passed to the category lookup as -1.
                var category = RevitUtils.GetCategoryOrNull(document, elementId?.GetIdValue() ?? -1);
                if (category != null)
                {
                    return GetCategoryChangeRecord(document, changeType, markAsInScope, category, transactionNames, runExclusionRules);
                }
            }
            return null;
        }

        /// <summary>
        /// Follows the same skip, scope and PI steps as the element path. Categories are keyed by
        /// their numeric id, which also serves as the unique id in text form: id 12345 gives
        /// RevitId 12345 and unique id "12345".
        /// </summary>
        private static ChangeRecordV2 GetCategoryChangeRecord(Document document, ChangeType changeType, bool markAsInScope, Category category, IList<string> transactionNames, bool runExclusionRules)
        {
            var pi = Soap.NewDocLoader.Explorer.GuardianProjectPropertyManager.GetPropertyTypeFromElement(document, category);
            if (!SkipElementForAnalytics(document, category, pi, changeType, transactionNames, runExclusionRules))
            {
                var cr = AnalyticsStorageHelper.CreateBasicChangeRecord(changeType);
                if (cr != null)
                {
                    if (!Global.ARE_FAMILY_BEING_PROCESSED_BY_SOAP && markAsInScope && changeType == ChangeType.Added)
                    {
                        cr.InOriginalScope = true;
                    }
                    cr.SetRevitId(category.Id.GetIdValue());
                    cr.SetRevitUniqueId(category.Id.GetIdValue().ToString());
                    if (ChangeRecordV2.SetElementPIInfoForChangeRecord(cr, document, category, pi))
                    {
                        return cr;
                    }
                }
            }
            return null;
        }     

        private static void EmitDocumentChangeElements2(DocumentChangedEventArgs e, OperationTracker ot)
        {
            var document = e.GetDocument();
        }

        /// <summary>
        /// Writes the transaction names, then the added, modified and deleted ids, and does nothing
        /// when the log is disabled. Deleted ids usually no longer resolve to an element, so the
        /// session id dictionary is searched by value to recover the stored GuidValue and INm.
        /// </summary>
        private static void EmitDocumentChangeElements(DocumentChangedEventArgs e, OperationTracker ot)
        {
            var document = e.GetDocument();
            if (DiagnosticLogging.Instance.IsEnabled)
            {
                DiagnosticLogging.Instance.LogLine(1, $"Transaction(s): {string.Join(", ", e.GetTransactionNames())}", ot);
                EmitElementIdsToDL(document, e.GetAddedElementIds(), "Added - ", ot);
                EmitElementIdsToDL(document, e.GetModifiedElementIds(), "Modified - ", ot);
                var idDictionary = RevitSessionLocal.Instance.GetIDDictionary(document);
                foreach (var id in e.GetDeletedElementIds())
                {
                    var element = document.GetElement(id);
                    if (idDictionary != null && idDictionary.Any(x => x.Value == id.GetIdValue()))
                    {
                        var kvp = idDictionary.FirstOrDefault(x => x.Value == id.GetIdValue());
                        DiagnosticLogging.Instance.LogLine(1, $"Deleted - {id.GetIdValue()}; UniqueId is {kvp.Key.GuidValue}, {kvp.Key.INm}", ot);
                    }
                    else
                    {
                        // When the id is not in the dictionary, the element's long string is
                        // logged if it still resolves, and the raw id otherwise.
                        DiagnosticLogging.Instance.LogLine(1, $"Deleted - {element?.ToLongString() ?? id.GetIdValue().ToString()}", ot);
                    }
                }
            }
        }

        internal static void EmitElementIdsToDL(Document document, IEnumerable<ElementId> ids, string prefix = null, OperationTracker ot = null)
        {
            if (DiagnosticLogging.Instance.IsEnabled)
            {
                // Lines nest one level under the caller's tracker. A tracker at level 2 logs at
                // level 3, and no tracker logs at level 1.
                var level = (ot?.Level ?? 0) + 1;

                foreach (var id in ids)
                {
                    var element = document.GetElement(id);
                    EmitElementToDL(document, prefix, ot, level, id, element);
                }
            }
        }

        /// <summary>
        /// This overload takes elements instead of ids and skips null or invalid ones. The enabled
        /// check happens inside EmitElementToDL, once per element.
        /// </summary>
        internal static void EmitElementIdsToDL(Document document, IEnumerable<Element> elements, string prefix = null, OperationTracker ot = null)
        {
            var level = (ot?.Level ?? 0) + 1;
            if (elements is not null && elements.Any())
            {
                foreach (var element in elements)
                {
                    if (element?.IsValidObject == true)
                    {
                        EmitElementToDL(document, prefix, ot, level, element.Id, element);
                    }
                }
            }
        }

        private static void EmitElementToDL(Document document, string prefix, OperationTracker ot, int level, ElementId id, Element element)
        {
            if (DiagnosticLogging.Instance.IsEnabled)
            {
                // The line format is prefix, tab, detected property type, tab, element string. A
                // null element leaves the last field empty.
                DiagnosticLogging.Instance.LogLine(level, $"{prefix ?? string.Empty}\t{RelatedElementInfo.DetectPropertyType(document, element, false, true).ToString()}\t{element?.ToLongString()}", ot);
            }
        }

        /// <summary>
        /// Returns early without touching Storage when the document has no cookie, its registration
        /// is inactive, or it has no mapset. Otherwise it creates a new storage entry, appends it
        /// to Storage, fills it with the filtered change lists and changeset, and then decides
        /// whether to raise the ExternalEvent.
        /// </summary>
        private static void GatherDocumentChangeElementsForContentUI(Document document, string projectCookie, IEnumerable<string> interestingTransactioNames, WorkspaceInfo workspaceInfo, DocumentChangedEventArgs e, GuardianExtendedInteractionMode? extendedInteractionMode, bool has_FamilyLoadedIntoDocument_EventOccured, OperationTracker ot)
        {
            if (string.IsNullOrEmpty(projectCookie)) return;
            if (!SessionLightCache.Instance.IsProjectRegistrationActive(projectCookie)) return;
            if (!RevitSessionLocal.Instance.IsDocumentSetToANonNullMapset(projectCookie)) return;
            SoapInterceptedDocChangeEventStorage interceptedDocChangeEventStorage = new SoapInterceptedDocChangeEventStorage();
            interceptedDocChangeEventStorage.TransactionNames.AddRange(interestingTransactioNames);

            Document mainDocument = e.GetDocument();

            Storage.Append(interceptedDocChangeEventStorage, mainDocument, has_FamilyLoadedIntoDocument_EventOccured);

            ProjectInfo projectInfo = SessionLightCache.Instance.GetProjectInfo(mainDocument, false, "GatherDocumentChangeElementsForContentUI");

            try
            {
                var addedElementIds = e.GetAddedElementIds();
                var addedElementIdsWithFamiliesRemoved = new List<ElementId>();
                // Import subcategory ids found here are removed from the added list and collected
                // separately in addedElementIdsWithFamiliesRemoved.
                var addedElements = GetElementIdsExceptImportsInFamilies(addedElementIds, mainDocument, ot.Forward(), addedElementIdsWithFamiliesRemoved);
                var modifiedElements = e.GetModifiedElementIds().ToList();
                var deletedElements = e.GetDeletedElementIds().ToList();

                // Cleanup runs before the lists are appended or used for the changeset, so both
                // see the same reduced added list.
                CleanupListForCustomRules(mainDocument, addedElements, modifiedElements, deletedElements);
                interceptedDocChangeEventStorage.AppendAddedElements(addedElements);
                interceptedDocChangeEventStorage.AppendModifiedElements(modifiedElements);
                interceptedDocChangeEventStorage.AppendDeletedElements(deletedElements);
                interceptedDocChangeEventStorage.AppendImportInFamiliesElements(addedElementIdsWithFamiliesRemoved);
                interceptedDocChangeEventStorage.ExtendedInteractionMode = extendedInteractionMode;
                interceptedDocChangeEventStorage.EventChangeset = GetEventChangestValidated(document, projectCookie, e.GetTransactionNames(), addedElements, modifiedElements, deletedElements, ot.Forward());

                interceptedDocChangeEventStorage.RevitOperation = e.Operation;

                // One transaction name on the intercept list is enough to mark the whole changeset
                // as monitored.
                if (e.GetTransactionNames().Any(x => InterceptedTransactionHelper.IsTransactionOnInterceptList(x, projectInfo)))
                {
                    interceptedDocChangeEventStorage.EventChangeset.IsMonitoredTransaction = true;
                }

                // When an external event is already pending, no second raise happens and Storage
                // is left unchanged.
                if (!ExternalEvent.IsPending)
                {
                    var continueExternalEvent = true;

                    if (DuplicateCommandOverride.IsSkipDuplicateCheckOn(e, interceptedDocChangeEventStorage))
                    {
                        continueExternalEvent = false;
                    }

                    if (continueExternalEvent)
                    {
                        ExternalEvent.Raise();
                    }
                    else
                    {
                        // When the duplicate-check override applies, Storage is cleared instead of
                        // being handed to an external event.
                        Storage.Clear();
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged with document properties and not rethrown, so a failure
                // here does not escape the change handler.
                Soap.Utils.DiagnosticLogging.Instance.LogException(ex, PropertyContainer.Create().CollectDocumentProperties(document));
            }
        }

        /// <summary>
        /// When Storage already holds a cached import list for the document, the result is the
        /// input minus that list. Except also removes duplicate ids, and importsInFamilies is not
        /// filled on that route. Otherwise each id is classified one by one. For example, if ids
        /// [A, B] resolve and B equals an import subcategory id, the result is [A] and
        /// importsInFamilies receives B.
        /// </summary>
        public static List<ElementId> GetElementIdsExceptImportsInFamilies(ICollection<ElementId> elementIds, Document mainDocument, OperationTracker ot, List<ElementId> importsInFamilies = null)
        {
            var addedElements = new List<ElementId>();
            if (elementIds is not null && elementIds.Any())
            {
                var cacheImportsInFamilies = Storage.GetSoapInterceptedDocumentStorage(mainDocument)?.ImportInFamiliesElementsAllForDocument;
                if (cacheImportsInFamilies is not null)
                {
                    return elementIds.Except(cacheImportsInFamilies).ToList();
                }
                // The master category is the import object styles category, and its subcategories
                // are the ids checked further down.
                var dwgImportCategoryMaster = mainDocument?.Settings?.Categories?.OfType<Category>().Where(x => x.BuiltInCategory == BuiltInCategory.OST_ImportObjectStyles).FirstOrDefault();
                var dwgImportCategories = dwgImportCategoryMaster?.SubCategories?.OfType<Category>().ToList();

                foreach (var id in elementIds)
                {
                    var element = mainDocument.GetElement(id);
                    if (element == null)
                    {
                        // Ids that no longer resolve are kept, because they cannot be classified.
                        addedElements.Add(id);
                        continue;
                    }

                    var gs = element as GraphicsStyle;
                    //// if element is directly on import, pass-through
                    if (gs?.GraphicsStyleCategory?.BuiltInCategory == BuiltInCategory.OST_ImportObjectStyles
                        || gs?.GraphicsStyleCategory?.Parent?.BuiltInCategory == BuiltInCategory.OST_ImportObjectStyles)
                    {
                        // A GraphicsStyle on the import category or one of its subcategories is
                        // kept in the result and also reported in importsInFamilies.
                        addedElements.Add(id);
                        importsInFamilies?.Add(id);
                        continue;
                    }

                    // Any other element whose id equals an import subcategory id counts as coming
                    // from an import in a family.
                    var isFromImportInFamily = dwgImportCategories?.Where(x => x.Id.GetIdValue() == element.Id.GetIdValue()).FirstOrDefault() != null;

                    if (!isFromImportInFamily)
                    {
                        addedElements.Add(id);
                        continue;
                    }

                    // Such ids are dropped from the result and only reported, when the caller
                    // supplied a list.
                    if (importsInFamilies != null)
                    {
                        importsInFamilies.Add(id);
                    }
                }
            }
            return addedElements;
        }

        /// <summary>
        /// Only the added list is changed, in two passes. The second pass rescans the list, so
        /// families removed by the first pass are not seen again.
        /// </summary>
        private static void CleanupListForCustomRules(Document document, List<ElementId> addedElementIds, List<ElementId> modifiedElementIds, List<ElementId> deletedElementIds)
        {
            //// Need to remove families that were added but don't have any added FamilySymbols
            if (addedElementIds != null)
            {
                var families = new List<Family>();
                foreach (var id in addedElementIds)
                {
                    var family = document.GetElement(id) as Family;
                    if (family != null)
                    {
                        families.Add(family);
                    }
                }

                if (families.Any())
                {
                    foreach (var family in families)
                    {
                        var famSymbolIds = family.GetFamilySymbolIds();
                        // A family stays only if at least one of its symbols was also added. With
                        // symbols S1 and S2 on family F, the list [F, S1] keeps F and the list [F]
                        // removes it.
                        if (!addedElementIds.Any(x => famSymbolIds.Contains(x)))
                        {
                            addedElementIds.Remove(family.Id);
                        }
                    }
                }
            }

            ////Remove families that were added which are in-place

            ////Get all elements that are added, find out if there are any families
            if (addedElementIds != null)
            {
                var families = new List<Family>();
                foreach (var id in addedElementIds)
                {
                    var family = document.GetElement(id) as Family;
                    if (family != null)
                    {
                        families.Add(family);
                    }
                }

                if (families.Any())
                {
                    foreach (var family in families)
                    {
                        if (family.IsInPlace)
                        {
                            addedElementIds.Remove(family.Id);
                            // Removing an in-place family also removes any of its symbol ids from
                            // the list. List.Remove does nothing for ids that are not there.
                            family.GetFamilySymbolIds().ToList().ForEach(x => addedElementIds.Remove(x));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Entry and exit logging, template screening, cache init and button update run only under
        /// a valid license. IS_CLOSE_ON_SYNC_OPERATION_FINISH is reset in both cases.
        /// </summary>
        private void DocumentCreating(object sender, DocumentCreatingEventArgs e)
        {
            OperationTracker ot = OperationTracker.NewEntry();
            try
            {
                if (!LicenseInfo_IsAuthorized)
                {
                    DiagnosticLogging.Instance.LogLicenseNotAuthorized($"{nameof(DocumentCreating)}()", ot);
                }
                else
                {
                    DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - {nameof(DocumentCreating)}()", () => ot);


                    ClientSyncManager.Instance.AddLog(ot, "---", "Entering - DocumentCreating");
                    // SkipRegistration is set from the template path here and is cleared again in
                    // the finally block of DocumentCreated.
                    SkipRegistration = CheckPathFor_ToIgnoreList(e.Template);
                    SessionLightCache.Instance.InitBasicCacheLoading();
                    SetCommandButtonVisibilityForLicense();
                }
                Global.IS_CLOSE_ON_SYNC_OPERATION_FINISH = false;
                ClientSyncManager.Instance.AddLog(ot.Forward(), "SoapApp", $"{nameof(DocumentCreating)}() - IS_CLOSE_ON_SYNC_OPERATION_FINISH: {Global.IS_CLOSE_ON_SYNC_OPERATION_FINISH}");
            }
            catch (Exception ex)
            {
                DiagnosticLogging.Instance.LogException(ex);
                DiagnosticLogging.Instance.LogIfEnabled(() => $"Handled Error: {ex.AllDetails()}", () => ot);
            }
            finally
            {
                DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - {nameof(DocumentCreating)}()", () => ot);
                ClientSyncManager.Instance.AddLog(ot, "---", "Exiting - DocumentCreating");
            }
        }

        /// <summary>
        /// Work is done only when the args and document are valid and the event status is
        /// Succeeded. Document validation runs before the cookie is read, and the cookie-dependent
        /// setup runs only when the cookie is non-empty.
        /// </summary>
        private void DocumentCreated(object sender, DocumentCreatedEventArgs e)
        {
            OperationTracker ot = OperationTracker.NewEntry();
            try
            {
                if (!LicenseInfo_IsAuthorized)
                {
                    DiagnosticLogging.Instance.LogLicenseNotAuthorized($"{nameof(DocumentCreated)}()", ot);
                    return;
                }

                DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - {nameof(DocumentCreated)}()", () => ot);
                ClientSyncManager.Instance.AddLog(ot, "---", "Entering - DocumentCreated");

                if (e.IsValidObject)
                {
                    if (e.Document?.IsValidObject == true && e.Status == RevitAPIEventStatus.Succeeded)
                    {
                        ValidateGuardianStateAndVerifyDocument(e.Document);

                        var projectCookie = e.Document.GetSoapDocumentCookie();
                        if (!string.IsNullOrEmpty(projectCookie))
                        {
                            EnsureDocumentInProjectInfo(e.Document);

                            CloudPropertyHelper.AutoLinkIdenticalAndUpdateSyncedPerSetting(e.Document, projectCookie);
                            RevitSessionLocal.Instance.PrepareIDDictionaryAsync(e.Document, projectCookie);
                            RevitSessionLocal.Instance.PopulateFamilyAndTypeIdDictionary(e.Document, projectCookie);
                            LoadParameterPromptSettings(e.Document, projectCookie);

                            // The project session is added under the licensed company id and the
                            // document cookie.
                            RevitSessionLocal.Instance.UserSession.AddProjectSession(LicenseInfo.CompanyId, projectCookie, null, null);

                            // When the active command code matches one of these new-file commands
                            // exactly, the command is marked completed, logged with the new
                            // document, and the watch is reset.
                            var activeCommands = CommandMonitor.Instance.GetActiveCommandsCode();
                            if (!string.IsNullOrEmpty(activeCommands))
                            {
                                if (string.Equals(activeCommands, "ID_FILE_NEW_CHOOSE_TEMPLATE")
                                    || string.Equals(activeCommands, "NewFamilyFile")
                                    || string.Equals(activeCommands, "NewConceptualMass")
                                    || string.Equals(activeCommands, "NewTitleBlock")
                                    || string.Equals(activeCommands, "NewAnnotationSymbol"))
                                {
                                    CommandMonitor.Instance.HandleCommandCompleted();
                                    CommandMonitor.Instance.CaptureAfterDataAndLogCompletedCommand(e.Document);
                                    CommandMonitor.Instance.ResetWatch();
                                }
                            }
                        }

                        EnsureCorrectRegistrationSettingPushButton(e.Document);


                        // The project insight view is refreshed only while it is open, and it uses
                        // ActiveViewDocument, not e.Document.
                        if (ProjectCentralViewModel.IsProjectInsightOpen)
                        {
                            ProjectCentralViewModel.Instance.ChangeDocumentAsync(ActiveViewDocument);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DiagnosticLogging.Instance.LogIfEnabled(() => $"Unhandled Error: {ex.AllDetails()}", () => ot);
                DiagnosticLogging.Instance.LogException(ex);
            }
            finally
            {
                // These flags are reset even on the unlicensed early return. The exit log is
                // written only when licensed, matching the entry log.
                Global.IS_CHANGE_NOT_SAVED_DIALOG_APPEAR = false;
                SkipRegistration = false;
                if (LicenseInfo_IsAuthorized)
                {
                    DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - {nameof(DocumentCreated)}()", () => ot);
                    ClientSyncManager.Instance.AddLog(ot, "---", "Exiting - DocumentCreated");
                }
            }
        }

        /// <summary>
        /// Every opened or active project info that has no document gets this document. Ids are not
        /// matched, so several entries can end up with the same document.
        /// </summary>
        private void EnsureDocumentInProjectInfo(Document document)
        {
            var projectInfos = SessionLightCache.Instance.GetOpenedAndActiveProjects();
            if (projectInfos != null && projectInfos.Any())
            {
                foreach (var pj in projectInfos)
                {
                    if (pj.RevitDocument == null)
                    {
                        pj.RevitDocument = document;
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing when unlicensed, while guardian processing or scanning is under way, or for
        /// an invalid document. Exceptions from cookie validation are logged and not rethrown.
        /// </summary>
        private static void ValidateGuardianStateAndVerifyDocument(Document document, bool autoGroupCloudProject = false)
        {
            try
            {
                if (!LicenseInfo_IsAuthorized)
                {
                    return;
                }
                if (Global.IS_GUARDIAN_PROCESSING_OR_SCANNING)
                {
                    return;
                }
                if (document?.IsValidObject == true)
                {
                    ValidateDocumentCookie(document, true, null, autoGroupCloudProject);
                }
            }
            catch (Exception ex)
            {
                DiagnosticLogging.Instance.LogException(ex, PropertyContainer.Create().CollectDocumentProperties(document));
            }
        }
    }
}
