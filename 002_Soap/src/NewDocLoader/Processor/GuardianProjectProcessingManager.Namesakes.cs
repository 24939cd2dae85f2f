/*
 * Resolves name conflicts between pending Guardian property items and same-named Revit items in
 * the project, then merges the duplicates in two processing passes. Conflicts are gathered by
 * matching each pending item to a loaded entity or a document element and rebuilding that target's
 * namesake list. Each conflict yields a chosen visible name, its other duplicate names, and a
 * pairing of that visible name with the source item's caption. The first pass maps the duplicates
 * onto the visible item, the second maps the visible item onto the source item, and each pass
 * rebuilds usage on a fresh processing context first. Only the second pass's success is returned,
 * and false when no element was affected.
 */
using System.IO;
using System.Windows.Forms;
using Soap.Mapping;
using Soap.Mapping.ClientModel;
using System.Windows;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Windows.Threading;
using Autodesk.Revit.DB;
using Soap.RevitKnowledgebase;
using Soap.NewDocLoader.Entity;
using Exception = System.Exception;
using Microsoft.Toolkit.Uwp.Notifications;
using CancellationTokenSource = System.Threading.CancellationTokenSource;
using Soap.Utils;
using Soap.GuardianPropertyContract;
using Soap.NewDocLoader.Explorer;

namespace Soap.NewDocLoader.Processor
{
	public partial class GuardianProjectProcessingManager : GuardianProcessingManager
	{
		private bool CleanupNamesakes2(ProcessingOptions processingOptions, Document revitDocument, Window ownerWindow)
		{
			var taskCaption = "Guardian Name Conflict Cleanup";
			// Only items that already carry namesake names are considered; this full list, not the
			// de-duplicated one, feeds both usage scans later.
			var pendingItems = GetPendingPropertyItems()
				.Where(x => x.NamesakeList != null && x.NamesakeList.Any())
				.ToList();
			// Items wrapping the same data object would produce the same conflict, so only the
			// first per identifying string is kept.
			var distinctPendingItems = pendingItems
				.DistinctBy(x => x.GetDataObject().IdentifyingString())
				.ToList();
			var documentWrapper = DocumentEntityManager.DocumentWrapper;
			var conflicts = new List<Tuple<IPropertyItem, IPropertyItem>>();
			foreach (var sourceItem in distinctPendingItems)
			{
				// An exact match (false flag) among loaded entities or document elements means the
				// name already resolves, so the item is skipped; the looser lookup is tried only
				// when both fail.
				var matchingItem = sourceItem.GetMatchingEntityFromDocumentLoader(sourceItem.MappingContainer.MappingInfo.DestinationPropertyIdentifier, false);
				if (matchingItem != null) continue;
				if ((sourceItem.GetMatchingElementFromDocument(documentWrapper, sourceItem.MappingContainer.MappingInfo.DestinationPropertyIdentifier, false, false, out _, null, false) as Element) != null) continue;
				matchingItem = sourceItem.GetMatchingEntityFromDocumentLoader(sourceItem.MappingContainer.MappingInfo.DestinationPropertyIdentifier, true);
				if (matchingItem != null)
				{
					// The namesake list is rebuilt from the document, dropping names containing
					// '{'; a conflict needs some namesake that differs from the target's own
					// caption.
					var matchingNamesakeNames = matchingItem.GetNamesakeElementsFromDocument(documentWrapper, sourceItem.MappingContainer.MappingInfo.DestinationPropertyIdentifier)?.Select(x => x.GetUniquePropertyStringFromObject()).Where(q => !q.Contains('{')).ToList();
					((INamesakeItem) matchingItem).NamesakeList = matchingNamesakeNames;
					var matchingNamesakes = ((INamesakeItem) matchingItem).NamesakeList;
					if (matchingNamesakes?.Any(x => !string.Equals(x, matchingItem.Caption)) == true)
					{
						conflicts.Add(new Tuple<IPropertyItem, IPropertyItem>(sourceItem, matchingItem));
					}
					continue;
				}
				// Without a loaded entity, a document element found by the looser lookup is
				// wrapped in a new RevitEntity so it gets the same namesake check.
				var matchingElement = sourceItem.GetMatchingElementFromDocument(documentWrapper, sourceItem.MappingContainer.MappingInfo.DestinationPropertyIdentifier, false, true, out _, null, false) as Element;
				if (matchingElement == null) continue;
				var propertyInfo = UniversalPropertyInfo.Create(matchingElement, documentWrapper.GetRevitDocument(), true, false);
				if (propertyInfo == null) continue;
				var newEntity = RevitEntity.Create(null, propertyInfo, false);
				var entityNamesakeNames = newEntity.GetNamesakeElementsFromDocument(documentWrapper, sourceItem.MappingContainer.MappingInfo.DestinationPropertyIdentifier)?.Select(x => x.GetUniquePropertyStringFromObject()).Where(q => !q.Contains('{')).ToList();
				newEntity.NamesakeList = entityNamesakeNames;
				var entityNamesakes = newEntity.NamesakeList;
				// != true also skips a null namesake list.
				if (entityNamesakes?.Any(x => !string.Equals(x, newEntity.Caption)) != true) continue;
				conflicts.Add(new Tuple<IPropertyItem, IPropertyItem>(sourceItem, newEntity));
			}
			List<string> existingCaptions = null;
			// In an incoming invocation, captions of existing property items are excluded below so
			// they are never picked as visible or duplicate names.
			if (ProcessingContext.InvocationContext.IsIncomingContext)
			{
				existingCaptions = DocumentEntityManager.GetAllPropertyItems(true).Select(x => x.Caption).OrderBy(x => x).ToList();
			}
			var namesakeGroups = new List<Tuple<string, List<string>>>();
			var renamePairs = new List<Tuple<string, string>>();
			var affectedElements = new List<Element>();
			foreach (var conflict in conflicts)
			{
				var source = conflict.Item1;
				var target = conflict.Item2;
				// Example: destination ItemName "Door" with namesakes "Door", "Door 1", "Door 2"
				// gives candidates "Door 1" and "Door 2"; if "Door 2" is an existing caption, only
				// "Door 1" remains.
				var candidateNames = ((INamesakeItem) target).NamesakeList.Where(x => !string.Equals(x, source.MappingContainer.MappingInfo.DestinationPropertyIdentifier.ItemName));
				List<string> remainingNames;
				if (existingCaptions != null && existingCaptions.Any())
				{
					remainingNames = candidateNames.Except(existingCaptions).ToList();
				}
				else
				{
					remainingNames = candidateNames.ToList();
				}
				// With remaining "Door 1" and "Door 2" and "Door 1" chosen here, the group is
				// ("Door 1", ["Door 2"]) and the rename pair is ("Door 1", source caption).
				var visibleItemName = RevitUtils.GetItemWithSuperiorName(x => x, remainingNames);
				if (string.IsNullOrEmpty(visibleItemName)) continue;
				if (remainingNames == null || !remainingNames.Any()) continue;
				var duplicateNames = new List<string>();
				foreach (var duplicateName in remainingNames)
				{
					if (string.Equals(visibleItemName, duplicateName)) continue;
					duplicateNames.Add(duplicateName);
				}
				namesakeGroups.Add(new Tuple<string, List<string>>(visibleItemName, duplicateNames));
				renamePairs.Add(new Tuple<string, string>(visibleItemName, source.Caption));
				// The source element and all target namesake elements are collected; repeats are
				// removed by element Id afterwards.
				affectedElements.Add(source.GetDataObject() as Element);
				var namesakeElements = target.GetNamesakeElementsFromDocument(documentWrapper, source.MappingContainer.MappingInfo.DestinationPropertyIdentifier);
				affectedElements.Add(source.GetDataObject() as Element);
				affectedElements.AddRange(namesakeElements.Select(x => x as Element));
			}
			affectedElements = affectedElements.DistinctBy(x => x.Id).ToList();
			if (affectedElements != null && affectedElements.Any())
			{
				// Every affected element is put in the entity bag first so the caption and name
				// lookups in both passes can find it.
				affectedElements.ForEach(x => ProcessingContext.DocumentEntityManager.AddEntityToBag(x, false, false, true, false));
				var firstContext = PropertyProcessingContextFactory.Create(ProcessingContext.InvocationContext, ProcessingContext.GuardianContext, ProcessingContext.DocumentEntityManager, ProcessingContext.ElementRelationStore, ProcessingContext.GuardianPropertyManager);
				var firstOptions = ProcessingOptions.Create_Sync(taskCaption);
				// Cleanup is switched off in the nested options so the processing pass does not
				// request namesake cleanup itself.
				firstOptions.CleanupNamesakes = false;
				var remappedDuplicates = new List<IPropertyItem>();
				foreach (var group in namesakeGroups)
				{
					var visibleItemName = group.Item1;
					// The item captioned with the visible name is the mapping target for this
					// group's duplicates; without it the group is skipped.
					var duplicateItemFound = DocumentEntityManager.GetAllPropertyItems(true).FirstOrDefault(x => string.Equals(x.Caption, visibleItemName));
					if (duplicateItemFound == null) continue;
					var visibleNames = renamePairs.Select(x => x.Item1).ToList();
					foreach (var duplicateName in group.Item2)
					{
						// A duplicate that is also some conflict's visible name is left for the
						// second pass rather than remapped here.
						if (visibleNames.Any(x => string.Equals(x, duplicateName))) continue;
						var itemFound = DocumentEntityManager.GetAllPropertyItems(true).FirstOrDefault(x => string.Equals(x.Caption, duplicateName));
						// The identifier points at the visible item's element and property type,
						// so the duplicate is mapped onto the visible item.
						var targetIdentifier = PropertyIdentifierWithItemElementId.CreatePropertyIdentifierWithItemId((duplicateItemFound?.GetDataObject()) as Element, duplicateItemFound.PropertyType);
						if (itemFound != null)
						{
							itemFound.CreateMappingTo(null, targetIdentifier, true, false, ownerWindow, false, null);
						}
						if (itemFound != null)
						{
							remappedDuplicates.Add(itemFound);
						}
					}
				}
				// Usage is rebuilt for the scannable pending items before only the remapped
				// duplicates are processed; this first pass's result is discarded.
				ElementRelationInfoStore.EnsureUsageForGivenProperties(ownerWindow, true, false, pendingItems.Where(x => x.IsScannableForUsage), firstContext.ElementRelationStore, firstContext.DocumentEntityManager, firstContext.InvocationContext, new PropertyExplorerUISettings(false));
				_ = firstContext.Process_ProjectProperties(firstOptions, null, remappedDuplicates, false, ownerWindow, true).ProcessingSuccessful;
				affectedElements = affectedElements.Where(x => x.IsValidObject).ToList();
				var secondContext = PropertyProcessingContextFactory.Create(ProcessingContext.InvocationContext, ProcessingContext.GuardianContext, ProcessingContext.DocumentEntityManager, ProcessingContext.ElementRelationStore, ProcessingContext.GuardianPropertyManager);
				var secondOptions = ProcessingOptions.Create_Sync(taskCaption);
				secondOptions.CleanupNamesakes = false;
				var remappedVisibleItems = new List<IPropertyItem>();
				foreach (var renamePair in renamePairs)
				{
					var visibleItemName = renamePair.Item1;
					var sourceItemName = renamePair.Item2;
					// This pass matches by Name, not Caption, pairing the visible item with the
					// item named after the source caption; a pair missing either is skipped.
					var visibleItem = ProcessingContext.DocumentEntityManager.GetAllPropertyItems(false).FirstOrDefault(x => string.Equals(x.Name, visibleItemName));
					var oldItem = ProcessingContext.DocumentEntityManager.GetAllPropertyItems(false).FirstOrDefault(x => string.Equals(x.Name, sourceItemName));
					if (visibleItem == null || oldItem == null) continue;
					if (visibleItem != null)
					{
						// Mapping the visible item onto the source item's identifier folds it into
						// the source.
						visibleItem.CreateMappingTo(null, oldItem.UPI.AsPropertyIdentifierWithItemElementId(), true, false, ownerWindow, false, null);
					}
					if (visibleItem != null)
					{
						remappedVisibleItems.Add(visibleItem);
					}
				}
				ElementRelationInfoStore.EnsureUsageForGivenProperties(ownerWindow, true, false, pendingItems.Where(x => x.IsScannableForUsage), secondContext.ElementRelationStore, secondContext.DocumentEntityManager, secondContext.InvocationContext, new PropertyExplorerUISettings(false));
				// This pass's success flag becomes the method result.
				var secondResult = secondContext.Process_ProjectProperties(secondOptions, null, remappedVisibleItems, false, ownerWindow, true).ProcessingSuccessful;
				return secondResult;
			}
			// Reached when no conflict produced an affected element.
			return false;
		}
	}
}
