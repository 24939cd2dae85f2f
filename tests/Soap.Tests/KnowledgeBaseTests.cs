using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.DB;
using Soap.RevitKnowledgebase;
using Soap.Utils;
using Xunit;
using ChangeType = MelreNix.Analytics.POCO.ChangeType;
using PropertyType = MelreNix.Model.PropertyType;

namespace Soap.Tests
{
    // The knowledge base's rules as the usage and dependents scans query them (the scans' relation store captions
    // its entries with WPF types, so the rules are read here the way RevitKBManager.GetConsumedElements reads them).
    public class KnowledgeBaseTests
    {
        [Fact]
        public void TheRulesOfALevelTypeFindTheLinePatternItDraws()
        {
            var doc = new Document(null, "project");
            var dash = LinePatternElement.Create(doc, new LinePattern("Dash"));
            var levelType = new LevelType(doc) { Name = "Level head" };
            new Parameter(levelType, new InternalDefinition("Line Pattern", null, BuiltInParameter.LINE_PATTERN), StorageType.ElementId).Set(dash.Id);

            var used = RevitKBRuleFactory.GetKBRuleForReferred(PropertyType.SystemFamilyType, null)
                .SelectMany(x => x.GetConsumedElements(PropertyType.SystemFamilyType, levelType, doc, true, null, false));

            Assert.Equal(new[] { dash.Id }, used);
            Assert.True(RevitKBManager.CanHaveDependents(PropertyType.SystemFamilyType));
            Assert.False(RevitKBManager.CanHaveDependents(PropertyType.LinePattern));
        }

        [Fact]
        public void AnUngroupedLevelTypeWithNoLevelsStillMatchesTheLinePatternItDraws()
        {
            var doc = new Document(null, "project");
            var dash = LinePatternElement.Create(doc, new LinePattern("Dash"));
            var levelType = new LevelType(doc) { Name = "Level head" };
            new Parameter(levelType, new InternalDefinition("Line Pattern", null, BuiltInParameter.LINE_PATTERN), StorageType.ElementId).Set(dash.Id);

            Assert.Contains(RevitKBRuleFactory.LinePatternUsedInLevelType.PropertyFuncList,
                x => x.DoesMatchValues(doc, levelType, dash.Id, true, null, false));
        }

        [Fact]
        public void ReplacingAFittingSwapsItInEveryRoutingGroupOfAPipeType()
        {
            var doc = new Document(null, "project");
            var oldFitting = new FamilySymbol(doc) { Name = "Fitting A" };
            var newFitting = new FamilySymbol(doc) { Name = "Fitting B" };
            var pipeType = new MEPCurveType(doc) { Name = "Steel" };
            var preferences = pipeType.RoutingPreferenceManager;
            preferences.AddRule(RoutingPreferenceRuleGroupType.Elbows, new RoutingPreferenceRule(oldFitting.Id, "elbow"), 0);
            preferences.AddRule(RoutingPreferenceRuleGroupType.Junctions, new RoutingPreferenceRule(oldFitting.Id, "tee"), 0);

            RevitKBRuleFactory.FittingInRoutingPreferences.ReplaceMatchingFromSuppliedElements_lite(doc, new[] { pipeType }, oldFitting, newFitting);

            Assert.Equal(newFitting.Id, preferences.GetRule(RoutingPreferenceRuleGroupType.Elbows, 0).MEPPartId);
            Assert.Equal(newFitting.Id, preferences.GetRule(RoutingPreferenceRuleGroupType.Junctions, 0).MEPPartId);
        }

        [Fact]
        public void ReplacingASharedParameterRebuildsAnInvertedViewFilterRuleOnTheNewOne()
        {
            var doc = new Document(null, "project");
            var source = SharedParameterElement.Create(doc, new ExternalDefinition("Fire rating", null, Guid.NewGuid()));
            var dest = SharedParameterElement.Create(doc, new ExternalDefinition("Fire resistance", null, Guid.NewGuid()));
            var filter = ParameterFilterElement.Create(doc, "Not rated", new List<ElementId> { new ElementId(BuiltInCategory.OST_Walls) },
                new ElementParameterFilter(new FilterInverseRule(new FilterStringRule(new ParameterValueProvider(source.Id), new FilterStringContains(), "EI"))));

            RevitKBRuleFactory.SharedParameterUsedInViewFilter.ReplaceMatchingFromSuppliedElements_lite(doc, new[] { filter }, source, dest);

            var rule = Assert.IsType<FilterInverseRule>(((ElementParameterFilter)filter.GetElementFilter()).GetRules().Single());
            Assert.Equal(dest.Id, rule.GetRuleParameter());
        }

        [Fact]
        public void AScheduleKeepsTheSourceColumnWhenTheNewParameterCannotBeScheduled()
        {
            var doc = new Document(null, "project");
            var source = SharedParameterElement.Create(doc, new ExternalDefinition("Fire rating", null, Guid.NewGuid()));
            var dest = SharedParameterElement.Create(doc, new ExternalDefinition("Fire resistance", null, Guid.NewGuid()));
            var schedule = new ViewSchedule(doc) { Name = "Door schedule" };
            schedule.Definition.InsertField(new SchedulableField(ScheduleFieldType.Instance, source.Id), 0);

            RevitKBRuleFactory.SharedParameterUsedInSchedule.ReplaceMatchingFromSuppliedElements_lite(doc, new[] { schedule }, source, dest);

            Assert.Equal(new[] { source.Id }, schedule.Definition.GetFieldOrder().Select(x => schedule.Definition.GetField(x).ParameterId));
        }

        [Fact]
        public void ReplacingALabelParameterSwitchesTheDimensionToTheNewParameter()
        {
            var famDoc = new Document(null, "Door") { IsFamilyDocument = true };
            var oldDefinition = new ExternalDefinition("Width", SpecTypeId.Length, Guid.NewGuid());
            var newDefinition = new ExternalDefinition("Door width", SpecTypeId.Length, Guid.NewGuid());
            var oldParameter = famDoc.FamilyManager.AddParameter(oldDefinition, null, false);
            var newParameter = famDoc.FamilyManager.AddParameter(newDefinition, null, false);
            SharedParameterElement.Create(famDoc, oldDefinition);
            SharedParameterElement.Create(famDoc, newDefinition);
            var dimension = new Dimension(famDoc) { FamilyLabel = oldParameter };
            var stored = new DocumentPropertyValueStore.ValueInfo
            {
                ValueType = DocumentPropertyValueStore.ValueType.Dimension,
                SharedParamGuid = oldDefinition.GUID.ToString(),
                ElementId = dimension.Id
            };

            stored.ReplaceVaue(famDoc, oldDefinition.GUID.ToString(), newDefinition.GUID.ToString(), newDefinition.Name);

            Assert.Same(newParameter, dimension.FamilyLabel);
        }

        [Fact]
        public void AWrappedIdResolvesOnceTheDocumentHoldsAnElementWithIt()
        {
            var doc = new Document(null, "project");
            var wrapped = RevitObject.Create(new ElementId(1), doc);
            var dash = LinePatternElement.Create(doc, new LinePattern("Dash"));

            Assert.True(wrapped.IsValidObject);
            Assert.Same(dash, wrapped.Element);
        }

        [Fact]
        public void AFamilyParameterWithBracesInItsNameIsCaptionedByItsName()
        {
            var doc = new Document(null, "Door") { IsFamilyDocument = true };
            var parameter = doc.FamilyManager.AddParameter(new ExternalDefinition("Width {mm}", SpecTypeId.Length, Guid.NewGuid()), null, false);

            var caption = RelatedElementInfo.FormatNonElementInfo(doc, RelatedElementInfo.Create(doc, parameter, false));

            Assert.Equal("Width {mm}", caption.Item2);
        }

        [Fact]
        public void AReloadedFamilyWithATypeNamedLikeItPairsFamilyWithFamilyAndTypeWithType()
        {
            var pair = typeof(RevitKBManager).GetMethod("GetOldNewIdTuple", BindingFlags.NonPublic | BindingFlags.Static);
            List<Tuple<ElementId, string>> Ids(params (long, string)[] items) => items.Select(x => new Tuple<ElementId, string>(new ElementId(x.Item1), x.Item2)).ToList();

            var pairs = (List<Tuple<PropertyType, ElementId, ElementId>>)pair.Invoke(null, new object[] { PropertyType.ExternalFamily,
                Ids((1, "Door"), (2, "Door"), (3, "Wide")), Ids((11, "Door"), (12, "Door"), (13, "Wide")) });

            Assert.Equal(new[] { (1L, 11L), (2L, 12L), (3L, 13L) }, pairs.Select(x => (x.Item2.Value, x.Item3.Value)));
        }

        [Fact]
        public void EveryRelatedFamilyWithATypeInARepeatedGroupIsMarkedNotReplaceableThoughAnEarlierOneWasAlready()
        {
            var doc = new Document(null, "project");
            var shared = new Family(doc) { Name = "Shared bracket" };
            new Parameter(shared, new InternalDefinition("Shared", null, BuiltInParameter.FAMILY_SHARED), StorageType.Integer).Set(1);
            var earlier = new Family(doc) { Name = "Desk" };
            var later = new Family(doc) { Name = "Table" };
            var tableType = new FamilySymbol(doc) { Family = later };
            var groupType = new GroupType(doc);
            var groups = new[] { new Group(doc) { GroupType = groupType }, new Group(doc) { GroupType = groupType } };
            groups[0].ChangeTypeId(groupType.Id);
            groups[1].ChangeTypeId(groupType.Id);
            new FamilyInstance(doc) { GroupId = groups[0].Id }.ChangeTypeId(tableType.Id);
            ElementAndRelationDetail Usage(Element user) => ElementAndRelationDetail.Create(RelatedElementInfo.Create(doc, user, false), new RelationDetail());
            var results = new List<ElementAndRelationDetail> { Usage(earlier), Usage(later), Usage(groups[0]), Usage(groups[1]) };
            results[0].RelationDetail.IsReplacable_Uncategoried = false;

            typeof(RevitKBManager).GetMethod("MarkUsagesAsReadOnlyForSpecialCases", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { shared, results });

            Assert.False(results[1].RelationDetail.IsReplacable);
        }

        [Fact]
        public void ADependentsScanReportsNoChangeOfAnEarlierScan()
        {
            // An earlier scan's trial delete left its change in the list; this scan's commit tells
            // no change (the stand-in raises DocumentChanged only through an application).
            var doc = new Document(null, "project");
            var earlier = new Wall(doc);
            var wall = new Wall(doc);
            ElementRelationUtils.DeletedModifiedElementIds = new List<Tuple<ElementId, ChangeType>> { Tuple.Create(earlier.Id, ChangeType.Deleted) };

            var dependents = RevitUtils.GetDependentElements(doc, new[] { wall.Id }, true, out _, out _);

            Assert.Empty(dependents);
        }
    }
}
