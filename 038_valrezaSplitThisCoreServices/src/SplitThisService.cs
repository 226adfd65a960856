/*
 * Reads and writes split field settings and split profiles through the split repository. Every
 * method follows one pattern: open an atomic unit of work, get a repository bound to it, make one
 * repository call, commit, and return any result. Any exception raised inside that block is logged
 * and rethrown. Because each call opens its own unit of work, separate calls never share a
 * transaction, and a caller that needs several changes together gets them committed one by one.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Data.UnitOfWork;
using valreza.AF.Common.Logging;
using valreza.Learning.Data.IRepositories.SplitThis;
using valreza.SplitThis.Configuration;
using valreza.Learning.Core.ServiceBase;
using valreza.AF.Core.Services;
using valreza.SplitThis.Core.IServices;

namespace valreza.SplitThis.Core.Services
{
    public class SplitThisService : valreza.Learning.Core.ServiceBase.ServiceBase, ISplitThisService
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(SplitThisService));

        #region fieldsettings

        /// <summary>
        /// Looks up a field setting by the setting's own id.
        /// </summary>
        public SplitThisFieldSetting GetById(int id)
        {
            try
            {
                using (IUnitOfWork unit = this.CreateUnitOfWork(UnitOfWorkType.Atomic))
                {
                    ISplitThisRepository sptr = RepositoryFactory.Get<ISplitThisRepository>(unit);
                    SplitThisFieldSetting result = sptr.GetById(id);
                    // Commit runs even for reads; if the repository call throws, Commit is skipped
                    // and the using block still disposes the unit.
                    unit.Commit();
                    return result;
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                // A bare throw keeps the original exception and stack trace after logging, so
                // callers see the repository's own error.
                throw;
            }
        }

        /// <summary>
        /// Looks up a setting by the id of the field it belongs to; Export uses this to pair each
        /// active field with its setting.
        /// </summary>
        public SplitThisFieldSetting GetByFieldId(int id)
        {
            try
            {
                using (IUnitOfWork unit = this.CreateUnitOfWork(UnitOfWorkType.Atomic))
                {
                    ISplitThisRepository sptr = RepositoryFactory.Get<ISplitThisRepository>(unit);
                    SplitThisFieldSetting result = sptr.GetByFieldId(id);
                    unit.Commit();
                    return result;
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        public void Insert(SplitThisFieldSetting fieldSetting)
        {
            // The null check sits outside the try, so this ArgumentNullException reaches the
            // caller without being logged.
            if (fieldSetting == null) throw new ArgumentNullException("fieldSetting");
            try
            {
                using (IUnitOfWork unit = this.CreateUnitOfWork(UnitOfWorkType.Atomic))
                {
                    ISplitThisRepository sptr = RepositoryFactory.Get<ISplitThisRepository>(unit);
                    sptr.Insert(fieldSetting);
                    unit.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        public void Update(SplitThisFieldSetting fieldSetting)
        {
            if (fieldSetting == null) throw new ArgumentNullException("fieldSetting");
            try
            {
                using (IUnitOfWork unit = this.CreateUnitOfWork(UnitOfWorkType.Atomic))
                {
                    ISplitThisRepository sptr = RepositoryFactory.Get<ISplitThisRepository>(unit);
                    sptr.Update(fieldSetting);
                    unit.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        #endregion

        #region profile

        /// <summary>
        /// Returns whatever the repository yields for the id, after committing the read.
        /// </summary>
        public SplitThisProfile GetProfileById(int id)
        {
            try
            {
                using (IUnitOfWork unit = this.CreateUnitOfWork(UnitOfWorkType.Atomic))
                {
                    ISplitThisRepository sptr = RepositoryFactory.Get<ISplitThisRepository>(unit);
                    SplitThisProfile profile = sptr.GetProfileById(id);
                    unit.Commit();
                    return profile;
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        public void Insert(SplitThisProfile profile)
        {
            if (profile == null) throw new ArgumentNullException("profile");
            try
            {
                using (IUnitOfWork unit = this.CreateUnitOfWork(UnitOfWorkType.Atomic))
                {
                    ISplitThisRepository sptr = RepositoryFactory.Get<ISplitThisRepository>(unit);
                    sptr.Insert(profile);
                    unit.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        public void Update(SplitThisProfile profile)
        {
            if (profile == null) throw new ArgumentNullException("profile");
            // Ids of zero or less are rejected before any unit of work is opened, so a profile
            // that was never inserted cannot be passed to Update.
            if(profile.Id <= 0)
                throw new InvalidOperationException("Profil existiert nicht");
            try
            {
                using (IUnitOfWork unit = this.CreateUnitOfWork(UnitOfWorkType.Atomic))
                {
                    ISplitThisRepository sptr = RepositoryFactory.Get<ISplitThisRepository>(unit);
                    sptr.Update(profile);
                    unit.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        #endregion

        /// <summary>
        /// The list comes straight from the repository; its order and contents are set there.
        /// </summary>
        public List<SplitThisProfile> GetProfiles()
        {
            try
            {
                using (IUnitOfWork unit = this.CreateUnitOfWork(UnitOfWorkType.Atomic))
                {
                    ISplitThisRepository sptr = RepositoryFactory.Get<ISplitThisRepository>(unit);
                    List<SplitThisProfile> profiles = sptr.GetProfiles();
                    unit.Commit();
                    return profiles;
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Name matching is left entirely to the repository.
        /// </summary>
        public SplitThisProfile GetProfileByName(string name)
        {
            try
            {
                using (IUnitOfWork unit = this.CreateUnitOfWork(UnitOfWorkType.Atomic))
                {
                    ISplitThisRepository sptr = RepositoryFactory.Get<ISplitThisRepository>(unit);
                    SplitThisProfile profile = sptr.GetProfileByName(name);
                    unit.Commit();
                    return profile;
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// The profile is handed to the repository as given, inside its own committed unit of work.
        /// </summary>
        public void Delete(SplitThisProfile profile)
        {
            try
            {
                using (IUnitOfWork unit = this.CreateUnitOfWork(UnitOfWorkType.Atomic))
                {
                    ISplitThisRepository sptr = RepositoryFactory.Get<ISplitThisRepository>(unit);
                    sptr.Delete(profile);
                    unit.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Field settings are deleted separately from profiles; each Delete overload commits on its
        /// own.
        /// </summary>
        public void Delete(SplitThisFieldSetting fieldSetting)
        {
            try
            {
                using (IUnitOfWork unit = this.CreateUnitOfWork(UnitOfWorkType.Atomic))
                {
                    ISplitThisRepository sptr = RepositoryFactory.Get<ISplitThisRepository>(unit);
                    sptr.Delete(fieldSetting);
                    unit.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }
    }
}
