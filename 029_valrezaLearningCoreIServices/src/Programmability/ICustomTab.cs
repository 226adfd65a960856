using valreza.AF.Presentation;
using valreza.Learning.Domain.Entities.Profiles;
using System;

namespace valreza.Learning.Core.IServices.Programmability
{
    /// <summary>
    /// Flags enum, so values combine bitwise, for example Training | Admin gives 5.
    /// </summary>
    [Flags]
    public enum CustomTabVisibility
    {
        Unknown = 0,
        Training = 1,
        ProfileAdmin = 2,
        Admin = 4,
        MainLearning = 8,

        /// <summary>
        /// Only for super users (the system report).
        /// </summary>
        SuperUser = 16,

        /// <summary>
        /// Only for operators (the booking profile configuration).
        /// </summary>
        OnlyOperators = 32,

        /// <summary>
        /// All bits set, so this value contains every other flag, including ones added later.
        /// </summary>
        EveryWhere = -1
    }

    /// <summary>
    /// Basic class for custom tabs.
    /// </summary>
    public interface ICustomTab : IUserControl, IDisposable
    {
        #region properties

        /// <summary>
        /// Gets PageName of tab.
        /// </summary>
        string TabPageName { get; }

        #endregion

        #region methods

        /// <summary>
        /// Initialize custom tab.
        /// </summary>
        /// <param name="profile">Profile to initialize the tab with.</param>
        void Initialize(Profile profile);

        /// <summary>
        /// Areas where the tab is shown; test with HasFlag because values may be combined.
        /// </summary>
        CustomTabVisibility CustomTabVisibility { get; }

        #endregion
    }
}
