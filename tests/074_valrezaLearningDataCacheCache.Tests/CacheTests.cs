using System;
using System.Threading;
using valreza.Learning.Data.Cache;
using valreza.Learning.Data.Cache.Cache;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Log;
using Xunit;

public class CacheTests
{
    [Fact]
    public void FixedSizeCache_EvictsOldestInsertWhenFull_UpdateKeepsPlace()
    {
        var cache = new FixedSizeCache<string, string>(2, 300);
        cache.Add("a", "1");
        cache.Add("b", "2");
        cache.Add("a", "1b");
        cache.Add("c", "3");

        Assert.Equal(2, cache.Count);
        Assert.False(cache.TryGetValue("a", out _));
        Assert.True(cache.TryGetValue("b", out var b) && b == "2");
        Assert.True(cache.TryGetValue("c", out var c) && c == "3");
        Assert.False(cache.TryAdd(null, "x"));
        Assert.Throws<ArgumentOutOfRangeException>(() => new FixedSizeCache<string, string>(0, 1));
    }

    [Fact]
    public void FixedSizeCache_DropsExpiredEntriesOnInsert()
    {
        var cache = new FixedSizeCache<string, string>(10, TimeSpan.FromMilliseconds(100));
        cache.Add("old", "1");
        Thread.Sleep(300);
        cache.Add("new", "2");

        Assert.False(cache.TryGetValue("old", out _));
        Assert.True(cache.TryGetValue("new", out _));
    }

    [Fact]
    public void CacheContainer_LooksUpReplacesAndRemovesByKey()
    {
        var container = new CacheContainer<int, string>();
        container.AddOrReplace(1, "eins");
        container.AddOrReplace(1, "one");

        Assert.Equal("one", container.TryGetValue(1));
        Assert.Equal(1, container.GetKeyForValue("one"));
        Assert.True(container.Remove(1));
        Assert.False(container.TryGetValue(1, out _));
    }

    [Fact]
    public void SimpleCacheContainer_ReplacesAnEqualValueWithTheUpdatedOne()
    {
        var container = new SimpleCacheContainer<LogEntry>(null);
        var stamp = new DateTime(2024, 5, 1, 8, 0, 0);
        container.AddOrReplace(new LogEntry { ArchiveId = "A1", TimeStamp = stamp, Message = "Erkannt", Id = 1 });
        container.AddOrReplace(new LogEntry { ArchiveId = "A1", TimeStamp = stamp, Message = "Erkannt", Id = 2, DocumentIssue = "Betrag fehlt" });

        var entry = Assert.Single(container.GetValues());
        Assert.Equal(2, entry.Id);
        Assert.Equal("Betrag fehlt", entry.DocumentIssue);
    }

    [Fact]
    public void EntityCache_KeepsAddressConfigsForARunningRecognitionUntilTheFullClear()
    {
        var cache = new EntityCache();
        cache.AddressConfigCache.AddOrReplace(new AddressConfig { Id = 7, Name = "Lieferanten" }, DateTime.Now);

        cache.ClearFromRecognition();
        Assert.True(cache.AddressConfigCache.ContainsKey(7));
        cache.Clear();
        Assert.False(cache.AddressConfigCache.ContainsKey(7));
    }

    [Fact]
    public void SimpleCacheV2_TreatsExpiredEntryAsMiss()
    {
        var cache = new SimpleCacheV2<string, string>(0);
        cache.Add("k", "v");
        Thread.Sleep(50);
        Assert.Null(cache.TryGet("k"));
    }
}
