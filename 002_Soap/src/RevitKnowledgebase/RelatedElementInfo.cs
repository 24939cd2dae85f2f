/*
 * Wraps one related item (a Revit element, category or ElementId, or some other object such as a
 * cloud property, parameter definition or graphics-override tuple) as a groupable entry with a
 * group caption and a data caption. Create is the usual entry point: it resolves an ElementId to
 * an element or category, and the private constructor builds a RevitObject and detects a
 * PropertyType. DetermineCaption then fills the captions through a chain of formatters, each
 * returning a (group, data) tuple or null so the next one is tried. CreateList uses AreEqual to
 * drop duplicates, and ElementRefId lazily assigns an export id, drawing on a static counter
 * shared by all instances for items without a Revit id.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Soap.Extensions;
using Soap.LoadIntersepter.InterseptedElements;
using Soap.Model;
using Soap.Properties;
using Soap.RevitKnowledgebase.Tuples;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using MelreNix.Model;
using Soap.Models;

namespace Soap.RevitKnowledgebase
{
    /// <summary>
    /// Entry in a grouped list of related items. The wrapped object lives either in RevitObject or
    /// in NonRevitElementObject; MainObject picks whichever applies, preferring the Revit side.
    /// </summary>
    [Serializable]
    public class RelatedElementInfo : IGroupableItem
    {
        /// <summary>
        /// Cache behind ElementRefId; stays empty until that property is first read.
        /// </summary>
        private string elementRefId; 

        public RevitObject RevitObject { get; set; }
        /// <summary>
        /// Null unless the entry was flagged as a cloud object and the wrapped object really is a
        /// CloudProperty.
        /// </summary>
        public CloudProperty CloudObject => IsCloudObject ? NonRevitElementObject as CloudProperty : null;
        public object NonRevitElementObject { get; set; }
        /// <summary>
        /// Gives the Revit element or category when a RevitObject is set, otherwise the raw
        /// non-Revit object (possibly null).
        /// </summary>
        public object MainObject => RevitObject != null ? (object)RevitObject.ElementOrCategory : NonRevitElementObject;
        
        public PropertyType? PropertyType { get; set; } = null;
        /// <summary>
        /// Enum name of the property type, or the fixed marker "x-non-prop" when no type was
        /// detected or assigned.
        /// </summary>
        public string PropertyTypeCaption => PropertyType.HasValue ? PropertyType.ToString() : "x-non-prop";

        private Document Document { get; set; }
        /// <summary>
        /// True only for a wrapped Revit element that is neither an ElementType nor a Family.
        /// Categories, bare ids and non-Revit objects all give false, which is what the instance
        /// filters below rely on.
        /// </summary>
        public bool IsInstance => RevitObject?.Element != null &&
                                  !(RevitObject.Element is ElementType) &&
                                  !(RevitObject.Element is Family);

        public bool IsFamily => this.MainObject is Family;
        
        public bool IsCloudObject { get; set; } = false;

        public string GroupCaption { get; set; }

        public string DataCaption { get; set; }

        /// <summary>
        /// Combined caption used by AreEqual for non-Revit entries and by ToString. Null parts
        /// concatenate as empty, so an entry without captions yields " :: ".
        /// </summary>
        public string CompositeCaption => GroupCaption + " :: " + DataCaption;

        public string GroupDescription => GroupCaption;

        public string DataDescription => DataCaption;

        /// <summary>
        /// True for every non-Revit entry; for Revit entries it reflects whether the wrapped Revit
        /// object is still valid.
        /// </summary>
        public bool IsNonRevitObjectOrAValid => RevitObject == null || RevitObject.IsValidObject;
        
        /// <summary>
        /// Computes the export id once and keeps it, so a "Custom-" number is taken from the shared
        /// counter only on the first read for this instance.
        /// </summary>
        public string ElementRefId
        {
            get
            {
                if (string.IsNullOrEmpty(elementRefId))
                {
                    elementRefId = GetExportId();
                }
                return elementRefId;
            }
        }

        /// <summary>
        /// Shared by all instances and not reset here, so "Custom-" numbers keep rising for the
        /// life of the process.
        /// </summary>
        public static int ElementRefCounter = 0;
        /// <summary>
        /// Returns the cached id if one exists. Otherwise it builds "Revit-" plus the derived id
        /// value when the Revit object has one (derived id 12345 gives "Revit-12345"), and falls
        /// back to "Custom-" plus the next counter value (with the counter at 0 the first such
        /// entry gets "Custom-1"). Each fallback call advances the counter.
        /// </summary>
        internal string GetExportId()
        {
            int getNextNonRevitElementId()
            {
                return ++ElementRefCounter;
            }

            if (string.IsNullOrEmpty(elementRefId))
            {
                if (RevitObject != null)
                {
                    // A RevitObject with no DerivedId falls through to the custom numbering, like
                    // a non-Revit item.
                    long? rDerivedId = RevitObject.DerivedId?.GetIdValue();
                    if (rDerivedId != null)
                    {
                        return "Revit-" + rDerivedId;
                    }
                }
                return "Custom-" + getNextNonRevitElementId();
            }
            return elementRefId;
        }

        /// <summary>
        /// Sorts the incoming object into the Revit or non-Revit side. Elements, categories and
        /// ElementIds get a RevitObject and a detected property type. Anything else is stored as
        /// is, and only a CloudProperty also sets IsCloudObject and takes its property type from
        /// the cloud data.
        /// </summary>
        private RelatedElementInfo(Document document, object Obj, string customName)
        {
            Document = document;

            if (Obj is Element || Obj is Category)
            {
                RevitObject = RevitObject.Create(Obj, document, customName);
                PropertyType = DetectPropertyType(document, RevitObject.ElementOrCategory);
                // Subcategories and line styles are re-pointed at the Category whose id equals the
                // derived id, so later formatting sees a Category (for example its Parent) and not
                // the GraphicsStyle-like element. -1 is passed when there is no derived id, and
                // the swap happens only if a category is found.
                if (PropertyType == MelreNix.Model.PropertyType.Subcategory || PropertyType == MelreNix.Model.PropertyType.LineStyle)
                {
                    Category cat = document.GetCategoryOrNull(RevitObject.DerivedId?.GetIdValue() ?? -1);
                    if (cat != null)
                    {
                        RevitObject.ElementOrCategory = cat;
                    }
                }
            }
            else if (Obj is ElementId)
            {
                // A bare ElementId with no matching element or category ends up here when Create
                // passes it through, so RevitObject wraps just the id.
                RevitObject = RevitObject.Create(Obj as ElementId, document, customName);
                PropertyType = DetectPropertyType(document, RevitObject.ElementOrCategory);
                if (PropertyType == MelreNix.Model.PropertyType.Subcategory || PropertyType == MelreNix.Model.PropertyType.LineStyle)
                {
                    Category cat = document.GetCategoryOrNull(RevitObject.DerivedId?.GetIdValue() ?? -1);
                    if (cat != null)
                    {
                        RevitObject.ElementOrCategory = cat;
                    }
                }
            }
            else
            {
                NonRevitElementObject = Obj;
                if(Obj is CloudProperty cloudProperty)
                {
                    IsCloudObject = true;
                    // The cloud property's type value is cast straight onto the local enum, so the
                    // two must share numeric values.
                    PropertyType = (PropertyType)cloudProperty.PropertyType.Value;
                }
            }

        }

        /// <summary>
        /// Returns false whenever either side is null, even when both are. For Revit entries the
        /// property types must match only when both are known; the objects themselves are compared
        /// by RevitObject.AreEqual. Other entries are equal when their composite captions match,
        /// and missing captions are computed first, so the call can change both arguments.
        /// </summary>
        public static bool AreEqual(RelatedElementInfo x, RelatedElementInfo y)
        {
            if (x == null || y == null)
            {
                return false;
            }

            if (x.RevitObject != null)
            {
                // A known type against an unknown one does not block equality; only two differing
                // known types do.
                if (x.PropertyType != null && y.PropertyType != null && x.PropertyType != y.PropertyType)
                {
                    return false;
                }
                return RevitObject.AreEqual(x.RevitObject, y.RevitObject);
            }
            else
            {
                // Caption comparison needs filled captions; without this, two uncaptioned but
                // different objects would both read " :: " and compare equal.
                if (string.IsNullOrEmpty(x.DataDescription))
                {
                    x.DetermineCaption();
                }
                if (string.IsNullOrEmpty(y.DataDescription))
                {
                    y.DetermineCaption();
                }
                
                return string.Equals(x.CompositeCaption, y.CompositeCaption);
            }
        }

        /// <summary>
        /// Thin wrapper that turns the list into grouped flat wrappers for display.
        /// </summary>
        public static List<GroupedFlatWrapper<RelatedElementInfo>> CreateFlatList(List<RelatedElementInfo> relatedElementList)
        {
            return GroupedFlatWrapper<RelatedElementInfo>.CreateFlatList(relatedElementList);
        }

        /// <summary>
        /// Builds an entry from any supported input. An existing RelatedElementInfo is returned
        /// unchanged and every other argument is ignored. An ElementId is resolved first to an
        /// element, then to a category with the same id value, and otherwise kept as a bare id.
        /// ElementIds and Elements need a document and yield null without one; every other input is
        /// wrapped even when the document is null.
        /// </summary>
        public static RelatedElementInfo Create(Document document, object o, bool determineCaption = true, PropertyType? propertyType = null, string customName = null, bool includeCategoyForInstance = true)
        {
            RelatedElementInfo relatedElement = null;
            if (o is RelatedElementInfo)
            {
                return o as RelatedElementInfo;
            }
            if (o is ElementId)
            {
                if (document == null)
                {
                    return null;
                }
                Element element = document.GetElement(o as ElementId);
                if (element != null)
                {
                    relatedElement = new RelatedElementInfo(document, element, customName);
                }
                else
                {
                    // Some ids, such as subcategory ids, name a Category and not an Element, so
                    // GetElement returns null for them.
                    Category category = document.GetCategoryOrNull((o as ElementId).GetIdValue());
                    if (category != null)
                    {
                        relatedElement = new RelatedElementInfo(document, category, customName);
                    }
                    else
                    {
                        relatedElement = new RelatedElementInfo(document, o, customName);
                    }
                }
            }
            else if (o is Element)
            {
                if (document == null)
                {
                    return null;
                }
                relatedElement = new RelatedElementInfo(document, o, customName);
            }
            else
            {
                relatedElement = new RelatedElementInfo(document, o, customName);
            }

            // Captions are built before the fallback property type below is applied;
            // FormatElementInfo detects the type again from the Revit object and does not read
            // this field.
            if (relatedElement != null && determineCaption)
            {
                relatedElement.DetermineCaption(includeCategoyForInstance);
            }

            // The caller's type is only a fallback: a type detected from the object, or taken from
            // a cloud property, is kept.
            if(relatedElement.PropertyType == null && propertyType != null)
            {
                relatedElement.PropertyType = propertyType;
            }
            return relatedElement;
        }
        /// <summary>
        /// Swaps the wrapped object in place, following the constructor's rules, but an explicit
        /// propertyType replaces detection for Revit objects. Captions are always recomputed at the
        /// end.
        /// </summary>
        public void ReplaceMainObject(Document document, object Obj, string customName = null, PropertyType? propertyType = null)
        {
            if (Obj is Element || Obj is Category)
            {
                RevitObject = RevitObject.Create(Obj, document, customName);

                if (propertyType.HasValue)
                {
                    PropertyType = propertyType.Value;
                }
                else
                {
                    PropertyType = DetectPropertyType(document, RevitObject.ElementOrCategory);
                }

                // As in the constructor, subcategory and line-style entries are re-pointed at
                // their Category when one exists for the derived id.
                if (PropertyType == MelreNix.Model.PropertyType.Subcategory || PropertyType == MelreNix.Model.PropertyType.LineStyle)
                {
                    var rDerivedId = document.GetCategoryOrNull(RevitObject.DerivedId?.GetIdValue() ?? -1);
                    if (rDerivedId != null)
                    {
                        RevitObject.ElementOrCategory = rDerivedId;
                    }
                }
            }
            else if (Obj is ElementId)
            {
                RevitObject = RevitObject.Create(Obj as ElementId, document, customName);
                if (propertyType.HasValue)
                {
                    PropertyType = propertyType.Value;
                }
                else
                {
                PropertyType = DetectPropertyType(document, RevitObject.ElementOrCategory);
                }

                if (PropertyType == MelreNix.Model.PropertyType.Subcategory || PropertyType == MelreNix.Model.PropertyType.LineStyle)
                {
                    Category cat = document.GetCategoryOrNull(RevitObject.DerivedId?.GetIdValue() ?? -1);
                    if (cat != null)
                    {
                        RevitObject.ElementOrCategory = cat;
                    }
                }
            }
            else
            {
                // This branch only replaces NonRevitElementObject. It does not set IsCloudObject
                // or PropertyType, and MainObject still prefers a RevitObject if one was set
                // before.
                NonRevitElementObject = Obj;
            }
            DetermineCaption();
        }
        /// <summary>
        /// Builds entries for each input object, keeping only the first of any group that AreEqual
        /// treats as equal. A null sequence yields an empty list. Each pass compares against all
        /// entries kept so far, so the work grows with the square of the input size. The
        /// propertyType argument is only a fallback for entries whose type cannot be detected.
        /// </summary>
        public static List<RelatedElementInfo> CreateList(Document document, IEnumerable<object> obj, PropertyType? propertyType = null, bool determineCaption = false)
        {
            List<RelatedElementInfo> relatedElementInfos = new List<RelatedElementInfo>();

            if (obj != null)
            {
                foreach (object o in obj )
                {
                    RelatedElementInfo relatedElementInfo = RelatedElementInfo.Create(document, o, determineCaption, propertyType);

                    // Each new entry is compared against all entries kept so far; for non-Revit
                    // entries this comparison fills their captions as a side effect.
                    if (!relatedElementInfos.Any(x => AreEqual(x, relatedElementInfo)))
                    {
                        // Kept entries always get captions, whatever determineCaption said, so the
                        // returned list is ready to display.
                        relatedElementInfo.DetermineCaption();
                        relatedElementInfos.Add(relatedElementInfo);
                    }
                }
            }
            return relatedElementInfos;
        }

        /// <summary>
        /// Caption of the first selected element, or null when the sequence is null or empty.
        /// </summary>
        internal static string GetRelatedElementCaption(IEnumerable<Soap.LoadIntersepter.InterseptedElements.SoapElementBase> SelectedElements)
        {
            if (SelectedElements != null && SelectedElements.Count() > 0)
            {
                return SelectedElements.FirstOrDefault().Caption;
            }
            return null;
        }

        /// <summary>
        /// True when at least one wrapped entry is a Revit instance; null wrappers and null data
        /// count as not instances.
        /// </summary>
        internal static bool AreThereFilterGroupedFlatWrapperForInstances(IEnumerable<GroupedFlatWrapper<RelatedElementInfo>> unfiltered)
        {
            if (unfiltered == null)
            {
                return false;
            }
            return unfiltered.Any(x => x?.Data?.IsInstance == true);
        }
        /// <summary>
        /// Lazily yields the derived ids of instance entries, skipping null ids and
        /// InvalidElementId. Nothing is evaluated until the result is enumerated.
        /// </summary>
        internal static IEnumerable<ElementId> FilterGroupedFlatWrapperForInstances(IEnumerable<GroupedFlatWrapper<RelatedElementInfo>> unfiltered)
        {
            return unfiltered.Where(x => x?.Data?.IsInstance == true).Select(x => x?.Data?.RevitObject?.DerivedId)
                .Where(x => x != null && x != Autodesk.Revit.DB.ElementId.InvalidElementId);
        }

        /// <summary>
        /// Recomputes both captions; the flag decides whether instance captions start with their
        /// category name.
        /// </summary>
        public void DetermineCaption(bool includeCategoyForInstance = true)
        { 
            setGroupAndCompositeCaption(includeCategoyForInstance);
        }

        /// <summary>
        /// Leaves the old captions in place when the wrapped Revit object is no longer valid, so an
        /// entry for a deleted element keeps its last text. Non-Revit entries are always
        /// recomputed.
        /// </summary>
        public void RefreshCaption()
        {
            if (RevitObject != null)
            {
                if (RevitObject?.IsValidObject == true)
                {
                    DetermineCaption();
                }
            }
            else
            {
                DetermineCaption();
            }
        }

        /// <summary>
        /// Cloud objects use only the cloud formatter. Other entries try the element formatter,
        /// then the non-element formatter, then the unknown formatter. The last one never returns
        /// null, so that chain always ends with a tuple.
        /// </summary>
        private void setGroupAndCompositeCaption(bool includeCategoyForInstance = true)
        {
            Tuple<string, string> composite = null;
            if (IsCloudObject)
            {
                composite = FormatCloudObjectInfo(Document, this);
            }
            else
            {
                composite = FormatElementInfo(Document, this, includeCategoyForInstance);

                if (composite == null)
                {
                    composite = FormatNonElementInfo(Document, this);
                    if (composite == null)
                    {
                        composite = FormatUnknownElementInfo(Document, this);
                    }
                }
            }
            GroupCaption = composite.Item1;
            DataCaption = composite.Item2;
        }

        /// <summary>
        /// Fixed caption for one id value that has no element or category behind it: that value
        /// maps to the line-pattern group with data caption "Solid". Every other value returns null
        /// so callers can fall back.
        /// </summary>
        public static Tuple<string, string> GetCustomNameForElementId(long idValue)
        {
            string groupCaption = null;
            string dataCaption;

            if (idValue == -3000010)
            {
                groupCaption = SoapInterceptedItemBase.GetTopNodeCaptionByPropertyType(MelreNix.Model.PropertyType.LinePattern);
                dataCaption = "Solid";
            }
            else
            {
                return null;
            }

            return new Tuple<string, string>(groupCaption, dataCaption);
        }

        /// <summary>
        /// Overload that returns null for a null RevitObject and otherwise inspects its element or
        /// category.
        /// </summary>
        public static PropertyType? DetectPropertyType(Document document, RevitObject revitObject)
        {
            return revitObject == null ? null : RelatedElementInfo.DetectPropertyType(document, revitObject.ElementOrCategory);
        }

        /// <summary>
        /// Maps an element or category to a property type by checking types in order; the first
        /// match wins. SharedParameterElement comes before ParameterElement because it derives from
        /// it. Only template views count as view templates. Among ElementTypes, FamilySymbols are
        /// external families and the rest are system families. An element whose own id is also a
        /// category id is treated as a subcategory or line style. The graphics-style and loose
        /// Family checks run only when their flags are set, and since they share one else-if chain,
        /// setting checkGraphicsStyle skips the Family check.
        /// </summary>
        public static PropertyType? DetectPropertyType(Document document, object elementOrCategory, bool allowLooseDetection = false, bool checkGraphicsStyle = false)
        {
            if (elementOrCategory is Material)
            {
                return MelreNix.Model.PropertyType.Material;
            }
            else if (elementOrCategory is FillPatternElement)
            {
                return MelreNix.Model.PropertyType.FillPattern;
            }
            else if (elementOrCategory is LinePatternElement)
            {
                return MelreNix.Model.PropertyType.LinePattern;
            }
            else if (elementOrCategory is SharedParameterElement)
            {
                return MelreNix.Model.PropertyType.SharedParameter;
            }
            else if (elementOrCategory is ParameterElement)
            {
                return MelreNix.Model.PropertyType.ProjectParameter;
            }
            else if (elementOrCategory is ParameterFilterElement)
            {
                return MelreNix.Model.PropertyType.ViewFilter;
            }
            else if (elementOrCategory is ElectricalLoadClassification)
            {
                return MelreNix.Model.PropertyType.LoadClassification;
            }
            else if (elementOrCategory is View && ((View)elementOrCategory).IsTemplate)
            {
                return MelreNix.Model.PropertyType.ViewTemplate;
            }
            else if (elementOrCategory is ElementType)
            {
                return elementOrCategory is FamilySymbol ? MelreNix.Model.PropertyType.ExternalFamily : MelreNix.Model.PropertyType.SystemFamily;

            }
            else if (elementOrCategory is Category)
            {
                var cat = elementOrCategory as Category;
                // A category whose parent is the line-style category is a line style; any other
                // category, including a top-level one with no parent, is reported as a
                // subcategory.
                if (RevitUtils.IsLineStyleCategory((cat as Category)?.Parent?.Id?.GetIdValue()))
                {
                    return MelreNix.Model.PropertyType.LineStyle;
                }
                return MelreNix.Model.PropertyType.Subcategory;
            }
            else if (elementOrCategory is Element && document.GetCategoryOrNull((elementOrCategory as Element).Id.GetIdValue()) != null)
            {
                if (RevitUtils.IsLineStyleCategory(document.GetCategoryOrNull((elementOrCategory as Element).Id.GetIdValue())?.Parent?.Id?.GetIdValue()))
                {
                    return MelreNix.Model.PropertyType.LineStyle;
                }
                return MelreNix.Model.PropertyType.Subcategory;
            }
            else if (checkGraphicsStyle)
            {
                // Graphics styles are classified through their GraphicsStyleCategory, with the
                // same line-style test as for categories. A style with no known category falls
                // through to null.
                var graphicStyle = elementOrCategory as GraphicsStyle;
                if (graphicStyle != null)
                {
                    var cat = document.GetCategoryOrNull(graphicStyle.GraphicsStyleCategory.Id.GetIdValue());
                    if (cat != null)
                    {
                        if (RevitUtils.IsLineStyleCategory(cat?.Parent?.Id?.GetIdValue()))
                        {
                            return MelreNix.Model.PropertyType.LineStyle;
                        }
                        return MelreNix.Model.PropertyType.Subcategory;
                    }
                }
            }
            else if (allowLooseDetection && elementOrCategory is Family)
            {
                // Families are not ElementTypes, so they are only classified here, when loose
                // detection is requested and checkGraphicsStyle is off.
                return MelreNix.Model.PropertyType.ExternalFamily;
            }
            return null;
        }

        /// <summary>
        /// Type-only counterpart of the detection above, comparing exact types, so subclasses such
        /// as a specific ElementType subclass return null. View always maps to ViewTemplate, Family
        /// and FamilySymbol both map to ExternalFamily, and Category maps to Subcategory without a
        /// line-style check.
        /// </summary>
        public static PropertyType? DetectPropertyType<T>()
        {
            if (typeof(T) == typeof(Material))
            {
                return MelreNix.Model.PropertyType.Material;
            }
            else if (typeof(T) == typeof(FillPatternElement))
            {
                return MelreNix.Model.PropertyType.FillPattern;
            }
            else if (typeof(T) == typeof(LinePatternElement))
            {
                return MelreNix.Model.PropertyType.LinePattern;
            }
            else if (typeof(T) == typeof(SharedParameterElement))
            {
                return MelreNix.Model.PropertyType.SharedParameter;
            }
            else if (typeof(T) == typeof(ParameterElement))
            {
                return MelreNix.Model.PropertyType.ProjectParameter;
            }
            else if (typeof(T) == typeof(ParameterFilterElement))
            {
                return MelreNix.Model.PropertyType.ViewFilter;
            }
            else if (typeof(T) == typeof(View))
            {
                return MelreNix.Model.PropertyType.ViewTemplate;
            }
            else if (typeof(T) == typeof(Family) || (typeof(T) == typeof(FamilySymbol)))
            {
                return MelreNix.Model.PropertyType.ExternalFamily;
            }
            else if (typeof(T) == typeof(ElementType))
            {
                return MelreNix.Model.PropertyType.SystemFamily;
            }
            else if (typeof(T) == typeof(Category))
            {
                return MelreNix.Model.PropertyType.Subcategory;
            }
            return null;
        }

        /// <summary>
        /// Last formatter in the chain; it never returns null. It uses the fixed name for the
        /// derived id when one exists. Otherwise it puts the id value under "&lt;unknown&gt;", or
        /// an empty data caption when there is no derived id.
        /// </summary>
        public static Tuple<string, string> FormatUnknownElementInfo(Document document, RelatedElementInfo elementInfo)
        {
            string elementCaption;
            string groupCaption;
            var tuple1 = GetCustomNameForElementId(elementInfo.RevitObject?.DerivedId?.GetIdValue() ?? -1);
            if (tuple1 != null)
            {
                return tuple1;
            }
            else
            {
                groupCaption = "<unknown>";
                elementCaption = $"{elementInfo.RevitObject?.DerivedId?.GetIdValue()}";
            }

            return new Tuple<string, string>(groupCaption, elementCaption); 
        }

        /// <summary>
        /// Captions for objects held outside RevitObject; returns null when there is none, so the
        /// chain moves on. Recognised kinds are checked in order: parameter definitions, the three
        /// graphics-override tuples, family-type parameter usages and family parameters. Anything
        /// else goes to the "Others" group under its ToString text.
        /// </summary>
        public static Tuple<string, string> FormatNonElementInfo(Document document, RelatedElementInfo elementInfo)
        {
            string GroupName;
            string ElementName;

            if(elementInfo.NonRevitElementObject != null)
            {
                var definition = elementInfo.NonRevitElementObject as InternalDefinition;

                if (definition != null)
                {
                    GroupName = Soap.Properties.Resources.RelatedElement_GroupName_ProjectParameters;
                    ElementName = definition.Name;
                }
                else
                {
                    var eleOverride = elementInfo.NonRevitElementObject as ElementVisibilityGraphicsOverrideTuple;
                    if(eleOverride != null)
                    {
                        // The override's view may not resolve; getViewGroupcaption then returns
                        // its plain "View : " fallback.
                        var view = document.GetElement(eleOverride.ViewId);
                        GroupName = getViewGroupcaption(view);
                        // Element override data caption, for example element id 42 gives "Element
                        // Graphics Override : <Element> 42".
                        ElementName = $"" + $"Element Graphics Override : <Element> {eleOverride.ElementId.GetIdValue()}" + $"";
                        return new Tuple<string, string>(GroupName, ElementName);
                    }

                    var catetoryOverride = elementInfo.NonRevitElementObject as CategoryVisibilityGraphicsOverrideTuple;
                    if (catetoryOverride != null)
                    {
                        var view = document.GetElement(catetoryOverride.ViewId);
                        // Uses the category name when the id resolves to a category, otherwise the
                        // numeric id as text.
                        var catName = RevitUtils.GetCategoryOrNull(document, catetoryOverride.CategoryId.GetIdValue())?.Name ?? $"{catetoryOverride.CategoryId.GetIdValue()}";
                        GroupName = getViewGroupcaption(view);
                        ElementName = $"" + $"Category Graphics Override : {catName}" + $"";
                        return new Tuple<string, string>(GroupName, ElementName);
                    }

                    var filterOverride = elementInfo.NonRevitElementObject as FilterVisibilityGraphicsOverrideTuple;
                    if (filterOverride != null)
                    {
                        var view = document.GetElement(filterOverride.ViewId);
                        GroupName = getViewGroupcaption(view);
                        ElementName = $"" + $"Filter Graphics Override : <Element> {filterOverride.FilterId.GetIdValue()}" + $"";
                        return new Tuple<string, string>(GroupName, ElementName);
                    }

                    // Data caption is the family type name plus, when known, the parameter name.
                    // Only instance parameters mark the default type, for example "Type A
                    // (default) : Width"; a type parameter gives "Type A : Width". A blank type
                    // name is shown as "<No type>".
                    if (elementInfo.NonRevitElementObject is FamilyTypeParamUsageTuple tuple)
                    {
                        string typeParamDesc;
                        var typeName = tuple.FamilyType.Name;
                        if (string.IsNullOrWhiteSpace(typeName))
                        {
                            typeName = "<No type>";
                        }
                        var paramName = tuple.FamilyParameter.Definition?.Name;
                        if (tuple.FamilyParameter.IsInstance)
                        {
                            var defaultPart = tuple.IsDefaultType ? " (default)" : string.Empty;
                            if (!string.IsNullOrEmpty(paramName))
                            {
                                typeParamDesc = typeName + defaultPart + " : " + paramName;
                            }
                            else
                            {
                                typeParamDesc = typeName + defaultPart;
                            }
                        }
                        else if (!string.IsNullOrEmpty(paramName))
                        {
                            typeParamDesc = typeName + " : " + paramName;
                        }
                        else
                        {
                            typeParamDesc = typeName;
                        }
                        GroupName = "Family Parameters";
                        ElementName = $"{typeParamDesc}";
                        return new Tuple<string, string>(GroupName, ElementName);
                    }

                    // Uses the parameter's definition name, falling back to its id value as text.
                    if(elementInfo.NonRevitElementObject is FamilyParameter fParam)
                    {
                        var param = fParam.Definition?.Name ?? $"{fParam.Id.GetIdValue()}";
                        GroupName = "Family Parameters";
                        ElementName = $"{param}";
                        return new Tuple<string, string>(GroupName, ElementName);
                    }

                    GroupName = Soap.Properties.Resources.RelatedElement_GroupName_Others;
                    ElementName = $"{elementInfo.NonRevitElementObject}";
                }
            }
            else
            {
                return null;
            }

            return new Tuple<string, string>(GroupName, ElementName);
        }

        /// <summary>
        /// Captions for Revit-backed entries. The property type is detected again from the
        /// RevitObject, so the stored PropertyType is not consulted. Each known type has its own
        /// layout, and the group caption is always that type's top-node label. Without a detected
        /// type, families, instances and bare categories get their own formats. Returns null for a
        /// missing RevitObject and for cases it cannot name, so the non-element formatter is tried
        /// next.
        /// </summary>
        public static Tuple<string, string> FormatElementInfo(Document document, RelatedElementInfo elementInfo, bool includeCategoyForInstance = true)
        {
            string groupCaption;
            string elementCaption;

            RevitObject revitObject = elementInfo.RevitObject;
            PropertyType? detected = RelatedElementInfo.DetectPropertyType(document, revitObject);
            string propertyTypeLabel = SoapInterceptedItemBase.GetTopNodeCaptionByPropertyType(detected);

            string categoryName = String.Empty;
            string mainName = String.Empty;

            if (detected != null)
            {
                switch (detected)
                {
                    case MelreNix.Model.PropertyType.ExternalFamily:
                        GetExternalTypeFormattingParts(document, revitObject, propertyTypeLabel, out groupCaption, out elementCaption);
                        break;
                    case MelreNix.Model.PropertyType.SystemFamily:
                        GetSystemTypeFormattingParts(document, revitObject, propertyTypeLabel, out groupCaption, out elementCaption);
                        break;
                    case MelreNix.Model.PropertyType.Material:
                    case MelreNix.Model.PropertyType.FillPattern:
                    case MelreNix.Model.PropertyType.LinePattern:
                    case MelreNix.Model.PropertyType.ViewTemplate:
                    case MelreNix.Model.PropertyType.ViewFilter:

                        // A custom name wins over the element name, then the id value as text,
                        // then the literal "-1".
                        mainName = revitObject?.CustomName ??
                            revitObject.Element?.Name ??
                            revitObject.DerivedId?.GetIdValue().ToString() ?? "-1";
                        elementCaption = mainName;
                        groupCaption = propertyTypeLabel;

                        elementCaption = elementCaption ?? string.Empty;
                        break;
                    case MelreNix.Model.PropertyType.Subcategory:
                    case MelreNix.Model.PropertyType.LineStyle:


                        // The caption is "Parent : Name", so a subcategory "Common Edges" under
                        // "Walls" reads "Walls : Common Edges". For a category the prefix comes
                        // from GetCategoryName, which gives the parent category. For an element
                        // the parent is found by looking its id up as a category.
                        if (revitObject?.IsCategory == true)
                        {
                            mainName = revitObject?.CustomName ?? revitObject.Category?.Name ?? string.Empty;
                            categoryName = GetNormalizedPart(GetCategoryName(revitObject));
                        }
                        else if (revitObject?.IsElement == true)
                        {
                            mainName = revitObject?.CustomName ?? revitObject.Element?.Name ?? string.Empty;
                            
                            var parentName = revitObject?.CustomName ?? document.GetCategoryOrNull(revitObject.Element?.Id?.GetIdValue() ?? -1)?.Parent?.Name;
                            categoryName = GetNormalizedPart(parentName);
                        }

                        groupCaption = propertyTypeLabel;
                        elementCaption = categoryName + mainName;
                        break;
                    case MelreNix.Model.PropertyType.SharedParameter:
                    case MelreNix.Model.PropertyType.ProjectParameter:

                        // Parameter elements are named through RevitUtils.GetElementName; a null
                        // result becomes an empty data caption.
                        mainName = RevitUtils.GetElementName(revitObject.Element);
                        elementCaption = mainName ?? string.Empty;
                        groupCaption = propertyTypeLabel;
                        break;
                    case MelreNix.Model.PropertyType.LoadClassification:

                        mainName = revitObject?.CustomName ?? revitObject.Element?.Name ?? revitObject.DerivedId?.GetIdValue().ToString() ?? "-1";
                        elementCaption = mainName ?? string.Empty;
                        groupCaption = propertyTypeLabel;
                        break;
                    default:
                        return null;
                }
            }
            else
            {
                if (revitObject != null)
                {
                    if (revitObject.IsElement)
                    {
                        Element element = revitObject.Element;
                        // A Family is not an ElementType, so detection returns null for it and it
                        // is handled here under the Families group.
                        if (element is Family)
                        {
                            var formatted = FormatFamilyElement(revitObject);
                            groupCaption = formatted.Item1;
                            elementCaption = formatted.Item2;
                        }
                        else
                        {
                            GetInstanceFormattingParts(document, element, revitObject, out groupCaption, out elementCaption, includeCategoyForInstance);
                        }
                    }
                    else if (revitObject.IsCategory)
                    {
                        // Undetected categories reuse the subcategory group label and the "Parent
                        // : Name" layout.
                        mainName = revitObject?.CustomName ?? revitObject.Element?.Name ?? string.Empty;
                        categoryName = GetNormalizedPart(GetCategoryName(revitObject));

                        propertyTypeLabel = SoapInterceptedItemBase.GetTopNodeCaptionByPropertyType(MelreNix.Model.PropertyType.Subcategory);

                        groupCaption = propertyTypeLabel;
                        elementCaption = categoryName + mainName;
                    }
                    else
                    {
                        // Neither element nor category: only an id is left. Any id other than
                        // InvalidElementId, including a missing one (which is looked up as -1),
                        // goes to the fixed-name table and may return null.
                        if (elementInfo.RevitObject?.DerivedId != ElementId.InvalidElementId)
                        {
                            return GetCustomNameForElementId(elementInfo.RevitObject?.DerivedId?.GetIdValue() ?? -1);
                        }
                        else if (revitObject.ElementOrCategory != null && !string.IsNullOrEmpty(revitObject.GetName()))
                        {
                            // The type part is the custom name if set, otherwise the runtime type
                            // name of the wrapped object, giving for example "SomeType : Name"
                            // under "Others".
                            string typeInfo = revitObject?.CustomName ?? revitObject.ElementOrCategory?.GetType()?.Name;
                            string actualName = revitObject.GetName();

                            return new Tuple<string, string>(Resources.RelatedElement_GroupName_Others, typeInfo + " : " + actualName);
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
                else
                {
                    return null;
                }
            }

            return new Tuple<string, string>(groupCaption, elementCaption);
        }
        /// <summary>
        /// Cloud counterpart of FormatElementInfo. It trusts the stored PropertyType taken from the
        /// cloud data and returns null when that type is missing or not handled. Names come from
        /// the cloud property's basic info and category details, since there is no Revit element to
        /// read.
        /// </summary>
        public static Tuple<string, string> FormatCloudObjectInfo(Document document, RelatedElementInfo elementInfo)
        {
            string groupCaption;
            string elementCaption;

            CloudProperty cloudProperty = elementInfo.CloudObject;
            PropertyType? detected = elementInfo.PropertyType;
            string propertyTypeLabel = SoapInterceptedItemBase.GetTopNodeCaptionByPropertyType(detected);
            string categoryName = String.Empty;
            string mainName = String.Empty;

            if (detected != null)
            {
                switch (detected)
                {
                    case MelreNix.Model.PropertyType.ExternalFamily:
                        GetCloudExternalTypeFormattingParts(document, cloudProperty, propertyTypeLabel, out groupCaption, out elementCaption);
                        break;
                    case MelreNix.Model.PropertyType.SystemFamily:
                        GetCloudSystemFamilyTypeFormattingParts(document, cloudProperty, propertyTypeLabel, out groupCaption, out elementCaption);
                        break;
                    case MelreNix.Model.PropertyType.SharedParameter:
                    case MelreNix.Model.PropertyType.Material:
                    case MelreNix.Model.PropertyType.FillPattern:
                    case MelreNix.Model.PropertyType.LinePattern:
                    case MelreNix.Model.PropertyType.ViewTemplate:
                    case MelreNix.Model.PropertyType.ViewFilter:
                    case MelreNix.Model.PropertyType.LoadClassification:
                    case MelreNix.Model.PropertyType.ProjectParameter:

                        mainName = cloudProperty.PropertyBasicInfo?.PropertyName;
                        elementCaption = mainName ?? "";
                        groupCaption = propertyTypeLabel;
                        break;
                    case MelreNix.Model.PropertyType.Subcategory:
                    case MelreNix.Model.PropertyType.LineStyle:

                        // Same "Parent : Name" layout as Revit subcategories, with the parent name
                        // read from the cloud line-style details.
                        mainName = cloudProperty.PropertyBasicInfo?.PropertyName;
                        categoryName = cloudProperty?.LineStyleDetails?.ParentCategory?.CategoryName ?? String.Empty;
                        categoryName = GetNormalizedPart(categoryName);

                        groupCaption = propertyTypeLabel;
                        elementCaption = categoryName + mainName;
                        break;
                    default:
                        return null;
                }
            }
            else
            {
                return null;
            }

            return new Tuple<string, string>(groupCaption, elementCaption);

        }
       
        
        /// <summary>
        /// Builds "Category : Family : Type" for family symbols; blank parts drop out through
        /// GetNormalizedPart. For example a Doors symbol of family "Single-Flush" named "0915 x
        /// 2134mm" gives "Doors : Single-Flush : 0915 x 2134mm". A custom organization, when one is
        /// returned, replaces the first two levels. Otherwise annotation symbols are grouped under
        /// the annotation category-type label.
        /// </summary>
        static void GetExternalTypeFormattingParts(Document document, RevitObject revitObject, string propertyTypeLabel, out string groupCaption, out string elementCaption)
        {
            string category = string.Empty;
            string type = string.Empty;
            string instance = string.Empty;

            FamilySymbol symbol = revitObject.Element as FamilySymbol;

            type = symbol?.FamilyName ?? string.Empty;
            instance = revitObject?.CustomName ??
                 RevitUtils.GetElementName(revitObject.Element) ?? string.Empty;
            category = GetCategoryName(revitObject);
            var categoryType = symbol?.Category?.CategoryType;
            // Without a symbol category the type value is CategoryType.Invalid, so no annotation
            // grouping applies.
            int categoryTypeValue = categoryType.HasValue ? ((int)categoryType) : (int)CategoryType.Invalid;
            CustomPropertyOrganizationManager.FamilyOrganizationInfo customOrganizationInfo = CustomPropertyOrganizationManager.GetOrganizationalParent_externalType(categoryTypeValue, symbol?.Category?.Id?.GetIdValue(), category, symbol?.FamilyName, symbol?.Name, revitObject?.CustomName ?? symbol?.GetType()?.Name, false, false);
            if (customOrganizationInfo != null)
            {
                category = customOrganizationInfo.Level1Parent;
                type = customOrganizationInfo.Level2Parent;
            }
            else
            {
                if (categoryTypeValue == (int)CategoryType.Annotation)
                {
                    category = RevitUtils.GetCategoryTypeLabel(CategoryType.Annotation);
                }
            }

            groupCaption = propertyTypeLabel;
            elementCaption = GetNormalizedPart(category) + GetNormalizedPart(type) + instance;
        }

        /// <summary>
        /// System-type version of the same three-part caption. The organization lookup also
        /// receives whether the document is a family document, plus its owner family category and
        /// that category's type. An organization result flagged Skip leaves the default category
        /// and family names in place.
        /// </summary>
        static void GetSystemTypeFormattingParts(Document document, RevitObject revitObject, string propertyTypeLabel, out string groupCaption, out string elementCaption)
        {
            string category = string.Empty;
            string type = string.Empty;
            string instance = string.Empty;

            category = GetCategoryName(revitObject);

            ElementType elementType = revitObject.Element as ElementType;

            type = elementType?.FamilyName ?? string.Empty;
            instance = RevitUtils.GetElementName(revitObject.Element) ?? string.Empty;
            
            var categoryType = elementType?.Category?.CategoryType;
            int categoryTypeValue = categoryType.HasValue ? ((int)categoryType) : (int)CategoryType.Invalid;
            int ownerCatogoryTypeValue = (int)CategoryType.Invalid;
            // Owner family data exists only in family documents; elsewhere the owner category type
            // stays Invalid.
            if (document != null && document.OwnerFamily?.FamilyCategory?.CategoryType != null)
            {
                ownerCatogoryTypeValue = (int)document.OwnerFamily.FamilyCategory.CategoryType;
            }
            CustomPropertyOrganizationManager.FamilyOrganizationInfo customOrganizationInfo = CustomPropertyOrganizationManager.GetOrganizationalParent_systemType(categoryTypeValue, elementType?.Category?.Id?.GetIdValue(), category, elementType?.FamilyName, elementType?.GetType()?.Name, document.IsFamilyDocument, document.OwnerFamily?.FamilyCategoryId?.GetIdValue() ?? -1, ownerCatogoryTypeValue);
            if (customOrganizationInfo != null && !customOrganizationInfo.Skip)
            {
                category = customOrganizationInfo.Level1Parent;
                type = customOrganizationInfo.Level2Parent;
            }

            groupCaption = propertyTypeLabel;
            elementCaption = GetNormalizedPart(category) + GetNormalizedPart(type) + instance;
        }

        /// <summary>
        /// Cloud external family types get only the group label; the data caption is left empty.
        /// </summary>
        static void GetCloudExternalTypeFormattingParts(Document document, CloudProperty cloudProperty, string propertyTypeLabel, out string groupCaption, out string elementCaption)
        {
            groupCaption = propertyTypeLabel;
            elementCaption = string.Empty;
        }

        /// <summary>
        /// Builds "Category : SystemFamily : Name" from the cloud details, with the system family
        /// name derived from its kind. A custom organization result that is not flagged Skip
        /// replaces the first two parts.
        /// </summary>
        static void GetCloudSystemFamilyTypeFormattingParts(Document document, CloudProperty cloudObject, string propertyTypeLabel, out string groupCaption, out string elementCaption)
        {
            string category = cloudObject?.SystemFamilyTypeDetails?.Category?.CategoryName ?? string.Empty;
            string type = RevitUtils.GetSystemFamilyName(cloudObject?.SystemFamilyTypeDetails?.SystemFamilyKind) ?? string.Empty;
            string instance = cloudObject?.PropertyBasicInfo?.PropertyName ?? string.Empty;

            CustomPropertyOrganizationManager.FamilyOrganizationInfo customOrganizationInfo = CustomPropertyOrganizationManager.GetOrganizationalParent_systemType(type, category);
            if (customOrganizationInfo != null && !customOrganizationInfo.Skip)
            {
                category = customOrganizationInfo.Level1Parent;
                type = customOrganizationInfo.Level2Parent;
            }

            groupCaption = propertyTypeLabel;
            elementCaption = GetNormalizedPart(category) + GetNormalizedPart(type) + instance;
        }


        /// <summary>
        /// Instance caption is "Category : Family : Name : &lt;Element&gt; id", grouped under the
        /// owner view's caption or the generic Instances group. For example door 321 of family
        /// "Single-Flush", named "0915 x 2134mm" and not owned by a view, gives "Doors :
        /// Single-Flush : 0915 x 2134mm : &lt;Element&gt; 321" under Instances. The category prefix
        /// is left out when includeCategoyForInstance is false.
        /// </summary>
        static void GetInstanceFormattingParts(Document document, Element element, RevitObject revitObject, out string groupCaption, out string elementCaption, bool includeCategoyForInstance = true)
        {
            string category = string.Empty;
            string type = string.Empty;
            string instance = string.Empty;

            ElementId typeId = element.GetTypeId();
            // For typed elements the family name comes from the type, and the element name is used
            // unless it is empty, in which case the type name stands in.
            if (typeId != null && typeId != ElementId.InvalidElementId)
            {
                Element typeElement = document.GetElement(typeId);
                if (typeElement != null)
                {
                    if (typeElement is FamilySymbol)
                    {
                        type = (typeElement as FamilySymbol).FamilyName;
                    }
                    else if (typeElement is ElementType)
                    {
                        type = (typeElement as ElementType).FamilyName;
                    }

                    if (!string.IsNullOrEmpty(element.Name))
                    {
                        instance = RevitUtils.GetElementName(element);
                    }
                    else
                    {
                        instance = typeElement.Name;
                    }
                }
            }
            else
            {
                // Untyped elements use their own name, with the category name in the family slot.
                instance = element.Name;
                type = GetCategoryName(revitObject);
            }
            if (includeCategoyForInstance && element.Category != null)
            {
                category = GetNormalizedPart(element.Category.Name);
            }

            type = GetNormalizedPart(type);
            instance = GetNormalizedPart(instance);
            
            Element view = null;
            // View-specific elements are grouped under their owner view; model elements have no
            // owner view and fall to the Instances group.
            if (element.OwnerViewId != null && element.OwnerViewId != ElementId.InvalidElementId)
            {
                view = document.GetElement(element.OwnerViewId);
            }
             if (view != null)
            {
                groupCaption = getViewGroupcaption(view);
            }
            else
            {
                groupCaption = Soap.Properties.Resources.RelatedElement_GroupName_Instances;
            }
            // The id suffix keeps captions distinct when several elements share a category, family
            // and name.
            elementCaption = category + type + instance + $"<Element> {element.Id.GetIdValue()}";
        }

        /// <summary>
        /// Group caption for a view: "Category : Name", with sheets also showing their number, for
        /// example "Sheets : A101 - Level 1". Views without a category read "View Template : Name"
        /// or "View : Name", and a null view gives just "View : ".
        /// </summary>
        static string getViewGroupcaption(Element viewElement)
        {
            if (viewElement != null)
            {
                var view = viewElement as View;
                var cat = string.Empty;
                if (viewElement.Category != null)
                {
                    cat = GetNormalizedPart(viewElement.Category.Name);
                    if (viewElement.Category.Id.GetIdValue() == (long)BuiltInCategory.OST_Sheets)
                    {
                        string sheetNumber = string.Empty;
                        // The cast gives null for anything that is not a ViewSheet, so the number
                        // part is then empty and only " - " remains.
                        sheetNumber = $"{((viewElement as ViewSheet)?.SheetNumber)}" + " - ";

                        return cat + sheetNumber + viewElement.Name;
                    }
                    return cat + viewElement.Name;
                }
                else if (view?.IsTemplate == true)
                {
                    return "View Template : " + viewElement.Name;
                }
                else
                {
                    return "View : " + viewElement.Name;
                }
            }
            return "View : ";
        }
        
        /// <summary>
        /// Families are shown under the Families group as "Category : Name", with the custom name
        /// taking precedence over the family's own name.
        /// </summary>
        private static Tuple<string, string> FormatFamilyElement(RevitObject revitObject)
        {
            string categoryName = string.Empty;
            string elementName = string.Empty;

            categoryName = GetCategoryName(revitObject);
            categoryName = GetNormalizedPart(categoryName);
            elementName = revitObject?.CustomName ?? revitObject.GetName(); 
                
            return new Tuple<string, string>(Soap.Properties.Resources.RelatedElement_GroupName_Families, categoryName + elementName);
        }

        /// <summary>
        /// Turns an optional part into a prefix: "Walls" becomes "Walls : ", while null or blank
        /// becomes empty. Callers can then concatenate parts without stray separators.
        /// </summary>
        static string GetNormalizedPart(string part)
        {
            if (!string.IsNullOrWhiteSpace(part))
            {
                part = part + " : ";
            }
            else
            {
                part = string.Empty;
            }

            return part;
        }
        /// <summary>
        /// For a family, the family category; for any other element, the category RevitUtils
        /// reports. For a category it is the parent category, so a subcategory shows its parent.
        /// Empty when nothing applies.
        /// </summary>
        static string GetCategoryName(RevitObject revitObject)
        {
            var element = revitObject.Element;

            if (revitObject.IsElement)
            {
                if (revitObject.Element is Family)
                {
                    return (revitObject.Element as Family)?.FamilyCategory?.Name ?? string.Empty;
                }
                else
                {
                    return RevitUtils.GetElementCategory(revitObject.Element)?.Name ?? string.Empty;
                }
            }
            else if (revitObject.IsCategory)
            {
                return revitObject.Category?.Parent?.Name ?? string.Empty;


            }

            return string.Empty;
        }


        /// <summary>
        /// Shows the composite "Group :: Data" caption, as computed at the last caption update.
        /// </summary>
        public override string ToString()
        {
            return CompositeCaption;
        }


    }
}
