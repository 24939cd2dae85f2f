/*
 * Handles a delete request for a Revit selection and returns true only when nothing is left to
 * delete. It filters the selection, drops levels, and in workshared models checks out the elements
 * and related worksets first, deleting directly if checkout fails. Otherwise it gathers dependent
 * elements, prunes them through the Exclude helpers and any delete-protection rules, asks for
 * confirmation when prompts are active, and records what will be deleted with CommandMonitor.
 * Deletion always goes through GuardianCommandIntervention.Instance.DeleteSelectedElements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Soap.Utils;
using Soap.Extensions;
using Soap.Mapping;

namespace Soap.Revit.Applications
{
	public partial class GuardianCommandIntervention
	{
		public partial class CommandBindingIntervention
		{
			/// <summary>
			/// Exceptions are logged and swallowed, so a failure returns false, not cancelled. ot
			/// is one tracking entry that tags every log line of this call, including the
			/// ENTER/EXIT pair.
			/// </summary>
			private bool Binding_Execute_Delete(Autodesk.Revit.DB.Document document, Autodesk.Revit.DB.View activeView, IEnumerable<Autodesk.Revit.DB.Element> selectedElementsToDelete)
			{
				var ot = OperationTracker.NewEntry();
				Soap.Utils.DiagnosticLogging.Instance.LogIfEnabled(() => nameof(Binding_Execute_Delete) + ": -ENTER-", () => ot);
				
				bool cancelled = false;
				
				try
				{
					bool levelsSelected = false;
					// Groups whose GroupType is null are dropped. A null selection leaves
					// filteredElements null, which ends in the cancelled branch.
					var filteredElements = selectedElementsToDelete?.Where(e => !(e is Autodesk.Revit.DB.Group item && item.GroupType == null));
					Soap.Utils.DiagnosticLogging.Instance.LogIfEnabled(() => $"{nameof(CommandBindingIntervention)}: result of where(){(filteredElements == null ? " is null" : $" is not null: {filteredElements.Count()}")}", () => ot);
					
					SoapApplication.EmitElementIdsToDL(document, filteredElements, " - ", ot.Forward());
					// If the ribbon tab named "Edit TextTab" is active, selected levels are
					// removed outright, so levelsSelected below stays false and an empty result
					// cancels without setting the revise flag.
					if (filteredElements?.Any(e => e is Autodesk.Revit.DB.Level) == true)
					{
						var uiRibbonTextTab = Autodesk.Windows.ComponentManager.Ribbon?.FindTab("Edit TextTab");
						if (uiRibbonTextTab?.IsActive == true)
						{
							filteredElements = filteredElements?.Where(el => !(el is Autodesk.Revit.DB.Level));
						}
					}
					// Levels are never deleted here: this flag only decides whether the warning
					// flag is set when the remaining ids come out empty.
					levelsSelected = filteredElements?.Where(e => e is Autodesk.Revit.DB.Level).Any() == true;

					IEnumerable<Autodesk.Revit.DB.ElementId> elementIdsForDeletion;
					if (levelsSelected)
					{
						// Example: 2 levels and 3 walls gives levelsSelected true and the 3 wall
						// ids. 2 levels alone give an empty list, so the call cancels and sets
						// RequireReviseDeleteBinding_DueToWarning.
						elementIdsForDeletion = filteredElements?.Where(ding => !(ding is Autodesk.Revit.DB.Level)).Select(el => el.Id).Distinct().ToList();
					}
					else
					{
						elementIdsForDeletion = filteredElements?.Select(el => el.Id).Distinct().ToList();
					}

					if (elementIdsForDeletion?.Any() == true)
					{
						bool checkoutFailed = false;
						// Checkout is attempted only for a valid workshared document.
						// Non-workshared documents go straight to the dependent analysis with
						// checkoutFailed false.
						if (document is not null && document.IsValidObject && document.IsWorkshared)
						{
							//!!9/23/19 CheckoutElements IS showing as deprecated, use TryCheckoutElements instead... no that doesn't seem to be 100% equivalent at all
							if ((RevitUtils.TryCheckoutElements(document, elementIdsForDeletion) ?? new List<Autodesk.Revit.DB.ElementId>())?.Count() == elementIdsForDeletion.Count())
							{
								foreach (var elementID in elementIdsForDeletion)
								{
									var element = document.GetElement(elementID);
									if (element is Autodesk.Revit.DB.Level level)
									{
										// Finds views named like the level, ignoring case, and
										// skips internal views, sheets and any view type whose
										// name contains "Schedule".
										var viewsInferredFor = new Autodesk.Revit.DB.FilteredElementCollector(document).OfClass(typeof(Autodesk.Revit.DB.View)).OfType<Autodesk.Revit.DB.View>()
										.Where(v => v.Name.Equals(level.Name, StringComparison.OrdinalIgnoreCase)
											&& v.ViewType != Autodesk.Revit.DB.ViewType.Internal
											&& v.ViewType != Autodesk.Revit.DB.ViewType.DrawingSheet
											&& v.ViewType.ToString().IndexOf("Schedule") < 0).ToList(); //revit rightfully doesn't allow changing workset when these are selected either programatically or via manual UI!
										if (viewsInferredFor?.Any() == true)
										{
											var worksetIdsForCheckout = viewsInferredFor.SelectMany(v => { var wsIds = RevitUtils.GetViewAndDependentViewsWorksetIds(document, v); return wsIds; }).Distinct().ToList();
											if (worksetIdsForCheckout?.Any() == true)
											{
												// A partial workset checkout counts as failure, the
												// same as a partial element checkout.
												if (RevitUtils.CheckoutWorkset(document, worksetIdsForCheckout)?.Count != worksetIdsForCheckout.Count) { checkoutFailed = true; }
											}
										}
									}
									else if (element is Autodesk.Revit.DB.View v) 
									{
										// Only views with a real workset id get their worksets
										// checked out. The checkout result is not checked here, so
										// a failure in this branch or the sketch branch does not
										// stop deletion.
										if (v.WorksetId != null && v.WorksetId.IntegerValue != Soap.Extensions.Elements.GetIdValue(Autodesk.Revit.DB.ElementId.InvalidElementId))
										{
											RevitUtils.CheckoutWorkset(document, RevitUtils.GetViewAndDependentViewsWorksetIds(document, v));
										}
									}
									else if (element?.Category?.Id?.GetIdValue() == (long)Autodesk.Revit.DB.BuiltInCategory.OST_Sketch)
									{
										if (element.WorksetId != null && element.WorksetId.IntegerValue != Soap.Extensions.Elements.GetIdValue(Autodesk.Revit.DB.ElementId.InvalidElementId))
										{
											RevitUtils.CheckoutWorkset(document, RevitUtils.GetViewAndDependentViewsWorksetIds(document, element));
										}
									}
								}
							}
							else
							{
								checkoutFailed = true;
							}
						}

						// When checkout failed, the dependent analysis and confirmation are
						// skipped and the selection is deleted as-is at the bottom.
						if (!checkoutFailed)
						{
							var dependents = RevitUtils.GetDependentElements_OnlyDeleted(document, elementIdsForDeletion, true);
							
							bool hostedByElementIsSelected = false, hostedByElementIsImport = false, hostedByElementIsImportOrLink = false, isHostWithDoors = false, cadLinkTypeSelected = false;
							// Ids are resolved back to elements so the type tests below run on
							// live elements.
							List<Autodesk.Revit.DB.Element> toDeleteFilteredElements = new();
							foreach (var toDeleteElementID in elementIdsForDeletion)
							{
								toDeleteFilteredElements.Add(document.GetElement(toDeleteElementID));
							}
							toDeleteFilteredElements = toDeleteFilteredElements?.WhereNN().ToList();
							if (toDeleteFilteredElements?.Any(el => el.IsHostedByAnywhereInHierarchy()) == true)
							{
								hostedByElementIsSelected = true;
							}
							// Set only for imports that are not linked.
							if (toDeleteFilteredElements?.Any(el => el is Autodesk.Revit.DB.ImportInstance && ((Autodesk.Revit.DB.ImportInstance)el).IsLinked == false) == true)
							{
								hostedByElementIsImport = true;
							}
							// Set only for Revit link instances. The call to
							// ProcessDeleteDependentsCommand ORs it with the import flag.
							if (toDeleteFilteredElements?.Any(el => el is Autodesk.Revit.DB.RevitLinkInstance) == true)
							{
								hostedByElementIsImportOrLink = true;
							}
							// Set when a selected host has an insert in the Doors category.
							if (toDeleteFilteredElements?.Any(el => el is Autodesk.Revit.DB.HostObject host && host.FindInserts(false, false, false, false).Any(id => el.Document.GetElement(id)?.Category?.Id.GetIdValue() == (long)Autodesk.Revit.DB.BuiltInCategory.OST_Doors)) == true)
							{
								isHostWithDoors = true;
							}
							// Set for any import or Revit link instance, and below also for a
							// CADLinkType.
							if (toDeleteFilteredElements?.Any(el => el is Autodesk.Revit.DB.ImportInstance || el is Autodesk.Revit.DB.RevitLinkInstance) == true)
							{
								cadLinkTypeSelected = true;
							}
							if (toDeleteFilteredElements?.Any(el => el is Autodesk.Revit.DB.CADLinkType) == true)
							{
								cadLinkTypeSelected = true;
							}
							var idsOfFilteredElements = toDeleteFilteredElements?.Select(ele => ele.GetIdValue()).ToList();
							
							// Also returns, through the out list, dependent ids that are added to
							// the deletion set without confirmation.
							var applicableDependents = GetApplicableDependentElementIds(document, activeView, idsOfFilteredElements, dependents, isHostWithDoors, hostedByElementIsSelected, hostedByElementIsImport, hostedByElementIsImportOrLink, cadLinkTypeSelected, out List<Autodesk.Revit.DB.ElementId> dependentIdsAutomaticallyAdded);
							
							// Categories are matched by the category parameter's value string (the
							// category name), compared case-insensitively against HostingExclusionCategories.
							var elementsFromSelectiveCategoryIds = toDeleteFilteredElements?.Where(el => HostingExclusionCategories.Contains(el.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.ELEM_CATEGORY_PARAM)?.AsValueString(), StringComparer.OrdinalIgnoreCase)).ToList();
							if (elementsFromSelectiveCategoryIds?.Any() == true)
							{
								ExcludeGroupItemsForSelectedGroup(document, applicableDependents, elementsFromSelectiveCategoryIds);
							}
							if (toDeleteFilteredElements?.Where(el => el is Autodesk.Revit.DB.ImportSymbol).Any() ?? false)
							{
								ExcludeImportSymbolTypeFromCADImportOrLink(document, applicableDependents, toDeleteFilteredElements);
							}
							// Wall sweeps and reveals are pruned only when a selected element is a
							// host and such dependents exist.
							var hostOfSelections = toDeleteFilteredElements?.Where(el => el.IsSomeKindOfHost()).ToList();
							var integratedSweepsAndReveals = applicableDependents?.Where(dep => document.GetElement(dep) is Autodesk.Revit.DB.WallSweep || document.GetElement(dep) is Autodesk.Revit.DB.Reveal).ToList();
							if (hostOfSelections?.Any() == true && integratedSweepsAndReveals?.Any() == true)
							{
								ExcludeIntegratedWallSweepAndReveals(document, applicableDependents, hostOfSelections, integratedSweepsAndReveals);
							}
							// Picks dependents that are editable, non-in-place family instances.
							var sharedNestedDependents = applicableDependents?.Where(dep => document.GetElement(dep) is Autodesk.Revit.DB.FamilyInstance fi && fi.Symbol?.Family?.IsInPlace == false && fi.Symbol?.Family?.IsEditable == true).Select(dep => document.GetElement(dep) as Autodesk.Revit.DB.FamilyInstance).ToList();
							if (sharedNestedDependents?.Any() == true)
							{
								ExcludeSharedNestedFamilies(applicableDependents, sharedNestedDependents);
							}
							var assemblyInstances = toDeleteFilteredElements?.Where(el => el is Autodesk.Revit.DB.AssemblyInstance).ToList();
							if (assemblyInstances?.Any() == true)
							{
								ExcludeAssemblyElementsForSelectedInstance(document, applicableDependents, assemblyInstances);
							}
							var viewHandles = toDeleteFilteredElements?.Where(el => el.Category?.Id.GetIdValue() == (long)Autodesk.Revit.DB.BuiltInCategory.OST_Viewers).ToList();
							if (viewHandles?.Any() == true)
							{
								ExcludeViewsRelatedToSelectedViewHandles(document, applicableDependents, viewHandles);
							}
							// Rooms are collected here and handled apart from other elements in
							// the deletion lists below.
							var roomElements = toDeleteFilteredElements?.Where(el => el is Autodesk.Revit.DB.Architecture.Room).ToList();

							// Null when the monitor holds no correlated event (its list may be null
							// too); the watch and the deleted-element record are then skipped.
							var correlatedEventData = CommandMonitor.Instance.CorelatedEventsData?.FirstOrDefault();
							if (correlatedEventData != null) { CommandMonitor.Instance.WatchFor(document, correlatedEventData.PostableCommandSettingsForLogEvents); }

							// With no applicable dependents, the selection is deleted with no
							// confirmation or capture.
							if (applicableDependents?.Any() == true)
							{
								GuardianCommandIntervention.DeleteConfirmationResults confirmResults;
								// When prompts are paused, deletion proceeds without asking, and
								// the master setting is switched to Mode 2 with ModeType Monitor.
								if (!GuardianPausedFeatureFlags.IsMessagesAndPromptsActive)
								{
									confirmResults = new GuardianCommandIntervention.DeleteConfirmationResults { Proceed = true };
									if (MasterPostableCommandSetting != null) { MasterPostableCommandSetting.Mode = 2; MasterPostableCommandSetting.ModeType = InterventionModeType.Monitor; }
								}
								else
								{
									var userInteractionSettings = SoapCommonUtils.GetApplicableUserInteractionSettings(document, false);
									// Rules are ordered by OrderNumberValue.
									var deleteProtectionRules = userInteractionSettings?.DeleteProtectionSettings?.Rules?.OrderBy(r => r.OrderNumberValue).ToList();
									if (deleteProtectionRules?.Any() == true)
									{
										var featureSet = Soap.NestedCondition.FeatureConditionSet.GetFeatureSetFor(Soap.NestedCondition.NestedConditionFeatureSetTypes.DeleteProtectionOnlyDeleteOther, userControlledFilterSet: false, version: 1);
										// The loop runs over a ToList copy, so removing ids from
										// applicableDependents inside it does not disturb the
										// enumeration. The first passing rule removes the element
										// and stops checking further rules for it.
										foreach (var ele in applicableDependents.Select(app => document.GetElement(app)).WhereNN().ToList())
										{
											Soap.NestedCondition.Evaluation.ConditionEvaluationContext context = Soap.NestedCondition.Evaluation.ConditionEvaluationContext.PrepareFor_DeleteProtectionEvaluation(ele, document);
											if (deleteProtectionRules?.Any() == true)
											{
												foreach (var rule in deleteProtectionRules)
												{
													if (rule?.DoesPass(context, featureSet) == true)
													{
														applicableDependents.Remove(ele.Id);
														break;
													}
												}
											}
										}
									}

									// The dialog sees only the dependents left after the
									// exclusions and the rules.
									confirmResults = GuardianCommandIntervention.Instance.ProcessDeleteDependentsCommand(document, applicableDependents, MasterPostableCommandSetting, PostableCommand, isHostWithDoors, hostedByElementIsSelected, hostedByElementIsImport | hostedByElementIsImportOrLink, cadLinkTypeSelected);
								}

								Soap.Utils.SoapCommonUtils.DoEvents(50); //"sequence" must be driven (as closely as possble to now) to "Completion" for this call!!
								// Union also removes duplicates between the selection and the
								// dependents that were added automatically.
								var elementsForDeletion = elementIdsForDeletion.Union(dependentIdsAutomaticallyAdded);

								var additionalElementIdsForDeletion = new List<Autodesk.Revit.DB.ElementId>();
								if (elementsForDeletion?.Any() == true)
								{
									additionalElementIdsForDeletion = elementsForDeletion.ToList();
								}
								// Rooms are swapped for their dependent tags. Example: {R1, W1}
								// with room R1 tagged by T1 gives {W1, T1}.
								if (roomElements?.Any() == true)
								{
									var roomTagIds = GetRoomsDependentTagElementIds(document, roomElements);
									additionalElementIdsForDeletion = additionalElementIdsForDeletion.Except(roomElements.Select(el => el.Id)).ToList();
									additionalElementIdsForDeletion.AddRange(roomTagIds);
								}
								additionalElementIdsForDeletion = additionalElementIdsForDeletion?.Distinct().ToList();

								// Deleted elements are captured on both branches, but only Proceed
								// deletes. A declined dialog still returns false, not cancelled.
								if (confirmResults.Proceed == true)
								{
									CommandMonitor.Instance.CaptureDeletedElements(document, additionalElementIdsForDeletion);
									if (correlatedEventData != null) { correlatedEventData.DeletedElements = CommandMonitor.Instance.GetDeletedElementInfoList(); }

									// Rooms and their tags are taken out of the main id list
									// because the rooms are passed separately as roomElements.
									var roomAndTagIds = GetRoomAndItsDependentTagElementIds(document, roomElements);
									if (roomAndTagIds?.Any() == true)
									{
										elementIdsForDeletion = elementIdsForDeletion.Except(roomAndTagIds).ToList();
									}

									GuardianCommandIntervention.Instance.DeleteSelectedElements(document, elementIdsForDeletion, roomElements, confirmResults.MakeCalloutIndependent, additionalElementIdsForDeletion);
								}
								else
								{
									CommandMonitor.Instance.CaptureDeletedElements(document, additionalElementIdsForDeletion);
									if (correlatedEventData != null) { correlatedEventData.DeletedElements = CommandMonitor.Instance.GetDeletedElementInfoList(); }
								}
							}
							else
							{
								GuardianCommandIntervention.Instance.DeleteSelectedElements(document, elementIdsForDeletion, roomElements, false, null);
							}
						}
						else
						{
							// Checkout failure path: no rooms and no additional ids are passed.
							GuardianCommandIntervention.Instance.DeleteSelectedElements(document, elementIdsForDeletion, null, false, null);
						}
					}
					else
					{
						// Reached when no ids remain after filtering, including an empty or null
						// selection.
						cancelled = true;
						if (levelsSelected)
						{
							SoapApplication.RequireReviseDeleteBinding_DueToWarning = true;
						}
					}
				}
				catch (Exception ex)
				{
					Soap.Utils.DiagnosticLogging.Instance.LogIfEnabled(() => nameof(Binding_Execute_Delete) + $": {ex}", () => ot);
				}
				finally
				{
					// Runs on every path, including after a logged exception.
					Soap.Utils.DiagnosticLogging.Instance.LogIfEnabled(() => nameof(Binding_Execute_Delete) + ": -EXIT-", () => ot);
				}
				return cancelled;
			}
		}
	}
}
