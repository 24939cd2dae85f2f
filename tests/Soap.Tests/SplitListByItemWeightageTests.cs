using System.Collections.Generic;
using System.Linq;
using Soap.Utils;
using Xunit;

namespace Soap.Tests
{
    // Batching as the analytics upload (10 change sets a call) and the project updates (40 a call) use it.
    public class SplitListByItemWeightageTests
    {
        [Fact]
        public void CountBatchesKeepTheOrderAndHoldTheRest()
        {
            var batches = Enumerable.Range(1, 25).ToList().SplitListByItemWeightage(x => 1, 10);

            Assert.Equal(new[] { 10, 10, 5 }, batches.Select(x => x.Count));
            Assert.Equal(Enumerable.Range(1, 25), batches.SelectMany(x => x));
        }

        [Fact]
        public void ABatchClosesBeforeItOverflowsAndAHeavyItemStandsAlone()
        {
            var batches = new List<int> { 4, 4, 4, 12, 1 }.SplitListByItemWeightage(x => x, 10);

            Assert.Equal(new[] { new[] { 4, 4 }, new[] { 4 }, new[] { 12 }, new[] { 1 } }, batches.Select(x => x.ToArray()));
            Assert.Empty(new List<int>().SplitListByItemWeightage(x => x, 10));
        }
    }
}
