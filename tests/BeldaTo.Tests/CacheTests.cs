using RALRAREX.Common;
using Xunit;

namespace RALRAREX.DeDuplicator.Tests
{
    public class CacheTests
    {
        [Fact]
        public void NewKeyIntoFullCachePushesOutLeastRecent()
        {
            var cache = new MRUCacheSmall<long, string>(2);
            cache.Put(1, "one");
            cache.Put(2, "two");
            string value;
            Assert.True(cache.Get(1, out value));   // 1 becomes the most recent

            string evicted;
            Assert.True(cache.Put(3, "three", out evicted));
            Assert.Equal("two", evicted);
            Assert.False(cache.Contains(2));
            Assert.True(cache.Contains(1));
        }
    }
}
