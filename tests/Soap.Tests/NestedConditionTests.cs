using Autodesk.Revit.DB;
using MelreNix.Model.NestedCondition.Comparison;
using MelreNix.Model.NestedCondition.Condition;
using MelreNix.NestedCondition.Condition;
using Soap.Models;
using Soap.NestedCondition;
using Soap.NestedCondition.Evaluation;
using Xunit;

namespace Soap.Tests
{
    // A rule's condition set evaluated against a stand-in element: the family name conditions read
    // the element's name through the feature set's value provider.
    public class NestedConditionTests
    {
        private static readonly FeatureConditionSet FeatureSet = new FeatureConditionSet(
            NestedConditionFeatureSetTypes.DeleteProtection,
            new[] { new ConditionConfig(MasterConditionType.FamilyName, new StringValueProvider(x => x.SelectedElement?.Name)) },
            new[] { MasterConditionType.FamilyName });

        private static SingleStringCondition NameCondition(ComparisonOperatorType operatorType, string value)
        {
            var condition = new SingleStringCondition { MasterConditionType = (int)MasterConditionType.FamilyName };
            condition.LoadCondition();
            condition.Operator = operatorType;
            condition.Value = value;
            return condition;
        }

        private static bool Evaluate(LogicalOperatorType logicalOperator, string elementName)
        {
            var holder = new NestedConditionHolder(logicalOperator);
            holder.SingleConditions.Add(NameCondition(ComparisonOperatorType.String_BeginsWith, "door"));
            holder.SingleConditions.Add(NameCondition(ComparisonOperatorType.String_Contains, "Fire"));
            var document = new Document();
            var context = ConditionEvaluationContext.PrepareFor_DeleteProtectionEvaluation(new Element(document) { Name = elementName }, document);
            return holder.Evaluate(context, FeatureSet);
        }

        [Fact]
        public void AndNeedsEveryConditionOrAnyOne()
        {
            Assert.True(Evaluate(LogicalOperatorType.AND, "Door - Fire Rated"));
            Assert.False(Evaluate(LogicalOperatorType.AND, "Door - Single"));
            Assert.True(Evaluate(LogicalOperatorType.OR, "Door - Single"));
            Assert.False(Evaluate(LogicalOperatorType.OR, "Window"));
        }

        [Fact]
        public void IsNotOnAHubListFailsForAModelOnAListedHub()
        {
            var document = new Document { IsModelInCloud = true, HubId = "b.hub-1" };
            var context = ConditionEvaluationContext.PrepareFor_DeleteProtectionEvaluation(new Element(document), document);
            var condition = new MultipleACCHubIdCondition { MasterConditionType = (int)MasterConditionType.ACCHubId, Operator = ComparisonOperatorType.Common_IsNot, Value = "hub-1, hub-2" };

            Assert.False(condition.Evaluate(context, FeatureSet));
            condition.Value = "hub-2, hub-3";
            Assert.True(condition.Evaluate(context, FeatureSet));
        }

        [Fact]
        public void OnSheetFollowsTheChosenYesOrNo()
        {
            var document = new Document();
            var view = new View(document);
            var sheetNumber = new Parameter(view, new InternalDefinition("Sheet Number", null, (BuiltInParameter)(-1005206)), StorageType.String);
            document.ActiveView = view;
            var context = ConditionEvaluationContext.PrepareFor_ViewTemplateProtectionEvaluation(view, document);
            var set = new FeatureConditionSet(NestedConditionFeatureSetTypes.ViewTemplateProtection,
                new[] { new ConditionConfig(MasterConditionType.ViewOnSheet, new DocumentElementProvider(x => x.Document, x => x.SelectedElement)) },
                new[] { MasterConditionType.ViewOnSheet });
            var condition = new ViewOnSheetCondition { MasterConditionType = (int)MasterConditionType.ViewOnSheet, Value = 1 };

            Assert.False(condition.Evaluate(context, set));
            sheetNumber.Set("A101");
            Assert.True(condition.Evaluate(context, set));
            condition.Value = 0;
            Assert.False(condition.Evaluate(context, set));
        }

        [Fact]
        public void HostedFamiliesLooksAtTheEvaluatedElement()
        {
            var document = new Document();
            var wall = new Element(document);
            var door = new FamilyInstance(document) { Host = wall };
            var set = new FeatureConditionSet(NestedConditionFeatureSetTypes.GroupingProtection,
                new[] { new ConditionConfig(MasterConditionType.HostedFamilies, new DocumentElementProvider(x => x.Document, x => x.SelectedElement)) },
                new[] { MasterConditionType.HostedFamilies });
            var condition = new HostedFamiliesCondition { MasterConditionType = (int)MasterConditionType.HostedFamilies, Value = 1 };

            Assert.True(condition.Evaluate(ConditionEvaluationContext.PrepareFor_GroupEvaluation(door, document), set));
            Assert.False(condition.Evaluate(ConditionEvaluationContext.PrepareFor_GroupEvaluation(wall, document), set));
        }
    }
}
