/*
 * Checks capacity and uniqueness of LimitedUniqueList with a capacity of three.
 */
using Common.Infrastructure.DataModels;
using Xunit;

namespace Tests.Infrastructure
{
    public class LimitedUniqueListTests
    {
        [Fact]
        public void AddKeepsEntriesUniqueAndDropsTheLastAtCapacity()
        {
            var list = new LimitedUniqueList<string>(3) { "a", "b", "c" };
            // Re-adding "a" moves it to the end instead of storing it twice.
            list.Add("a");
            Assert.Equal(new[] { "b", "c", "a" }, list);
            // At capacity the last entry, "a", gives way to "d".
            list.Add("d");
            Assert.Equal(new[] { "b", "c", "d" }, list);
        }
    }
}
