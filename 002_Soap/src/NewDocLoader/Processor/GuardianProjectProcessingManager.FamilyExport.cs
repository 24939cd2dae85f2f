using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Interop;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Soap.Extensions;
using Soap.GuardianPropertyContract;
using Soap.LoadIntersepter;
using Soap.Models;
using Soap.Mapping.ClientModel;
using Soap.NewDocLoader.DocumentLevel;
using Soap.NewDocLoader.Entity;
using Soap.RevitKnowledgebase;
using MelreNix.Model;
using Soap.Utils;
using Soap.Mapping;
using Soap.LoadIntersepter.InterseptedElements;
using Autodesk.Revit.DB.ExtensibleStorage;
using Microsoft.VisualBasic.Logging;
using System.IO.Compression;
using System.IO;
using System.Collections.Concurrent;

#nullable disable

namespace Soap.NewDocLoader.Processor
{
	/// <summary>
	/// Executor class for the processing of Guardian files
	/// This is line ncorporated into the command object
	/// </summary>
	public partial class GuardianProjectProcessingManager : GuardianProcessingManager
	{
		private static string tempPath = Path.GetTempPath() + "//Guardian//";

		private bool UpdateOrExportSharedOrRemainingFamilies(ProcessingOptions processingOptions, List<Tuple<string, bool>> familiesEdited, List<Tuple<string, bool>> familiesToBeSaved, ProcessingResult processingResult)
		{
			//we need to use the current project guid here - since the target can be a new project
			bool didExportFamiliesToZip = false;
			var mainDocument = this.ProcessingContext.DocumentEntityManager.DocumentWrapper.GetRevitDocument();
			string projectGuid = this.ProcessingContext.DocumentEntityManager.ProjectGuid;
			//NOw that we know the families where save / edit is required - let's actually do that
			if (processingOptions.UpdateFamilyFiles || processingOptions.ExportAffectedFamiliesToZip)
			{
				SetProgress(null, Soap.Properties.Resources.GuardianProjectProcessingManager_Saving_families, 1, 100);
				try
				{
					// First pass re-refers stale families before the export list is built, so that
					// pass reads live Family objects. Any exception is swallowed, and the export
					// then proceeds with whatever references are still valid. Names are read from the
					// property info kept from the scan, since a stale Family can no longer be read.
					FamilyWiseUsage
						.Where(x => !(x.RelatedEntity?.EnsureIsValidItem() ?? false) && x.FamilyRelationOverview?.ElementInfo?.RevitObject != null)
						.Where(x => !familiesEdited.Any(y => string.Equals(y.Item1, x.FamilyRelationOverview?.ElementInfo?.RevitObject?.UPI?.Name)))
						.Where(x => !(x.RelatedEntity?.IsCleanupMapping ?? false))
						.Select(x => x.FamilyRelationOverview)
						.Select(famOverview =>
						{
							return new Tuple<string, bool, RelatedElementInfo>(famOverview.ElementInfo.RevitObject.UPI?.Name, famOverview.ElementInfo?.RevitObject?.UPI.IsSharedFamily ?? false, famOverview.ElementInfo);
						}).ToList().ForEach(x => { ReReferFamilyTupleIfInvalid(x); });
				}
				catch { }
				// Only entries whose Revit object is valid after the refresh are kept, so a family
				// that could not be re-found is silently left out of saving and export.
				var externalFamiliesData = FamilyWiseUsage
		.Where(x => x.FamilyRelationOverview?.ElementInfo?.RevitObject?.IsValidObject ?? false)
		.Where(x => !(x.RelatedEntity?.IsCleanupMapping ?? false))
		.Select(x => x.FamilyRelationOverview)
		.Select(famOverview =>
		{
			return new Tuple<string, bool, RelatedElementInfo>(
				(famOverview.ElementInfo.MainObject as Family).Name,
				RevitUtils.IsSharedFamily(famOverview.ElementInfo.MainObject as Family), //can use direct property, since in this method we have made the references fresh
				famOverview.ElementInfo);
		})
		.ToList();

				int totalFamilies = externalFamiliesData.Count;
				int currentIndex = 0;
				foreach (var externalFamilyTuple in externalFamiliesData)
				{
					currentIndex++;
					// Shared and non-shared families with the same name are treated as different:
					// a family qualifies only when a save request with matching shared flag exists
					// and no edit with that flag already handled it.
					bool cond1 = externalFamilyTuple.Item2 && familiesToBeSaved.Any(x => x.Item2 && string.Equals(x.Item1, externalFamilyTuple.Item1)) && !familiesEdited.Any(x => x.Item2 && string.Equals(x.Item1, externalFamilyTuple.Item1));
					bool cond2 = !externalFamilyTuple.Item2 && familiesToBeSaved.Any(x => !x.Item2 && string.Equals(x.Item1, externalFamilyTuple.Item1)) && !familiesEdited.Any(x => !x.Item2 && string.Equals(x.Item1, externalFamilyTuple.Item1));
					// With UpdateOrExportAllFiles set, every valid family not already edited is
					// processed, whatever the save list says, and edits of either shared flag
					// exclude it.
					bool cond3 = processingOptions.UpdateOrExportAllFiles && !familiesEdited.Any(x => string.Equals(x.Item1, externalFamilyTuple.Item1));
					if (cond1 || cond2 || cond3)
					{
						SetProgress(null, null, currentIndex, totalFamilies);

						// Re-refer again right before use, because saving or cleaning an earlier
						// family in this loop can invalidate references to later ones.
						ReReferFamilyTupleIfInvalid(externalFamilyTuple);
						var fam = (externalFamilyTuple.Item3?.RevitObject?.Element as Family);
						if (fam != null)
						{
							bool didCleanup;
							var leanFam = ProcessCleanupForFamily(processingOptions, projectGuid, fam, externalFamilyTuple.Item1, mainDocument, familiesEdited, familiesToBeSaved, true, externalFamilyTuple.Item2, out didCleanup, processingResult,true,true,true);
							// ProcessCleanupForFamily can edit the document, so the tuple's
							// reference is refreshed again afterwards for callers that still hold
							// it.
							ReReferFamilyTupleIfInvalid(externalFamilyTuple);
							if (leanFam != null)
							{
								// One non-null cleanup result is enough for the method to return
								// true.
								didExportFamiliesToZip = true; //from now we will not mark it to save separately
							}
						}
					}
				}
			}
			else
			{
				// Resets the progress text when neither updating nor exporting families was
				// requested.
				SetProgress(null, "", 0, 100);
			}
			return didExportFamiliesToZip;

		}
		/// <summary>
		/// Only repairs a reference whose object exists but is no longer valid; a null RevitObject
		/// is left untouched. The lookup is by category id and family name, so it finds an
		/// equivalent family, not the same instance.
		/// </summary>
		private void ReReferFamilyTupleIfInvalid(Tuple<string, bool, RelatedElementInfo> externalSharedFamily)
		{
			var rei = externalSharedFamily.Item3;
			if (rei.RevitObject != null)
			{
				if (!rei.RevitObject.IsValidObject)
				{
					var mainDocument = this.ProcessingContext.DocumentEntityManager.DocumentWrapper.GetRevitDocument();
					//We have to make sure the validity is not corrupted after the editing operation
					var familyName = externalSharedFamily.Item1;
					var freshFamily = SoapExternalFamiliesGroupItem.GetMatchingElementFromDocument(mainDocument, rei.RevitObject.FamilyCategoryId?.GetIdValue(), familyName); //note these are not exactly same - instance based. 
					if (freshFamily != null)
					{
						//this will apply the new element to ReferencedElement property
						rei.RevitObject.ReassignElementOrCategory(freshFamily, freshFamily.Id);
					}
					else
					{
						// When no match is found, the stale reference stays in place and only a
						// diagnostic entry is written.
						DiagnosticLogging.Instance.LogIfEnabled(() => "ReReferFamilyEntityIfInvalid() couldn't load data - rei" + (rei.CompositeCaption ?? "-") + "familyName: " + familyName + ", mainDocument: " + (mainDocument.Title ?? mainDocument.PathName_normalized()));
					}
				}
			}


		}
		/// <summary>
		/// Returns the input unchanged when it is null, still valid, or no matching family is
		/// found, so callers never get null for a non-null input.
		/// </summary>
		private Family ReReferFamilyFromDocument(Document mainDocument, Family familyToReRefer, ElementId famiylCategoryId, string familyName)
		{
			if (familyToReRefer != null &&
			!familyToReRefer.IsValidObject)
			{
				//We have to make sure the validity is not corrupted after the editing operation
				var freshFamily = SoapExternalFamiliesGroupItem.GetMatchingElementFromDocument(mainDocument, famiylCategoryId?.GetIdValue(), familyName); //note these are not exactly same - instance based. 
				if (freshFamily != null)
				{
					//OFc performance may be affected -  but we have no other way
					return freshFamily;
				}
			}
			return familyToReRefer;
		}
		//This method will primarily rebuild the reference of UPI for a given document
		//Document document: the target document for replacement
		//IEnumerable<IPropertyItem> propertyItems : a range of property items
		//bool propagateUPIReplacement: set to true, it will do a general propagation - impacting children
		public static void ReReferPropertyItemsIfInvalid(Document mainDocument, DocumentEntityManagerBase dem, IEnumerable<IPropertyItem> propertyItems, bool propagateUPIReplacement = false)
		{
			//3.x Now omit family symbols, because - since they map to family - they get refreshed and replaced by default
			var itemNamesOfValidProperties = propertyItems.
								Where(x => x.PropertyType == PropertyType.ExternalFamily && !x.UPI.IsFamilySymbol && x.IsMapped && !x.IsCleanupMapping).
								Select(x => x.MappingContainer.MappingInfo.DestinationPropertyIdentifier).
								ToList();

			//#2 Load all property items of the target property for the given document
			foreach (var propertyItem in propertyItems)
			{
				//#3 Iterate and set the new element / and UPI here
				if (propertyItem.PropertyType == PropertyType.ExternalFamily && !propertyItem.UPI.IsFamilySymbol && !propertyItem.EnsureIsValidItem())
				{
					// Family symbols are excluded by the condition above, so only family-level
					// identifiers reach this lookup.
					var pi = propertyItem.UPI.AsPropertyIdentifier(); // could be family / symbol - no difference
					var matchingElement = SoapInterceptedItemBase.GetMatchingElementFromDocument(mainDocument, true, pi);
					if (matchingElement != null)
					{
						//Creating new UPI here
						var upi = UniversalPropertyInfo.Create(matchingElement, mainDocument, true);
						// A null UPI from Create leaves the stale item as it was.
						if (upi != null)
							propertyItem.ReplaceUPI(upi, propagateUPIReplacement);
					}
				}

			}

			//:-------------------------------------------------------
			//3.x now rebind them into related
			foreach (var extPI in itemNamesOfValidProperties)
			{
				// Matches by UPI name against the identifier's ItemName; the first non-symbol
				// entity with that name wins when names repeat.
				var matchingInterceptedItem = dem.GetExternalFamiliesEntities().
																		Where(x => !x.UPI.IsFamilySymbol).
																		FirstOrDefault(x => string.Equals(x?.UPI?.Name, extPI.ItemName));
				if (matchingInterceptedItem != null)
				{
					var matchingElement = SoapInterceptedItemBase.GetMatchingElementFromDocument(mainDocument, true, matchingInterceptedItem.UPI.AsPropertyIdentifier());
					if (matchingElement != null)
					{
						// This rebind goes through the same Create call as the first pass and
						// replaces without propagation.
						var upi = UniversalPropertyInfo.Create(matchingElement, mainDocument, true);
						if (upi != null)
							matchingInterceptedItem.ReplaceUPI(upi);
					}
				}
			}
		}
	}
}
