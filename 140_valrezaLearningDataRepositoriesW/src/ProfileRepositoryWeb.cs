/*
 * Gives IProfileRepository a web-side class that forwards profile reads to Proxy: the active
 * profiles, a profile by name, a last-change comparison and an archive-to-profile id lookup.
 * Arguments go to the proxy unchanged and results come back as received. The class derives from
 * RepositoryBase for the unit of work and keeps no state of its own. Nothing here catches
 * exceptions, so proxy failures reach the caller.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common.Logging;
using valreza.Learning.Data.IRepositories;
using static valreza.Learning.Data.IRepositories.WebConnection;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Learning.Data.Repositories.Web
{
    public class ProfileRepositoryWeb : RepositoryBase, IProfileRepository
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ProfileRepositoryWeb));

        #region Implementation of IProfileRepository

        /// <summary>
        /// Hands the unit of work to RepositoryBase; nothing in this class reads it.
        /// </summary>
        public ProfileRepositoryWeb(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        {
        }

        public IList<Profile> LoadProfiles()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns the proxy's list as the IList the interface declares, with no filtering or
        /// copying here.
        /// </summary>
        public IList<Profile> LoadActiveProfiles()
        {
            return Proxy.LoadActiveProfiles();
        }

        public Profile GetProfile(int profileId)
        {
            throw new NotImplementedException();
        }

        public void InsertProfile(Profile profile)
        {
            throw new NotImplementedException();
        }

        public void UpdateProfile(Profile profile)
        {
            throw new NotImplementedException();
        }

        public void DeleteProfile(Profile profile)
        {
            throw new NotImplementedException();
        }

        public IList<String> GetAllProfileNames()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// This is the by-name overload of GetProfile; it is the one routed to the proxy, and the
        /// name is passed as given.
        /// </summary>
        public Profile GetProfile(string profileName)
        {
            return Proxy.GetProfile(profileName);
        }

        /// <summary>
        /// The argument order changes nothing: the caller's lastChangeOn and profileId go to the
        /// proxy in that order, and the proxy's bool is returned unchanged.
        /// </summary>
        public bool LastChangeOnChangedForProfileId(DateTime lastChangeOn, int profileId)
        {
            return Proxy.LastChangeOnChangedForProfileId(lastChangeOn,profileId);
        }

        /// <summary>
        /// Maps an archive id to a profile id through the proxy. As an int the result can never be
        /// null, so a "not found" case can only show in the number the proxy returns.
        /// </summary>
        public int GetProfileIdByArchiveId(String archiveId)
        {
            return Proxy.GetProfileIdByArchiveId(archiveId);
        }

        public int GetIdByName(string profileName)
        {
            throw new NotImplementedException();
        }

        #endregion

        public void DeleteDoctypeOnProfile(DoctypeOnProfile doctypeOnProfile)
        {
            throw new NotImplementedException();
        }

        public List<DoctypeOnProfile> GetAllDoctypesOnProfiles()
        {
            throw new NotImplementedException();
        }

        public void InsertDoctypeOnProfile(DoctypeOnProfile doctypeOnProfile)
        {
            throw new NotImplementedException();
        }

        public void UpdateDoctypeOnProfile(DoctypeOnProfile doctypeOnProfile)
        {
            throw new NotImplementedException();
        }
    }
}
