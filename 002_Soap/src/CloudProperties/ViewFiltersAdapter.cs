/*
 * Converts Revit view filters (ParameterFilterElement) into cloud property records and back, and
 * links the parameters their rules use to registered property items. Export runs
 * GetCloudPropertyForRevitViewFilter → GetViewFilterPropertyDetails →
 * GetFilterRuleSet/GetFilterRules, which walk Revit's logical filters into a tree of
 * GuardianFilterRuleSet nodes holding GuardianFilterRule records. Import runs CreateNewViewFilter
 * or UpdateViewFilterInProject → CreateElementLogicalFilter → CreateElementFilters →
 * CreateRevitFilterRules, which rebuild a LogicalAndFilter or LogicalOrFilter from that tree. Rule
 * values travel as strings: numbers in invariant culture and element ids as element names, which
 * GetElementId turns back into ids. Parameters with ids above 1 are matched by name on import, so
 * rules still work in a document whose parameter ids differ. The class keeps no state of its own
 * and works only on the document and objects passed in.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.Revit.DB;
using MelreNix.Model;
using Soap.Extensions;
using Soap.Revit;
using Soap.Revit.Applications;
using Soap.Models;
using Soap.Utils;
using Soap.Mapping;
using Soap.Mapping.ClientModel;
using Soap.GuardianDTOContract;
using Soap.GuardianPropertyContract;
using Soap.GuardianLists;
using Soap.LoadIntersepter.RevitKnowledgebase;
using Soap.NewDocLoader;
using Soap.NewDocLoader.DocumentLevel;
namespace Soap.CloudProperties
{
    /// <summary>
    /// Class to convert Guardian ViewFilter classes to Revit ViewFilter classes and vice-versa.
    /// </summary>
    public class ViewFiltersAdapter
    {
        #region < ViewFilters GETs >

        /// <summary>
        /// Get basic ViewFilter information for all ViewFilters in the current Revit project.
        /// </summary>
        /// <param name="document">Revit active document.</param>
        /// <returns>Returns a list of ViewFilters in the current Revit file.</returns>
        public static List<ViewFilterLight> GetAllViewFilterLightList(Autodesk.Revit.DB.Document document)
        {
            // The ?. operators make the result null, not empty, when the store returns null. Each
            // entry carries the filter's id value, its name and the id values of its categories,
            // and CategoryIds is null when GetCategories returns null.
            return ElementStore.GetAllViewFilters(document)
                ?.Select(x => new ViewFilterLight()
                {
                    Id = x.Id.GetIdValue(),
                    Name = x.Name,
                    CategoryIds = x.GetCategories()?.Select(c => c.GetIdValue()).ToList()
                })?.ToList();
        }
        #endregion

        #region < ViewFilters methods for saving/updating to cloud >

        /// <summary>
        ///     Get a cloud custom property representation of this Revit ParameterFilterElement.
        /// </summary>
        /// <returns>Returns a cloud custom property for Revit ViewFilter.</returns>
        public static CloudProperty GetCloudPropertyForRevitViewFilter(ParameterFilterElement parameterFilterElement, 
            DocumentEntityManagerBase documentEntityManager = null, Autodesk.Revit.DB.Document document = null)
        {
            // A null element gives null rather than an empty property, so callers must check the
            // result before using it.
            if (parameterFilterElement == null)
                return null;

            // An explicit document takes precedence over the one held by the manager. If both are
            // null, the element's own document is used.
            if (document is null)
                document = documentEntityManager?.DocumentWrapper?.GetRevitDocument() ?? parameterFilterElement.Document;

            // The record is always marked not deleted and typed ViewFilter. ParameterCollection
            // starts empty, and the rule content is carried in ViewFilterDetails instead, built
            // from the element's categories and element filter.
            var viewFilterCloudProperty = new CloudProperty
            {
                PropertyBasicInfo = new PropertyBasicInfo
                {
                    PropertyName = parameterFilterElement?.Name ?? null,
                    IsDeleted = false
                },
                PropertyType = (int?)MelreNix.Model.PropertyType.ViewFilter,
                ViewFilterDetails = GetViewFilterPropertyDetails(document, parameterFilterElement),
                ParameterCollection = new()
            };

            // Associations are built after the details exist because they are read from
            // ViewFilterDetails.FilterRuleSet. With a null manager they are still created from the
            // rules, but they are not resolved, since neither manager type matches.
            InitializeViewFilterPropertyAssociations(viewFilterCloudProperty, parameterFilterElement, documentEntityManager);

            return viewFilterCloudProperty;
        }

        /// <summary>
        /// Creates a new Revit ViewFilter based on a given cloud property for ViewFilter.
        /// </summary>
        /// <param name="document">Revit document.</param>
        /// <param name="viewFilterCloudProperty">Cloud custom property for ViewFilter.</param>
        /// <returns>Returns the new created ViewFilter.</returns>
        public static Autodesk.Revit.DB.ParameterFilterElement CreateNewViewFilter(Autodesk.Revit.DB.Document document, CloudProperty viewFilterCloudProperty)
        {
            // Each guard returns null without touching the document, so from the result alone a
            // caller cannot tell a missing document from missing details.
            if (document is null)
                return null;

            if (viewFilterCloudProperty?.PropertyBasicInfo is null)
                return null;

            if (viewFilterCloudProperty?.ViewFilterDetails is null)
                return null;

            var viewFilterDetail = viewFilterCloudProperty.ViewFilterDetails;
            // Categories come from the stored GuardianCategory entries, with null entries, null
            // ids and the INVALID category left out.
            var categories = GetCategoryElementIdList(viewFilterDetail);
            var guardianFilterRuleSet = viewFilterDetail.FilterRuleSet;

            // A rule set that yields no Revit filters gives a null filter, and the view filter is
            // then created with categories only.
            var filter = CreateElementLogicalFilter(document, guardianFilterRuleSet);
            ParameterFilterElement parameterFilterElement = null;

            // The stored property name becomes the element name as given. A null PropertyBasicInfo
            // was already rejected above.
            string filterName = viewFilterCloudProperty.PropertyBasicInfo.PropertyName;
            if (filter is not null)
            {
                // When Revit rejects the rebuilt filter for these categories, nothing is created
                // and the method returns null.
                if (ParameterFilterElement.ElementFilterIsAcceptableForParameterFilterElement(document, new HashSet<ElementId>(categories), filter))
                    parameterFilterElement = ParameterFilterElement.Create(document, filterName, categories, filter);
            }
            else
                parameterFilterElement = ParameterFilterElement.Create(document, filterName, categories);

            return parameterFilterElement;
        }

        /// <summary>
        /// Using existing Revit ViewFilter, update its contents with data from a cloud ViewFilter.
        /// </summary>
        /// <param name="document">Revit document.</param>
        /// <param name="viewFilterToBeUpdated">Existing Revit ViewFilter whose contents will be modified.</param>
        /// <param name="cloudProperty">Cloud custom property for ViewFilter.</param>
        /// <param name="projectPropertyGuid">Guid to store on the ViewFilter instead of the cloud property guid, if given.</param>
        /// <param name="saveOptions">Local property used as criteria for what contents of cloudProperty</param>
        public static void UpdateViewFilterInProject(Autodesk.Revit.DB.Document document, ParameterFilterElement viewFilterToBeUpdated, CloudProperty cloudProperty, string projectPropertyGuid, PropertySaveOptions saveOptions)
        {
            // Any null argument makes this a no-op. saveOptions is not checked and is first read
            // inside the try block. Changing an element's name, rules, categories or storage in
            // Revit needs an open transaction, and this method does not start one.
            if (document is null || viewFilterToBeUpdated is null || cloudProperty is null)
                return;

            try
            {
                // Without ViewFilterDetails none of the three save options is applied, not even
                // the name or the guid.
                ViewFilterPropertyDetails viewFilterDetail = cloudProperty.ViewFilterDetails;
                if (viewFilterDetail is not null)
                {
                    if (saveOptions.SaveName)
                    {
                        // The name comes from PropertyBasicInfo, which is not null-checked on this
                        // path.
                        viewFilterToBeUpdated.Name = cloudProperty.PropertyBasicInfo.PropertyName;
                    }

                    if (saveOptions.SaveContent)
                    {
                        // Rules are cleared first, so the element holds no rules while its
                        // categories change. If the rebuilt filter is null or not acceptable, the
                        // view filter keeps the new categories and has no rules.
                        viewFilterToBeUpdated.ClearRules();
                        // Categories are replaced before the new filter is checked, so
                        // acceptability is judged against the new category set.
                        ICollection<ElementId> categories = GetCategoryElementIdList(viewFilterDetail);
                        viewFilterToBeUpdated.SetCategories(categories);

                        var filter = CreateElementLogicalFilter(document, viewFilterDetail.FilterRuleSet);
                        if (filter is not null && viewFilterToBeUpdated.ElementFilterIsAcceptableForParameterFilterElement(filter))
                            viewFilterToBeUpdated.SetElementFilter(filter);
                    }

                    if (saveOptions.SaveGuid)
                    {
                        // The workspace guid scopes every read, write and clear of extensible
                        // storage below. If no workspace info is available it is null and is
                        // passed on as null.
                        var currentWorkspaceGuid = RevitSessionLocal.Instance.FetchWorkspaceInfo()?.WorkspaceGuid;

                        // Before setting the new CloudPropertyGuid into local Revit file make sure that
                        // there isn't any other element containing the new CloudPropertyGuid.
                        // After this, the new CloudPropertyGuid can now be assigned at any element of choice.
                        RemoveGuidIfExistsInAnyElements(document, cloudProperty.CloudPropertyGuid, currentWorkspaceGuid);

                        // The project guid is cleared too, so neither guid stays on another filter
                        // in this workspace. Example: with cloud guid "C" and project guid "P",
                        // every view filter storing C or P loses it, and then this filter receives
                        // P.
                        if (!string.IsNullOrWhiteSpace(projectPropertyGuid))
                        {
                            RemoveGuidIfExistsInAnyElements(document, projectPropertyGuid, currentWorkspaceGuid);
                        }

                        // Now this element (ViewFilter) can be assigned with the CloudPropertyGUID in its ExtensibleStorage.
                        if (!string.IsNullOrEmpty(cloudProperty.CloudPropertyGuid))
                        {
                            // Trace: when projectPropertyGuid is empty or whitespace, "C" is
                            // stored; when it is "P", "P" is stored in place of "C". When
                            // CloudPropertyGuid is empty nothing is written, even if a project
                            // guid was given, although the removals above have already run.
                            var guidToBeUsed = string.IsNullOrWhiteSpace(projectPropertyGuid) ? cloudProperty.CloudPropertyGuid : projectPropertyGuid;
                            RevitExtensibleStorageHelper.SetMultiCloudProperties(viewFilterToBeUpdated, guidToBeUsed, currentWorkspaceGuid);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // The catch only rethrows, so exceptions from Revit or storage reach the caller
                // unchanged, and changes already made are not undone here.
                throw;
            }
        }

        #endregion

        #region < ViewFilter methods converting classes >

        /// <summary>
        /// Maps stored category records to Revit ElementIds. It returns null, not an empty list,
        /// when the stored list is null. An entry is kept only when it is not null, has an id, and
        /// that id differs from BuiltInCategory.INVALID. Example: ids {W, null, INVALID} give a
        /// single ElementId W.
        /// </summary>
        private static ICollection<ElementId> GetCategoryElementIdList(ViewFilterPropertyDetails viewFilterDetail)
        {
            var guardianCategories = viewFilterDetail.Categories;
            if (guardianCategories is null)
                return null;

            return guardianCategories
                .Where(x => (x is not null) && (x.CategoryId.HasValue && x.CategoryId != (long)BuiltInCategory.INVALID) )
                .Select(x => new ElementId(x.CategoryId.Value))
                .ToList();
        }

        /// <summary>
        /// Combines the filters built from one rule set. It uses LogicalOr when the set's type
        /// equals FilterRuleSetType.LogicalOr, and LogicalAnd for every other value, including
        /// null. An empty result gives null, so callers treat "no rules" as "no element filter".
        /// Example: a LogicalOr set with two parameter rules gives a LogicalOrFilter over two
        /// ElementParameterFilters.
        /// </summary>
        private static ElementFilter CreateElementLogicalFilter(Autodesk.Revit.DB.Document document, GuardianFilterRuleSet guardianFilterRuleSet)
        {
            // CreateElementFilters calls back into this method for nested sets, so the recursion
            // goes as deep as the stored tree.
            var filters = CreateElementFilters(document, guardianFilterRuleSet);
            if (filters is not null && filters.Any())
            {
                // guardianFilterRuleSet is dereferenced only when filters were built, and that
                // requires the set to be non-null.
                if (guardianFilterRuleSet.FilterRuleSetType == (int)FilterRuleSetType.LogicalOr)
                    return new LogicalOrFilter(filters);
                else
                    return new LogicalAndFilter(filters);
            }

            return null;
        }

        /// <summary>
        /// Builds one ElementParameterFilter per stored rule plus one logical filter per nested
        /// rule set, recursing through CreateElementLogicalFilter, so the Revit filter tree follows
        /// the stored tree. A null set or a null rule list returns an empty list at once, and
        /// nested sets are then not read either.
        /// </summary>
        private static List<ElementFilter> CreateElementFilters(Autodesk.Revit.DB.Document document, GuardianFilterRuleSet guardianFilterRuleSet)
        {
            var elementFilters = new List<ElementFilter>();
            if (guardianFilterRuleSet?.FilterRules is null)
                return elementFilters;

            foreach (GuardianFilterRule guardianFilterRule in guardianFilterRuleSet.FilterRules)
            {
                // Each stored rule gets its own ElementParameterFilter. Its list may hold a
                // category rule and a parameter rule, and Revit requires both to pass together.
                var filterRules = CreateRevitFilterRules(document, guardianFilterRule, guardianFilterRuleSet);
                // Rules that produce nothing, such as an unresolved parameter name or an
                // unparsable value, are dropped silently and the rest are still built.
                if ((filterRules is not null) && filterRules.Any())
                    elementFilters.Add(new ElementParameterFilter(filterRules));
            }

            // Nested sets follow the parameter filters in the combined list handed to the logical
            // filter.
            if (guardianFilterRuleSet.FilterRuleSets is not null)
            {
                foreach (GuardianFilterRuleSet subGuardianFilterRuleSet in guardianFilterRuleSet.FilterRuleSets)
                {
                    // A nested set that yields no filters returns null and is skipped.
                    var logicalFilter = CreateElementLogicalFilter(document, subGuardianFilterRuleSet);
                    if (logicalFilter is not null)
                        elementFilters.Add(logicalFilter);
                }
            }

            return elementFilters;
        }

        /// <summary>
        /// Collects the Revit rules of every stored rule in a set into one flat list, converting
        /// each rule with the overload below. It returns an empty list, not null, when the set has
        /// no rules.
        /// </summary>
        private static List<FilterRule> CreateRevitFilterRules(Autodesk.Revit.DB.Document document, GuardianFilterRuleSet guardianFilterRuleSet)
        {
            List<FilterRule> filterRules = new();
            if (guardianFilterRuleSet.FilterRules is null)
                return filterRules;

            foreach (GuardianFilterRule guardianFilterRule in guardianFilterRuleSet.FilterRules)
            {
                filterRules.AddRange(CreateRevitFilterRules(document, guardianFilterRule, guardianFilterRuleSet));
            }

            return filterRules;
        }

        /// <summary>
        /// Converts one stored rule into zero, one or two Revit rules. It can add an optional
        /// FilterCategoryRule, when the parent set is LogicalOr and the rule has a valid category,
        /// and after it the parameter rule. Any exception inside, such as a null ParameterID or a
        /// value Get cannot parse, leaves the returned list empty, so one bad rule never stops the
        /// filter from being built.
        /// </summary>
        private static List<FilterRule> CreateRevitFilterRules(Autodesk.Revit.DB.Document document, GuardianFilterRule guardianFilterRule, GuardianFilterRuleSet guardianFilterRuleSet)
        {
            List<FilterRule> retFilterRules = new();
            try
            {
                FilterRule filterRule = null;
                // A rule without an operator, like the placeholder from
                // CreateDefaultGuardianFilterRuleSet, creates no parameter rule but can still add
                // a category rule below.
                if (guardianFilterRule.ConditionOperator != null)
                {
                    // Ids above 1 refer to project or shared parameters and are looked up by name.
                    // Ids at or below 1, including negative built-in parameter ids, are used as
                    // stored.
                    long paramId = guardianFilterRule.ParameterID.Value;
                    if (paramId > 1)
                    {
                        // Shared param Ids could easily have been settled in the other side of revit document vs cloud doc path.
                        paramId = ParameterAdapter.GetProjectParameters(document)
                                                  .FirstOrDefault(x => x.Value == guardianFilterRule.ParameterName).Key;
                    }

                    // When no project parameter has the stored name, FirstOrDefault gives a
                    // default pair whose Key is 0, and no parameter rule is built. Example:
                    // ParameterName "X" not found → paramId 0 → rule skipped.
                    if (paramId != 0)
                    {
                        ElementId parameterElementId = new ElementId(paramId);
                        // Equals, DoesNotEqual and the four ordering operators go through helpers
                        // that take the stored FilterRuleType, with a string rule when it is null.
                        // The other operators build rules straight from
                        // ParameterFilterRuleFactory. An operator value not listed leaves
                        // filterRule null.
                        switch ((ConditionOperator)guardianFilterRule.ConditionOperator.Value)
                        {
                            case ConditionOperator.Equals:
                                filterRule = CreateEqualsRule(document, parameterElementId,
                                                              guardianFilterRule.Value, guardianFilterRule.FilterRuleType != null ? (FilterRuleType)guardianFilterRule.FilterRuleType.Value : FilterRuleType.FilterStringRule);
                                break;
                            case ConditionOperator.DoesNotEqual:
                                filterRule = CreateNotEqualsRule(document, parameterElementId,
                                                                 guardianFilterRule.Value, guardianFilterRule.FilterRuleType != null ? (FilterRuleType)guardianFilterRule.FilterRuleType.Value : FilterRuleType.FilterStringRule);
                                break;
                            // The contains, begins-with and ends-with families ignore
                            // FilterRuleType and always pass the stored value as a string.
                            case ConditionOperator.Contains:
                                filterRule = ParameterFilterRuleFactory.CreateContainsRule(parameterElementId,
                                                                                           guardianFilterRule.Value);
                                break;
                            case ConditionOperator.DoesNotContain:
                                filterRule = ParameterFilterRuleFactory.CreateNotContainsRule(parameterElementId,
                                                                                              guardianFilterRule.Value);
                                break;
                            case ConditionOperator.IsGreaterThan:
                                filterRule = CreateIsGreaterThanRule(document, parameterElementId,
                                                                     guardianFilterRule.Value, guardianFilterRule.FilterRuleType != null ? (FilterRuleType)guardianFilterRule.FilterRuleType.Value : FilterRuleType.FilterStringRule);
                                break;
                            case ConditionOperator.IsGreaterThanOrEqualTo:
                                filterRule = CreateIsGreaterThanOrEqualToRule(document, parameterElementId,
                                                                              guardianFilterRule.Value, guardianFilterRule.FilterRuleType != null ? (FilterRuleType)guardianFilterRule.FilterRuleType.Value : FilterRuleType.FilterStringRule);
                                break;
                            case ConditionOperator.IsLessThan:
                                filterRule = CreateIsLessThanRule(document, parameterElementId,
                                                                  guardianFilterRule.Value, guardianFilterRule.FilterRuleType != null ? (FilterRuleType)guardianFilterRule.FilterRuleType.Value : FilterRuleType.FilterStringRule);
                                break;
                            case ConditionOperator.IsLessThanOrEqualTo:
                                filterRule = CreateIsLessThanOrEqualToRule(document, parameterElementId,
                                                                           guardianFilterRule.Value, guardianFilterRule.FilterRuleType != null ? (FilterRuleType)guardianFilterRule.FilterRuleType.Value : FilterRuleType.FilterStringRule);
                                break;
                            case ConditionOperator.BeginsWith:
                                filterRule = ParameterFilterRuleFactory.CreateBeginsWithRule(parameterElementId,
                                                                                             guardianFilterRule.Value);
                                break;
                            case ConditionOperator.DoesNotBeginWith:
                                filterRule = ParameterFilterRuleFactory.CreateNotBeginsWithRule(parameterElementId,
                                                                                                guardianFilterRule.Value);
                                break;
                            case ConditionOperator.EndsWith:
                                filterRule = ParameterFilterRuleFactory.CreateEndsWithRule(parameterElementId,
                                                                                           guardianFilterRule.Value);
                                break;
                            case ConditionOperator.DoesNotEndWith:
                                filterRule = ParameterFilterRuleFactory.CreateNotEndsWithRule(parameterElementId,
                                                                                              guardianFilterRule.Value);
                                break;
                            // The value-presence operators ignore the stored Value entirely.
                            case ConditionOperator.HasAValue:
                                filterRule = ParameterFilterRuleFactory.CreateHasValueParameterRule(parameterElementId);
                                break;
                            case ConditionOperator.HasNoValue:
                                filterRule = ParameterFilterRuleFactory.CreateHasNoValueParameterRule(parameterElementId);
                                break;
                        }
                    }
                }

                // BuiltInParameter -1 of UInt64 value 18446744073709551615 is being set
                // whenever Revit ViewFilter was created by user inside Revit.
                if (guardianFilterRule.CategoryID != null && guardianFilterRule.CategoryID != (long)BuiltInParameter.INVALID)
                {
                    // If the ViewFilter Inclusion/Exclusion (FilterRuleSetType) is set to LogicalOr,
                    // then include/exclude the individual ParameterFilters by using CategoryFilter 
                    // that has their corresponding categories.
                    if (guardianFilterRuleSet.FilterRuleSetType == (int)FilterRuleSetType.LogicalOr)
                    {
                        // The category rule is placed before the parameter rule, and
                        // GetFilterRules reads them back in that order: it takes the category from
                        // a FilterCategoryRule and gives it to the next rule it records. Under
                        // LogicalAnd no category rule is added, so the per-rule category is not
                        // written back to Revit.
                        var categories = new List<ElementId>() { (new ElementId(guardianFilterRule.CategoryID.Value)) };
                        var filterCategoryRule = new FilterCategoryRule(categories);
                        retFilterRules.Add(filterCategoryRule);
                    }
                }

                // When filterRule is null, because of an unlisted operator or rule type, only the
                // category rule is returned, if one was added, and CreateElementFilters wraps it
                // in an ElementParameterFilter of its own.
                if (filterRule is not null)
                    retFilterRules.Add(filterRule);
            }
            catch (Exception)
            {
            }

            return retFilterRules;
        }

        /// <summary>
        /// Turns the display name stored for an element-id rule back into an ElementId in this
        /// document. The lookup order is: "-1" gives InvalidElementId; then an element type with
        /// that exact name; then any non-type element; then, if nothing was found or only a
        /// GraphicsStyle, a per-parameter fallback that returns only negative ids. The result is
        /// null when nothing matches and no fallback applies. Names are compared with ==, so case
        /// and language must match exactly.
        /// </summary>
        public static ElementId GetElementId(Autodesk.Revit.DB.Document document, ElementId parameterElementId, string value)
        {
            // "-1" is checked before any search, so it never reaches the collectors.
            if (value == "-1")
                return ElementId.InvalidElementId;

            // This collector is used only for the type search. The instance search builds a fresh,
            // unrestricted collector, so the rebar restriction applies to types only.
            FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);

            // For these parameters only the element types of the rebar category are searched.
            if (parameterElementId.GetIdValue() is -1154656 or -1154655 or -1154653 or -1154652)
                filteredElementCollector = filteredElementCollector.OfCategory(BuiltInCategory.OST_Rebar);

            // First, we search for elementType.
            Element element = filteredElementCollector.WhereElementIsElementType().FirstOrDefault(x => x.Name == value);

            // Then we search for element.
            if (element is null)
                element = new FilteredElementCollector(document).WhereElementIsNotElementType().FirstOrDefault(x => x.Name == value);

            // If that's still null, or the element is a Graphics Style, we try getting that from predefined list 
            // and category keyvalue pairs. But we will return that only if id value is negative.
            if (element is null || element is GraphicsStyle)
            {
                // id stays 0 for parameters not listed, so a GraphicsStyle that was found is then
                // returned through element?.Id. Example: for parameter -1006210 with value "L",
                // the Key paired with "L" in Revit_LineStyles is returned when it is negative.
                long id = 0;
                switch (parameterElementId.GetIdValue())
                {
                    case -1150403:
                        // If no entry matches, the default pair's Key is 0, which fails the
                        // negative check below.
                        var name = PreDefinedGuardianLists.Revit_Assembly_NamingCategory.FirstOrDefault(x => x.Value == value);
                        id = name.Key;
                        break;
                    case -1006210:
                        var qualityName = PreDefinedGuardianLists.Revit_LineStyles.FirstOrDefault(x => x.Value == value);
                        id = qualityName.Key;
                        break;
                    case -1012809:
                        // handles bad hard-coded strings.
                        if (value == "<None>" || value == "<Aucun>" || value == "<Keine Auswahl>" || value == "<Ninguno>")
                            return ElementId.InvalidElementId;

                        // Only the subcategories of the Walls category are searched, by exact
                        // name. The Category.GetCategory result is not null-checked.
                        var objectStyle = Category
                            .GetCategory(document, BuiltInCategory.OST_Walls)
                            .SubCategories
                            .OfType<Category>()
                            .FirstOrDefault(x => x.Name == value);

                        if (objectStyle != null) 
                            id = objectStyle.Id.GetIdValue();
                        break;
                }
                // Only a negative id is returned from the fallback. A zero or positive id falls
                // through to element?.Id, which is null when nothing was found.
                if (id < 0)
                    return new ElementId(id);
            }
            return element?.Id;
        }

        #region < Filter Rules creation for Revit Based Parameters input >

        /// <summary>
        /// The five comparison helpers share one shape. The stored FilterRuleType picks the
        /// ParameterFilterRuleFactory overload; the value string is parsed with Get for integer and
        /// double rules and resolved with GetElementId for element-id rules; any unlisted type
        /// gives null. Double rules are built with an epsilon of 0.0, so values compare with no
        /// tolerance. Example: Equals with FilterIntegerRule and "3" gives an integer equals rule
        /// against 3.
        /// </summary>
        private static FilterRule CreateEqualsRule(Autodesk.Revit.DB.Document document, ElementId elementId, string value, FilterRuleType filterRuleType)
        {
            switch (filterRuleType)
            {
                case FilterRuleType.FilterStringRule:
                    return ParameterFilterRuleFactory.CreateEqualsRule(elementId, value);
                case FilterRuleType.FilterIntegerRule:
                    // An empty value becomes 0 through Get, so an empty integer equals rule
                    // compares against 0.
                    return ParameterFilterRuleFactory.CreateEqualsRule(elementId, Get<Int32>(value));
                case FilterRuleType.FilterElementIdRule:
                    // GetElementId can return null or InvalidElementId, and either is passed to
                    // the factory as it is.
                    return ParameterFilterRuleFactory.CreateEqualsRule(elementId, GetElementId(document, elementId, value));
                case FilterRuleType.FilterDoubleRule:
                    return ParameterFilterRuleFactory.CreateEqualsRule(elementId, Get<double>(value), 0.0);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Follows CreateEqualsRule with the not-equal factory methods, so the same parsing and
        /// null cases apply.
        /// </summary>
        private static FilterRule CreateNotEqualsRule(Autodesk.Revit.DB.Document document, ElementId elementId, string value, FilterRuleType filterRuleType)
        {
            switch (filterRuleType)
            {
                case FilterRuleType.FilterStringRule:
                    return ParameterFilterRuleFactory.CreateNotEqualsRule(elementId, value);
                case FilterRuleType.FilterIntegerRule:
                    return ParameterFilterRuleFactory.CreateNotEqualsRule(elementId, Get<Int32>(value));
                case FilterRuleType.FilterElementIdRule:
                    return ParameterFilterRuleFactory.CreateNotEqualsRule(elementId, GetElementId(document, elementId, value));
                case FilterRuleType.FilterDoubleRule:
                    return ParameterFilterRuleFactory.CreateNotEqualsRule(elementId, Get<double>(value), 0.0);
                default:
                    return null;
            }
        }

        /// <summary>
        /// The string overload compares text; the numeric and element-id cases are parsed and
        /// resolved as in CreateEqualsRule.
        /// </summary>
        private static FilterRule CreateIsGreaterThanRule(Autodesk.Revit.DB.Document document, ElementId elementId, string value, FilterRuleType filterRuleType)
        {
            switch (filterRuleType)
            {
                case FilterRuleType.FilterStringRule:
                    return ParameterFilterRuleFactory.CreateGreaterRule(elementId, value);
                case FilterRuleType.FilterIntegerRule:
                    return ParameterFilterRuleFactory.CreateGreaterRule(elementId, Get<Int32>(value));
                case FilterRuleType.FilterElementIdRule:
                    return ParameterFilterRuleFactory.CreateGreaterRule(elementId, GetElementId(document, elementId, value));
                case FilterRuleType.FilterDoubleRule:
                    return ParameterFilterRuleFactory.CreateGreaterRule(elementId, Get<double>(value), 0.0);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Same shape as CreateIsGreaterThanRule, using the greater-or-equal factory methods.
        /// </summary>
        private static FilterRule CreateIsGreaterThanOrEqualToRule(Autodesk.Revit.DB.Document document, ElementId elementId, string value, FilterRuleType filterRuleType)
        {
            switch (filterRuleType)
            {
                case FilterRuleType.FilterStringRule:
                    return ParameterFilterRuleFactory.CreateGreaterOrEqualRule(elementId, value);
                case FilterRuleType.FilterIntegerRule:
                    return ParameterFilterRuleFactory.CreateGreaterOrEqualRule(elementId, Get<Int32>(value));
                case FilterRuleType.FilterElementIdRule:
                    return ParameterFilterRuleFactory.CreateGreaterOrEqualRule(elementId, GetElementId(document, elementId, value));
                case FilterRuleType.FilterDoubleRule:
                    return ParameterFilterRuleFactory.CreateGreaterOrEqualRule(elementId, Get<double>(value), 0.0);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Same shape as CreateIsGreaterThanRule, using the less-than factory methods.
        /// </summary>
        private static FilterRule CreateIsLessThanRule(Autodesk.Revit.DB.Document document, ElementId elementId, string value, FilterRuleType filterRuleType)
        {
            switch (filterRuleType)
            {
                case FilterRuleType.FilterStringRule:
                    return ParameterFilterRuleFactory.CreateLessRule(elementId, value);
                case FilterRuleType.FilterIntegerRule:
                    return ParameterFilterRuleFactory.CreateLessRule(elementId, Get<Int32>(value));
                case FilterRuleType.FilterElementIdRule:
                    return ParameterFilterRuleFactory.CreateLessRule(elementId, GetElementId(document, elementId, value));
                case FilterRuleType.FilterDoubleRule:
                    return ParameterFilterRuleFactory.CreateLessRule(elementId, Get<double>(value), 0.0);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Same shape as CreateIsGreaterThanRule, using the less-or-equal factory methods.
        /// </summary>
        private static FilterRule CreateIsLessThanOrEqualToRule(Autodesk.Revit.DB.Document document, ElementId elementId, string value, FilterRuleType filterRuleType)
        {
            switch (filterRuleType)
            {
                case FilterRuleType.FilterStringRule:
                    return ParameterFilterRuleFactory.CreateLessOrEqualRule(elementId, value);
                case FilterRuleType.FilterIntegerRule:
                    return ParameterFilterRuleFactory.CreateLessOrEqualRule(elementId, Get<Int32>(value));
                case FilterRuleType.FilterElementIdRule:
                    return ParameterFilterRuleFactory.CreateLessOrEqualRule(elementId, GetElementId(document, elementId, value));
                case FilterRuleType.FilterDoubleRule:
                    return ParameterFilterRuleFactory.CreateLessOrEqualRule(elementId, Get<double>(value), 0.0);
                default:
                    return null;
            }
        }

        public static T Get<T>(string value)
            where T : IConvertible
        {
            // Null and empty both give default(T) without parsing. Example: Get<Int32>("12") gives
            // 12, Get<Int32>("") gives 0, and Get<double>("") gives 0.0.
            if (string.IsNullOrEmpty(value))
                return default(T);

            // Convert.ChangeType parses with the invariant culture, as the rule values are written,
            // and throws on text such as "abc".
            // The caller catches the exception and drops that rule.
            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }

        #endregion

        #region < ViewFilter Method for supporting element initial setup >

        /// <summary>
        /// Builds the stored details from a Revit filter. Each category id is resolved through
        /// Category.GetCategory, and ids that resolve to null are skipped. The rule tree is built
        /// from the element filter and the same category ids.
        /// </summary>
        private static ViewFilterPropertyDetails GetViewFilterPropertyDetails(Autodesk.Revit.DB.Document document, ParameterFilterElement parameterFilterElement)
        {
            var categoryElementIds = parameterFilterElement.GetCategories();
            var viewCategories = new List<GuardianCategory>();
            foreach (ElementId viewCategoryElementId in categoryElementIds)
            {
                var category = Category.GetCategory(document, viewCategoryElementId);
                if (category is not null)
                    viewCategories.Add(new GuardianCategory
                    {
                        CategoryId = category.Id.GetIdValue(),
                        CategoryName = category.Name,
                        CategoryType = (int)category.CategoryType
                    });
            }

            // When GetElementFilter returns null, GetFilterRuleSet stores the placeholder set from
            // CreateDefaultGuardianFilterRuleSet.
            return new ViewFilterPropertyDetails
            {
                Categories = viewCategories,
                FilterRuleSet = GetFilterRuleSet(document, parameterFilterElement.GetElementFilter(), parameterFilterElement.GetCategories())
            };
        }

        /// <summary>
        /// Converts a Revit element filter into a stored rule set. A null filter gives the
        /// placeholder set. A LogicalAnd or LogicalOr filter gives a set of that type: its
        /// ElementParameterFilter children become rules, and its logical children become nested
        /// sets through recursion. Any other filter, such as a bare ElementParameterFilter, gives
        /// null. Example: LogicalOr(ParamFilter(a), LogicalAnd(ParamFilter(b))) yields an Or set
        /// holding rule a and one nested And set holding rule b.
        /// </summary>
        private static GuardianFilterRuleSet GetFilterRuleSet(Autodesk.Revit.DB.Document document, ElementFilter elementFilter, ICollection<ElementId> categories)
        {
            IList<ElementFilter> elementFilters = null;
            GuardianFilterRuleSet guardianFilterRuleSet = null;
            int? filterRuleSetType = null;
            // Only the null case gets a placeholder. A filter that is not logical leaves both
            // guardianFilterRuleSet and elementFilters null, so null is returned.
            if (elementFilter == null)
                guardianFilterRuleSet = CreateDefaultGuardianFilterRuleSet(categories);
            else if (elementFilter is LogicalAndFilter logicalAndFilter)
            {
                // The set type comes from the outer logical filter, and each rule reaches it
                // through ParentFilterRuleSet.
                filterRuleSetType = (int)FilterRuleSetType.LogicalAnd;
                elementFilters = logicalAndFilter.GetFilters();
            }
            else if (elementFilter is LogicalOrFilter logicalOrFilter)
            {
                filterRuleSetType = (int)FilterRuleSetType.LogicalOr;
                elementFilters = logicalOrFilter.GetFilters();
            }

            // A logical filter with no children also gives null, so such a group is dropped on
            // export.
            if (elementFilters is not null && elementFilters.Any())
            {
                guardianFilterRuleSet = new GuardianFilterRuleSet();
                guardianFilterRuleSet.FilterRuleSetType = filterRuleSetType;
                List<GuardianFilterRule> guardianFilterRules = new();
                foreach (ElementFilter innerElementFilter in elementFilters)
                {
                    // GetFilterRules returns null for anything that is not an
                    // ElementParameterFilter, and the recursive call returns null for an
                    // ElementParameterFilter. So each parameter or logical child lands in exactly
                    // one of the two places, and any other filter type is dropped.
                    var filterRules = GetFilterRules(document,
                        innerElementFilter, guardianFilterRuleSet, categories);
                    if (filterRules is not null)
                        guardianFilterRules.AddRange(filterRules);

                    // categories is passed down unchanged, so nested rules take their default
                    // category from the same view filter's list.
                    var innerGuardianFilterRuleSet = GetFilterRuleSet(document, innerElementFilter, categories);
                    if (innerGuardianFilterRuleSet is not null)
                    {
                        if (guardianFilterRuleSet.FilterRuleSets is null)
                            guardianFilterRuleSet.FilterRuleSets = new List<GuardianFilterRuleSet>();
                        guardianFilterRuleSet.FilterRuleSets.Add(innerGuardianFilterRuleSet);
                    }
                }
                // Rules are assigned after the loop, so FilterRules is an empty list, not null,
                // when only nested sets were found.
                guardianFilterRuleSet.FilterRules = guardianFilterRules;
            }

            return guardianFilterRuleSet;
        }

        /// <summary>
        /// Placeholder for a filter that has categories but no rules. It is one LogicalAnd set with
        /// one rule that has ParameterID 1 and no operator. The rule gets the category id when
        /// exactly one category is selected, and otherwise the value of InvalidElementId. On import
        /// this rule builds no parameter rule, and under LogicalAnd no category rule either, so the
        /// filter comes back with categories only.
        /// </summary>
        private static GuardianFilterRuleSet CreateDefaultGuardianFilterRuleSet(ICollection<ElementId> categories)
        {
            var categoryId = GetCategoryId(categories);
            GuardianFilterRuleSet guardianFilterRuleSet = new GuardianFilterRuleSet()
            {
                FilterRuleSetType = (int)FilterRuleSetType.LogicalAnd
            };
            guardianFilterRuleSet.FilterRules = new List<GuardianFilterRule>()
            {
                new GuardianFilterRule()
                {
                    // The rule points back to its parent set, so parent and child reference each
                    // other.
                    ParentFilterRuleSet = guardianFilterRuleSet,
                    CategoryID = categoryId?.GetIdValue(),
                    ParameterID = 1
                }
            };
            return guardianFilterRuleSet;
        }

        /// <summary>
        /// Returns the only category when exactly one is selected. With none, several, or a null
        /// collection it returns InvalidElementId, whose value is then stored on the rule.
        /// </summary>
        private static ElementId GetCategoryId(ICollection<ElementId> categories)
        {
            ElementId categoryId = ElementId.InvalidElementId;
            if (categories is not null && categories.Count == 1)
                categoryId = categories.First();
            return categoryId;
        }

        /// <summary>
        /// Only ElementParameterFilter children carry rules. The filter's own Inverted flag is
        /// passed on so each rule starts from it.
        /// </summary>
        private static List<GuardianFilterRule> GetFilterRules(Autodesk.Revit.DB.Document document, 
            ElementFilter elementFilter, GuardianFilterRuleSet filterRuleSet, ICollection<ElementId> categories)
        {
            if (elementFilter is ElementParameterFilter parameterFilter)
            {
                var revitFilterRules = parameterFilter.GetRules();
                return GetFilterRules(document, filterRuleSet, categories, elementFilter.Inverted, revitFilterRules);
            }

            return null;
        }

        /// <summary>
        /// Converts the rules of one ElementParameterFilter into stored rules. For each rule it
        /// picks the category, unwraps an inverse rule, names the parameter (a built-in label for
        /// negative ids, the ParameterElement name for positive ones), and works out the operator,
        /// value text and rule type from the concrete Revit rule and evaluator classes. Rules with
        /// a null or invalid parameter id produce no stored rule. A null or empty input list gives
        /// null, not an empty list.
        /// </summary>
        private static List<GuardianFilterRule> GetFilterRules(Autodesk.Revit.DB.Document document, GuardianFilterRuleSet filterRuleSet,
            ICollection<ElementId> categories, bool inverted, IList<FilterRule> revitFilterRules)
        {
            if (revitFilterRules is null || !revitFilterRules.Any())
                return null;

            List<GuardianFilterRule> guardianFilterRules = new();
            // categoryId is carried between iterations: a FilterCategoryRule sets it, the next
            // rule recorded takes it, and it is then reset to null. A later rule with no category
            // rule before it gets GetCategoryId(categories). Example: with one selected category
            // W, every such rule stores W; with two selected categories, it stores
            // InvalidElementId's value.
            ElementId categoryId = ElementId.InvalidElementId;
            bool filterInverted = inverted;
            foreach (FilterRule filterRule in revitFilterRules)
            {
                // inverted is restored from the filter-level flag for every rule, so an inverse
                // rule affects only itself.
                inverted = filterInverted;
                ConditionOperator conditionOperator = ConditionOperator.None;
                // These are the defaults: operator None, string type and empty value. A rule class
                // not matched below is still recorded with them.
                FilterRuleType filterRuleType = FilterRuleType.FilterStringRule;
                string value = string.Empty;
                FilterRule currentFilterRule = filterRule;

                // Only the first category of a FilterCategoryRule is taken, even if it lists
                // several.
                if (currentFilterRule is FilterCategoryRule filterCategoryRule)
                {
                    categoryId = filterCategoryRule.GetCategories().FirstOrDefault();
                }
                else if (categoryId == null || categoryId == ElementId.InvalidElementId)
                    categoryId = GetCategoryId(categories);

                // The inner rule is read in place of the wrapper. From here on, inverted stays
                // true for the rest of this rule.
                if (currentFilterRule is FilterInverseRule filterInverseRule) {
                    currentFilterRule = filterInverseRule.GetInnerRule();
                    inverted = true;
                }

                ElementId parameterElementId = null;
                var parameterName = string.Empty;

                parameterElementId = currentFilterRule.GetRuleParameter();
                if (parameterElementId != null && parameterElementId != ElementId.InvalidElementId)
                {
                    // Negative ids are built-in parameters and are cast straight to
                    // BuiltInParameter for their label. Positive ids are looked up as
                    // ParameterElement, and any other element leaves the name empty.
                    long parameterId = parameterElementId.GetIdValue();
                    if (parameterId < 0)
                    {
                        parameterName = LabelUtils.GetLabelFor((BuiltInParameter)parameterId);
                    }
                    else if (document.GetElement(new ElementId(parameterId)) is ParameterElement parameterElement)
                    {
                        parameterName = parameterElement.Name;
                    }

                    // A string rule stores RuleString as its value, with the string rule type.
                    if (currentFilterRule is FilterStringRule filterStringRule)
                    {
                        filterRuleType = FilterRuleType.FilterStringRule;
                        value = filterStringRule.RuleString;
                        var stringRuleEvaluator = filterStringRule.GetEvaluator();
                        // Text evaluators that have a negated counterpart (equals, contains,
                        // begins with, ends with) switch to it when inverted. The four ordering
                        // evaluators map to one operator each, whatever inverted is.
                        if (stringRuleEvaluator is FilterStringEquals)
                        {
                            if (inverted)
                                conditionOperator = ConditionOperator.DoesNotEqual;
                            else
                                conditionOperator = ConditionOperator.Equals;
                        }
                        else if (stringRuleEvaluator is FilterStringContains)
                        {
                            if (inverted)
                                conditionOperator = ConditionOperator.DoesNotContain;
                            else
                                conditionOperator = ConditionOperator.Contains;
                        }
                        else if (stringRuleEvaluator is FilterStringBeginsWith)
                        {
                            if (inverted)
                                conditionOperator = ConditionOperator.DoesNotBeginWith;
                            else
                                conditionOperator = ConditionOperator.BeginsWith;
                        }
                        else if (stringRuleEvaluator is FilterStringEndsWith)
                        {
                            if (inverted)
                                conditionOperator = ConditionOperator.DoesNotEndWith;
                            else
                                conditionOperator = ConditionOperator.EndsWith;
                        }
                        else if (stringRuleEvaluator is FilterStringGreater)
                        {
                            conditionOperator = ConditionOperator.IsGreaterThan;
                        }
                        else if (stringRuleEvaluator is FilterStringGreaterOrEqual)
                        {
                            conditionOperator = ConditionOperator.IsGreaterThanOrEqualTo;
                        }
                        else if (stringRuleEvaluator is FilterStringLess)
                        {
                            conditionOperator = ConditionOperator.IsLessThan;
                        }
                        else if (stringRuleEvaluator is FilterStringLessOrEqual)
                        {
                            conditionOperator = ConditionOperator.IsLessThanOrEqualTo;
                        }
                    }
                    else if ((currentFilterRule as FilterNumericValueRule) is not null)
                    {
                        if (currentFilterRule is FilterIntegerRule filterIntegerRule)
                        {
                            // Example: an integer value 3 is stored as "3", and a double 0.5 as
                            // "0.5", with a dot in any culture.
                            value = filterIntegerRule.RuleValue.ToString(CultureInfo.InvariantCulture);
                            filterRuleType = FilterRuleType.FilterIntegerRule;
                        }
                        else if (currentFilterRule is FilterDoubleRule filterDoubleRule)
                        {
                            value = filterDoubleRule.RuleValue.ToString(CultureInfo.InvariantCulture);
                            filterRuleType = FilterRuleType.FilterDoubleRule;
                        }
                        else if (currentFilterRule is FilterElementIdRule filterElementIdRule)
                        {
                            value = GetElementName(document, filterElementIdRule);
                            filterRuleType = FilterRuleType.FilterElementIdRule;
                        }

                        // If none of the three subclasses matched, value and type keep their
                        // defaults while the evaluator still sets the operator.
                        var numericRuleEvaluator = (currentFilterRule as FilterNumericValueRule).GetEvaluator();
                        if (numericRuleEvaluator is FilterNumericEquals)
                        {
                            if (inverted)
                                conditionOperator = ConditionOperator.DoesNotEqual;
                            else
                                conditionOperator = ConditionOperator.Equals;
                        }
                        else if (numericRuleEvaluator is FilterNumericGreater)
                        {
                            conditionOperator = ConditionOperator.IsGreaterThan;
                        }
                        else if (numericRuleEvaluator is FilterNumericGreaterOrEqual)
                        {
                            conditionOperator = ConditionOperator.IsGreaterThanOrEqualTo;
                        }
                        else if (numericRuleEvaluator is FilterNumericLess)
                        {
                            conditionOperator = ConditionOperator.IsLessThan;
                        }
                        else if (numericRuleEvaluator is FilterNumericLessOrEqual)
                        {
                            conditionOperator = ConditionOperator.IsLessThanOrEqualTo;
                        }
                    }
                    else if (currentFilterRule is HasValueFilterRule)
                    {
                        // Presence rules keep an empty value and the string rule type.
                        conditionOperator = ConditionOperator.HasAValue;
                    }
                    else if (currentFilterRule is HasNoValueFilterRule)
                    {
                        conditionOperator = ConditionOperator.HasNoValue;
                    }

                    // ParameterID holds this document's id. On import, ids above 1 are replaced by
                    // a lookup on ParameterName, so the name is stored alongside it.
                    var guardianFilterRule = new GuardianFilterRule
                    {
                        CategoryID = categoryId?.GetIdValue(),
                        ParameterID = parameterId,
                        ParameterName = parameterName,
                        ConditionOperator = (int)conditionOperator,
                        Value = value,
                        FilterRuleType = (int)filterRuleType,
                        ParentFilterRuleSet = filterRuleSet
                    };

                    //categoryId was intentionaly set as null because it doesn't have any value
                    categoryId = null;
                    guardianFilterRules.Add(guardianFilterRule);
                }
            }

            return guardianFilterRules;
        }

        /// <summary>
        /// Given a documentElement ElementId, get the corresponding name.
        /// </summary>
        private static string GetElementName(Autodesk.Revit.DB.Document document, FilterElementIdRule filterElementIdRule)
        {
            // The value is resolved in this order: the element's own name, then a built-in
            // category label, then a resource string chosen by the rule's parameter id.
            // GetElementId later matches the value by name, so text from the resource fallbacks
            // resolves on import only if an element or one of its per-parameter fallbacks carries
            // that text.
            var value = string.Empty;
            var ruleValueId = filterElementIdRule.RuleValue;
            // An id with no element in the document gives null here, which moves on to the
            // category check.
            Element ruleValueElement = document.GetElement(ruleValueId);
            if (ruleValueElement != null)
            {
                value = ruleValueElement.Name;
            }
            else if (RevitUtils.IsValidBuiltInCategory(ruleValueId))
            {
                // The id passed RevitUtils.IsValidBuiltInCategory. If it equals
                // BuiltInCategory.INVALID, the rule's parameter id chooses the placeholder text,
                // and any parameter not listed gets Properties.Resources.None.
                BuiltInCategory builtInCategory = (BuiltInCategory)ruleValueId.GetIdValue();
                if ((long)builtInCategory != (long)BuiltInCategory.INVALID)
                {
                    value = LabelUtils.GetLabelFor(builtInCategory);
                }
                else
                {
                    var parameterId = filterElementIdRule.GetRuleParameter().GetIdValue();
                    switch (parameterId)
                    {
                        case -1153547:
                        case -1153541:
                            value = Properties.Resources.NoneWithBrackets;
                            break;
                        case -1153112:
                            value = Properties.Resources.Unassigned;
                            break;
                        case -1013453:
                        case -1009533:
                            value = Properties.Resources.noneWithBracket;
                            break;
                        case -1012837:
                            value = Properties.Resources.Default;
                            break;
                        case -1012809:
                        case -1007419:
                            value = Properties.Resources.NoneWithBrackets;
                            break;
                        default:
                            value = Properties.Resources.None;
                            break;
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// If a cloudPropertyGuid has been already assigned into an element (either an IPropertyItem or ViewFilter)
        /// and we want to reassign that guid to some other element, remove the assignment in that previous element
        /// first.
        /// </summary>
        /// <param name="document">Revit document.</param>
        /// <param name="cloudPropertyGuid">Guid to be removed from the ViewFilters.</param>
        /// <param name="currentWorkspaceGuid">Workspace whose stored guid is checked and cleared.</param>
        private static void RemoveGuidIfExistsInAnyElements(Autodesk.Revit.DB.Document document, string cloudPropertyGuid, string currentWorkspaceGuid)
        {
            // Because we can only count on the DocumentStore to get all ElementTypes at this point, we are going to do as such.
            var viewFilterElements = ElementStore.GetAllViewFilters(document).ToList();
            // Every view filter in the store is checked against the guid stored for this
            // workspace. More than one can match, and each match is cleared.
            foreach (ParameterFilterElement viewFilterElement in viewFilterElements)
            {
                // The stored guid is read per workspace, so a filter holding the same guid for
                // another workspace keeps it.
                string cloudPropertyGuidParameter = RevitExtensibleStorageHelper.GetCloudPropertyGuidInStorage(viewFilterElement, currentWorkspaceGuid);
                // string.Equals compares ordinally and with case, so guids that differ only in
                // letter case are not treated as equal.
                if (cloudPropertyGuidParameter.Equals(cloudPropertyGuid))
                {
                    // Now we can safely remove the guid value.
                    RevitExtensibleStorageHelper.ClearMultiCloudPropertyFromStorage_woTransaction(viewFilterElement, currentWorkspaceGuid);
                }
            }
        }

        /// <summary>
        /// Get the corresponding ProjectParameters that has not been persisted for RevitParams GUI
        /// </summary>
        public static IEnumerable<string> GetProjectParametersNotFound(
            Autodesk.Revit.DB.Document document,
            CloudProperty viewFilterCloudProperty)
        {
            // Returns the names, not ids, of parameters that the stored rules reference but that
            // no project parameter in this document carries. It returns an empty list for a null
            // document or missing details.
            var projectParametersNotfound = new List<string>();
            if (document is null)
                return projectParametersNotfound;

            if (viewFilterCloudProperty?.ViewFilterDetails is null)
                return projectParametersNotfound;

            // Only entries with ids above 1 and a non-null name count, and duplicates are removed
            // first. Example: rules naming "A", "B" and "A" against a document that has "A" give
            // ["B"].
            var filterRuleSetParamValues = viewFilterCloudProperty.ViewFilterDetails.FilterRuleSet
                .GetAllParameters().Where(x => x.Key > 1 && x.Value is not null).Select(x => x.Value).Distinct();
            // The document's parameters are fetched only when at least one rule names a parameter.
            if (filterRuleSetParamValues.Any())
            {
                // Except compares names exactly, with the default string comparer.
                var sharedParameters = ParameterAdapter.GetProjectParameters(document);
                projectParametersNotfound = filterRuleSetParamValues.Except(sharedParameters.Values).ToList();
            }
            return projectParametersNotfound;
        }

        /// <summary>
        /// Get the corresponding InternalDefinition from parameterId.
        /// NOTE: External definition of FamilyParameters will be IGNORED.
        /// </summary>
        public static InternalDefinition GetParameterDefinition(Autodesk.Revit.DB.Document document, long parameterId)
        {
            // Walks every binding in the document and compares the id of each InternalDefinition
            // key; other definition types are skipped. Ids of 0 are never matched, even when 0 is
            // requested. Returns the first match, or null.
            DefinitionBindingMapIterator definitionBindingMapIterator = document.ParameterBindings.ForwardIterator();
            while (definitionBindingMapIterator.MoveNext())
            {
                if (definitionBindingMapIterator.Key is InternalDefinition definition)
                {
                    var definitionId = definition.Id.GetIdValue();
                    if (definitionId == 0)
                        continue;

                    if (definitionId == parameterId)
                        return definition;
                }
            }
            return null;
        }

        /// <summary>
        /// Initializes the property associations of the ViewFilter details of the given cloud property.
        /// </summary>
        public static void InitializeViewFilterPropertyAssociations(CloudProperty cloudProperty,
            ParameterFilterElement parameterFilterElement, object documentEntityManager)
        {
            // The resolved list replaces ViewFilterDetails.PropertyAssociations on the given cloud
            // property, so callers see the change on that same object.
            var viewFilterDetail = cloudProperty?.ViewFilterDetails;
            if (viewFilterDetail is null)
                return;

            IList<IPropertyAssociation> propertyAssociations = viewFilterDetail.PropertyAssociations;
            string propertyName = cloudProperty.PropertyBasicInfo.PropertyName;
            viewFilterDetail.PropertyAssociations = InitializeViewFilterPropertyAssociations(
                cloudProperty, propertyAssociations, parameterFilterElement,
                documentEntityManager, propertyName);
        }

        /// <summary>
        /// Creates the property associations if there are none yet and resolves them against the document entity manager.
        /// </summary>
        /// <param name="propertyName">Required for saving new Shared Parameters bound directly from the cloud.</param>
        public static IList<IPropertyAssociation> InitializeViewFilterPropertyAssociations(CloudProperty cloudProperty,
            IEnumerable<IPropertyAssociation> propertyAssociations, ParameterFilterElement parameterFilterElement, object documentEntityManager, string propertyName = null)
        {
            // Existing associations are reused as given, and only a null or empty sequence makes
            // them be rebuilt from the rules. Resolution then depends on the manager's runtime
            // type: a RevitDocumentEntityManager (with a non-null element) matches by parameter
            // id, a CloudDocumentEntityManager by cloud guid, and any other object, including
            // null, leaves them unresolved.
            if (propertyAssociations is null || (!propertyAssociations.Any()))
                propertyAssociations = CreateViewFilterPropertyAssociations(cloudProperty, documentEntityManager);

            // Resolution on the Revit side runs only when an element is given; the cloud side does
            // not use the element.
            if (parameterFilterElement != null && documentEntityManager is RevitDocumentEntityManager revitDocumentEntityManager)
            {
                InitializePropertyAssociationsFromRevitViewFilter(parameterFilterElement, propertyAssociations, revitDocumentEntityManager);
            }

            if (documentEntityManager is CloudDocumentEntityManager cloudDocumentEntityManager)
            {
                InitializePropertyAssociationsFromCloudProperty(cloudProperty, propertyAssociations, cloudDocumentEntityManager);
            }
            // ToList hands the caller a new list even when the input already was one.
            return propertyAssociations?.ToList();
        }

        /// <summary>
        /// Builds associations from the stored rules, reading the top set and its direct nested
        /// sets only; deeper nesting is not visited. The result is an empty list, never null, when
        /// the details or the rule set are missing.
        /// </summary>
        private static IList<IPropertyAssociation> CreateViewFilterPropertyAssociations(CloudProperty cloudProperty, object documentEntityManager)
        {
            IList<IPropertyAssociation> propertyAssociations = new List<IPropertyAssociation>();
            var isCloudProperty = false;
            var viewFilterDetails = cloudProperty?.ViewFilterDetails;
            if (viewFilterDetails is null)
                return propertyAssociations;

            // isCloudProperty depends only on the manager's type, and it tells
            // AddPropertyAssociations whether to rewrite category-name values.
            if (documentEntityManager is CloudDocumentEntityManager)
            {
                isCloudProperty = true;
            }

            GuardianFilterRuleSet guardianFilterRuleSet = viewFilterDetails.FilterRuleSet;
            if (guardianFilterRuleSet is null)
                return propertyAssociations;

            AddPropertyAssociations(propertyAssociations, guardianFilterRuleSet, isCloudProperty);
            if (guardianFilterRuleSet.FilterRuleSets is not null)
            {
                foreach (GuardianFilterRuleSet subGuardianFilterRuleSet in guardianFilterRuleSet.FilterRuleSets)
                {
                    AddPropertyAssociations(propertyAssociations, subGuardianFilterRuleSet, isCloudProperty);
                }
            }

            return propertyAssociations;
        }

        /// <summary>
        /// Each rule whose ParameterID is above 1 is added as its own association, since
        /// GuardianFilterRule is used as IPropertyAssociation. The same object is shared, so later
        /// SetAssociatedProperty calls change the rule itself. Rules with ids at or below 1 are not
        /// added.
        /// </summary>
        private static void AddPropertyAssociations(IList<IPropertyAssociation> propertyAssociations, GuardianFilterRuleSet filterRuleSet, bool isCloudProperty)
        {
            if (filterRuleSet?.FilterRules is not null)
            {
                foreach (GuardianFilterRule guardianFilterRule in filterRuleSet.FilterRules)
                {
                    // Example: with a cloud manager, a rule for parameter -1150403 whose value is
                    // "Murs" maps to the same id as "Walls", and its value is replaced by
                    // RevitUtils.GetCategoryName for that id.
                    if (guardianFilterRule.ParameterID > 1)
                    {
                        // Include all Shared and Project parameters.
                        propertyAssociations.Add(guardianFilterRule);
                    }
                    else if (isCloudProperty && (guardianFilterRule.ParameterID == -1150403))
                    {
                        // Convert the stored category name into the category name of the current Revit language.
                        guardianFilterRule.Value = RevitUtils.GetCategoryName(GetBuiltInCategoryId(guardianFilterRule.Value));
                    }
                }
            }
        }
        /// <summary>
        /// Maps a category display name in any of the listed languages to a category id value.
        /// Matching is exact and case-sensitive, so spelling and spacing must equal the listed
        /// text. Any other name, including null, returns BuiltInCategory.INVALID. Each group lists
        /// names for one id, in no fixed language order.
        /// </summary>
        private static long GetBuiltInCategoryId(string categoryName)
        {
            switch (categoryName)
            {
                case "Abutment Foundations":
                case "Fondations de la culée":
                case "Widerlager - Fundamente":
                case "Cimentaciones de contrafuerte":
                    return -2006202;
                case "Pilotes de contrafuerte":
                case "Abutment Piles":
                case "Pieux de la culée":
                case "Widerlagerpfähle":
                    return -2006203;
                case "Abutment Walls":
                case "Murs de la culée":
                case "Widerlagerwände":
                case "Muros de contrafuerte":
                    return -2006204;
                case "Abutments":
                case "Culées":
                case "Widerlager":
                case "Contrafuertes":
                    return -2006130;
                case "Luftdurchlässe":
                case "Bouche d'aération":
                case "Air Terminals":
                case "Terminales de aire":
                    return -2008013;
                case "Approach Slabs":
                case "Schleppplatten":
                case "Dalles d'approche":
                case "Losas de aproximación":
                    return -2006205;
                case "Arches":
                case "Arceaux":
                case "Bogen":
                case "Arcos":
                    return -2006134;
                case "Audio Visual Devices":
                case "Audiovisuelle Geräte":
                case "Appareils audiovisuels":
                case "Dispositivos audiovisuales":
                    return -2001055;
                case "Angles de relèvement":
                case "Portantes":
                case "Lager":
                case "Bearings":
                    return -2006138;
                case "Câbles de pont":
                case "Cables de puente":
                case "Bridge Cables":
                case "Brückenkabel":
                    return -2006133;
                case "Brückenüberbauten":
                case "Tabliers de pont":
                case "Tableros de puente":
                case "Bridge Decks":
                    return -2006135;
                case "Estructura de puente":
                case "Bridge Framing":
                case "Structure de pont":
                case "Brückentragwerks":
                    return -2006241;
                case "Raccords de chemins de câbles":
                case "Kabeltrassenformteile":
                case "Cable Tray Fittings":
                case "Uniones de bandeja de cables":
                    return -2008126;
                case "Chemins de câbles":
                case "Bandejas de cables":
                case "Kabeltrassen":
                case "Cable Trays":
                    return -2008130;
                case "Meubles de rangement":
                case "Schreinerarbeiten":
                case "Muebles de obra":
                case "Casework":
                    return -2001000;
                case "Techos":
                case "Decken":
                case "Ceilings":
                case "Plafonds":
                    return -2008173;
                case "Poteaux":
                case "Columns":
                case "Stützen":
                case "Pilares":
                    return -2000100;
                case "Kommunikationsgeräte":
                case "Communication Devices":
                case "Appareils de communication":
                case "Dispositivos de comunicación":
                    return -2008081;
                case "Raccords de conduits":
                case "Leerrohrformteile":
                case "Conduit Fittings":
                case "Uniones de tubo":
                    return -2008128;
                // This group has three labels, so a fourth-language name for it falls to default.
                case "Tubos":
                case "Leerrohr":
                case "Conduits":
                    return -2008132;
                case "Tornapunta transversal":
                case "Cross Bracing":
                case "Querverbände":
                case "Contreventement en croix":
                    return -2006245;
                case "Paneles de muro cortina":
                case "Curtain Panels":
                case "Fassadenelemente":
                case "Panneaux de murs-rideaux":
                    return -2000170;
                case "Meneaux de murs-rideaux":
                case "Fassadenpfosten":
                case "Curtain Wall Mullions":
                case "Montantes de muro cortina":
                    return -2000171;
                case "Dispositifs de données":
                case "Dispositivos de datos":
                case "Data Devices":
                case "Datengeräte":
                    return -2008083;
                case "Membranes":
                case "Diaphragms":
                case "Diafragmas":
                case "Membrane":
                    return -2006246;
                case "Portes":
                case "Puertas":
                case "Doors":
                case "Türen":
                    return -2000023;
                case "Accesorios de conductos":
                case "Duct Accessories":
                case "Luftkanalzubehör":
                case "Accessoire de gaine":
                    return -2008016;
                case "Raccords de gaine":
                case "Duct Fittings":
                case "Luftkanalformteile":
                case "Uniones de conducto":
                    return -2008010;
                case "Luftkanaldämmung außen":
                case "Duct Insulations":
                case "Isolations des gaines":
                case "Aislamientos de conducto":
                    return -2008123;
                case "Luftkanaldämmung innen":
                case "Revêtements des gaines":
                case "Duct Linings":
                case "Aislamientos interiores de conducto":
                    return -2008124;
                case "Conductos":
                case "Luftkanäle":
                case "Ducts":
                case "Gaine":
                    return -2008000;
                case "Electrical Equipment":
                case "Elektrische Ausstattung":
                case "Tableaux/Baies":
                case "Equipos eléctricos":
                    return -2001040;
                case "Elektroinstallationen":
                case "Electrical Fixtures":
                case "Aparatos eléctricos":
                case "Installations électriques":
                    return -2001060;
                case "Entourage":
                case "Environnement":
                case "Entorno":
                case "Umgebung":
                    return -2001370;
                case "Joints de dilatation":
                case "Expansion Joints":
                case "Dehnfugen":
                case "Juntas de expansión":
                    return -2006271;
                case "Bords de toituress":
                case "Fascias":
                case "Traufen":
                case "Impostas":
                    return -2001390;
                case "Dispositifs d'alarme incendie":
                case "Fire Alarm Devices":
                case "Brandmelder":
                case "Dispositivos de alarma de incendios":
                    return -2008085;
                case "Fire Protection":
                case "Brandschutz":
                case "Protection contre les incendies":
                case "Protección contra incendios":
                    return -2001049;
                case "Gaine flexible":
                case "Flexkanäle":
                case "Flex Ducts":
                case "Conductos flexibles":
                    return -2008020;
                case "Flexible Rohre":
                case "Flex Pipes":
                case "Tuberías flexibles":
                case "Canalisation souple":
                    return -2008050;
                case "Geschossdecken":
                case "Floors":
                case "Suelos":
                case "Sols":
                    return -2000032;
                case "Food Service Equipment":
                case "Gastronomieausstattung":
                case "Equipement du service d'alimentation":
                case "Equipo de servicios alimentarios":
                    return -2001043;
                case "Furniture":
                case "Mobiliario":
                case "Möbel":
                case "Mobilier":
                    return -2000080;
                case "Systèmes de mobilier":
                case "Sistemas de mobiliario":
                case "Furniture Systems":
                case "Möbelsysteme":
                    return -2001100;
                case "Generic Models":
                case "Modelos genéricos":
                case "Modèles génériques":
                case "Allgemeines Modell":
                    return -2000151;
                case "Canalones":
                case "Rinnen":
                case "Gouttières":
                case "Gutters":
                    return -2001391;
                case "Hardscape":
                case "Pavimento":
                case "Außenanlagen":
                case "Aménagement":
                    return -2001036;
                case "Isolation":
                case "Insulation":
                case "Dämmung außen":
                case "Aislamiento":
                    return -2008221;
                case "Dispositifs d'éclairage":
                case "Lighting Devices":
                case "Lichtschalter":
                case "Dispositivos de iluminación":
                    return -2008087;
                case "Lighting Fixtures":
                case "Luminaires":
                case "Luminarias":
                case "Leuchten":
                    return -2001120;
                case "Aislamiento interior":
                case "Lining":
                case "Revêtement":
                case "Dämmung innen":
                    return -2008220;
                case "Mechanical Control Devices":
                case "Appareils de régulation CVC":
                case "Gebäudetechnik-Steuergeräte":
                case "Dispositivos de control mecánico":
                    return -2008232;
                case "Mechanical Equipment":
                case "Equipos mecánicos":
                case "HLS-Bauteile":
                case "Equipement de génie climatique":
                    return -2001140;
                case "Medical Equipment":
                case "Equipo médico":
                case "Equipement médical":
                case "Medizinische Ausstattung":
                    return -2001046;
                case "Canalización de fabricación MEP":
                case "MEP Fabrication Containment":
                case "Cheminement de fabrication MEP":
                case "MEP Fabrication Kabelführungen":
                    return -2008212;
                case "MEP Fabrication Luftkanäle":
                case "MEP Fabrication Ductwork":
                case "Réseau de gaines de fabrication MEP":
                case "Red de conductos de fabricación MEP":
                    return -2008193;
                case "MEP Fabrication Hangers":
                case "Tirants de fabrication MEP":
                case "MEP Fabrication Halterungen":
                case "Soportes de fabricación MEP":
                    return -2008203;
                case "MEP Fabrication Rohre":
                case "MEP Fabrication Pipework":
                case "Tuberías de fabricación MEP":
                case "Réseau de canalisations de fabrication MEP":
                    return -2008208;
                case "Appareil d'appel malade":
                case "Timbres de enfermería":
                case "Nurse Call Devices":
                case "Notrufgeräte":
                    return -2008077;
                case "Piezas":
                case "Parts":
                case "Teile":
                case "Eléments":
                    return -2000269;
                case "Pfeilerabschlüsse":
                case "Chapeaux de pile":
                case "Remates de pila":
                case "Pier Caps":
                    return -2006219;
                case "Pfeilerstützen":
                case "Colonnes de pile":
                case "Pilares de pila":
                case "Pier Columns":
                    return -2006221;
                case "Fondations sur piles":
                case "Pfeilerfundamente":
                case "Pier Foundations":
                case "Cimentaciones de pila":
                    return -2006136;
                case "Pilotes de pila":
                case "Pier Piles":
                case "Pfeilerpfähle":
                case "Pieu de pile":
                    return -2006225;
                case "Torres de pila":
                case "Tours de pile":
                case "Pfeilertürme":
                case "Pier Towers":
                    return -2006132;
                case "Pier Walls":
                case "Voile de pile":
                case "Muros de pila":
                case "Pfeilerwände":
                    return -2006229;
                case "Pfeiler":
                case "Piers":
                case "Piles":
                case "Pilas":
                    return -2006131;
                case "Accesorios de tuberías":
                case "Pipe Accessories":
                case "Accessoire de canalisation":
                case "Rohrzubehör":
                    return -2008055;
                case "Pipe Fittings":
                case "Rohrformteile":
                case "Uniones de tubería":
                case "Raccords de canalisations":
                    return -2008049;
                case "Aislamientos de tubería":
                case "Pipe Insulations":
                case "Isolations des canalisations":
                case "Rohrdämmung":
                    return -2008122;
                case "Pipes":
                case "Rohre":
                case "Tuberías":
                case "Canalisation":
                    return -2008044;
                case "Vegetación":
                case "Plantes":
                case "Planting":
                case "Bepflanzung":
                    return -2001360;
                case "Equipo de fontanería":
                case "Equipement de plomberie":
                case "Plumbing Equipment":
                case "Sanitärausstattung":
                    return -2008234;
                case "Appareils sanitaires":
                case "Plumbing Fixtures":
                case "Sanitärinstallationen":
                case "Aparatos sanitarios":
                    return -2001160;
                case "Railings":
                case "Geländer":
                case "Garde-corps":
                case "Barandillas":
                    return -2000175;
                case "Rampes d'accès":
                case "Rampen":
                case "Rampas":
                case "Ramps":
                    return -2000180;
                case "Routes":
                case "Carreteras":
                case "Straßen":
                case "Roads":
                    return -2001220;
                case "Dachuntersichten":
                case "Roof Soffits":
                case "Sous-faces de toits":
                case "Cielos rasos de cubierta":
                    return -2001393;
                case "Cubiertas":
                case "Dächer":
                case "Roofs":
                case "Toits":
                    return -2000035;
                case "Dispositifs de sécurité":
                case "Sicherheitsgeräte":
                case "Security Devices":
                case "Dispositivos de seguridad":
                    return -2008079;
                case "Hinweisschilder":
                case "Signalisation":
                case "Signage":
                case "Señalización":
                    return -2001058;
                case "Bordes de losa":
                case "Bords de dalles":
                case "Slab Edges":
                case "Deckenkanten":
                    return -2001392;
                case "Equipos especializados":
                case "Sonderausstattung":
                case "Equipement spécialisé":
                case "Specialty Equipment":
                    return -2001350;
                // This group has three labels, so a name not listed here falls to default.
                case "Sprinkler":
                case "Sprinklers":
                case "Rociadores":
                    return -2008099;
                case "Escaleras":
                case "Stairs":
                case "Treppen":
                case "Escalier":
                    return -2000120;
                case "Structural Area Reinforcement":
                case "Armature surfacique":
                case "Refuerzo de área estructural":
                case "Bewehrung - Verlegebereich Fläche":
                    return -2009003;
                case "Poteaux porteurs":
                case "Tragwerksstützen":
                case "Pilares estructurales":
                case "Structural Columns":
                    return -2001330;
                case "Tragwerksverbindungens":
                case "Structural Connections":
                case "Assemblages structurels":
                case "Conexiones estructurales":
                    return -2009030;
                case "Structural Fabric Reinforcement":
                case "Mallazo de refuerzo estructural":
                case "Armature surfacique (treillis)":
                    return -2009016;
                case "Structural Foundations":
                case "Cimentación estructural":
                case "Fondations":
                case "Bewehrung - Matten":
                    return -2001300;
                case "Skelettbau":
                case "Structural Framing":
                case "Ossature":
                case "Armazón estructural":
                    return -2001320;
                case "Armadura estructural":
                case "Armature à béton":
                case "Structural Rebar":
                case "Bewehrung - Stabstahl":
                    return -2009000;
                case "Verbindungsmittel":
                case "Structural Rebar Couplers":
                case "Acopladores de armadura estructural":
                case "Coupleurs d'armature structurelle":
                    return -2009060;
                case "Structural Stiffeners":
                case "Steifen":
                case "Raidisseurs":
                case "Rigidizadores estructurales":
                    return -2001354;
                case "Structural Path Reinforcement":
                case "Bewehrung - linear":
                case "Direction principale du ferraillage":
                case "Refuerzo estructural  por camino":
                    return -2009009;
                case "Tendons de structure":
                case "Cables de acero estructurales":
                case "Structural Tendons":
                case "Spannglieder":
                    return -2006274;
                case "Appareils téléphoniques":
                case "Telephone Devices":
                case "Telefongeräte":
                case "Dispositivos telefónicos":
                    return -2008075;
                case "Temporary Structures":
                case "Structures temporaires":
                case "Estructuras temporales":
                case "Temporäre Konstruktionen":
                    return -2001039;
                case "Fachwerkbinder":
                case "Vigas de celosía":
                case "Fermes":
                case "Trusses":
                    return -2006248;
                case "Vertical Circulation":
                case "Circulación vertical":
                case "Vertikale Erschließung":
                case "Circulation verticale":
                    return -2001052;
                case "Amortiguadores de vibraciones":
                case "Vibration Dampers":
                case "Schwingungsdämpfer":
                case "Amortisseur de vibration":
                    return -2006263;
                case "Isolateurs de vibration":
                case "Schwingungsisolatoren":
                case "Vibration Isolators":
                case "Aislantes de vibraciones":
                    return -2006265;
                case "Vibration Management":
                case "Gestion des vibrations":
                case "Schwingungsmanagement":
                case "Administración de vibración":
                    return -2006261;
                case "Profils en relief":
                case "Profilierte Wände":
                case "Barridos de muro":
                case "Wall Sweeps":
                    return -2000181;
                case "Muros":
                case "Walls":
                case "Wände":
                case "Murs":
                    return -2000011;
                case "Fenster":
                case "Windows":
                case "Fenêtres":
                case "Ventanas":
                    return -2000014;
                // Unknown names end here, and AddPropertyAssociations still passes the INVALID
                // value on to RevitUtils.GetCategoryName.
                default:
                    return (long)BuiltInCategory.INVALID;
            }
        }

        /// <summary>
        /// Makes sure the Associations are correctly referencing the proper parameters in the document.
        /// NOTE: This should only be called for Revit Document Entity Manager.
        /// </summary>
        public static void InitializePropertyAssociationsFromRevitViewFilter(
            ParameterFilterElement parameterFilterElement,
            IEnumerable<IPropertyAssociation> propertyAssociations,
            DocumentEntityManagerBase documentEntityManager)
        {
            // Resolves each association against this document's registered parameters by id. An
            // association is searched in the shared list when its stored type says so, or when the
            // id resolves to a SharedParameterElement, so a shared parameter is found even if its
            // stored type differs; otherwise the project list is searched. The element id is
            // always set, matched or not, while type and property are set only when a match
            // exists.
            if (parameterFilterElement != null)
            {
                // The document comes from the manager; the filter element serves only as a null
                // check.
                var document = documentEntityManager.DocumentWrapper.GetRevitDocument();
                foreach (IPropertyAssociation propertyAssociation in propertyAssociations)
                {
                    // Every association built by this class is a GuardianFilterRule, whose
                    // ParameterID gives the id to match; a missing id becomes 0.
                    var pa = propertyAssociation as GuardianFilterRule;
                    long parameterId = pa.ParameterID.GetValueOrDefault();
                    //Shared params defined in a Category is non-compliant from standard, thus need to consider it.
                    var sharedParameter = document.GetElement(new ElementId(parameterId)) as SharedParameterElement;
                    IEnumerable<IPropertyItem> allRegisteredPropertyItems;
                    if (propertyAssociation.AssociatedPropertyType == (int)MelreNix.Model.PropertyType.SharedParameter ||
                        sharedParameter != null)
                    {
                        allRegisteredPropertyItems = documentEntityManager?.SharedParameter_All;
                    }
                    else
                    {
                        allRegisteredPropertyItems = documentEntityManager?.ProjectParameter_All;
                    }

                    // An item matches when its element or category id value equals the stored
                    // parameter id, and the first match wins.
                    IPropertyItem matchingPropItemInDocument = allRegisteredPropertyItems
                        .Where(x => x.GetElementOrCategoryId().GetIdValue() == parameterId).FirstOrDefault();

                    //Important : Assign the propertyAssociation.AssociatedPropertyId, whether it's basic (1) or revit element
                    propertyAssociation.SetAssociatedElementId(parameterId);

                    if (matchingPropItemInDocument != null)
                    {
                        // The sync cookie is ensured for the item's workspace before
                        // SetAssociatedProperty below reads it.
                        matchingPropItemInDocument.EnsureSyncCookieGuid(matchingPropItemInDocument.Context.GuardianContext.WorkspaceInfo?.WorkspaceGuid);

                        // We need to correctly assign the property type of the parameter to the property
                        // association, which will affect all its future handling.
                        // Mapping is between:
                        //    - IPropertyItem.PropertyType of MelreNix.Model.PropertyType enum
                        //        [ProjectParameter, SharedParameter]
                        //        !!! NOTE: Family parameters are not supported because these cannot be created anyway via API
                        //    - with GuardianFilterRule.AssociatedPropertyType of Soap.Mapping.ClientModel.PropertyType enum
                        //        [ProjectParameter = 18, SharedParameter = 19].
                        int? guardianModelPropertyType = null;
                        // Only the two parameter types are mapped. Any other item type sets
                        // AssociatedPropertyType to null, and a later call then searches the
                        // project list unless the id is a SharedParameterElement.
                        switch (matchingPropItemInDocument.PropertyType)
                        {
                            case MelreNix.Model.PropertyType.SharedParameter:
                                guardianModelPropertyType = (int)MelreNix.Model.PropertyType.SharedParameter;
                                break;
                            case MelreNix.Model.PropertyType.ProjectParameter:
                                guardianModelPropertyType = (int)MelreNix.Model.PropertyType.ProjectParameter;
                                break;
                        }
                        propertyAssociation.AssociatedPropertyType = guardianModelPropertyType;

                        // The cookie was ensured above, so the association receives the item's
                        // current SyncCookieGuid.
                        propertyAssociation.SetAssociatedProperty(matchingPropItemInDocument.GuardianPropertyRepresentation, matchingPropItemInDocument.SyncCookieGuid);
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the property associations against the parameters already loaded in the CloudDocumentEntityManager.
        /// </summary>
        public static void InitializePropertyAssociationsFromCloudProperty(
            CloudProperty cloudProperty,
            IEnumerable<IPropertyAssociation> propertyAssociations,
            CloudDocumentEntityManager documentEntityManager)
        {
            // Matching uses the stored AssociatedPropertyGuid against each item's cloud property
            // guid. The shared list is used when the stored type is SharedParameter, and the
            // project list otherwise, including a null type. Unmatched associations are left
            // unchanged.
            foreach (IPropertyAssociation propertyAssociation in propertyAssociations)
            {
                //Important : Ensure that the property association is resolvable.
                IEnumerable<IPropertyItem> allRegisteredPropertyItems;
                if (propertyAssociation.AssociatedPropertyType == (int)MelreNix.Model.PropertyType.SharedParameter)
                {
                    allRegisteredPropertyItems = documentEntityManager?.SharedParameter_All;
                }
                else
                    allRegisteredPropertyItems = documentEntityManager?.ProjectParameter_All;

                // The ?. gives null when the manager or its list is null, and the association is
                // then left unchanged.
                IPropertyItem matchingPropItemInCloud =
                    allRegisteredPropertyItems?.Where(x => x.GuardianPropertyRepresentation.CloudPropertyGuid
                        == propertyAssociation.AssociatedPropertyGuid).FirstOrDefault();

                if (matchingPropItemInCloud != null)
                {
                    // The association gets the item's representation and cloud guid, and
                    // AssociatedProperty is also set directly on the rule.
                    propertyAssociation.SetAssociatedProperty(matchingPropItemInCloud.GuardianPropertyRepresentation, matchingPropItemInCloud.GuardianPropertyRepresentation.CloudPropertyGuid);

                    ((GuardianFilterRule)propertyAssociation).AssociatedProperty =
                        matchingPropItemInCloud.GuardianPropertyRepresentation;
                }
            }
        }
        #endregion

        #endregion
    }
}
