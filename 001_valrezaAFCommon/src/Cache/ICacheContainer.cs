/*
 * Contract for a cache that reports its age limit and staleness.
 */
using System;

namespace valreza.AF.Common.Cache
{
    public interface ICacheContainer
    {
        int MaxCacheAgeInSeconds { get; set; }
        DateTime LastChangeOn { get; }
        bool MustBeRefreshed { get; }
    }
}
