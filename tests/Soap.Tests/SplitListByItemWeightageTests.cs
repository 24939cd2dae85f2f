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
            Assert.Empty(new List<int>().SplitListByItemWeightage(x => 1, 10));
        }
    }
}
