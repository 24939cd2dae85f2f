/*
 * Works out which elements a deletion would take with it by deleting them in a temporary Revit
 * transaction group and then rolling the group back, so the document ends unchanged. The full
 * pass, GetDeleteAndCheck, uses shared static state. Just before its temporary commit it empties
 * the DeletedModifiedElementIds list and raises the LISTEN_TO_DELETE_TRAN flag, then reads the
 * list straight after; AddModified and AddDeleted append to that list. The entry points differ in
 * what they keep: all changed ids, only deleted ones, or the ids one Delete call returns. Elements
 * the API refuses to delete, or that another user has checked out, are reported as non-deletable
 * instead of being deleted.
 */
#region References

using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Soap.Extensions;
using Soap.Revit.Applications;
using MelreNix.Analytics.POCO;
using ElementId = Autodesk.Revit.DB.ElementId;
using Transaction = Autodesk.Revit.DB.Transaction;
using ChangeType = MelreNix.Analytics.POCO.ChangeType;
#endregion

namespace Soap.Utils
{
    public class ElementRelationUtils
    {
        /// <summary>
        /// Returns every id the pass recorded as changed, whatever the change type. With
        /// removeElementsToInspect true, the inspected ids are filtered out, leaving only their
        /// dependents. The filter is lazy and searches elementsToInspect again each time the result
        /// is enumerated.
        /// </summary>
        internal static IEnumerable<ElementId> GetDependentElements(Document document, IEnumerable<ElementId> elementsToInspect, bool skipDeletingCheckedoutElements, out bool anyNonDeletable,
            out IList<ElementId> nonDeletables, bool removeElementsToInspect = true)
        {
            if (removeElementsToInspect)
                return GetDeleteAndCheck(document, elementsToInspect?.ToList(), skipDeletingCheckedoutElements, out anyNonDeletable, out nonDeletables)
                    .Select(x => x.Item1).Where(x => !elementsToInspect.Contains(x));
            return GetDeleteAndCheck(document, elementsToInspect?.ToList(), skipDeletingCheckedoutElements, out anyNonDeletable, out nonDeletables)
                .Select(x => x.Item1);
        }

        /// <summary>
        /// Raised just before the temporary commit in GetDeleteAndCheck and lowered when its group
        /// rolls back, so it is true only while that check runs.
        /// </summary>
        public static bool LISTEN_TO_DELETE_TRAN = false;
        /// <summary>
        /// Pairs each element id with how it changed. GetDeleteAndCheck clears it before every
        /// commit, so it holds only the latest run's entries.
        /// </summary>
        public static List<Tuple<ElementId, ChangeType>> DeletedModifiedElementIds { get; set; } = new List<Tuple<ElementId, ChangeType>>();

        /// <summary>
        /// Keeps only ChangeType.Deleted entries and drops merely modified ones. Elements checked
        /// out by others are always skipped here. The non-deletable out values are discarded.
        /// </summary>
        internal static IEnumerable<ElementId> GetDependentElements_OnlyDeleted(Document document,
            IEnumerable<ElementId> elementsToInspect, bool removeElementsToInspect = true)
        {
            var deletedModified = GetDeleteAndCheck(document, elementsToInspect?.ToList(), true, out var anyNonDeletable, out var nonDeletables);
            var other = deletedModified?.Where(x => x.Item2 == ChangeType.Deleted).Select(x => x.Item1);
            if (removeElementsToInspect)
            {
                return other?.Where(x => !(elementsToInspect?.Contains(x) ?? false));
            }
            return other;
        }

        /// <summary>
        /// Clears in place rather than replacing the list, so a reference already held stays valid;
        /// a new list is made only when the property is null.
        /// </summary>
        internal static void SetOrResetList()
        {
            if (DeletedModifiedElementIds == null)
            {
                DeletedModifiedElementIds = new List<Tuple<ElementId, ChangeType>>();
            }
            else
            {
                DeletedModifiedElementIds.Clear();
            }
        }

        /// <summary>
        /// AddModified and AddDeleted behave identically: the change type travels in each tuple,
        /// not in which method was called.
        /// </summary>
        internal static void AddModified(ICollection<Tuple<ElementId, ChangeType>> elementIds)
        {
            DeletedModifiedElementIds.AddRange(elementIds);
        }

        internal static void AddDeleted(ICollection<Tuple<ElementId, ChangeType>> elementIds)
        {
            DeletedModifiedElementIds.AddRange(elementIds);
        }

        /// <summary>
        /// Uses the ids Document.Delete returns instead of the shared list, then drops the
        /// inspected id itself.
        /// </summary>
        internal static IEnumerable<ElementId> GetDependentElements_Light(Document document,
            ElementId elementIdToInspect)
        {
            return GetDeleteAndCheck_Light(document, elementIdToInspect).Where(x => x != elementIdToInspect);
        }

        /// <summary>
        ///     This method returns a list of modified elements if the modification were to be performed
        ///     it uses an aggregate method where elements are deleted altogether once and the returned elements
        ///     logged are then compared
        /// </summary>
        private static IList<Tuple<ElementId, ChangeType>> GetDeleteAndCheck(Document document,
            IList<ElementId> elementsToInspect, bool skipDeletingCheckedoutElements,
             out bool anyNonDeletable, out IList<ElementId> nonDeletables)
        {
            // One tracker entry per call, handed to every log line through otObjFn, so this pass's
            // messages are grouped.
            var otObj = OperationTracker.NewEntry();
            Func<OperationTracker> otObjFn = () => otObj;
            if (DiagnosticLogging.Instance.IsEnabled)
            {
                DiagnosticLogging.Instance.LogIfEnabled(
                        () => "Got request to DnC " + StringUtils.Join(", ",
                                  elementsToInspect.Select(x => x.GetIdValue().ToString()).ToArray()),
                        otObjFn
                    );
                SoapApplication.EmitElementIdsToDL(document, elementsToInspect, "dnc - ", otObj);
            }
            var modifiedElements = new List<Tuple<ElementId, ChangeType>>();
            // Example: inspecting A, B and C where CanDeleteElement rejects A gives deletableIds
            // [B, C]. If B is owned by another user, nonDeletables becomes [A, B] and only C is
            // deleted; anyNonDeletable ends true.
            var nonDeletableByAPI = elementsToInspect.Where(x => !DocumentValidation.CanDeleteElement(document, x))
                .ToList();
            var deletableIds = elementsToInspect.Except(nonDeletableByAPI).ToList();
            var localNonDeletables = new List<ElementId>();
            //each non-deletable is equally non-deletable
            localNonDeletables.AddRange(nonDeletableByAPI);
            var localAnyNonDeletable = localNonDeletables.Any();

            // This test runs before checked-out ids are removed, so the transaction still runs
            // when every remaining id turns out to be checked out by others.
            if (deletableIds.Any())
            {
                DiagnosticLogging.Instance.LogIfEnabled(1,
                    () => "About to DnC " + StringUtils.Join(", ",
                              deletableIds.Select(x => x.GetIdValue().ToString()).ToArray()),
                    otObjFn);
                if (document.IsWorkshared && skipDeletingCheckedoutElements)
                {
                    var checkedoutElements = GetElementsCheckedoutByOthers(document, deletableIds);
                    if (checkedoutElements?.Any() ?? false)
                    {
                        DiagnosticLogging.Instance.LogIfEnabled(2,
                            () => "Workshared, checkedout by others: " + StringUtils.Join(", ",
                                      checkedoutElements
                                          .Select(x => x.GetIdValue().ToString()).ToArray()),
                            otObjFn);
                    }
                    else
                    {
                        DiagnosticLogging.Instance.LogIfEnabled(2,
                            () => "Workshared, checkedout by others: none",
                            otObjFn);
                    }

                    localNonDeletables.AddRange(checkedoutElements);
                    deletableIds = deletableIds.Except(checkedoutElements).ToList();
                }

                using (var tg = new TransactionGroup(document))
                {
                    DiagnosticLogging.Instance.LogIfEnabled(
                        () =>
                        {
                            return "Starting tg for DnC " + StringUtils.Join(", ",
                                deletableIds.Select(x => x.GetIdValue().ToString()).ToArray());
                        }, otObjFn);
                    tg.Start("Temp Transaction Group");
                    try
                    {
                        using (var t = new Transaction(document))
                        {
                            t.Start("Temp Transaction Check");
                            var fho = t.GetFailureHandlingOptions();
                            // Attached before Delete so that failures raised by the deletion go to
                            // DeleteAndCheckFailureProcessor when the transaction commits.
                            fho.SetFailuresPreprocessor(new DeleteAndCheckFailureProcessor());
                            t.SetFailureHandlingOptions(fho);

                            try
                            {
                                //For the transaction only
                                document.Delete(deletableIds);
                            }
                            catch
                            {
                                //ignored
                            }
                            finally
                            {
                                // Order matters: entries from an earlier run are cleared and the
                                // flag raised before Commit, so entries appended during the commit
                                // are the ones read below.
                                SetOrResetList();
                                LISTEN_TO_DELETE_TRAN = true;
                                // A commit that does not end as Committed marks the batch as
                                // non-deletable, even if every id passed the earlier checks.
                                if (t.Commit() != TransactionStatus.Committed)
                                {
                                    localAnyNonDeletable = true;
                                }
                            }
                        }

                        if (DeletedModifiedElementIds != null)
                            modifiedElements.AddRange(DeletedModifiedElementIds);
                    }
                    catch
                    {
                        localAnyNonDeletable = true;
                    }
                    finally
                    {
                        // Rolling back the group undoes the committed deletion. The flag is
                        // lowered here so it resets on both success and failure.
                        tg.RollBack();
                        LISTEN_TO_DELETE_TRAN = false;
                    }
                }
            }
            else
            {
                DiagnosticLogging.Instance.LogIfEnabled(1,
                    () => "Nothing to DnC; cannot perform on " + StringUtils.Join(", ",
                              nonDeletableByAPI.Select(x => x.GetIdValue().ToString()).ToArray()),
                    otObjFn);
            }

            anyNonDeletable = localAnyNonDeletable;
            nonDeletables = localNonDeletables;
            // Also true when checked-out elements were the only exclusions, since nonDeletables
            // then has entries.
            if (!anyNonDeletable)
                anyNonDeletable = nonDeletables.Any();
            var listModifiedIds = modifiedElements?.Select(x => x.Item1).ToList();
            if (listModifiedIds?.Any() ?? false)
            {
                // Keeps only the changes whose id value matches an id that
                // GetElementIdsExceptImportsInFamilies returns. If that call yields null or
                // nothing, the unfiltered list is returned instead.
                var elementsExceptImportsInFamilies =
                    SoapApplication.GetElementIdsExceptImportsInFamilies(listModifiedIds, document, otObj.Forward());
                if (elementsExceptImportsInFamilies?.Any() ?? false)
                {
                    return modifiedElements.Where(x => elementsExceptImportsInFamilies
                        .Any(e => e?.GetIdValue() == x.Item1?.GetIdValue())).ToList();
                }
            }

            return modifiedElements;
        }

        /// <summary>
        /// Lazy iterator: each enumeration queries checkout status again and yields the ids owned
        /// by another user.
        /// </summary>
        private static IEnumerable<ElementId> GetElementsCheckedoutByOthers(Document document,
            IList<ElementId> elementsToInspect)
        {
            foreach (var e in elementsToInspect)
            {
                if (WorksharingUtils.GetCheckoutStatus(document, e) == CheckoutStatus.OwnedByOtherUser) yield return e;
            }
        }

        /// <summary>
        /// Returns an empty list when the element cannot be deleted, is checked out by another user
        /// in a workshared document, or Delete throws.
        /// </summary>
        private static IList<ElementId> GetDeleteAndCheck_Light(Document document, ElementId elementIdToInspect)
        {
            var modifiedElements = new List<ElementId>();
            if (DocumentValidation.CanDeleteElement(document, elementIdToInspect))
            {
                var add = true;
                if (document.IsWorkshared)
                    add = !GetElementsCheckedoutByOthers(document, ListUtils.New(elementIdToInspect))
                        .Contains(elementIdToInspect);
                if (add)
                    using (var tg = new TransactionGroup(document))
                    {
                        tg.Start("Temp Transaction Group");
                        try
                        {
                            using (var t = new Transaction(document))

                            {
                                t.Start("Temp Transaction Check");
                                var fho = t.GetFailureHandlingOptions();
                                fho.SetFailuresPreprocessor(new DeleteAndCheckFailureProcessor());
                                fho.SetClearAfterRollback(true);
                                t.SetFailureHandlingOptions(fho);

                                try
                                {
                                    //For the transaction only
                                    var deleted = document.Delete(elementIdToInspect);
                                    modifiedElements.AddRange(deleted);
                                }
                                catch
                                {
                                    //ignored
                                }
                                finally
                                {
                                    // Rolled back rather than committed, so the result comes from
                                    // Delete's return value and the shared list and flag are never
                                    // touched.
                                    t.RollBack();
                                }
                            }
                        }
                        finally
                        {
                            tg.RollBack();
                        }
                    }
            }

            return modifiedElements;
        }
    }
}
