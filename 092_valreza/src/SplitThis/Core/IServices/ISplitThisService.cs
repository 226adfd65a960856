using valreza.SplitThis.Configuration;
using System.Collections.Generic;
using valreza.AF.Core.Services;

namespace valreza.SplitThis.Core.IServices
{
    /// <summary>
    /// The SplitThis profiles and field settings stored in the learning database.
    /// </summary>
    public interface ISplitThisService : IService
    {
        SplitThisFieldSetting GetByFieldId(int id);
        List<SplitThisProfile> GetProfiles();
    }
}
