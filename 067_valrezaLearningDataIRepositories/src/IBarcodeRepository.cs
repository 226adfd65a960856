using System;
using System.Collections.Generic;
using System.Numerics;
using valreza.Learning.Domain.Entities.Barcode;
using valreza.AF.Data.Repositories;

namespace valreza.Learning.Data.IRepositories {
    /// <summary>
    /// Interface to the repository containing methods for saving and retrieving values/rules for barcode generation
    /// </summary>
    public interface IBarcodeRepository : IRepository, IDisposable {
        /// <summary>
        /// Returns the current value the counter is set to for a given barcode config
        /// </summary>
        /// <param name="barcodeConfigId">Barcode configuration to get the current counter value for</param>
        /// <returns></returns>
        BigInteger GetLastBarcodeNumber(int barcodeConfigId);

        /// <summary>
        /// Sets the current counter value for a given barcode config
        /// </summary>
        /// <param name="barcodeConfigId">Barcode configuration to set the counter value for</param>
        /// <param name="currentValue">Value to set the counter to</param>
        void SetLastBarcodeNumber(int barcodeConfigId, string currentValue);

        /// <summary>
        /// Returns a specific barcode generation rule for a client using the client number and a given scope
        /// </summary>
        /// <param name="externalClientNumber">Client to get the barcode configuration for</param>
        /// <param name="scope">Scope of the barcode configuration</param>
        /// <returns>A barcode configuration. null, if none is found.</returns>
        /// <exception cref="Valreza.Learning.Data.Exceptions.MoreThanOneEntityFoundException">if more than one configuration is found for the given client number and scope</exception>
        BarcodeConfig GetByExternalClientNumberAndScope(string externalClientNumber, string scope);

        /// <summary>
        /// Same lookup as the overload above. The flag decides whether inactive configurations are
        /// considered, so the two overloads can return different results for the same client and
        /// scope.
        /// </summary>
        BarcodeConfig GetByExternalClientNumberAndScope(string externalClientNumber, string scope, bool onlyActive);

        /// <summary>
        /// Returns the barcode configuration for a given client
        /// </summary>
        /// <param name="barcodeConfigId">Unique Id of the barcode configuration</param>
        /// <returns></returns>
        BarcodeConfig GetById(int barcodeConfigId);

        /// <summary>
        /// Returns the all barcode generation rules that are set for a given client
        /// </summary>
        /// <returns>A list of barcode configurations for the given client</returns>
        List<BarcodeConfig> GetAll();

        /// <summary>
        /// Deletes the given barcode configuration from the database
        /// </summary>
        /// <param name="barcodeConfigId"></param>
        bool Delete(int barcodeConfigId);

        /// <summary>
        /// Updates the barcode configuration to the given value in the database
        /// </summary>
        /// <param name="barcodeConfig"></param>
        bool Update(BarcodeConfig barcodeConfig);

        /// <summary>
        /// Inserts a new barcode configuration to the database
        /// </summary>
        /// <param name="barcodeConfig"></param>
        bool Insert(BarcodeConfig barcodeConfig);
    }
}
