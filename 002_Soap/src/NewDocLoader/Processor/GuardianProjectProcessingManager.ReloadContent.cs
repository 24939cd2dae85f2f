/*
 * Runs the reload-content stage of project processing against the open Revit document in three
 * steps. The first renames external families that are marked as rename candidates. The second
 * renames fill pattern, line pattern, material, subcategory, load classification and line style
 * items. The third is a cleanup pass over external families, system family types, view templates
 * and view filters. Each step reads pending items from GetPendingPropertyItems, hands them to a
 * per-type group processor, merges the outcome into a shared ProcessingResult and wraps the
 * changes in one Revit transaction. Before its own transaction, the cleanup step deletes ids
 * gathered from the group processors and from import object style subcategories that no import
 * geometry uses.
 */
using Newtonsoft.Json;
using Soap.GuardianPropertyContract;
using Soap.LoadIntersepter;
using Soap.LoadIntersepter.InterseptedElements;
using Soap.Properties;
using Soap.Utils;
using MelreNix.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace Soap.NewDocLoader.Processor
{
    public partial class GuardianProjectProcessingManager : GuardianProcessingManager
    {
        #region "Processing mode: ReloadContent"

        /// <summary>
        /// Renames external families (not family symbols) whose mapping marks them as rename
        /// candidates, returns whether any edit was made and reports through commitSucceeded
        /// whether the commit went through. Names of edited families are added to familiesEdited
        /// once each, paired with the item's shared-family flag.
        /// </summary>
        private bool ProcessFamiliesForRenamePossibility(ProcessingOptions processingOptions,
          List<Tuple<string, bool>> familiesEdited, out bool commitSucceeded, ProcessingResult result)
        {
            var hasMappingEdits = false;

            var document = ProcessingContext.DocumentEntityManager.DocumentWrapper.GetRevitDocument();
            using (var transaction = new Autodesk.Revit.DB.Transaction(document, Resources.Guardian_Transaction_ProcessingMappings))
            {
                transaction.Start();

                // Pending external family items are narrowed to whole families; family symbol
                // items are excluded before the rename filter below.
                var familyItems = GetPendingPropertyItems(PropertyType.ExternalFamily).Where(x => !x.UPI.IsFamilySymbol);
                var modifiedItems = new List<IPropertyItem>();

                // Materialized once so both processing passes and the later reference comparison
                // work on the same item instances.
                var renameCandidates = familyItems.Where(x => x.MappingContainer?.IsRenameCandidate == true).ToList();

                // process
                var itemDetails = SoapExternalFamiliesGroupItem.ProcessMappingExternalFamilies_Family(renameCandidates,
                    ProcessingContext, document, true, InScopeOnly, false);
                // Edits from this pass are merged into result and its modified items are
                // collected; a null ModifiedItems list is skipped.
                if (itemDetails.HasMappingEdits)
                {
                    hasMappingEdits = true;

                    result.AcquiredFrom(itemDetails, true);

                    if (itemDetails.ModifiedItems != null)
                        modifiedItems.AddRange(itemDetails.ModifiedItems);
                }

                // Second pass over the same candidates, differing only in the last argument. Its
                // edits and modified items accumulate alongside the first pass's, so an item
                // reported by both passes is listed twice.
                itemDetails = SoapExternalFamiliesGroupItem.ProcessMappingExternalFamilies_Family(renameCandidates,
                    ProcessingContext, document, true, InScopeOnly, true);
                if (itemDetails.HasMappingEdits)
                {
                    hasMappingEdits = true;

                    result.AcquiredFrom(itemDetails, true);

                    if (itemDetails.ModifiedItems != null)
                        modifiedItems.AddRange(itemDetails.ModifiedItems);
                }


                if (hasMappingEdits == true)
                {
                    // Keeps only modified items that are among the rename candidates, compared by
                    // reference; these are marked done before the commit is attempted.
                    var itemsToUpdate = modifiedItems
                                        .Where(x => renameCandidates.Any(y => y == x))
                                        .ToList();
                    SetPropertyItemsAsDone(itemsToUpdate);

                    // A commit is attempted only when some pass reported edits; its status sets
                    // both the out flag and result.CommittedSuccessfully.
                    var commitStatus = transaction.Commit();
                    commitSucceeded = commitStatus == Autodesk.Revit.DB.TransactionStatus.Committed;
                    result.CommittedSuccessfully = commitSucceeded;

                    // Runs after the commit whatever its status; each item's destination item name
                    // serves as the family name.
                    foreach (var item in itemsToUpdate)
                    {
                        string famName = item.MappingContainer.MappingInfo.DestinationPropertyIdentifier.ItemName;
                        var family = item.GetRevitElement() as Autodesk.Revit.DB.Family;

                        if (processingOptions.ExportAffectedFamiliesToZip)
                        {
                            // The file goes into the temporary zip folder, named from the
                            // destination family name with extension, made file-system compatible.
                            string fileName = famName.GetFamilyFileNameWithExtension();
                            //operation below is costly, try to save only those families that are mapped
                            string saveFileToPath = Path.Combine(tempZipFolder, fileName.GetFilSystemCompatibleName());
                            // Each affected family is saved separately, so an item listed twice is
                            // saved twice.
                            document.SaveFamily(family, saveFileToPath);
                        }

                        // Name comparison is exact and case-sensitive, so an item listed twice, or
                        // two items with the same destination name, produce one entry.
                        if (!familiesEdited.Any(x => String.Equals(x.Item1, famName)))
                            familiesEdited.Add(new Tuple<string, bool>(famName, item.UPI.IsSharedFamily));
                    }
                }
                else
                {
                    // With no edits the transaction is never committed before the using block
                    // disposes it, yet callers still see success.
                    commitSucceeded = true;
                }
            }

            return hasMappingEdits;
        }

        /// <summary>
        /// Applies renames to pending fill patterns, line patterns, materials, subcategories, load
        /// classifications and line styles in that order inside one transaction, and returns
        /// whether any of them produced edits.
        /// </summary>
        private bool ProcessPropertiesForRenamePossibility(ProcessingOptions processingOptions,
          out bool commitSucceeded, ProcessingResult result)
        {
            var hasMappingEdits = false;

            var document = ProcessingContext.DocumentEntityManager.DocumentWrapper.GetRevitDocument();

            // When family files are updated or affected families are exported, this step does
            // nothing and reports success with no edits.
            if (processingOptions.UpdateFamilyFiles || processingOptions.ExportAffectedFamiliesToZip)
            {
                commitSucceeded = true;
                return hasMappingEdits;
            }

            using (var transaction = new Autodesk.Revit.DB.Transaction(document, Resources.Guardian_Transaction_ProcessingMappings))
            {
                transaction.Start();

                var items = GetPendingPropertyItems(PropertyType.FillPattern)
                    .Where(x => x.MappingContainer?.IsRenameCandidate == true).ToList();

                // Each group follows the same pattern: filter pending items to rename candidates,
                // process them, merge any edits into result, then mark the filtered items done
                // whether or not edits were reported.
                var itemDetails = SoapFillPatternsGroupItem.ProcessMapping(items, ProcessingContext,
                  document, true, InScopeOnly);
                if (itemDetails.HasMappingEdits)
                {
                    hasMappingEdits = true;
                    result.AcquiredFrom(itemDetails, true);
                }

                SetPropertyItemsAsDone(items);


                items = GetPendingPropertyItems(PropertyType.LinePattern)
                                        .Where(x => x?.MappingContainer?.IsRenameCandidate == true).ToList();

                itemDetails = SoapLinePatternsGroupItem.ProcessMappingNEW(items, ProcessingContext,
                  document, true, InScopeOnly);
                if (itemDetails.HasMappingEdits)
                {
                    hasMappingEdits = true;
                    result.AcquiredFrom(itemDetails, true);
                }

                SetPropertyItemsAsDone(items);


                items = GetPendingPropertyItems(PropertyType.Material)
                                        .Where(x => x?.MappingContainer?.IsRenameCandidate == true).ToList();

                itemDetails = SoapMaterialsGroupItem.ProcessMapping(items, ProcessingContext,
                  document, true, InScopeOnly);
                if (itemDetails.HasMappingEdits)
                {
                    hasMappingEdits = true;
                    result.AcquiredFrom(itemDetails, true);
                }

                SetPropertyItemsAsDone(items);


                items = GetPendingPropertyItems(PropertyType.Subcategory)
                                        .Where(x => x?.MappingContainer?.IsRenameCandidate == true).ToList();

                itemDetails = SoapSubcategoriesGroupItem.ProcessMapping(items, ProcessingContext,
                  document, true, InScopeOnly);
                if (itemDetails.HasMappingEdits)
                {
                    hasMappingEdits = true;
                    result.AcquiredFrom(itemDetails, true);
                }

                SetPropertyItemsAsDone(items);




                items = GetPendingPropertyItems(PropertyType.LoadClassification)
                                        .Where(x => x?.MappingContainer?.IsRenameCandidate == true).ToList();

                itemDetails = SoapLoadClassificationGroupItem.ProcessMapping(items, ProcessingContext,
                  document, true, InScopeOnly);
                if (itemDetails.HasMappingEdits)
                {
                    hasMappingEdits = true;
                    result.AcquiredFrom(itemDetails, true);
                }

                SetPropertyItemsAsDone(items);


                items = GetPendingPropertyItems(PropertyType.LineStyle)
                                        .Where(x => x?.MappingContainer?.IsRenameCandidate == true).ToList();

                itemDetails = SoapLineStyleGroupItem.ProcessMapping(items, ProcessingContext,
                  document, true, InScopeOnly);
                if (itemDetails.HasMappingEdits)
                {
                    hasMappingEdits = true;
                    result.AcquiredFrom(itemDetails, true);
                }

                SetPropertyItemsAsDone(items);


                // One commit covers all six groups. If none reported edits, the transaction is
                // left uncommitted even though the items were already marked done.
                if (hasMappingEdits == true)
                {
                    var commitStatus = transaction.Commit();
                    commitSucceeded = commitStatus == Autodesk.Revit.DB.TransactionStatus.Committed;
                    result.CommittedSuccessfully = commitSucceeded;
                }
                else
                {
                    commitSucceeded = true;
                }
            }

            return hasMappingEdits;
        }

        /// <summary>
        /// These are processed in a separate loop, so that that element deletions are effective.
        /// </summary>
        private bool ProcessFamilyIndependentCleanup(out bool commitSucceeded, ProcessingResult processingResult)
        {
            var hasMappingEdits = false;

            var document = ProcessingContext.DocumentEntityManager.DocumentWrapper.GetRevitDocument();

            // Deletions run first, before the mapping transaction is opened, so the processors
            // below work on the document after the cleanup targets are removed.
            ProcessFamilyIndependent_NonMapping_Cleanup(processingResult);

            // process
            using (var transaction = new Autodesk.Revit.DB.Transaction(document, Resources.Guardian_Transaction_ProcessingMappings))
            {
                transaction.Start();

                // A group is processed only when it has pending items. Progress is reported at 20
                // of 100 before the group and 100 of 100 after it, and the pending list is fetched
                // again for the processor call.
                if (GetPendingPropertyItems(PropertyType.ExternalFamily).Any())
                {
                    SetProgress(null, null, null, null, Resources.Common_External_Family_Types, 20, 100);

                    // External families go through ProcessMappingExternalFamilies here rather than
                    // the per-family variant of the rename step, and with every pending item
                    // rather than only rename candidates.
                    var itemDetails = SoapExternalFamiliesGroupItem.ProcessMappingExternalFamilies(GetPendingPropertyItems(PropertyType.ExternalFamily),
                      ProcessingContext, document, true, InScopeOnly, false);
                    if (itemDetails.HasMappingEdits)
                    {
                        hasMappingEdits = true;

                        processingResult.AcquiredFrom(itemDetails, true);
                    }

                    SetProgress(null, null, null, null, Resources.Common_External_families, 100, 100);
                }

                if (GetPendingPropertyItems(PropertyType.SystemFamily).Any())
                {
                    SetProgress(null, null, null, null, Resources.ContentLoader_View_SystemFamilyTypes, 20, 100);

                    // Unlike the other groups, the system family processor also receives the open
                    // transaction itself.
                    var itemDetails = SoapSystemFamilyTypesGroupItem.ProcessMapping(GetPendingPropertyItems(PropertyType.SystemFamily),
                      ProcessingContext, document, true, InScopeOnly, transaction);
                    if (itemDetails.HasMappingEdits)
                    {
                        hasMappingEdits = true;

                        processingResult.AcquiredFrom(itemDetails, true);
                    }

                    SetProgress(null, null, null, null, Resources.ContentLoader_View_SystemFamilyTypes, 100, 100);
                }


                if (GetPendingPropertyItems(PropertyType.ViewTemplate).Any())
                {
                    SetProgress(null, null, null, null, Resources.ContentLoader_View_ViewTemplates, 20, 100);

                    var itemDetails = SoapViewTemplateGroupItem.ProcessMappingNEW(GetPendingPropertyItems(PropertyType.ViewTemplate),
                      ProcessingContext, document, true, InScopeOnly);
                    if (itemDetails.HasMappingEdits)
                    {
                        hasMappingEdits = true;

                        processingResult.AcquiredFrom(itemDetails, true);
                    }

                    SetProgress(null, null, null, null, Resources.ContentLoader_View_ViewTemplates, 100, 100);
                }


                if (GetPendingPropertyItems(PropertyType.ViewFilter).Any())
                {
                    SetProgress(null, null, null, null, Resources.ContentLoader_View_ViewFilters, 20, 100);

                    var itemDetails = SoapViewFilterGroupItem.ProcessMapping(GetPendingPropertyItems(PropertyType.ViewFilter),
                      ProcessingContext, document, true, InScopeOnly);
                    if (itemDetails.HasMappingEdits)
                    {
                        hasMappingEdits = true;

                        processingResult.AcquiredFrom(itemDetails, true);
                    }

                    SetProgress(null, null, null, null, Resources.ContentLoader_View_ViewFilters, 100, 100);
                }


                //do not delete anything at this point, as important family side data in file will be needed for later processing.

                var commitStatus = transaction.Commit();
                // Here the transaction is committed even when no group reported edits. The outcome
                // is only returned through commitSucceeded, and
                // processingResult.CommittedSuccessfully is not set in this step.
                commitSucceeded = commitStatus == Autodesk.Revit.DB.TransactionStatus.Committed;
            }

            return hasMappingEdits;
        }



        /// <summary>
        /// Collects element ids to delete from the four family-independent group processors, each
        /// of which also receives processingResult, adds unused import object style subcategories,
        /// and deletes them all in one call.
        /// </summary>
        private void ProcessFamilyIndependent_NonMapping_Cleanup(ProcessingResult processingResult)
        {
            var idsForDelete = new List<Autodesk.Revit.DB.ElementId>();

            var document = ProcessingContext.DocumentEntityManager.DocumentWrapper.GetRevitDocument();

            idsForDelete.AddRange(SoapSystemFamilyTypesGroupItem.GetElementIdsForCleanup(GetPendingPropertyItems(PropertyType.SystemFamily), processingResult));
            idsForDelete.AddRange(SoapExternalFamiliesGroupItem.GetElementIdsForCleanup(GetPendingPropertyItems(PropertyType.ExternalFamily), processingResult));
            idsForDelete.AddRange(SoapViewTemplateGroupItem.GetElementIdsForCleanup(GetPendingPropertyItems(PropertyType.ViewTemplate), processingResult));
            idsForDelete.AddRange(SoapViewFilterGroupItem.GetElementIdsForCleanup(GetPendingPropertyItems(PropertyType.ViewFilter), processingResult));

            idsForDelete.AddRange(GetImportObjectStylesForCleanup());

            SoapInterceptedItemBase.DeleteElements(document, idsForDelete);
        }

        /// <summary>
        /// In a family document whose invocation context carries a CAD explode transaction, returns
        /// ids of import object style subcategories whose cut and projection graphics styles no
        /// in-scope import instance geometry references. In every other case it returns an empty
        /// list.
        /// </summary>
        private IList<Autodesk.Revit.DB.ElementId> GetImportObjectStylesForCleanup()
        {
            var document = ProcessingContext.DocumentEntityManager.DocumentWrapper.GetRevitDocument();
            var isFamilyDocument = document.IsFamilyDocument;

            if (isFamilyDocument && ProcessingContext.InvocationContext.DoesIncomingContextHaveCADExplodeTransaction)
            {
                var allImports = LoadIntersepter.RevitKnowledgebase.ElementStore.GetAllImportInstances(document,
                  true, ProcessingContext.DocumentEntityManager, InScopeOnly);

                var elementIdsForDelete = new List<Autodesk.Revit.DB.ElementId>();

                foreach (var importInstance in allImports)
                {
                    // Graphics style ids from all import geometry are pooled and de-duplicated;
                    // the pool can include InvalidElementId, which is skipped below.
                    elementIdsForDelete.AddRange(GetGraphicsStyleForElement(document, importInstance));
                }
                elementIdsForDelete = elementIdsForDelete.Distinct().ToList();

                // Only subcategories of the built-in import object styles category are examined as
                // deletion candidates.
                var subcategories = document.GetCategoryOrNull(Autodesk.Revit.DB.BuiltInCategory.OST_ImportObjectStyles).SubCategories;

                var elementIdsToLeave = new Dictionary<Autodesk.Revit.DB.ElementId, List<Autodesk.Revit.DB.ElementId>>();
                    
                // Builds a map from subcategory id to its cut and projection graphics style ids,
                // recording a missing style as InvalidElementId. If an existing key's category has
                // the current category as its parent, the current category's style ids are
                // appended to that key's list instead of forming a new key.
                foreach (var category in subcategories.Cast<Autodesk.Revit.DB.Category>())
                {
                    var lineSubCategoryForImportObjectStyle = category.GetGraphicsStyle(Autodesk.Revit.DB.GraphicsStyleType.Cut)?.Id ?? Autodesk.Revit.DB.ElementId.InvalidElementId;
                    var fillSubCategoryForImportObjectStyle = category.GetGraphicsStyle(Autodesk.Revit.DB.GraphicsStyleType.Projection)?.Id ?? Autodesk.Revit.DB.ElementId.InvalidElementId;
                    var parentCategoryId = elementIdsToLeave.Keys.Where(x => x != category.Id && x != Autodesk.Revit.DB.ElementId.InvalidElementId).FirstOrDefault(x => Autodesk.Revit.DB.Category.GetCategory(document, x)?.Parent?.Id == category.Id);
                    if (parentCategoryId == null) { parentCategoryId = category.Id; elementIdsToLeave.Add(parentCategoryId, new List<Autodesk.Revit.DB.ElementId> { lineSubCategoryForImportObjectStyle, fillSubCategoryForImportObjectStyle }); }
                    else { elementIdsToLeave[parentCategoryId].AddRange(new List<Autodesk.Revit.DB.ElementId> { lineSubCategoryForImportObjectStyle, fillSubCategoryForImportObjectStyle }); }
                }

                // Removes every subcategory whose styles are used: a used id equal to a key drops
                // that key, otherwise every key whose list contains the id is dropped. Example:
                // keys A with styles 11 and 12 and B with 21 and 22, used ids 12 and
                // InvalidElementId; 12 removes A, the invalid id is skipped, and only B is
                // returned.
                foreach (var usedSubCategoryId in elementIdsForDelete)
                {
                    // Once the map is empty, the remaining used ids have nothing left to remove.
                    if (usedSubCategoryId == Autodesk.Revit.DB.ElementId.InvalidElementId || elementIdsToLeave.Count() == 0)
                        continue;

                    var elementIdCategoryToLeave = elementIdsToLeave.Keys.FirstOrDefault(x => x == usedSubCategoryId);

                    if (elementIdCategoryToLeave != null)
                    {
                        elementIdsToLeave.Remove(elementIdCategoryToLeave);
                        continue;
                    }

                    foreach (var pair in elementIdsToLeave.Where(x => x.Value.Contains(usedSubCategoryId)).ToList())
                    {
                        elementIdsToLeave.Remove(pair.Key);
                    }
                }

                // The keys left over are subcategories with no referenced style, and the caller
                // deletes them.
                return elementIdsToLeave.Keys.ToList();
            }

            return new List<Autodesk.Revit.DB.ElementId>();
        }

        /// <summary>
        /// Reads the element's geometry with references computed, medium detail and non-visible
        /// objects included, so styles of hidden geometry are collected too. An element without
        /// geometry yields an empty list.
        /// </summary>
        private static List<Autodesk.Revit.DB.ElementId> GetGraphicsStyleForElement(Autodesk.Revit.DB.Document document,
          Autodesk.Revit.DB.Element element)
        {
            var opt = new Autodesk.Revit.DB.Options()
            {
                ComputeReferences = true,
                DetailLevel = Autodesk.Revit.DB.ViewDetailLevel.Medium,
                IncludeNonVisibleObjects = true
            };

            var elementIds = new List<Autodesk.Revit.DB.ElementId>();

            var geometryElement = element.get_Geometry(opt);
            if (geometryElement != null)
            {
                elementIds.AddRange(GetGraphicsStyleForGeometryObject(document, geometryElement));
            }

            return elementIds;
        }

        /// <summary>
        /// Recursively gathers the GraphicsStyleId of the object and of everything reachable below
        /// it, the object's own id first. Instances descend into their symbol geometry, faces into
        /// the edges of their edge loops, profiles into their curves, and solids into both their
        /// edges and faces; curves and edges add only their own id.
        /// </summary>
        private static IList<Autodesk.Revit.DB.ElementId> GetGraphicsStyleForGeometryObject(Autodesk.Revit.DB.Document document,
          Autodesk.Revit.DB.GeometryObject geometryObject)
        {
            var elementIds = new List<Autodesk.Revit.DB.ElementId>();

            elementIds.Add(geometryObject.GraphicsStyleId);

            var geometryElement = geometryObject as Autodesk.Revit.DB.GeometryElement;
            var geometryInstance = geometryObject as Autodesk.Revit.DB.GeometryInstance;
            var face = geometryObject as Autodesk.Revit.DB.Face;
            var profile = geometryObject as Autodesk.Revit.DB.Profile;
            var solid = geometryObject as Autodesk.Revit.DB.Solid;

            if (geometryElement != null)
            {
                foreach (var subObject in geometryElement)
                {
                    elementIds.AddRange(GetGraphicsStyleForGeometryObject(document, subObject));
                }
            }
            else if (geometryInstance != null)
            {
                if (geometryInstance.SymbolGeometry != null)
                    elementIds.AddRange(GetGraphicsStyleForGeometryObject(document, geometryInstance.SymbolGeometry));
            }
            else if (face != null)
            {
                if (face.EdgeLoops != null)
                {
                    foreach (Autodesk.Revit.DB.EdgeArray edgeArray in face.EdgeLoops)
                    {
                        foreach (Autodesk.Revit.DB.Edge edge in edgeArray)
                        {
                            elementIds.AddRange(GetGraphicsStyleForGeometryObject(document, edge));
                        }
                    }
                }
            }
            else if (profile != null)
            {
                if (profile.Curves != null)
                {
                    foreach (Autodesk.Revit.DB.Curve subObject in profile.Curves)
                    {
                        elementIds.AddRange(GetGraphicsStyleForGeometryObject(document, subObject));
                    }
                }
            }
            else if (solid != null)
            {
                if (solid.Edges != null)
                {
                    foreach (Autodesk.Revit.DB.Edge subObject in solid.Edges)
                    {
                        elementIds.AddRange(GetGraphicsStyleForGeometryObject(document, subObject));
                    }
                }

                if (solid.Faces != null)
                {
                    foreach (Autodesk.Revit.DB.Face subObject in solid.Faces)
                    {
                        // Edges reached through Solid.Edges are reached again through each face's
                        // loops, so ids repeat. Example: a cube solid whose 6 faces each have one
                        // loop of 4 edges gives 1 + 12 + 6 × (1 + 4) = 43 entries, and the import
                        // style cleanup removes the repeats with Distinct.
                        elementIds.AddRange(GetGraphicsStyleForGeometryObject(document, subObject));
                    }
                }
            }

            return elementIds;
        }

        #endregion
    }
}
