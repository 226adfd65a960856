using System.Collections.Generic;
using valreza.AF.Core.Services;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Learning.Core.IServices
{
    /// <summary>
    /// Takes a list of client ids, so one call can load the caches for several clients of the same
    /// profile.
    /// </summary>
    public interface IEntityCacheInitializer : IService
    {
        /// <summary>
        /// Initializes all caches.
        /// </summary>
        /// <param name="profile">The profile to initialize the caches for.</param>
        /// <param name="clientIdsToLoad">The clients to load the caches for. If -1 and -999, master data.</param>
        void Initialize(Profile profile, List<int> clientIdsToLoad);
    }
}
