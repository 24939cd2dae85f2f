/*
 * Keeps one document's property items grouped by property type, each group held in a
 * PropertyItemBag that GetBagFor creates the first time that type is asked for, plus a loose list
 * of other objects. Subclasses supply creating, adding and removing entities, while this base
 * builds typed in-scope and all-items views over the bags, narrows them to what a
 * GuardianPropertyManager also holds, and streams items across bags lazily. The lifecycle handlers
 * rebuild an item's UPI from its cloud property or its live Revit object, replacing it or dropping
 * the item, and then tell the GuardianPropertyManager. The constructor registers the new manager
 * on its PropertyExplorerContext, so the context always points at the manager built with it most
 * recently. Change records are filled in only when the runtime type is RevitDocumentEntityManager
 * or CloudDocumentEntityManager.
 */
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Soap.GuardianPropertyContract;
using Soap.LoadIntersepter;
using Soap.Mapping;
using Soap.Mapping.ClientModel;
using Soap.NewDocLoader.DocumentLevel;
using Soap.NewDocLoader.Entity;
using Soap.NewDocLoader.Explorer;
using Soap.Revit.Applications;
using Soap.RevitKnowledgebase;
using Soap.Model;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using static Soap.NewDocLoader.DocumentLevel.PropertyItemBag;
using ElementId = Autodesk.Revit.DB.ElementId;
using ParameterElement = Autodesk.Revit.DB.ParameterElement;
using MelreNix.Model;

namespace Soap.NewDocLoader.DocumentLevel
{
    /// <summary>
    /// Abstract owner of the property-type bags for one document; concrete managers decide how
    /// entities are created, added, validated and removed, and the shared code here routes through
    /// those abstract members.
    /// </summary>
    public abstract class DocumentEntityManagerBase
    {
        /// <summary>
        /// The base class itself calls RemoveFromBag, AddEntityToBag and CreateEntity from
        /// ReplaceOrAddEntityToBag, the removal handlers and PopulateSubset, so overrides must work
        /// when reached from those paths.
        /// </summary>
        public abstract IPropertyItem AddToEntities_ensureByName(string propertyName, PropertyType propertyType);
        public abstract string ProjectGuid { get; set; }
        public abstract void EnsureBagIsComplete(MelreNix.Model.PropertyType propertyType, Soap.NewDocLoader.Explorer.PropertyExplorerUISettings uiSettings, bool addMissingAsInScope, bool skipNamesakes, bool validateForMappingRules, bool loadFamilySharedParameters = true);
        public abstract void RemoveFromBag(object propertyObject);
        public abstract void RemoveFromBag(IPropertyItem propertyItem);
        public abstract void RemoveFromBag(MelreNix.Model.PropertyType propertyType, ElementIdWrapper id);
        public abstract void RemoveFromBag(MelreNix.Model.PropertyType propertyType, List<ElementIdWrapper> idList);
        public abstract void ClearAllElement();
        public abstract IPropertyItem AddEntityToBag(ElementIdWrapper idWrapper, bool markAsInScope, bool validateForMappingRules = true);
        public abstract IPropertyItem GetItem(object propertyObject, bool markAsInScope = false);
        /// <summary>
        /// ReplaceOrAddEntityToBag reaches this overload with skipAddingIfHardUsed left at its
        /// default of false.
        /// </summary>
        public abstract IPropertyItem AddEntityToBag(object propertyObject, bool markAsInScope = true, bool replaceNamesake = false, bool validateForMappingRules = true, bool skipAddingIfHardUsed = false);
        public abstract bool EnsureIsValidObject(ElementIdWrapper elementIdWrapper);
        public abstract IPropertyItem CreateEntity(UniversalPropertyInfo upi, bool validateForMappingRules);
        public abstract IPropertyItem CreateEntity(UniversalPropertyInfo upi, Soap.Models.CloudProperty cloudProperty);
        public abstract void UpdateEntitiesForChangeRecordAndMapState(bool isMappingBeingProcessed);
        public abstract void UpdateEntitiesForChangeRecordPostProcessing(IEnumerable<IPropertyItem> propertyItems);


        /// <summary>
        /// Source of both the Revit document and the cloud document used by PopulateSubset,
        /// HandlePropertyUPIInvalidated and EnsureChangeRecords.
        /// </summary>
        public IDocumentWrapper DocumentWrapper { get; set; }

        //this is optional, this is required for !revitDocumentEntityManager
        public object DocumentObject { get; set; }
        /// <summary>
        /// Holds at most one bag per property type as long as bags are added through GetBagFor;
        /// GetBagFor locks on this list instance while it searches and adds.
        /// </summary>
        public List<PropertyItemBag> PropertyItemBags { get; set; } = new List<PropertyItemBag>();
        /// <summary>
        /// Objects here are yielded by both GetElement_InscopeElementOrCategories overloads before
        /// any bag content, whenever they are of the requested type T.
        /// </summary>
        public List<object> NonPropertyElementBag { get; set; } = new List<object>();
        public PropertyExplorerContext Context { get; set; }
        public InvocationContext InvocationContext { get; private set; }
        public GuardianContext GuardianContext { get; private set; }
        public EntityOperationOptions EntityOperationOptions { get; set; }


        /// <summary>
        /// Set by the constructor to a predicate that returns true for every item.
        /// </summary>
        public Func<IPropertyItem, bool> IsScopeEvaluatorFunc { get; set; }

        public bool InitComplted { get; set; }

        /// <summary>
        /// The context must be non-null, since its InvocationContext is read before anything else
        /// is assigned; the last step points Context.DocumentEntityManager at this instance,
        /// replacing whatever manager the context held before.
        /// </summary>
        public DocumentEntityManagerBase(IDocumentWrapper documentWrapper, PropertyExplorerContext context)
        {
            DocumentWrapper = documentWrapper;
            IsScopeEvaluatorFunc = x => true;
            EntityOperationOptions = EntityOperationOptions.Create(context.InvocationContext);
            Context = context;
            InvocationContext = context.InvocationContext;
            GuardianContext = context.GuardianContext;
            Context.DocumentEntityManager = this;
        }

        /// <summary>
        /// Empty virtual hook; the base does nothing here and subclasses override it to load
        /// project parameter details.
        /// </summary>
        public virtual void LoadProjectParameterDetail()
        {

        }

        /// <summary>
        /// Get-or-create: never returns null. Searching and adding happen under one lock, so two
        /// threads asking for the same new type end up sharing one bag instead of each adding their
        /// own.
        /// </summary>
        public PropertyItemBag GetBagFor(PropertyType propertyType)
        {
            lock (PropertyItemBags)
            {
                PropertyItemBag propertyItemBag = PropertyItemBags.FirstOrDefault(x => x.PropertyType == propertyType);
                if (propertyItemBag == null)
                {
                    propertyItemBag = new PropertyItemBag(propertyType, this);
                    PropertyItemBags.Add(propertyItemBag);
                }
                return propertyItemBag;
            }
        }

        /// <summary>
        /// Removing first means the following add works from a bag that no longer holds the old
        /// entry for this object, so the object ends up represented once with fresh state.
        /// </summary>
        public virtual IPropertyItem ReplaceOrAddEntityToBag(object propertyObject, bool markAsInScope = true, bool replaceNamesake = false, bool validateForMappingRules = true)
        {
            RemoveFromBag(propertyObject);
            return AddEntityToBag(propertyObject, markAsInScope, replaceNamesake, validateForMappingRules);
        }


        /// <summary>
        /// Pure pass-through to the static ElementRelationInfoStore method; none of this instance's
        /// own state is used, and demToUse may be any manager, including this one.
        /// </summary>
        public bool EnsureUsageForGivenProperties(Window ownerWindow, bool showProgressbar, bool evaluateForConsumedSideAsWell, IEnumerable<IPropertyItem> itemsToEnsure,
            ElementRelationInfoStore elementRelationInfoToUse,
            Soap.NewDocLoader.DocumentLevel.DocumentEntityManagerBase demToUse,
            InvocationContext invocationContextToUse,
            Soap.NewDocLoader.Explorer.PropertyExplorerUISettings uiSettingsToUse)
        {
            return ElementRelationInfoStore.EnsureUsageForGivenProperties(ownerWindow, showProgressbar, evaluateForConsumedSideAsWell, itemsToEnsure,
                elementRelationInfoToUse, demToUse, invocationContextToUse, uiSettingsToUse);
        }

        /// <summary>
        /// Lazy iterator: nothing is read until enumerated. Loose objects come first; a Revit
        /// Element is skipped once IsValidObject is false, while a non-Element matching T passes
        /// because the failed cast yields null and the check falls back to true. Bags whose cache
        /// list is null or empty are skipped.
        /// </summary>
        public IEnumerable<T> GetElement_InscopeElementOrCategories<T>() where T : class
        {
            foreach (var item in NonPropertyElementBag.Where(x => x is T && ((x as Autodesk.Revit.DB.Element)?.IsValidObject ?? true)))
            {
                yield return item as T;
            }
            foreach (var p in PropertyItemBags.Where(x => x.InScopeElementOrCategoryCacheList?.Any() == true))
            {
                foreach (var item in p.GetElement_InScopeElementOrCategoryCacheList<T>())
                {
                    yield return item;
                }
            }
        }

        /// <summary>
        /// Only the SystemFamily bag is touched and only its GroupType entries are re-resolved
        /// against the given document; FirstOrDefault is used, so no bag is created when none
        /// exists yet.
        /// </summary>
        public void ReReferInvalidatedElements(Autodesk.Revit.DB.Document document)
        {
            PropertyItemBag bag = PropertyItemBags.FirstOrDefault(x => x.PropertyType == PropertyType.SystemFamily);
            if (bag != null)
            {
                bag.ReReferInvalidatedElementsInCachedObjectList<GroupType>(document);
            }
        }

        /// <summary>
        /// Returns false when no bag for the type exists yet, without creating one; otherwise
        /// reports the flag that MarkBagToComplete sets.
        /// </summary>
        public bool GetElement_InscopeElementOrCategories_IsItemListComplete(MelreNix.Model.PropertyType propertyType)
        {
            return PropertyItemBags?.Where(x => x.PropertyType == propertyType)?.FirstOrDefault()?.IsItemsListComplete ?? false;
        }

        /// <summary>
        /// Same order and validity check as the parameterless overload; the loose objects are not
        /// tied to a property type, so they are yielded whatever propertyType is passed, and only
        /// the cache of bags of that type follows.
        /// </summary>
        public IEnumerable<T> GetElement_InscopeElementOrCategories<T>(MelreNix.Model.PropertyType propertyType) where T : class
        {
            foreach (var item in NonPropertyElementBag.Where(x => x is T && ((x as Autodesk.Revit.DB.Element)?.IsValidObject ?? true)))
            {
                yield return item as T;
            }
            foreach (var p in PropertyItemBags.Where(x => x.PropertyType == propertyType).Where(x => x.InScopeElementOrCategoryCacheList?.Any() == true))
            {
                foreach (var item in p.GetElement_InScopeElementOrCategoryCacheList<T>())
                {
                    yield return item;
                }
            }
        }

        /// <summary>
        /// Goes through GetBagFor, so asking for a type with no bag creates an empty one as a side
        /// effect.
        /// </summary>
        public IEnumerable<object> GetElement_InScopeByPropertyType<T>(MelreNix.Model.PropertyType propertyType) where T : class
        {
            return GetBagFor(propertyType).GetElement_InScopeElementOrCategoryCacheList<T>();
        }

        public IEnumerable<object> GetElement_AllByPropertyType<T>(MelreNix.Model.PropertyType propertyType) where T : class
        {
            return GetBagFor(propertyType).GetElement_AllElementOrCategoryCacheList<T>();
        }

        #region Property entity or Entity Bags
        /// <summary>
        /// The result is the bag's own InScope or AllItems collection, so later changes to that bag
        /// can show through to the caller.
        /// </summary>
        public IEnumerable<Soap.GuardianPropertyContract.IPropertyItem> GetExternalFamiliesEntities(bool inScopeOnly = true)
        {
            if (inScopeOnly)
            {
                return GetBagFor(MelreNix.Model.PropertyType.ExternalFamily).InScope;
            }
            else
            {
                return GetBagFor(MelreNix.Model.PropertyType.ExternalFamily).AllItems;
            }
        }

        /// <summary>
        /// A null type yields null, not an empty sequence; callers such as GetPropertyItemByUPI
        /// rely on the null-conditional operator to cope with that.
        /// </summary>
        public IEnumerable<IPropertyItem> GetPropertyItemsByPropertyType(MelreNix.Model.PropertyType? propertyType, bool inScopeOnly = true)
        {
            if (propertyType == null)
            {
                return null;
            }

            if (inScopeOnly)
            {
                return GetBagFor(propertyType.Value).InScope;
            }
            else
            {
                return GetBagFor(propertyType.Value).AllItems;
            }
        }

        /// <summary>
        /// Returns the first item in the bag of the UPI's property type whose UPI compares equal
        /// under UPIComparer; null when the UPI or its PropertyType is null or nothing matches.
        /// searchInScopeOnly defaults to false here, unlike GetPropertyItemsByPropertyType.
        /// </summary>
        public IPropertyItem GetPropertyItemByUPI(UniversalPropertyInfo upi, bool searchInScopeOnly = false)
        {
            if (upi?.PropertyType is null)
            {
                return null;
            }

            return GetPropertyItemsByPropertyType(upi.PropertyType, searchInScopeOnly)?.FirstOrDefault(x => UPIComparer.Instance.Equals(upi, x.UniversalPropertyInfo));
        }
        #region visual item yield
        /// <summary>
        /// The manager's list is copied once by ToList, then the in-scope type-only items are kept
        /// lazily when some entry has the same element or category id; for example with in-scope
        /// ids 5, 7 and 9 and a list holding 7 and 9, only 7 and 9 are yielded. With no manager, or
        /// a null list, the unfiltered set is returned.
        /// </summary>
        public IEnumerable<IPropertyItem> ExternalFamilies_InScope_OnlyTypes_WherePresentInVisualTree(GuardianPropertyManager guardianPropertyManager)
        {
            var list = guardianPropertyManager?.GetExternalFamiliesEntities()?.ToList();
            if (list != null)
            {
                return ExternalFamilies_InScope_OnlyTypes.Where(x => list.Any(y => y.GetElementOrCategoryId() == x.GetElementOrCategoryId()));
            }
            else
            {
                return ExternalFamilies_InScope_OnlyTypes;
            }
        }

        /// <summary>
        /// Same id-match filtering as above, applied to in-scope fill patterns against the
        /// manager's fill pattern entities.
        /// </summary>
        public IEnumerable<IPropertyItem> FillPatterns_InScope_WherePresentInVisualTree(GuardianPropertyManager guardianPropertyManager)
        {
            var list = guardianPropertyManager?.GetFillPatternEntities()?.ToList();
            if (list != null)
            {
                return FillPatterns_InScope.Where(x => list.Any(y => y.GetElementOrCategoryId() == x.GetElementOrCategoryId()));
            }
            else
            {
                return FillPatterns_InScope;
            }
        }

        /// <summary>
        /// Same id-match filtering, applied to in-scope line patterns against the manager's line
        /// pattern entities.
        /// </summary>
        public IEnumerable<IPropertyItem> LinePatterns_InScope_WherePresentInVisualTree(GuardianPropertyManager guardianPropertyManager)
        {
            var list = guardianPropertyManager?.GetLinePatternEntities()?.ToList();
            if (list != null)
            {
                return LinePatterns_InScope.Where(x => list.Any(y => y.GetElementOrCategoryId() == x.GetElementOrCategoryId()));
            }
            else
            {
                return LinePatterns_InScope;
            }
        }

        /// <summary>
        /// Same id-match filtering, applied to in-scope line styles against the manager's line
        /// style entities.
        /// </summary>
        public IEnumerable<IPropertyItem> LineStyle_InScope_WherePresentInVisualTree(GuardianPropertyManager guardianPropertyManager)
        {
            var list = guardianPropertyManager?.GetLineStylesEntities()?.ToList();
            if (list != null)
            {
                return LineStyle_InScope.Where(x => list.Any(y => y.GetElementOrCategoryId() == x.GetElementOrCategoryId()));
            }
            else
            {
                return LineStyle_InScope;
            }
        }

        /// <summary>
        /// Same id-match filtering, applied to in-scope materials against the manager's material
        /// entities.
        /// </summary>
        public IEnumerable<IPropertyItem> Material_InScope_WherePresentInVisualTree(GuardianPropertyManager guardianPropertyManager)
        {
            var list = guardianPropertyManager?.GetMaterialEntities()?.ToList();
            if (list != null)
            {
                return Material_InScope.Where(x => list.Any(y => y.GetElementOrCategoryId() == x.GetElementOrCategoryId()));
            }
            else
            {
                return Material_InScope;
            }
        }

        /// <summary>
        /// Same id-match filtering, applied to in-scope shared parameters against the manager's
        /// shared parameter entities.
        /// </summary>
        public IEnumerable<IPropertyItem> SharedParameter_InScope_WherePresentInVisualTree(GuardianPropertyManager guardianPropertyManager)
        {
            var list = guardianPropertyManager?.GetSharedParameterEntities()?.ToList();
            if (list != null)
            {
                return SharedParameter_InScope.Where(x => list.Any(y => y.GetElementOrCategoryId() == x.GetElementOrCategoryId()));
            }
            else
            {
                return SharedParameter_InScope;
            }
        }

        /// <summary>
        /// Same id-match filtering, applied to in-scope subcategories against the manager's
        /// subcategory entities.
        /// </summary>
        public IEnumerable<IPropertyItem> Subcategory_InScope_WherePresentInVisualTree(GuardianPropertyManager guardianPropertyManager)
        {
            var list = guardianPropertyManager?.GetSubcategoryEntities()?.ToList();
            if (list != null)
            {
                return Subcategory_InScope.Where(x => list.Any(y => y.GetElementOrCategoryId() == x.GetElementOrCategoryId()));
            }
            else
            {
                return Subcategory_InScope;
            }
        }

        /// <summary>
        /// Same id-match filtering, applied to in-scope system families against the manager's
        /// system family entities.
        /// </summary>
        public IEnumerable<IPropertyItem> SystemFamilies_InScope_WherePresentInVisualTree(GuardianPropertyManager guardianPropertyManager)
        {
            var list = guardianPropertyManager?.GetSystemFamilyEntities()?.ToList();
            if (list != null)
            {
                return SystemFamilies_InScope.Where(x => list.Any(y => y.GetElementOrCategoryId() == x.GetElementOrCategoryId()));
            }
            else
            {
                return SystemFamilies_InScope;
            }
        }

        /// <summary>
        /// Same id-match filtering, applied to in-scope view filters against the manager's view
        /// filter entities.
        /// </summary>
        public IEnumerable<IPropertyItem> ViewFilter_InScope_WherePresentInVisualTree(GuardianPropertyManager guardianPropertyManager)
        {
            var list = guardianPropertyManager?.GetViewFilterEntities()?.ToList();
            if (list != null)
            {
                return ViewFilter_InScope.Where(x => list.Any(y => y.GetElementOrCategoryId() == x.GetElementOrCategoryId()));
            }
            else
            {
                return ViewFilter_InScope;
            }
        }

        /// <summary>
        /// Same id-match filtering, applied to in-scope view templates against the manager's view
        /// template entities.
        /// </summary>
        public IEnumerable<IPropertyItem> ViewTemplate_InScope_WherePresentInVisualTree(GuardianPropertyManager guardianPropertyManager)
        {
            var list = guardianPropertyManager?.GetViewTemplateEntities()?.ToList();
            if (list != null)
            {
                return ViewTemplate_InScope.Where(x => list.Any(y => y.GetElementOrCategoryId() == x.GetElementOrCategoryId()));
            }
            else
            {
                return ViewTemplate_InScope;
            }
        }

        /// <summary>
        /// Same id-match filtering, applied to in-scope load classifications against the manager's
        /// load classification entities.
        /// </summary>
        public IEnumerable<IPropertyItem> LoadClassification_InScope_WherePresentInVisualTree(GuardianPropertyManager guardianPropertyManager)
        {
            var list = guardianPropertyManager?.GetLoadClassificationEntities()?.ToList();
            if (list != null)
            {
                return LoadClassification_InScope.Where(x => list.Any(y => y.GetElementOrCategoryId() == x.GetElementOrCategoryId()));
            }
            else
            {
                return LoadClassification_InScope;
            }
        }

        #endregion
        #endregion

        #region GetOnly PropertyItemBags
        /// <summary>
        /// Each of these getters is evaluated on every access through
        /// GetPropertyItemsByPropertyType, so reading one for a type with no bag creates an empty
        /// bag for it.
        /// </summary>
        public IEnumerable<IPropertyItem> FillPatterns_InScope => GetPropertyItemsByPropertyType(MelreNix.Model.PropertyType.FillPattern);
        public IEnumerable<IPropertyItem> FillPatterns_All => GetPropertyItemsByPropertyType(MelreNix.Model.PropertyType.FillPattern, false);
        public IEnumerable<IPropertyItem> LinePatterns_InScope => GetPropertyItemsByPropertyType(MelreNix.Model.PropertyType.LinePattern);
        public IEnumerable<IPropertyItem> LinePatterns_All => GetPropertyItemsByPropertyType(MelreNix.Model.PropertyType.LinePattern, false);
        public IEnumerable<IPropertyItem> ExternalFamilies_InScope => GetPropertyItemsByPropertyType(MelreNix.Model.PropertyType.ExternalFamily);

        /// <summary>
        /// IsFamilySymbol splits external-family entries into types (true) and families (false);
        /// both views are computed lazily over the in-scope set.
        /// </summary>
        public IEnumerable<IPropertyItem> ExternalFamilies_InScope_OnlyTypes => ExternalFamilies_InScope.Where(x => x.UPI.IsFamilySymbol);
        public IEnumerable<IPropertyItem> ExternalFamilies_InScope_OnlyFamilies => ExternalFamilies_InScope.Where(x => !x.UPI.IsFamilySymbol);
        public IEnumerable<IPropertyItem> ExternalFamilies_All => GetPropertyItemsByPropertyType(MelreNix.Model.PropertyType.ExternalFamily, false);
        public IEnumerable<IPropertyItem> ExternalFamilies_All_OnlyFamilies => ExternalFamilies_All.Where(x => !x.UPI.IsFamilySymbol);
        public IEnumerable<IPropertyItem> SystemFamilies_InScope => GetPropertyItemsByPropertyType(MelreNix.Model.PropertyType.SystemFamily);
        public IEnumerable<IPropertyItem> SystemFamilies_All => GetPropertyItemsByPropertyType(MelreNix.Model.PropertyType.SystemFamily, false);
        public IEnumerable<IPropertyItem> Subcategory_InScope => GetPropertyItemsByPropertyType(MelreNix.Model.PropertyType.Subcategory);
        public IEnumerable<IPropertyItem> Subcategory_All => GetPropertyItemsByPropertyType(MelreNix.Model.PropertyType.Subcategory, false);
        public IEnumerable<IPropertyItem> LineStyle_InScope => GetPropertyItemsByPropertyType(MelreNix.Model.PropertyType.LineStyle);
        public IEnumerable<IPropertyItem> LineStyle_All => GetPropertyItemsByPropertyType(MelreNix.Model.PropertyType.LineStyle, false);
        public IEnumerable<IPropertyItem> Material_InScope => GetPropertyItemsByPropertyType(MelreNix.Model.PropertyType.Material);
        public IEnumerable<IPropertyItem> Material_All => GetPropertyItemsByPropertyType(MelreNix.Model.PropertyType.Material, false);
        public IEnumerable<IPropertyItem> SharedParameter_InScope => GetPropertyItemsByPropertyType(MelreNix.Model.PropertyType.SharedParameter);
        public IEnumerable<IPropertyItem> SharedParameter_All => GetPropertyItemsByPropertyType(MelreNix.Model.PropertyType.SharedParameter, false);
        public IEnumerable<IPropertyItem> ProjectParameter_InScope => GetPropertyItemsByPropertyType(MelreNix.Model.PropertyType.ProjectParameter);
        public IEnumerable<IPropertyItem> ProjectParameter_All => GetPropertyItemsByPropertyType(MelreNix.Model.PropertyType.ProjectParameter, false);
        public IEnumerable<IPropertyItem> ViewTemplate_InScope => GetPropertyItemsByPropertyType(MelreNix.Model.PropertyType.ViewTemplate);
        public IEnumerable<IPropertyItem> ViewTemplate_All => GetPropertyItemsByPropertyType(MelreNix.Model.PropertyType.ViewTemplate, false);
        public IEnumerable<IPropertyItem> ViewFilter_InScope => GetPropertyItemsByPropertyType(MelreNix.Model.PropertyType.ViewFilter);
        public IEnumerable<IPropertyItem> ViewFilter_All => GetPropertyItemsByPropertyType(MelreNix.Model.PropertyType.ViewFilter, false);
        public IEnumerable<IPropertyItem> LoadClassification_InScope => GetPropertyItemsByPropertyType(MelreNix.Model.PropertyType.LoadClassification);
        public IEnumerable<IPropertyItem> LoadClassification_All => GetPropertyItemsByPropertyType(MelreNix.Model.PropertyType.LoadClassification, false);


        #endregion

        /// <summary>
        /// Walks bags in the order they were added to PropertyItemBags and yields only those whose
        /// type GlobalSync reports as syncable; a bag whose InScope or AllItems is null is not
        /// guarded here.
        /// </summary>
        public IEnumerable<IPropertyItem> GetAllSyncablePropertyItems(bool inScopeOnly = true)
        {
            foreach (var item in PropertyItemBags)
            {
                if (global::Soap.GlobalSync.IsSyncablePropertyType(item.PropertyType))
                {
                    if (inScopeOnly)
                    {
                        foreach (var p in item.InScope)
                        {
                            yield return p;
                        }
                    }
                    else
                    {
                        foreach (var p in item.AllItems)
                        {
                            yield return p;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Bags whose chosen collection is null or empty are skipped before enumeration, so the
        /// collection is walked once by Any and again when its items are yielded.
        /// </summary>
        public IEnumerable<IPropertyItem> GetAllPropertyItems(bool inScopeOnly = true)
        {
            if (inScopeOnly)
            {
                foreach (var item in PropertyItemBags.Where(x => x.InScope?.Any() == true))
                {
                    foreach (var p in item.InScope)
                    {
                        yield return p;
                    }
                }
            }
            else
            {
                foreach (var item in PropertyItemBags.Where(x => x.AllItems?.Any() == true))
                {
                    foreach (var p in item.AllItems)
                    {
                        yield return p;
                    }
                }
            }
        }

        /// <summary>
        /// Only items that carry a processing payload and whose mapping is existing and unchanged
        /// are detached; the candidates are copied to a list first, so detaching does not act on
        /// the sequence being read.
        /// </summary>
        public void DetachSavedMappings(GuardianPropertyManager GPM, bool setAllowThisTime = true)
        {
            List<IPropertyItem> guardianProperty = GetAllPropertyItems()?.Where(x => x.HasProcessingPayload)?.ToList();

            // BeginSuspension returns whether this call started a suspension; with no manager the
            // flag stays false and nothing is ended later.
            bool isSuspended = GPM?.BeginSuspension_ReassessRenameCandidates() ?? false;
            try
            {
                foreach (var prop in guardianProperty)
                {
                    if (prop?.IsExistingAndUnchangedMapping == true)
                    {
                        prop.DetachMapping(GPM, setAllowThisTime, false);
                    }
                }
            }
            finally
            {
                // Runs even if a detach throws, and ends the suspension only when this call began
                // it, so a suspension opened by an outer caller is left in place.
                if (isSuspended) GPM?.EndSuspension_ReassessRenameCandidates();
            }
        }

        /// <summary>
        /// Detaches every item that carries a processing payload, whatever its mapping state; the
        /// query stays lazy, so bags are read while the detaches run.
        /// </summary>
        public void DetachAllMappings(GuardianPropertyManager GPM, bool setAllowThisTime = true)
        {
            var guardianProperty = GetAllPropertyItems()?.Where(x => x.HasProcessingPayload);
            bool isSuspended = GPM?.BeginSuspension_ReassessRenameCandidates() ?? false;
            try
            {
                foreach (var prop in guardianProperty)
                {
                    prop?.DetachMapping(GPM, setAllowThisTime, false);
                }
            }
            finally
            {
                if (isSuspended) GPM?.EndSuspension_ReassessRenameCandidates();
            }
        }


        #region Entity lifeCycle resolution
        /// <summary>
        /// CreateEntity receives true as validateForMappingRules. A Revit item is added only when
        /// its element or category still resolves in the current Revit document; a cloud item is
        /// added with no backing object. The out value from AddItem is discarded.
        /// </summary>
        public virtual void PopulateSubset(List<UniversalPropertyInfo> propertyItemUPI)
        {
            bool returnValue;
            bool arePresumedScopeItems = true;
            foreach (var pii in propertyItemUPI)
            {
                if (pii != null)
                {
                    IPropertyItem propertyEntity = CreateEntity(pii, arePresumedScopeItems);
                    if (propertyEntity != null)
                    {
                        if (!propertyEntity.IsCloudProperty)
                        {
                            Document revitDocument = DocumentWrapper?.GetRevitDocument();
                            object revitElementOrCategory = propertyEntity.GetRevitElementOrCategory(revitDocument);
                            if (revitElementOrCategory != null) //without element or category, no point adding
                            {
                                GetBagFor(pii.PropertyType).AddItem(propertyEntity, true, out returnValue, false, revitElementOrCategory);
                            }
                        }
                        else
                        {
                            GetBagFor(pii.PropertyType).AddItem(propertyEntity, true, out returnValue, false, null);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the flag that GetElement_InscopeElementOrCategories_IsItemListComplete reports,
        /// creating the bag first if needed.
        /// </summary>
        public virtual void MarkBagToComplete(MelreNix.Model.PropertyType propertyType)
        {
            GetBagFor(propertyType).IsItemsListComplete = true;
        }

        /// <summary>
        /// Null or empty input does nothing. For each item a fresh UPI is built from its cloud
        /// property, or from its Revit data object only when EnsureIsValidItem passes; a built UPI
        /// replaces the old one, otherwise the item is reported removed and dropped from its bag.
        /// The update notice then goes out with the whole list, removed items included.
        /// </summary>
        public virtual void HandlePropertyUPIInvalidated(List<IPropertyItem> updatedPropertyItems, bool removeFromCache)
        {

            if (updatedPropertyItems != null && updatedPropertyItems.Any())
            {
                foreach (IPropertyItem pi in updatedPropertyItems)
                {
                    UniversalPropertyInfo newUPI = null;
                    if (pi.IsCloudProperty)
                    {
                        newUPI = UniversalPropertyInfo.Create(pi.GetCloudProperty());
                    }
                    else
                    {
                        if (pi.EnsureIsValidItem())
                        {
                            newUPI = UniversalPropertyInfo.Create(pi.GetDataObject(), DocumentWrapper.GetRevitDocument(), true, false);
                        }
                    }
                    if (newUPI != null)
                    {
                        pi.ReplaceUPI(newUPI);
                    }
                    else
                    {
                        HandlePropertyRemoved(pi, removeFromCache);
                    }
                }
                HandlePropertyUPIUpdated(updatedPropertyItems);
            }
        }


        /// <summary>
        /// Forwards to the context's GuardianPropertyManager; does nothing when there is no context
        /// or manager.
        /// </summary>
        public virtual void HandlePropertyUPIUpdated(List<IPropertyItem> updatedPropertyItems)
        {
            Context?.GuardianPropertyManager?.HandlePropertiesUpdated(updatedPropertyItems);
        }


        /// <summary>
        /// The manager is told first, while the items are still in their bags; each item is then
        /// removed from its bag one by one.
        /// </summary>
        public virtual void HandlePropertiesRemoved(List<IPropertyItem> propertyItemRemoved, bool removeFromCache)
        {
            Context?.GuardianPropertyManager?.HandlePropertiesRemoved(propertyItemRemoved, removeFromCache);
            propertyItemRemoved.ForEach(x => RemoveFromBag(x));
        }

        /// <summary>
        /// Single-item form of HandlePropertiesRemoved, wrapping the item in a one-element list for
        /// the manager before removing it from its bag.
        /// </summary>
        public virtual void HandlePropertyRemoved(IPropertyItem propertyRemoved, bool removeFromCache)
        {
            Context?.GuardianPropertyManager?.HandlePropertiesRemoved(new List<IPropertyItem> { propertyRemoved }, removeFromCache);
            RemoveFromBag(propertyRemoved);
        }
        #endregion END OF Entity Lifecycle resolution


        #region Cache manipulation

        /// <summary>
        /// Branches on the runtime type, so any other manager type does nothing. Revit entities
        /// without a change record first consult the given changesets, and a non-null result there
        /// counts as covered; the rest get an Added record from SoapApplication, assigned only when
        /// one comes back.
        /// </summary>
        public virtual void EnsureChangeRecords(IEnumerable<IPropertyItem> entitiesToEnsure, List<IChangeset> fromExistingChangesets = null)
        {
            if (this is RevitDocumentEntityManager)
            {
                foreach (var pi in entitiesToEnsure)
                {
                    if (pi is RevitEntity && (pi as RevitEntity).ChangeRecord == null)
                    {
                        if (fromExistingChangesets != null && (pi as RevitEntity).GetChangeRecord(fromExistingChangesets) != null)
                        {
                            continue;
                        }

                        var changeRecord = global::Soap.Revit.Applications.SoapApplication.GetChangeRecordForElement(DocumentWrapper.GetRevitDocument(), pi.GetElementOrCategoryId(), MelreNix.Analytics.POCO.ChangeType.Added, true, null, false);
                        if (changeRecord != null)
                        {
                            (pi as RevitEntity).ChangeRecord = changeRecord;
                        }
                    }
                }
            }

            // Cloud branch: every item without a change record gets an Added record looked up in
            // the cloud document by its cloud property unique id, assigned only when one comes
            // back.
            if (this is CloudDocumentEntityManager)
            {
                foreach (var pi in entitiesToEnsure)
                {
                    if (pi.ChangeRecord == null)
                    {
                        var changeRecord = Models.CloudPropertyChangeRecordV2.GetChangeRecordForElement(DocumentWrapper.GetCloudDocument(), pi.GetCloudPropertyUniqueId(), MelreNix.Analytics.POCO.ChangeType.Added);
                        if (changeRecord != null)
                        {
                            pi.ChangeRecord = changeRecord;
                        }
                    }
                }
            }
        }

        #endregion
    }



}
