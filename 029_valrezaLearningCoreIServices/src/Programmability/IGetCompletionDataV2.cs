using valreza.Learning.Domain.Entities.Profiles;
using System.Collections.Generic;

namespace valreza.Learning.Core.IServices.Programmability
{
    /// <summary>
    /// Extends completion data with position rows.
    /// </summary>
    public interface IGetCompletionDataV2 : IGetCompletionData
    {
        /// <summary>
        /// Get position data depends on profile.VisionPlusSupport
        /// </summary>
        /// <param name="archiveIds"></param>
        /// <param name="profile"></param>
        /// <returns>Dictionary position by file name, row id, Dictionary by integer id, string values</returns>
        Dictionary<string, Dictionary<int, Dictionary<string, string>>> GetPositionData(List<string> archiveIds, Profile profile);
    }
}
