using System;
using System.Collections.Generic;
using valreza.AF.Data.Repositories;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Learning.Data.IRepositories
{
    /// <summary>
    /// Profiles and their doctype assignments. Profiles can be looked up by id or by name, and the
    /// int and string GetProfile overloads are chosen by argument type.
    /// </summary>
    public interface IProfileRepository : IRepository, IDisposable
    {
        /// <summary>
        /// Loads the profiles.
        /// </summary>
        /// <returns></returns>
        IList<Profile> LoadProfiles();

        /// <summary>
        /// Loads the profiles.
        /// </summary>
        /// <returns></returns>
        IList<Profile> LoadActiveProfiles();
        
        /// <summary>
        /// Gets the profile.
        /// </summary>
        /// <param name="profileId">The profile id.</param>
        /// <returns></returns>
        Profile GetProfile(int profileId);

        /// <summary>
        /// Inserts the profile.
        /// </summary>
        /// <param name="profile">The profile.</param>
        void InsertProfile(Profile profile);

        /// <summary>
        /// Updates the profile.
        /// </summary>
        /// <param name="profile">The profile.</param>
        void UpdateProfile(Profile profile);

        /// <summary>
        /// Deletes the profile.
        /// </summary>
        /// <param name="profile">The profile.</param>
        void DeleteProfile(Profile profile);

        /// <summary>
        /// Gets all profilenames.
        /// </summary>
        /// <returns></returns>
        IList<string> GetAllProfileNames();

        /// <summary>
        /// Gets the profile.
        /// </summary>
        /// <param name="profileName">Name of the profile.</param>
        /// <returns></returns>
        Profile GetProfile(string profileName);

        /// <summary>
        /// Compares the given LastChangeOn with the one of the profile.
        /// Returns true, if they are the same.
        /// </summary>
        /// <param name="lastChangeOn"></param>
        /// <param name="profileId"></param>
        /// <returns></returns>
        bool LastChangeOnChangedForProfileId(DateTime lastChangeOn, int profileId);

        /// <summary>
        /// Returns the profile id if found for the given ArchiveId, otherwise -1.
        /// </summary>
        /// <param name="archiveId">The archive id.</param>
        /// <returns></returns>
        int GetProfileIdByArchiveId(string archiveId);

        /// <summary>
        /// Gets the id by name.
        /// </summary>
        /// <param name="profileName">Name of the profile.</param>
        /// <returns></returns>
        int GetIdByName(string profileName);

        /// <summary>
        /// Gets all doctypesOnProfiles.
        /// </summary>
        /// <returns></returns>
        List<DoctypeOnProfile> GetAllDoctypesOnProfiles();

        /// <summary>
        /// Deletes the given doctypeOnProfile.
        /// </summary>
        /// <param name="doctypeOnProfile">The doctype on profile.</param>
        void DeleteDoctypeOnProfile(DoctypeOnProfile doctypeOnProfile);

        /// <summary>
        /// Creates the given doctypeOnProfile.
        /// </summary>
        /// <param name="doctypeOnProfile">The doctype on profile.</param>
        void InsertDoctypeOnProfile(DoctypeOnProfile doctypeOnProfile);

        /// <summary>
        /// Updates the given doctypeOnProfile.
        /// </summary>
        /// <param name="doctypeOnProfile">The doctype on profile.</param>
        void UpdateDoctypeOnProfile(DoctypeOnProfile doctypeOnProfile);
    }
}
