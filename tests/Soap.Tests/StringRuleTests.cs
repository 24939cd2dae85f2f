using Soap.Mapping;
using Soap.Models;
using Xunit;

namespace Soap.Tests
{
    // A workset rule's name comparison, stored as (CompOpt, Val), matched against a name ignoring case.
    public class StringRuleTests
    {
        private static bool Matches(ConditionType condition, string value, string input) =>
            new StringRule((int)condition, value).EvaluateRule(input);

        [Fact]
        public void EachComparisonMatchesAsItsNameSays()
        {
            Assert.True(new StringRule((int)ConditionType.BeginsWith, @"C:\Users\").EvaluateRule(@"c:\users\ann\Door.rfa"));
            Assert.True(Matches(ConditionType.BeginsWith, "door", "Door - Single"));
            Assert.False(Matches(ConditionType.BeginsWith, "door", "Single Door"));
            Assert.True(Matches(ConditionType.DoesNotBeginWith, "door", "Single Door"));
            Assert.True(Matches(ConditionType.EndsWith, ".RVT", "Site link.rvt"));
            Assert.False(Matches(ConditionType.DoesNotEndWith, ".RVT", "Site link.rvt"));
            Assert.True(Matches(ConditionType.Contains, "FIRE", "Door - Fire Rated"));
            Assert.False(Matches(ConditionType.DoesNotContain, "FIRE", "Door - Fire Rated"));
        }

        [Fact]
        public void BlankChecksIgnoreTheValueAndOtherKindsMatchNothing()
        {
            Assert.True(Matches(ConditionType.String_IsBlank, "x", string.Empty));
            Assert.False(Matches(ConditionType.String_IsNotBlank, "x", string.Empty));
            Assert.True(Matches(ConditionType.String_IsNotBlank, null, "Level 1"));
            Assert.True(Matches(ConditionType.None, "x", "anything"));
            Assert.False(Matches(ConditionType.Parameter, "x", "x"));
        }
    }
}
