/*
 * Records which elements hold values for a chosen set of shared parameters, and how those values
 * are bound, so that ReplaceVaue can later reapply them to a destination shared parameter. For a
 * project document, CreateMainDocumentValueInfo turns shared-parameter property items into
 * SharedParameterElements and finds their consumer elements through the element relation store on
 * gppm's processing context. It then records one ValueInfo per element whose matching parameter
 * has a non-null value. For a family, CreateAndPopulate opens the family for editing inside a
 * transaction group that it rolls back in a finally block, records dimension labels and element
 * parameter values, and recurses into nested families. Each non-empty child store is added to the
 * parent's nested list, so the stores form a tree that mirrors family nesting.
 */
using Soap.LoadIntersepter.RevitKnowledgebase;
using Soap.NewDocLoader.Processor;
using Soap.Utils;
using Newtonsoft.Json;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;
using Soap.Properties;
using MelreNix.Model;
using Soap.GuardianPropertyContract;
using Autodesk.Revit.DB;

namespace Soap.RevitKnowledgebase
{
    /// <summary>
    /// Holds the captured values for one document: ValueInfoList has this document's own entries
    /// and NesetedFamilyValueStoreList has one child store per scanned nested family. Both lists
    /// start empty rather than null, so IsEmpty and the Add calls never meet a null list.
    /// </summary>
    [Serializable]
    public class DocumentPropertyValueStore
    {
        /// <summary>
        /// Gets or sets the is main documnet.
        /// </summary>
        /// <value>
        /// The is main documnet.
        /// </value>
        public bool IsForMainDocumnet { get; set; }

        /// <summary>
        /// Gets or sets the family name.
        /// </summary>
        /// <value>
        /// The family name.
        /// </value>
        public string FamilyName { get; set; }

        /// <summary>
        /// Gets or sets the value info list.
        /// </summary>
        /// <value>
        /// The value info list.
        /// </value>
        public List<ValueInfo> ValueInfoList { get; set; } = new List<ValueInfo>();

        /// <summary>
        /// Gets or sets the nested family value store list.
        /// </summary>
        /// <value>
        /// The nested family value store list.
        /// </value>
        public List<DocumentPropertyValueStore> NesetedFamilyValueStoreList { get; set; } = new List<DocumentPropertyValueStore>();

        /// <summary>
        /// Creates the main document value information.
        /// </summary>
        /// <param name="mainDocument">The main document.</param>
        /// <param name="elementRelationInfoStore">The element relation information store.</param>
        public static DocumentPropertyValueStore CreateMainDocumentValueInfo(Autodesk.Revit.DB.Document mainDocument, ElementRelationInfoStore elementRelationInfoStore, IEnumerable<IPropertyItem> propertyItems, GuardianProcessingManager gppm)
        {
            // Passes true for isMainDocument, so the returned store is flagged as a project-level
            // store. Its consumer elements come from the relation store reached through gppm.
            DocumentPropertyValueStore documentValueInfoStore = new DocumentPropertyValueStore();
            documentValueInfoStore.GatherMainDocValuesInfo(mainDocument, true, elementRelationInfoStore, propertyItems, gppm);
            return documentValueInfoStore;
        }
        /// <summary>
        /// Entry point for a top-level family. It delegates to CreateAndPopulate with traversal
        /// turned on, so nested families are scanned recursively. It returns null whenever
        /// CreateAndPopulate rejects the family.
        /// </summary>
        public static DocumentPropertyValueStore CreateRootFamilyInfo(
            Autodesk.Revit.DB.Document mainDocument,
            Autodesk.Revit.DB.Family familyToScan,
            List<string> sourceSharedParameterGuidList)
        {
            return DocumentPropertyValueStore.CreateAndPopulate(mainDocument, familyToScan, true, sourceSharedParameterGuidList);
        }

        /// <summary>
        /// Family-document path: for each shared parameter, asks RevitUtils for the elements that
        /// depend on that parameter's element id. It then keeps only the elements that really
        /// expose a parameter with that same id. Every input parameter yields exactly one tuple,
        /// even when its element list is empty.
        /// </summary>
        private static List<Tuple<SharedParameterElement, List<Autodesk.Revit.DB.Element>>> GetSharedParameterAndUsage(Autodesk.Revit.DB.Document document, List<SharedParameterElement> sharedParameterList)
        {
            List<Tuple<SharedParameterElement, List<Autodesk.Revit.DB.Element>>> sharedParameterAndUsageList = new List<Tuple<SharedParameterElement, List<Autodesk.Revit.DB.Element>>>();

            foreach (var sharedParam in sharedParameterList)
            {
                bool isViewRelated;
                IList<Autodesk.Revit.DB.ElementId> unsupportedElements;

                var dependedElements = RevitUtils.GetDependentElements(
                        document,
                        new List<Autodesk.Revit.DB.ElementId>() { sharedParam.Id },
                        true,
                        out isViewRelated,
                        out unsupportedElements,
                        true);

                // Dependent ids can include elements that do not carry the parameter, and
                // GetElement can return null. The null-conditional checks drop null or
                // parameterless elements before the id match. Without this filter,
                // CaptureElementParameterValues would look for values on elements that cannot hold
                // them.
                var elements = dependedElements.Select(x => document.GetElement(x))
                                .Where(x => x?.Parameters != null && x.GetOrderedParameters()?.Any() == true)
                                .Where(x =>
                                        x.GetOrderedParameters()
                                        .Any(y => y.Id == sharedParam.Id))
                                .ToList();

                sharedParameterAndUsageList.Add(new Tuple<SharedParameterElement, List<Autodesk.Revit.DB.Element>>(sharedParam, elements));
            }

            return sharedParameterAndUsageList;

        }

        /// <summary>
        /// Project-document path: instead of a dependency query, it reads the consumers already
        /// computed in the element relation store. Unlike GetSharedParameterAndUsage, a parameter
        /// whose relation result is null gets no tuple at all, so it is skipped rather than given
        /// an empty list.
        /// </summary>
        private static List<Tuple<SharedParameterElement, List<Autodesk.Revit.DB.Element>>> GetSharedParameterAndUsageFromElementRelationStore(Autodesk.Revit.DB.Document document, List<SharedParameterElement> sharedParameterList, ElementRelationInfoStore elementRelationStore)
        {
            List<Tuple<SharedParameterElement, List<Autodesk.Revit.DB.Element>>> sharedParameterAndUsageList = new List<Tuple<SharedParameterElement, List<Autodesk.Revit.DB.Element>>>();

            foreach (var sharedParam in sharedParameterList)
            {
                var relatedElementInfo = RelatedElementInfo.Create(document, sharedParam, true, PropertyType.SharedParameter, null, true);
                var relationDetailSet = elementRelationStore.GetAllConsumerForElement_INTEGRATED(document, relatedElementInfo);

                if (relationDetailSet != null && relationDetailSet.RelationResultList != null)
                {
                    // Keeps only results that wrap a still-valid Revit element, not other kinds of
                    // objects. It then applies the same rule as the family path: the element must
                    // expose a parameter whose id equals the shared parameter's id.
                    var elements = relationDetailSet.RelationResultList
                                .Where(x => x?.RelatedElementInfo?.RevitObject?.Element?.IsValidObject == true &&
                                       x.RelatedElementInfo.RevitObject.IsElement == true)
                                .Select(x => x.RelatedElementInfo.RevitObject.Element)
                                .WhereNN()
                                .Where(x => x?.Parameters != null && x.GetOrderedParameters()?.Any() == true)
                                .Where(x => x.GetOrderedParameters()
                                        .Any(y => y.Id == sharedParam.Id))
                                .ToList();

                    sharedParameterAndUsageList.Add(new Tuple<SharedParameterElement, List<Autodesk.Revit.DB.Element>>(sharedParam, elements));
                }
            }

            return sharedParameterAndUsageList;

        }

        /// <summary>
        /// Gathers the main document values information.
        /// </summary>
        protected virtual void GatherMainDocValuesInfo(
            Autodesk.Revit.DB.Document mainDocument,
            bool isMainDocument,
            ElementRelationInfoStore elementRelationInfoStore,
            IEnumerable<IPropertyItem> propertyItems,
            GuardianProcessingManager gppm)
        {
            this.IsForMainDocumnet = isMainDocument;

            // Only shared-parameter items are handled here. If none remain, the store keeps an
            // empty ValueInfoList and IsEmpty returns true.
            var sharedPropertyItems = propertyItems.Where(x => x.PropertyType == PropertyType.SharedParameter);

            if (sharedPropertyItems != null && sharedPropertyItems.Any())
            {
                // Resolves each item's element id to its SharedParameterElement in the main
                // document, keeping the list in the same order as the items.
                var sharedParameterList = sharedPropertyItems
                                  .Select(x =>
                                  mainDocument.GetElement(x.GetElementOrCategoryId()) as Autodesk.Revit.DB.SharedParameterElement)
                                  .ToList();

                var sharedParamAndUsageList = GetSharedParameterAndUsageFromElementRelationStore(mainDocument, sharedParameterList,
                                                                                                    gppm.ProcessingContext.ElementRelationStore);

                // These GUID strings are later compared, by exact string equality, with
                // Guid.ToString() of each shared parameter. The items must therefore supply GUIDs
                // in the default lowercase hyphenated form, or nothing is captured.
                List<string> sourceSharedParameterGuidList = sharedPropertyItems.Select(x => x.UPI.SharedParameterGuid).WhereNN().ToList();

                // Progress is reported before each parameter is processed. For example, with three
                // parameters the calls report 0 of 3, 1 of 3 and 2 of 3, labelled with each
                // parameter's element name.
                int count = sharedParamAndUsageList.Count();
                int progress = 0;
                foreach (var sharedParamAndUsage in sharedParamAndUsageList)
                {
                    gppm.SetProgress(null, sharedParamAndUsage.Item1.GetElementName(), progress, count);

                    // Each tuple is passed on its own, wrapped in a one-element list, so that
                    // progress can be reported between parameters. Values are appended to this
                    // store's ValueInfoList in parameter order.
                    CaptureElementParameterValues(mainDocument, sourceSharedParameterGuidList,
                                                  ListUtils.New(sharedParamAndUsage));
                    progress++;
                }
            }
        }

        /// <summary>
        /// Gathers the family values information.
        /// </summary>
        protected virtual void GatherFamilyDocValuesInfo(Autodesk.Revit.DB.Document document, bool isMainDocument, Autodesk.Revit.DB.Family parentDocfamily, string originalFamilyName,
            List<string> sourceSharedParameterGuidList)
        {
            // FamilyName is taken from the caller's original name, not from the family.
            // CreateAndPopulate may have renamed the family temporarily while it was open in the
            // UI.
            this.IsForMainDocumnet = isMainDocument;
            this.FamilyName = originalFamilyName;

            // Dimension labels are only scanned when the document exposes a FamilyManager.
            if (document.FamilyManager != null)
            {
                //Find dimension with labels used for modification
                var dimensionList = ElementStore.GetAllDimensionInstances(document);
                foreach (var dimension in dimensionList)
                {
                    // A dimension is recorded only if its label parameter is shared and that
                    // parameter's GUID string is in the source list. The entry stores just the
                    // dimension's identity and GUID, not a value, because ReplaceVaue rebinds the
                    // label instead of writing a value.
                    var familyParam = RevitUtils.GetDimensionLabelParameter(dimension);
                    if(familyParam != null &&
                       familyParam.IsShared && 
                       sourceSharedParameterGuidList.Any(x => string.Equals(x, familyParam.GUID.ToString())))
                    {
                        DocumentPropertyValueStore.ValueInfo dimensionValue =
                                DocumentPropertyValueStore.ValueInfo.Create_ForDimension(
                                    familyParam.GUID.ToString(), dimension.UniqueId, dimension.Id);
                        if(dimensionValue != null)
                        {
                            this.ValueInfoList.Add(dimensionValue);
                        }
                    }
                }
            }


            // Selects the family's shared parameters whose GUID string appears in the source list.
            // If the list is null, the comparison yields false for every parameter, so nothing is
            // captured.
            var sharedParameterList = document.GetAllSharedParameters()
                                                .ToList()
                                                .Where(x => sourceSharedParameterGuidList?.Any(y => y == x.GuidValue.ToString()) == true).ToList();

            this.CaptureElementParameterValues(document, sourceSharedParameterGuidList, GetSharedParameterAndUsage(document, sharedParameterList));
        }

        /// <summary>
        /// For each shared parameter and its consumer elements, it finds the element's first shared
        /// parameter with a matching GUID and reads that parameter's value. It also records how the
        /// parameter is bound. Null values are skipped, so every element-parameter entry carries a
        /// non-null Value. An element yields at most one entry per shared parameter.
        /// </summary>
        private void CaptureElementParameterValues(Autodesk.Revit.DB.Document document, List<string> sourceSharedParameterGuidList, List<Tuple<SharedParameterElement, List<Autodesk.Revit.DB.Element>>> sharedParameterListAndValues)
        {
            // The GUID filter is applied again here because the main-document path builds its
            // tuples from property items rather than from a GUID-filtered list.
            foreach (var sharedParamAndUsadge in sharedParameterListAndValues
                .Where(x => sourceSharedParameterGuidList?.Any(y => y == x.Item1.GuidValue.ToString()) == true))
            {

                var sharedParam = sharedParamAndUsadge.Item1;

                foreach (var element in sharedParamAndUsadge.Item2)
                {
                    // The element was selected earlier by parameter id; here the parameter is
                    // matched by shared GUID. Any element whose matching parameter is not marked
                    // shared is therefore skipped.
                    var parameter = element.GetOrderedParameters().FirstOrDefault(x => x.IsShared == true && x.GUID == sharedParam.GuidValue);
                    if (parameter != null)
                    {
                        var value = parameter.GetElementParameterValue();
                        if (value != null)
                        {
                            Autodesk.Revit.DB.FamilyParameter associatedFamilyParam = null;
                            Autodesk.Revit.DB.ElementId associatedGlobalParamId = null;

                            // The two bindings exclude each other. A family document records only
                            // the associated family parameter, and a project document records only
                            // a global-parameter association, and only when the parameter supports
                            // one.
                            if (document.IsFamilyDocument)
                            {
                                associatedFamilyParam = document.FamilyManager.GetAssociatedFamilyParameter(parameter);
                            }
                            else if (parameter.CanBeAssociatedWithGlobalParameters())
                            {
                                associatedGlobalParamId = parameter.GetAssociatedGlobalParameter();
                            }

                            DocumentPropertyValueStore.ValueInfo parameterValue =
                                        DocumentPropertyValueStore.ValueInfo.Create_ForElementParameter(sharedParam.GuidValue.ToString(), sharedParam.Id, element,
                                                                                                            value, associatedFamilyParam, associatedGlobalParamId);
                            if (parameterValue != null)
                            {
                                this.ValueInfoList.Add(parameterValue);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates the and populate.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="family">The family.</param>
        /// <param name="traverseToNestedFamilies">if set to <c>true</c> [traverse to nested families].</param>
        /// <returns></returns>
        public static DocumentPropertyValueStore CreateAndPopulate(Autodesk.Revit.DB.Document document, Autodesk.Revit.DB.Family family, bool traverseToNestedFamilies,
            List<string> sourceSharedParameterGuidList)
        {
            // The store is created before validation. Null is returned when the family is invalid
            // or not editable, when its name is empty, or when RevitUtils says to skip it. Callers
            // must therefore check for null.
            DocumentPropertyValueStore familyValueInfoStore = new DocumentPropertyValueStore();

            string originalFamilyName = family.Name;

            if (!family.IsValidObject || !family.IsEditable)
            {
                return null;
            }

            if (string.IsNullOrEmpty(originalFamilyName) || RevitUtils.SkipFamilyFromScanningAndProcessing(originalFamilyName))
            {
                return null;
            }

            // Checked before any renaming, because the same flag decides later whether the
            // original name has to be put back.
            bool isFamilyOpenInRevitUI = RevitUtils.IsFamilyOpenInRevitUI(document, originalFamilyName);

            // The whole group is rolled back in the finally block below. Any renames committed by
            // the inner transactions are undone in the host document, and only the data gathered
            // into the store survives.
            using (Autodesk.Revit.DB.TransactionGroup tg = new Autodesk.Revit.DB.TransactionGroup(document))
            {
                tg.Start(Resources.Guardian_TransactionGroup_ReadingFamilyDetails);
                try
                {

                    using (Autodesk.Revit.DB.Transaction trans = new Autodesk.Revit.DB.Transaction(document))
                    {

                        //rename the family if it is already open because during EditFamily in the flow below
                        //Revit will ask to close the FamilyEditor which is not wanted.
                        if (isFamilyOpenInRevitUI)
                        {
                            trans.Start(Resources.Guardian_Transaction_RenameFamily);
                            // GetUniqueFamilyName gives a name that no other family in the host
                            // document uses, so the rename commit cannot clash with an existing
                            // family.
                            family.Name = RevitUtils.GetUniqueFamilyName(document, family.Name);
                            trans.Commit();
                        }

                        try
                        {
                            // EditFamily opens the family as a separate document. It is closed
                            // without saving in the finally block, so scanning never writes back
                            // to the family or to the host.
                            using (Autodesk.Revit.DB.Document nestedFamDoc = document.EditFamily(family))
                            {
                                try
                                {
                                    DocumentPropertyValueStore.CreateAndPopulateForOpenFamily(nestedFamDoc, family, traverseToNestedFamilies,
                                                familyValueInfoStore, originalFamilyName, sourceSharedParameterGuidList);
                                }
                                finally
                                {
                                    nestedFamDoc.Close(false);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any failure while editing or scanning is logged with the family and
                            // document names and then swallowed. The method still returns the
                            // store, which may be partly filled or empty; the caller's IsEmpty
                            // check drops empty ones.
                            DiagnosticLogging.Instance.LogException(ex, PropertyContainer.Create(
                                            "local: family.Name", family?.Name,
                                            "param: document.Title",
                                            document.GetProjectNameWithExtension("-"))
                                            .CollectDocumentProperties(document));
                        }
                        finally
                        {
                            //rename the family back if it is already open.Remove number suffix added earlier
                            if (isFamilyOpenInRevitUI)
                            {
                                // The name is restored only when no family in the document already
                                // uses the original name, compared case-insensitively. Revit
                                // requires family names in a document to be unique, so setting a
                                // duplicate name would fail.
                                if (!document.GetAllExternalFamily(true).Any(x =>
                                    string.Equals(originalFamilyName, x.Name,
                                                   StringComparison.InvariantCultureIgnoreCase)))
                                {
                                    trans.Start(Resources.Guardian_Transaction_UndoRenameFamily);
                                    // Special characters are stripped from the original name
                                    // before it is reapplied, so the restored name can differ from
                                    // the name originally read.
                                    family.Name = originalFamilyName.RemoveElementNameSpecialChars();
                                    trans.Commit();
                                }
                            }
                        }
                    }
                }
                finally
                {
                    // The rollback runs whether scanning succeeded or threw, which leaves the host
                    // document as it was before the scan.
                    tg.RollBack();
                }
            }

            // Returned even if scanning failed, so an empty but non-null store is possible here.
            return familyValueInfoStore;
        }

        /// <summary>
        /// Creates the and populate for open family.
        /// </summary>
        /// <param name="nestedFamDoc">Nested family Document</param>
        /// <param name="family">The Family.</param>
        /// <param name="traverseToNestedFamilies">if set to <c>true</c> [traverse to nested families].</param>
        public static void CreateAndPopulateForOpenFamily(Autodesk.Revit.DB.Document nestedFamDoc, Autodesk.Revit.DB.Family family, bool traverseToNestedFamilies,
            DocumentPropertyValueStore familyValueStore, string originalFamilyName, List<string> sourceSharedParameterGuidList)
        {
            // The open family document is always gathered with isMainDocument set to false, using
            // the original family name supplied by CreateAndPopulate.
            familyValueStore.GatherFamilyDocValuesInfo(nestedFamDoc, false, family, originalFamilyName, sourceSharedParameterGuidList);

            if (traverseToNestedFamilies)
            {
                var nestedFamilyList = nestedFamDoc.GetAllExternalFamily().ToList(); //copy the target in case of MT

                foreach (var nestedFamily in nestedFamilyList)
                {
                    // Skips the family that represents the open document itself. Opening it again
                    // would not be a nested family.
                    if (nestedFamily.IsOwnerFamily)
                    {
                        continue;
                    }

                    // Shared nested families are not scanned. No child store is created for them.
                    if (RevitUtils.IsSharedFamily(nestedFamily))
                    {
                        continue;
                    }

                    // Recurses with nestedFamDoc as the host, so each level opens its children
                    // from its own family document. The depth of the recursion equals the depth of
                    // family nesting.
                    var nestedFamValueStore = DocumentPropertyValueStore.CreateAndPopulate(nestedFamDoc, nestedFamily, traverseToNestedFamilies, sourceSharedParameterGuidList);
                    // Null results, from rejected families, and empty stores are both dropped.
                    // Every child in the list therefore holds at least one value somewhere in its
                    // subtree.
                    if (nestedFamValueStore != null && !nestedFamValueStore.IsEmpty())
                    {
                        familyValueStore.NesetedFamilyValueStoreList.Add(nestedFamValueStore);
                    }
                }
            }
        }
        /// <summary>
        /// Determines whether this instance is empty.
        /// </summary>
        /// <returns></returns>
        public bool IsEmpty()
        {
            // Checks only this store's own two lists. Because empty children are never added, a
            // store that returns false has at least one ValueInfo somewhere in its tree.
            if (!this.ValueInfoList.Any() && !this.NesetedFamilyValueStoreList.Any())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The explicit numbers matter because Json.NET writes enums as their integer values by
        /// default. Renumbering these members would change how stored ValueInfo entries are read
        /// back.
        /// </summary>
        public enum ValueType
        {
            ElementParameter = 2,
            Dimension = 3
        }


        /// <summary>
        /// One captured binding: for ElementParameter entries, the element, the source shared
        /// parameter, its value and any family or global association. For Dimension entries, only
        /// the dimension and the GUID of its label parameter.
        /// </summary>
        [Serializable]
        public class ValueInfo
        {
            /// <summary>
            /// Compared with the sourceGuid argument in ReplaceVaue. Entries for other shared
            /// parameters are left untouched.
            /// </summary>
            public string SharedParamGuid { get; set; }
            public Autodesk.Revit.DB.ElementId SharedParamId { get; set; }

            public object Value { get; set; }

            /// <summary>
            /// UniqueId of the element at capture time. ElementId, not this value, is used to find
            /// the element again.
            /// </summary>
            public string ElementGuid { get; set; }
            public Autodesk.Revit.DB.ElementId ElementId { get; set; }

            /// <summary>
            /// Selects the branch in ReplaceVaue. RestoreVaue acts only on ElementParameter
            /// entries.
            /// </summary>
            public ValueType ValueType { get; set; }

            /// <summary>
            /// FamilyParamGuid is set only when the associated family parameter is shared.
            /// FamilyParamName is set for any associated family parameter, and
            /// AssociatedGlobalParamId may be null or invalid.
            /// </summary>
            public string FamilyParamGuid { get; set; }
            public string FamilyParamName { get; set; }
            public Autodesk.Revit.DB.ElementId AssociatedGlobalParamId { get; set; }

            /// <summary>
            /// Finds the element's parameter by definition name, sourceSPName. It acts only in
            /// family documents whose entry has a FamilyParamName. It first tries to reassociate
            /// the parameter with a family parameter of that name; if none exists, it writes back
            /// the stored Value. In project documents, or for dimension entries, nothing changes.
            /// </summary>
            public void RestoreVaue(Autodesk.Revit.DB.Document document, string sourceSPName)
            {
                if(this.ValueType == ValueType.ElementParameter)
                {
                    Autodesk.Revit.DB.Element element = document.GetElement(this.ElementId);
                    if (element != null)
                    {
                        var parameter = element.GetOrderedParameters().FirstOrDefault(x =>
                        string.Equals(x.Definition.Name, sourceSPName));

                        if (parameter != null)
                        {
                            if (document.IsFamilyDocument && !string.IsNullOrEmpty(this.FamilyParamName))
                            {
                                var associatedFamilyParam = document.FamilyManager.GetParameters().FirstOrDefault(x =>
                                                            string.Equals(x.Definition.Name, this.FamilyParamName));
                                if (associatedFamilyParam != null)
                                {
                                    document.FamilyManager.AssociateElementParameterToFamilyParameter(parameter,
                                                            associatedFamilyParam);
                                }
                                else if(this.Value != null)
                                {
                                    //we have a value set it back
                                    RevitUtils.SharedParams.SetElementParameterValue(parameter, this.Value);
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Reapplies one entry to the destination shared parameter. The destination parameter
            /// must already exist on the element, because it is looked up by destGuid. Binding is
            /// tried first, and the stored Value is written only when no association was made.
            /// </summary>
            public void ReplaceVaue(Autodesk.Revit.DB.Document document, string sourceGuid, string destGuid, string destName)
            {
                if (string.Equals(sourceGuid, this.SharedParamGuid))
                {
                    if (this.ValueType == ValueType.ElementParameter)
                    {
                        Autodesk.Revit.DB.Element element = document.GetElement(this.ElementId);
                        if (element != null)
                        {
                            // new Guid throws FormatException if destGuid is not a valid GUID
                            // string. A missing element or parameter leaves the entry without
                            // effect.
                            var parameter = element.get_Parameter(new Guid(destGuid));
                            if (parameter != null)
                            {
                                bool associateDone = false;
                                // The branches exclude each other. A non-null FamilyParamGuid
                                // always takes this GUID-based path, so the name-based path below
                                // runs only for associations with non-shared family parameters.
                                if (document.IsFamilyDocument && this.FamilyParamGuid != null)
                                {
                                    try
                                    {
                                        // Tries first the family parameter the element was bound
                                        // to, matched by the saved GUID. If that is gone, it falls
                                        // back to a shared family parameter carrying destGuid.
                                        // Example: if the source family parameter was replaced by
                                        // a destination one, the first lookup fails and the second
                                        // binds to the new parameter.
                                        var associatedFamilyParam =
                                            document.FamilyManager.GetParameters()
                                            .FirstOrDefault(x => x.IsShared && string.Equals(x.GUID.ToString(), this.FamilyParamGuid));
                                        if (associatedFamilyParam != null)
                                        {
                                            document.FamilyManager.AssociateElementParameterToFamilyParameter(parameter,
                                                                    associatedFamilyParam);
                                            associateDone = true;
                                        }
                                        else
                                        {
                                            associatedFamilyParam =
                                                document.FamilyManager.GetParameters()
                                                .FirstOrDefault(x => x.IsShared && string.Equals(x.GUID.ToString(), destGuid));
                                            if (associatedFamilyParam != null)
                                            {
                                                document.FamilyManager.AssociateElementParameterToFamilyParameter(parameter,
                                                                    associatedFamilyParam);
                                                associateDone = true;
                                            }
                                        }

                                    }
                                    catch
                                    {
                                    }
                                }
                                else if (document.IsFamilyDocument && !string.IsNullOrEmpty(this.FamilyParamName))
                                {
                                    // Non-shared family parameters are matched by name: first the
                                    // saved name, then destName.
                                    var associatedFamilyParam =
                                        document.FamilyManager.GetParameters().FirstOrDefault(x => !x.IsShared &&
                                        string.Equals(x.Definition.Name.ToString(), this.FamilyParamName));
                                    if (associatedFamilyParam != null)
                                    {
                                        document.FamilyManager.AssociateElementParameterToFamilyParameter(parameter,
                                                                associatedFamilyParam);
                                        associateDone = true;
                                    }
                                    else
                                    {
                                        associatedFamilyParam = document.FamilyManager.GetParameters().FirstOrDefault(x => !x.IsShared
                                                                                && string.Equals(x.Definition.Name.ToString(), destName));
                                        if (associatedFamilyParam != null)
                                        {
                                            document.FamilyManager.AssociateElementParameterToFamilyParameter(parameter,
                                                                    associatedFamilyParam);
                                            associateDone = true;
                                        }
                                    }
                                }
                                else if (!document.IsFamilyDocument)
                                {
                                    // The type test also rules out null, so the global parameter
                                    // is reapplied only when a real, valid id was captured.
                                    if (this.AssociatedGlobalParamId is Autodesk.Revit.DB.ElementId && this.AssociatedGlobalParamId != Autodesk.Revit.DB.ElementId.InvalidElementId)
                                    {
                                        parameter.AssociateWithGlobalParameter(this.AssociatedGlobalParamId);
                                        associateDone = true;
                                    }
                                }

                                // Fallback when no association was made. Value was non-null when
                                // the entry was captured from an element parameter.
                                if (!associateDone)
                                {
                                    RevitUtils.SharedParams.SetElementParameterValue(parameter, this.Value);
                                }
                            }
                        }
                    }
                    else if (this.ValueType == ValueType.Dimension)
                    {
                        // Does nothing if the element is no longer a dimension or if the document
                        // has no shared parameter with destGuid.
                        Autodesk.Revit.DB.Dimension dimension = document.GetElement(this.ElementId) as Autodesk.Revit.DB.Dimension;
                        // The destination guid is used here to look up the new shared parameter
                        // element for the label.
                        var sharedParam = Autodesk.Revit.DB.SharedParameterElement.Lookup(document, new Guid(destGuid));

                        if (dimension != null && sharedParam != null)
                        {
                            RevitUtils.SetDimensionLabelParameter(dimension, sharedParam);
                        }
                    }
                }
            }

            /// <summary>
            /// Records the element by both UniqueId and ElementId along with the captured value and
            /// bindings. A shared family parameter contributes both its GUID and its name; a
            /// non-shared one contributes only its name.
            /// </summary>
            internal static DocumentPropertyValueStore.ValueInfo Create_ForElementParameter(string sharedParamGuid, Autodesk.Revit.DB.ElementId sharedParamId, Autodesk.Revit.DB.Element element,
                                                                                                object value, Autodesk.Revit.DB.FamilyParameter associatedFamilyParam,
                                                                                                Autodesk.Revit.DB.ElementId associatedGlobalParamId)
            {
                DocumentPropertyValueStore.ValueInfo valueInfo = new DocumentPropertyValueStore.ValueInfo();
                valueInfo.ValueType = DocumentPropertyValueStore.ValueType.ElementParameter;
                valueInfo.SharedParamGuid = sharedParamGuid;
                valueInfo.SharedParamId = sharedParamId;
                valueInfo.ElementGuid = element.UniqueId;
                valueInfo.ElementId = element.Id;
                // FamilyParamGuid stays null for non-shared family parameters. This is what sends
                // ReplaceVaue to its name-based branch instead of its GUID-based one.
                if (associatedFamilyParam?.IsShared == true)
                {
                    valueInfo.FamilyParamGuid = associatedFamilyParam?.GUID.ToString();
                }

                valueInfo.FamilyParamName = associatedFamilyParam?.Definition?.Name;
                valueInfo.AssociatedGlobalParamId = associatedGlobalParamId;
                valueInfo.Value = value;
                return valueInfo;
            }

            /// <summary>
            /// Dimension entries carry no Value, SharedParamId or association data. ReplaceVaue
            /// rebinds the dimension label to the shared parameter found through destGuid.
            /// </summary>
            internal static DocumentPropertyValueStore.ValueInfo Create_ForDimension(string sharedParamGuid, string elementGuid,
                                                                                        Autodesk.Revit.DB.ElementId elementId)
            {
                DocumentPropertyValueStore.ValueInfo valueInfo = new DocumentPropertyValueStore.ValueInfo();
                valueInfo.ValueType = DocumentPropertyValueStore.ValueType.Dimension;
                valueInfo.SharedParamGuid = sharedParamGuid;
                valueInfo.ElementGuid = elementGuid;
                valueInfo.ElementId = elementId;
                return valueInfo;
            }
        }
    }
}
