/*
 * Declares storage for SplitThis field settings and profiles. Both can be inserted, updated and
 * deleted. Settings are looked up by id or field id, and profiles by id or name or listed in full.
 * The interface is IDisposable, so callers dispose the repository.
 */
using valreza.SplitThis.Configuration;
using System;
using System.Collections.Generic;

namespace valreza.Learning.Data.IRepositories.SplitThis
{
    public interface ISplitThisRepository : valreza.AF.Data.Repositories.IRepository, IDisposable
    {
        SplitThisFieldSetting GetById(int id);

        /// <summary>
        /// This lookup takes a field id, not the setting's own id.
        /// </summary>
        SplitThisFieldSetting GetByFieldId(int id);

        void Insert(SplitThisFieldSetting fieldSetting);

        void Update(SplitThisFieldSetting fieldSetting);

        SplitThisProfile GetProfileById(int profileId);

        void Insert(SplitThisProfile profile);

        void Update(SplitThisProfile profile);

        List<SplitThisProfile> GetProfiles();

        SplitThisProfile GetProfileByName(string name);

        void Delete(SplitThisProfile profile);

        void Delete(SplitThisFieldSetting fieldSetting);
    }
}
