using System.Linq;
using RALRAREX.Common;
using Xunit;

namespace RALRAREX.DeDuplicator.Tests
{
    public class CacheTests
    {
        [Fact]
        public void NewKeyIntoFullCachePushesOutLeastRecent()
        {
            // capacity 2, so a third distinct key has to push one entry out
            var cache = new MRUCacheSmall<long, string>(2);
            cache.Put(1, "one");
            cache.Put(2, "two");
            string value;
            Assert.True(cache.Get(1, out value));   // 1 becomes the most recent

            string evicted;
            // Put of a key already held replaces its value in place and reports nothing evicted
            Assert.False(cache.Put(1, "uno", out evicted));     // a known key pushes nothing out
            // the Get and the re-Put made 1 the most recent, so 2 is the least recent and goes
            Assert.True(cache.Put(3, "three", out evicted));
            Assert.Equal("two", evicted);
            Assert.False(cache.Contains(2));
            // Values lists the most recent entry first
            Assert.Equal(new[] { "three", "uno" }, cache.Values.ToArray());
        }

        [Fact]
        public void WithdrawAndRemoveIffTakeOnlyWhatTheyAccept()
        {
            var cache = new MRUCacheSmall<long, string>(8);
            for (var i = 1; i <= 4; i++)
                cache.Put(i, "v" + i);

            Assert.False(cache.RemoveIff(1, v => v == "other"));
            Assert.True(cache.RemoveIff(1, v => v == "v1"));
            // Withdraw drops every entry the predicate accepts, keys 2 and 4 here
            cache.Withdraw((k, v) => k % 2 == 0);
            Assert.Equal(new[] { "v3" }, cache.Values.ToArray());
            Assert.True(cache.Remove(3));
            Assert.Empty(cache.Values);
        }
    }
}
