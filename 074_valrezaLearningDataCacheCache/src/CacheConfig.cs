/*
 * Carries the initial dictionary capacity and the reload cool-down in seconds that containers read
 * at construction. CacheContainerBase turns a cool-down of 0 into 500 ms.
 */
namespace valreza.Learning.Data.Cache.Cache
{
    public class CacheConfigFactory
    {
        public CacheConfig Create(int initCapacity = 1000, int cooldownInSeconds = 0)
        {
            return new CacheConfig()
            {
                InitCapacity = initCapacity,
                CoolDownInSeconds = cooldownInSeconds
            };
        }
    }
    public class CacheConfig
    {
        public int InitCapacity { get; set; } = 1000;
        public int CoolDownInSeconds { get; set; } = 0;
    }
}
