using Autodesk.Revit.DB;
using Soap.Extensions;
using Soap.GuardianPropertyContract;
using Soap.LoadIntersepter;
using Soap.Mapping.ClientModel;
using Soap.Models;
using Soap.Utils;
using MelreNix.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Soap.NewDocLoader.DocumentLevel
{
    /// <summary>
    /// A little bit similar to PropertyGrouping. But it is not a model anymore. 
    /// It is a workhouse class to help with Entity mangementing at the DocumentEntityManagerBase level.
    /// </summary>
    public class PropertyItemBag
    {
        public MelreNix.Model.PropertyType PropertyType { get; set; }

        /// <summary>
        /// The actual work item for all property catergories.
        /// </summary>
        public HashSet<IPropertyItem> AllItems { get; set; }

        /// <summary>
        /// It is cache of ALL ELEMENTS or CATEGORIES (based on PropertyType) found in the entire bag. Each of them are the Revit object to enable
        /// invalidate checking for the cached element, e.g by Id.
        /// </summary>
        public HashSet<object> AllElementOrCategoryCacheList { get; set; }

        /// <summary>
        /// The actual work item for IN SCPOPE property categories, e.g. WE PROPERTIES/WHS ASSET.
        /// </summary>
        public HashSet<IPropertyItem> InScope { get; set; }

        /// <summary>
        /// It is cache of ALL IN-SCOPE ELEMENTS or CATEGORIES (based on PropertyType) found in the entire bag. Each of them are the Revit object to enable
        /// invalidate checking for the cached element, e.g by Id.
        /// </summary>
        public HashSet<object> InScopeElementOrCategoryCacheList { get; set; }
        /// <summary>
        /// This is set to true when the fetch property command retrived all 
        /// properties in single API call. This flag is set to false when
        /// ASCC add some non mapped element.
        /// </summary>
        public Boolean IsItemsListComplete { get; set; }

        public DocumentEntityManagerBase DocumentEntityManager { get; set; }
        public IEnumerable<T> GetElement_InScopeElementOrCategoryCacheList<T>() where T : class
        {
            foreach (var item in InScopeElementOrCategoryCacheList.Where(x => x is T)) yield return item as T;
        }

        public IEnumerable<T> GetElement_AllElementOrCategoryCacheList<T>() where T : class
        {
            foreach (var item in AllElementOrCategoryCacheList.Where(x => x is T)) yield return item as T;
        }

        public PropertyItemBag(PropertyType propertyType, DocumentEntityManagerBase documentEntityManager)
        {
            this.PropertyType = propertyType;
            DocumentEntityManager = documentEntityManager;
            this.AllItems = new HashSet<IPropertyItem>();
            this.InScope = new HashSet<IPropertyItem>();
            this.AllElementOrCategoryCacheList = new HashSet<object>();
            this.InScopeElementOrCategoryCacheList = new HashSet<object>();
        }

        public bool Exists(ElementId elementId, bool checkInScopeOnly = false)
        {
            // The checkInScopeOnly flag is not used; this always searches all items, comparing by
            // element or category id.
            return AllItems.Any(x => x.GetElementOrCategoryId() == elementId);
        }

        public void ClearAllElement()
        {
            this.AllItems.Clear();
            this.InScope.Clear();
            this.AllElementOrCategoryCacheList.Clear();
            this.InScopeElementOrCategoryCacheList.Clear();
        }

        public virtual void HandlePropertyDataObjectReplaced(Document document, List<Tuple<PropertyType, ElementId, ElementId>> oldNewElementIdList)
        {
            if (oldNewElementIdList != null)
            {
                var oldNewElementIdListOfCurrentPropertyCategory = oldNewElementIdList.Where(x => x.Item1 == this.PropertyType);
                if (oldNewElementIdListOfCurrentPropertyCategory != null)
                {
                    foreach (var oldNewTuple in oldNewElementIdListOfCurrentPropertyCategory)
                    {
                        // Only the first item per old id is updated; its cache entries are left
                        // alone here and are refreshed later by
                        // ReReferInvalidatedElementsInCachedObjectList.
                        var propertyTolBeChanged = AllItems.FirstOrDefault(x => x.GetElementOrCategoryId() == oldNewTuple.Item2);
                        if (propertyTolBeChanged != null)
                        {
                            // The entries in this.ElementOrCategoryCacheList and this.inScopeElementOrCategoryCacheList will be handled when they are refreshed later in handling ProperMap.ReReferInvalidatedElementsInCachedObjectList
                            var newUpi = UniversalPropertyInfo.Create(oldNewTuple.Item3, document);
                            // If no info can be built for the new id, the item keeps its old UPI.
                            if (newUpi != null)
                            {
                                propertyTolBeChanged.ReplaceUPI(newUpi);
                            }
                        }
                    }
                }
            }
        }

        public IPropertyItem GetItem(ElementIdWrapper elementIdWrapper, bool checkInScopeOnly = false, ElementId parentElementId = null)
        {
            // A null or invalid parent id means the match ignores the parent, so a child item with
            // the same wrapper can be returned.
            if (parentElementId == null || parentElementId == ElementId.InvalidElementId)
            {
                if (checkInScopeOnly)
                {
                    return this.InScope?.FirstOrDefault(x => ElementIdWrapper.AreSame(x.UPI.ElementIdWrapper, elementIdWrapper));
                }
                return AllItems?.FirstOrDefault(x => ElementIdWrapper.AreSame(x.UPI.ElementIdWrapper, elementIdWrapper));
            }
            if (checkInScopeOnly)
            {
                // With a parent id, both the wrapper and the parent must match, so two items can
                // share a wrapper under different parents.
                return InScope?.FirstOrDefault(x => ElementIdWrapper.AreSame(x.UPI.ElementIdWrapper, elementIdWrapper) && x.UPI.ParentId == parentElementId);
            }
            return AllItems?.FirstOrDefault(x => ElementIdWrapper.AreSame(x.UPI.ElementIdWrapper, elementIdWrapper) && x.UPI.ParentId == parentElementId);
        }

        public IEnumerable<IPropertyItem> Query_all(Func<IPropertyItem, bool> predicate)
        {
            return AllItems?.Where(predicate);
        }

        public IEnumerable<IPropertyItem> Query_inScope(Func<IPropertyItem, bool> predicate)
        {
            return InScope?.Where(predicate);
        }

        public bool? QueryAny_all(Func<IPropertyItem, bool> predicate)
        {
            return AllItems?.Any(predicate);
        }

        public bool? QueryAny_inScope(Func<IPropertyItem, bool> predicate)
        {
            return InScope?.Any(predicate);
        }

        public IPropertyItem RemoveItem(UniversalPropertyInfo upi)
        {
            // If nothing matches, the result is null; HashSet.Remove(null) returns false, so no
            // item is dropped, but the cache cleanup below still runs.
            var removedItem = GetMatchingProperty(upi);
            this.AllItems.Remove(removedItem);
            if (this.InScope.Contains(removedItem))
            {
                this.InScope.Remove(removedItem);
            }
            // The cache is cleaned by id, so any other cached element or category with the same id
            // is dropped as well.
            RemoveInvalidOrSupplied(upi);
            return removedItem;
        }

        public IPropertyItem RemoveItem(Autodesk.Revit.DB.ElementId elementId)
        {
            var removedItem = GetMatchingProperty(elementId);
            this.AllItems.Remove(removedItem);
            if (this.InScope.Contains(removedItem))
            {
                this.InScope.Remove(removedItem);
            }
            RemoveInvalidOrSupplied(elementId);
            return removedItem;
        }

        public IPropertyItem RemoveItem(string cloudGuid)
        {
            var removedItem = GetMatchingProperty(cloudGuid);
            this.AllItems.Remove(removedItem);
            if (this.InScope.Contains(removedItem))
            {
                this.InScope.Remove(removedItem);
            }
            RemoveInvalidOrSupplied(cloudGuid);
            return removedItem;
        }

        /// <summary>
        /// Cloud properties are not cleaned from the cache by this overload; only non-cloud items
        /// are matched by their element id.
        /// </summary>
        private void RemoveInvalidOrSupplied(UniversalPropertyInfo upi)
        {
            if (!upi.IsCloudProperty)
            {
                RemoveInvalidOrSupplied(upi.ElementIdWrapper.ElementId);
            }
        }

        private void RemoveInvalidOrSupplied(string cloudGuid)
        {
            // Matches are gathered first and removed afterwards because a HashSet cannot be
            // changed while it is being enumerated.
            List<Object> toBeRemoved = new List<object>();

            // AllElementOrCategoryCacheList
            foreach (var item in AllElementOrCategoryCacheList)
            {
                var cloudProperty = item as Models.CloudProperty;
                // String.Equals with a null left side is true only when cloudGuid is also null, so
                // non-cloud entries never match a real guid.
                if (String.Equals(cloudProperty?.CloudPropertyGuid, cloudGuid))
                {
                    toBeRemoved.Add(item);
                }
            }
            foreach (var item in toBeRemoved)
            {
                AllElementOrCategoryCacheList.Remove(item);
                if (this.InScopeElementOrCategoryCacheList?.Contains(item) ?? false)
                {
                    InScopeElementOrCategoryCacheList.Remove(item);
                }
            }
        }

        private void RemoveInvalidOrSupplied(Autodesk.Revit.DB.ElementId elementIdToBeRemoved)
        {
            // Along with entries whose id matches, any element or category that is no longer valid
            // is removed, whatever its id.
            List<Object> toBeRemoved = new List<object>();
            foreach (var item in this.AllElementOrCategoryCacheList)
            {
                var element = item as Autodesk.Revit.DB.Element;
                if (element != null)
                {
                    if (element.IsValidObject == false)
                    {
                        toBeRemoved.Add(element);
                    }
                    else if (element.Id == elementIdToBeRemoved)
                    {
                        toBeRemoved.Add(element);
                    }
                }
                else
                {
                    var category = item as Category;
                    if (category != null)
                    {
                        if (category.IsValidObject() == false)
                        {
                            toBeRemoved.Add(category);
                        }
                        else if (category.Id == elementIdToBeRemoved)
                        {
                            toBeRemoved.Add(category);
                        }
                    }
                }
            }
            foreach (var item in toBeRemoved)
            {
                AllElementOrCategoryCacheList.Remove(item);
                if (this.InScopeElementOrCategoryCacheList?.Contains(item) ?? false)
                {
                    this.InScopeElementOrCategoryCacheList.Remove(item);
                }
            }
        }

        private IPropertyItem GetMatchingProperty(UniversalPropertyInfo upi)
        {
            return AllItems.FirstOrDefault(x => UPIComparer.Instance.Equals(upi, x.UPI));
        }

        private IPropertyItem GetMatchingProperty(Autodesk.Revit.DB.ElementId elementId)
        {
            return AllItems.FirstOrDefault(x => x.UPI.ElementIdWrapper.ElementId == elementId);
        }

        private IPropertyItem GetMatchingProperty(string cloudGuid)
        {
            return AllItems.FirstOrDefault(x => String.Equals(x.UPI.ElementIdWrapper.CloudPropertyGuid, cloudGuid));
        }

        /// <summary>
        /// This method checks to see if the given item is valid to be added.
        /// </summary>
        /// <param name="propertyItem"></param>
        /// <param name="isAddedToBag"></param>
        /// <param name="addAsInScope"></param>
        /// <param name="skipNamesakes"></param> // called when creating bags. For now, it checks namesakes.
        /// <param name="elementOrCategory"></param>
        /// <returns></returns>
        public IPropertyItem AddItem(IPropertyItem propertyItem, bool addAsInScope, out bool isAddedToBag, bool skipNamesakes = false, object elementOrCategory = null)
        {
            IPropertyItem added = null;
            isAddedToBag = false;
            IPropertyItem removed = null;
            // Namesake mode: items are keyed by qualified namesake caption, and the helper can
            // push out an existing namesake, returning it in removed.
            if (skipNamesakes)
            {
                Func<IPropertyItem, string> keySelector = new Func<IPropertyItem, string>(x => x.QualifiedNamesakeCaption);
                added = AllItems.AddToListWithNamesakeOptions(propertyItem, keySelector, skipNamesakes, out removed);
                // The cache entry is added even if the helper rejects the item.
                ListUtils.AddSafeUnique(this.AllElementOrCategoryCacheList, elementOrCategory);
                isAddedToBag = added != null;
            }
            else
            {
                // Outside namesake mode, an item that matches an existing one by wrapper and
                // parent id is not added; the existing item is returned and isAddedToBag stays
                // false.
                added = GetItem(propertyItem.UPI.ElementIdWrapper, false, propertyItem.UPI.ParentId);
                if (added == null)
                {
                    this.AllItems.Add(propertyItem);
                    added = propertyItem;
                    ListUtils.AddSafeUnique(this.AllElementOrCategoryCacheList, elementOrCategory);
                    isAddedToBag = true;
                }
            }

            // An item goes in scope only if it was newly added and no in-scope item already has
            // the same wrapper and parent.
            if (addAsInScope && isAddedToBag && GetItem(propertyItem.UPI.ElementIdWrapper, true, propertyItem.UPI.ParentId) == null)
            {
                this.InScope.Add(propertyItem);
                if (elementOrCategory != null)
                {
                    ListUtils.AddSafeUnique(this.InScopeElementOrCategoryCacheList, elementOrCategory);
                }
                else
                {
                    // Without an explicit element or category, the item's own data object is
                    // cached instead, so the in-scope cache always gets an entry.
                    ListUtils.AddSafeUnique(this.InScopeElementOrCategoryCacheList, propertyItem.GetDataObject());
                }
            }

            // A namesake pushed out of AllItems also leaves InScope, keeping InScope a subset of
            // AllItems.
            if (removed != null)
            {
                this.InScope.Remove(removed);
            }
            return added;
        }

        private Boolean ValidPerSkippingRules(IPropertyItem propertyItem)
        {
            var upi = propertyItem.UPI;
            // At most one solid fill pattern is accepted, and none in an incoming context.
            if (upi.PropertyType == PropertyType.FillPattern && upi.FillPatternIsSolid)
            {
                if (DocumentEntityManager.InvocationContext.IsIncomingContext)
                {
                    return false;
                }
                // QueryAny_all returns null only when AllItems is null; comparing with true treats
                // that case as no match.
                if (QueryAny_all(x => x.UPI.FillPatternIsSolid) == true) { return false; }
            }
            return true;
        }

        /// <summary>
        /// The referenced documents can change and the cached elements can be invalidated.
        /// There has been problem occurring if the doc has multiple levels of linked models and one of the base model changes.
        /// So, it iterates again from the top. And re-refer the elements in the cached Element objects (but not the shell UPI objects).
        /// </summary>
        /// <param name="revitDocument"></param>
        public void ReReferInvalidatedElementsInCachedObjectList<T>(Document revitDocument)
        {
            // In-scope is refreshed first; both passes only touch Element entries, so Category
            // entries are never re-fetched here.
            rereferInscopeElements<T>(revitDocument);
            rereferAllElements<T>(revitDocument);
        }

        private void rereferInscopeElements<T>(Document revitDocument)
        {
            // Only entries whose Revit object has become invalid are replaced; valid cached
            // objects are kept.
            var invalidListInScope = this.InScopeElementOrCategoryCacheList?.OfType<Element>()
                .Where(x => x.IsValidObject == false)?.ToList();
            if (invalidListInScope != null && invalidListInScope.Any())
            {
                // Nothing is re-fetched unless at least one stale entry was found.
                invalidListInScope.ForEach(x => InScopeElementOrCategoryCacheList.Remove(x));

                // Now, based on the element id, call doc.GetElement () to re-refer them again.
                var allItemsOfThisType = this.InScope?.Where(x => x.UPI.Type == typeof(T))?.ToList();
                if (allItemsOfThisType != null && allItemsOfThisType.Any())
                {
                    foreach (var element in allItemsOfThisType)
                    {
                        // Check to see whether it has already been re-added.
                        var found = InScopeElementOrCategoryCacheList?.FirstOrDefault(x => (x as Element)?.Id == element.UPI.ElementIdWrapper.ElementId);
                        if (found == null)
                        {
                            var newElement = revitDocument.GetElement(element.UPI.ElementIdWrapper.ElementId);
                            // GetElement returns null for an id that is no longer in the document;
                            // such items are left with no cache entry.
                            if (newElement != null)
                            {
                                this.InScopeElementOrCategoryCacheList.Add(newElement);
                            }
                        }
                    }
                }
            }
        }

        private void rereferAllElements<T>(Document revitDocument)
        {
            // Do it again for AllElementOrCategoryCacheList
            var invalidList = this.AllElementOrCategoryCacheList?.OfType<Element>()
                .Where(x => x.IsValidObject == false)?.ToList();
            if (invalidList != null && invalidList.Any())
            {
                invalidList.ForEach(x => AllElementOrCategoryCacheList.Remove(x));

                // Now, based on the element id, call doc.GetElement () to re-refer them again.
                var allItemsOfThisType = this.AllItems?.Where(x => x.UPI.Type == typeof(T))?.ToList();
                if (allItemsOfThisType != null && allItemsOfThisType.Any())
                {
                    foreach (var element in allItemsOfThisType)
                    {
                        // Check to see whether it has already been re-added.
                        var found = AllElementOrCategoryCacheList?.FirstOrDefault(x => (x as Element)?.Id == element.UPI.ElementIdWrapper.ElementId);
                        if (found == null)
                        {
                            var newElement = revitDocument.GetElement(element.UPI.ElementIdWrapper.ElementId);
                            if (newElement != null)
                            {
                                this.AllElementOrCategoryCacheList.Add(newElement);
                            }
                        }
                    }
                }
            }
        }
    }
}
