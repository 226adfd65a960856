/*
 * Serializable abstract base class with no members of its own.
 */
using System;

namespace valreza.Learning.Domain.ValueObjects.Addresses
{
    [Serializable]
    public abstract class DatabaseSearchCacheBase
    {
    }
}
