using valreza.Learning.Domain.Entities.Profiles;
using System.Collections.Generic;

namespace valreza.Learning.Core.IServices.Programmability
{
    /// <summary>
    /// returns completion values for supplied file ids
    /// fileId = <barcode>,<activeDocument>,<stationName>
    /// e.g. yo34587-5550a386-f335-4a23-9371-b5b7e2910b76,1,STATION01-pc
    /// </summary>
    public interface IGetCompletionData
    {
        /// <summary>
        /// Result is keyed by archive id, then maps field names to values.
        /// </summary>
        Dictionary<string, Dictionary<string, string>> GetData(List<string> archiveIds, Profile profile);
    }
}
