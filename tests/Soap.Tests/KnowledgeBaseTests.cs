using System.Linq;
using Autodesk.Revit.DB;
using Soap.RevitKnowledgebase;
using Xunit;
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
    }
}
