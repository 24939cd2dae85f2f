// Stands in for Revit's API (RevitAPI.dll): the element collector, element filters and parameter filter rules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public abstract class ElementFilter
    {
        protected ElementFilter(bool inverted = false) { Inverted = inverted; }

        public bool Inverted { get; }

        protected abstract bool Passes(Element element);
        public bool PassesFilter(Element element) => element != null && Passes(element) != Inverted;
    }

    public class ElementClassFilter : ElementFilter
    {
        private readonly Type type;
        public ElementClassFilter(Type type) { this.type = type; }
        protected override bool Passes(Element element) => type.IsInstanceOfType(element);
    }

    public class ElementCategoryFilter : ElementFilter
    {
        private readonly ElementId categoryId;
        public ElementCategoryFilter(BuiltInCategory category) : this(new ElementId(category)) { }
        public ElementCategoryFilter(ElementId categoryId) { this.categoryId = categoryId; }
        protected override bool Passes(Element element) => element.Category?.Id == categoryId;
    }

    public class FamilyInstanceFilter : ElementFilter
    {
        private readonly ElementId familySymbolId;
        public FamilyInstanceFilter(Document document, ElementId familySymbolId) { this.familySymbolId = familySymbolId; }
        protected override bool Passes(Element element) => element is FamilyInstance instance && instance.Symbol?.Id == familySymbolId;
    }

    public class ElementMulticategoryFilter : ElementFilter
    {
        private readonly HashSet<ElementId> categoryIds;
        public ElementMulticategoryFilter(ICollection<BuiltInCategory> categories) { categoryIds = new HashSet<ElementId>(categories.Select(c => new ElementId(c))); }
        protected override bool Passes(Element element) => element.Category != null && categoryIds.Contains(element.Category.Id);
    }

    public abstract class ElementLogicalFilter : ElementFilter
    {
        protected readonly IList<ElementFilter> filters;
        protected ElementLogicalFilter(IList<ElementFilter> filters) { this.filters = filters.ToList(); }
        public IList<ElementFilter> GetFilters() => filters.ToList();
    }

    public class LogicalOrFilter : ElementLogicalFilter
    {
        public LogicalOrFilter(IList<ElementFilter> filters) : base(filters) { }
        public LogicalOrFilter(ElementFilter filter1, ElementFilter filter2) : base(new[] { filter1, filter2 }) { }
        protected override bool Passes(Element element) => filters.Any(f => f.PassesFilter(element));
    }

    public class LogicalAndFilter : ElementLogicalFilter
    {
        public LogicalAndFilter(IList<ElementFilter> filters) : base(filters) { }
        protected override bool Passes(Element element) => filters.All(f => f.PassesFilter(element));
    }

    public class ElementParameterFilter : ElementFilter
    {
        private readonly IList<FilterRule> rules;
        public ElementParameterFilter(FilterRule rule) : this(new[] { rule }) { }
        public ElementParameterFilter(IList<FilterRule> rules) : this(rules, false) { }
        public ElementParameterFilter(IList<FilterRule> rules, bool inverted) : base(inverted) { this.rules = rules.ToList(); }
        public IList<FilterRule> GetRules() => rules.ToList();
        protected override bool Passes(Element element) => rules.All(r => r.ElementPasses(element));
    }

    public class ParameterValueProvider
    {
        public ParameterValueProvider(ElementId parameter) { Parameter = parameter; }
        public ElementId Parameter { get; }
        internal Parameter Find(Element element) => element.parameters.FirstOrDefault(p => p.Id == Parameter);
    }

    public abstract class FilterRule
    {
        public abstract ElementId GetRuleParameter();
        internal abstract bool ElementPasses(Element element);
    }

    public abstract class FilterStringRuleEvaluator
    {
        internal abstract bool Evaluate(int comparison, string value, string rule);
    }

    public class FilterStringBeginsWith : FilterStringRuleEvaluator { internal override bool Evaluate(int c, string v, string r) => v.StartsWith(r, StringComparison.OrdinalIgnoreCase); }
    public class FilterStringContains : FilterStringRuleEvaluator { internal override bool Evaluate(int c, string v, string r) => v.IndexOf(r, StringComparison.OrdinalIgnoreCase) >= 0; }
    public class FilterStringEndsWith : FilterStringRuleEvaluator { internal override bool Evaluate(int c, string v, string r) => v.EndsWith(r, StringComparison.OrdinalIgnoreCase); }
    public class FilterStringEquals : FilterStringRuleEvaluator { internal override bool Evaluate(int c, string v, string r) => c == 0; }
    public class FilterStringGreater : FilterStringRuleEvaluator { internal override bool Evaluate(int c, string v, string r) => c > 0; }
    public class FilterStringGreaterOrEqual : FilterStringRuleEvaluator { internal override bool Evaluate(int c, string v, string r) => c >= 0; }
    public class FilterStringLess : FilterStringRuleEvaluator { internal override bool Evaluate(int c, string v, string r) => c < 0; }
    public class FilterStringLessOrEqual : FilterStringRuleEvaluator { internal override bool Evaluate(int c, string v, string r) => c <= 0; }

    public abstract class FilterNumericRuleEvaluator
    {
        internal abstract bool Evaluate(int comparison);
    }

    public class FilterNumericEquals : FilterNumericRuleEvaluator { internal override bool Evaluate(int c) => c == 0; }
    public class FilterNumericGreater : FilterNumericRuleEvaluator { internal override bool Evaluate(int c) => c > 0; }
    public class FilterNumericGreaterOrEqual : FilterNumericRuleEvaluator { internal override bool Evaluate(int c) => c >= 0; }
    public class FilterNumericLess : FilterNumericRuleEvaluator { internal override bool Evaluate(int c) => c < 0; }
    public class FilterNumericLessOrEqual : FilterNumericRuleEvaluator { internal override bool Evaluate(int c) => c <= 0; }

    public class FilterStringRule : FilterRule
    {
        private readonly ParameterValueProvider provider;
        private readonly FilterStringRuleEvaluator evaluator;

        public FilterStringRule(ParameterValueProvider valueProvider, FilterStringRuleEvaluator evaluator, string ruleString)
        {
            provider = valueProvider;
            this.evaluator = evaluator;
            RuleString = ruleString ?? string.Empty;
        }

        public string RuleString { get; }
        public FilterStringRuleEvaluator GetEvaluator() => evaluator;
        public override ElementId GetRuleParameter() => provider.Parameter;

        internal override bool ElementPasses(Element element)
        {
            var parameter = provider.Find(element);
            if (parameter == null) return false;
            var value = parameter.StorageType == StorageType.String ? parameter.AsString() ?? string.Empty : parameter.AsValueString() ?? string.Empty;
            return evaluator.Evaluate(string.Compare(value, RuleString, StringComparison.OrdinalIgnoreCase), value, RuleString);
        }
    }

    public abstract class FilterNumericValueRule : FilterRule
    {
        private readonly ParameterValueProvider provider;
        private readonly FilterNumericRuleEvaluator evaluator;

        protected FilterNumericValueRule(ParameterValueProvider valueProvider, FilterNumericRuleEvaluator evaluator)
        {
            provider = valueProvider;
            this.evaluator = evaluator;
        }

        public FilterNumericRuleEvaluator GetEvaluator() => evaluator;
        public override ElementId GetRuleParameter() => provider.Parameter;

        internal abstract int Compare(Parameter parameter);

        internal override bool ElementPasses(Element element)
        {
            var parameter = provider.Find(element);
            return parameter != null && evaluator.Evaluate(Compare(parameter));
        }
    }

    public class FilterIntegerRule : FilterNumericValueRule
    {
        public FilterIntegerRule(ParameterValueProvider valueProvider, FilterNumericRuleEvaluator evaluator, int ruleValue) : base(valueProvider, evaluator) { RuleValue = ruleValue; }
        public int RuleValue { get; }
        internal override int Compare(Parameter parameter) => parameter.AsInteger().CompareTo(RuleValue);
    }

    public class FilterDoubleRule : FilterNumericValueRule
    {
        public FilterDoubleRule(ParameterValueProvider valueProvider, FilterNumericRuleEvaluator evaluator, double ruleValue, double epsilon) : base(valueProvider, evaluator)
        {
            RuleValue = ruleValue;
            Epsilon = epsilon;
        }

        public double RuleValue { get; }
        private double Epsilon { get; }
        internal override int Compare(Parameter parameter) => Math.Abs(parameter.AsDouble() - RuleValue) <= Epsilon ? 0 : parameter.AsDouble().CompareTo(RuleValue);
    }

    public class FilterElementIdRule : FilterNumericValueRule
    {
        public FilterElementIdRule(ParameterValueProvider valueProvider, FilterNumericRuleEvaluator evaluator, ElementId ruleValue) : base(valueProvider, evaluator) { RuleValue = ruleValue; }
        public ElementId RuleValue { get; }
        internal override int Compare(Parameter parameter) => parameter.AsElementId().CompareTo(RuleValue);
    }

    public class FilterCategoryRule : FilterRule
    {
        private readonly ICollection<ElementId> categories;
        public FilterCategoryRule(ICollection<ElementId> categories) { this.categories = categories.ToList(); }
        public ICollection<ElementId> GetCategories() => categories.ToList();
        public override ElementId GetRuleParameter() => ElementId.InvalidElementId;
        internal override bool ElementPasses(Element element) => element.Category != null && categories.Contains(element.Category.Id);
    }

    public class FilterInverseRule : FilterRule
    {
        private readonly FilterRule inner;
        public FilterInverseRule(FilterRule innerRule) { inner = innerRule; }
        public FilterRule GetInnerRule() => inner;
        public override ElementId GetRuleParameter() => inner.GetRuleParameter();
        internal override bool ElementPasses(Element element) => !inner.ElementPasses(element);
    }

    public class HasValueFilterRule : FilterRule
    {
        private readonly ParameterValueProvider provider;
        public HasValueFilterRule(ElementId parameter) { provider = new ParameterValueProvider(parameter); }
        public override ElementId GetRuleParameter() => provider.Parameter;
        internal override bool ElementPasses(Element element) => provider.Find(element)?.HasValue == true;
    }

    public class HasNoValueFilterRule : FilterRule
    {
        private readonly ParameterValueProvider provider;
        public HasNoValueFilterRule(ElementId parameter) { provider = new ParameterValueProvider(parameter); }
        public override ElementId GetRuleParameter() => provider.Parameter;
        internal override bool ElementPasses(Element element) => provider.Find(element)?.HasValue == false;
    }

    public class SharedParameterApplicableRule : FilterRule
    {
        public string ParameterName { get; }
        public override ElementId GetRuleParameter() => ElementId.InvalidElementId;
        internal override bool ElementPasses(Element element) => element.parameters.Any(p => p.IsShared && p.Definition?.Name == ParameterName);
    }

    public static class ParameterFilterRuleFactory
    {
        private static ParameterValueProvider P(ElementId parameter) => new ParameterValueProvider(parameter);

        public static FilterRule CreateBeginsWithRule(ElementId parameter, string value) => new FilterStringRule(P(parameter), new FilterStringBeginsWith(), value);
        public static FilterRule CreateNotBeginsWithRule(ElementId parameter, string value) => new FilterInverseRule(CreateBeginsWithRule(parameter, value));
        public static FilterRule CreateContainsRule(ElementId parameter, string value) => new FilterStringRule(P(parameter), new FilterStringContains(), value);
        public static FilterRule CreateNotContainsRule(ElementId parameter, string value) => new FilterInverseRule(CreateContainsRule(parameter, value));
        public static FilterRule CreateEndsWithRule(ElementId parameter, string value) => new FilterStringRule(P(parameter), new FilterStringEndsWith(), value);
        public static FilterRule CreateNotEndsWithRule(ElementId parameter, string value) => new FilterInverseRule(CreateEndsWithRule(parameter, value));
        public static FilterRule CreateHasValueParameterRule(ElementId parameter) => new HasValueFilterRule(parameter);
        public static FilterRule CreateHasNoValueParameterRule(ElementId parameter) => new HasNoValueFilterRule(parameter);

        public static FilterRule CreateEqualsRule(ElementId parameter, string value) => new FilterStringRule(P(parameter), new FilterStringEquals(), value);
        public static FilterRule CreateEqualsRule(ElementId parameter, int value) => new FilterIntegerRule(P(parameter), new FilterNumericEquals(), value);
        public static FilterRule CreateEqualsRule(ElementId parameter, double value, double epsilon) => new FilterDoubleRule(P(parameter), new FilterNumericEquals(), value, epsilon);
        public static FilterRule CreateEqualsRule(ElementId parameter, ElementId value) => new FilterElementIdRule(P(parameter), new FilterNumericEquals(), value);
        public static FilterRule CreateNotEqualsRule(ElementId parameter, string value) => new FilterInverseRule(CreateEqualsRule(parameter, value));
        public static FilterRule CreateNotEqualsRule(ElementId parameter, int value) => new FilterInverseRule(CreateEqualsRule(parameter, value));
        public static FilterRule CreateNotEqualsRule(ElementId parameter, double value, double epsilon) => new FilterInverseRule(CreateEqualsRule(parameter, value, epsilon));
        public static FilterRule CreateNotEqualsRule(ElementId parameter, ElementId value) => new FilterInverseRule(CreateEqualsRule(parameter, value));

        public static FilterRule CreateGreaterRule(ElementId parameter, string value) => new FilterStringRule(P(parameter), new FilterStringGreater(), value);
        public static FilterRule CreateGreaterRule(ElementId parameter, int value) => new FilterIntegerRule(P(parameter), new FilterNumericGreater(), value);
        public static FilterRule CreateGreaterRule(ElementId parameter, double value, double epsilon) => new FilterDoubleRule(P(parameter), new FilterNumericGreater(), value, epsilon);
        public static FilterRule CreateGreaterRule(ElementId parameter, ElementId value) => new FilterElementIdRule(P(parameter), new FilterNumericGreater(), value);
        public static FilterRule CreateGreaterOrEqualRule(ElementId parameter, string value) => new FilterStringRule(P(parameter), new FilterStringGreaterOrEqual(), value);
        public static FilterRule CreateGreaterOrEqualRule(ElementId parameter, int value) => new FilterIntegerRule(P(parameter), new FilterNumericGreaterOrEqual(), value);
        public static FilterRule CreateGreaterOrEqualRule(ElementId parameter, double value, double epsilon) => new FilterDoubleRule(P(parameter), new FilterNumericGreaterOrEqual(), value, epsilon);
        public static FilterRule CreateGreaterOrEqualRule(ElementId parameter, ElementId value) => new FilterElementIdRule(P(parameter), new FilterNumericGreaterOrEqual(), value);
        public static FilterRule CreateLessRule(ElementId parameter, string value) => new FilterStringRule(P(parameter), new FilterStringLess(), value);
        public static FilterRule CreateLessRule(ElementId parameter, int value) => new FilterIntegerRule(P(parameter), new FilterNumericLess(), value);
        public static FilterRule CreateLessRule(ElementId parameter, double value, double epsilon) => new FilterDoubleRule(P(parameter), new FilterNumericLess(), value, epsilon);
        public static FilterRule CreateLessRule(ElementId parameter, ElementId value) => new FilterElementIdRule(P(parameter), new FilterNumericLess(), value);
        public static FilterRule CreateLessOrEqualRule(ElementId parameter, string value) => new FilterStringRule(P(parameter), new FilterStringLessOrEqual(), value);
        public static FilterRule CreateLessOrEqualRule(ElementId parameter, int value) => new FilterIntegerRule(P(parameter), new FilterNumericLessOrEqual(), value);
        public static FilterRule CreateLessOrEqualRule(ElementId parameter, double value, double epsilon) => new FilterDoubleRule(P(parameter), new FilterNumericLessOrEqual(), value, epsilon);
        public static FilterRule CreateLessOrEqualRule(ElementId parameter, ElementId value) => new FilterElementIdRule(P(parameter), new FilterNumericLessOrEqual(), value);
    }

    public class ParameterFilterElement : Element
    {
        private ICollection<ElementId> categories;
        private ElementFilter filter;

        public ParameterFilterElement(Document document, string name, ICollection<ElementId> categories, ElementFilter filter = null) : base(document)
        {
            Name = name;
            this.categories = categories.ToList();
            this.filter = filter;
        }

        public static ParameterFilterElement Create(Document document, string name, ICollection<ElementId> categories) => new ParameterFilterElement(document, name, categories);
        public static ParameterFilterElement Create(Document document, string name, ICollection<ElementId> categories, ElementFilter elementFilter) => new ParameterFilterElement(document, name, categories, elementFilter);
        public static bool ElementFilterIsAcceptableForParameterFilterElement(Document document, ISet<ElementId> categories, ElementFilter elementFilter) => true;
        public bool ElementFilterIsAcceptableForParameterFilterElement(ElementFilter elementFilter) =>
            ElementFilterIsAcceptableForParameterFilterElement(Document, new HashSet<ElementId>(categories), elementFilter);

        public ICollection<ElementId> GetCategories() => categories.ToList();
        public void SetCategories(ICollection<ElementId> categories) => this.categories = categories.ToList();
        public ElementFilter GetElementFilter() => filter;
        public bool SetElementFilter(ElementFilter elementFilter) { filter = elementFilter; return true; }
        public void ClearRules() => filter = null;

        /// <summary>The parameters the filter's rules test, gathered through its logical filters.</summary>
        public IList<ElementId> GetElementFilterParameters() => RuleParameters(filter).Distinct().ToList();
        public IList<ElementId> GetElementFilterParametersForCategory(ElementId categoryId) => categories.Contains(categoryId) ? GetElementFilterParameters() : new List<ElementId>();

        private static IEnumerable<ElementId> RuleParameters(ElementFilter elementFilter)
        {
            switch (elementFilter)
            {
                case ElementParameterFilter parameterFilter: return parameterFilter.GetRules().Select(r => r.GetRuleParameter());
                case ElementLogicalFilter logicalFilter: return logicalFilter.GetFilters().SelectMany(RuleParameters);
                default: return Enumerable.Empty<ElementId>();
            }
        }
    }

    public class FilteredElementCollector : IEnumerable<Element>
    {
        private readonly Document document;
        private readonly List<Func<Element, bool>> tests = new List<Func<Element, bool>>();

        public FilteredElementCollector(Document document) { this.document = document; }

        /// <summary>Collects the elements a view shows: those owned by no view or by this one.</summary>
        public FilteredElementCollector(Document document, ElementId viewId) : this(document) => Where(e => !e.ViewSpecific || e.OwnerViewId == viewId);

        private FilteredElementCollector Where(Func<Element, bool> test) { tests.Add(test); return this; }

        public FilteredElementCollector OfClass(Type type) => WherePasses(new ElementClassFilter(type));
        public FilteredElementCollector OfCategory(BuiltInCategory category) => WherePasses(new ElementCategoryFilter(category));
        public FilteredElementCollector OfCategoryId(ElementId categoryId) => WherePasses(new ElementCategoryFilter(categoryId));
        public FilteredElementCollector WherePasses(ElementFilter filter) => Where(filter.PassesFilter);
        public FilteredElementCollector WhereElementIsElementType() => Where(e => e is ElementType);
        public FilteredElementCollector WhereElementIsNotElementType() => Where(e => !(e is ElementType));

        public IList<Element> ToElements() => this.ToList();

        public IEnumerator<Element> GetEnumerator() => document.Elements.Where(e => tests.All(t => t(e))).ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
