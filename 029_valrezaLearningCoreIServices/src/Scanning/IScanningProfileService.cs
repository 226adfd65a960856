using valreza.AF.Core.Services;
using valreza.Learning.Domain.ValueObjects.Scanning;
using System.Collections.Generic;

namespace valreza.Learning.Core.IServices.Scanning
{
    /// <summary>
    /// Service interface to provide common interface for functionality with <see cref="ScanProfile"/>.
    /// </summary>
    public interface IScanningProfileService : IService
    {
        /// <summary>
        /// Gets all stored profiles from storage to provide an IList of <see cref="ScanProfile"/>.
        /// </summary>
        /// <returns>IList with all stored profiles. Empty list if none.</returns>
        List<ScanProfile> GetProfiles();


        /// <summary>
        /// Inserts given <see cref="ScanProfile"/> into storage.
        /// </summary>
        /// <param name="profile">ScanProfile to insert into storage.</param>
        void Insert(ScanProfile profile);


        /// <summary>
        /// Updates given <see cref="ScanProfile"/> in storage.
        /// </summary>
        /// <param name="profile">ScanProfile to updates in storage.</param>
        void Update(ScanProfile profile);


        /// <summary>
        /// Deletes given <see cref="ScanProfile"/> from storage.
        /// </summary>
        /// <param name="profile">ScanProfile to delete from storage.</param>
        void Delete(ScanProfile profile);


        /// <summary>
        /// Gets id of <see cref="ScanProfile"/> that currently saved in storage.
        /// </summary>
        /// <returns><see cref="ScanProfile"/> of given id.</returns>
        ScanProfile GetById(int id);
    }
}
