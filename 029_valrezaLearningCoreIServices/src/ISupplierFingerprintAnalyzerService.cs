/*
 * Declares a fingerprint analyzer contract. Initialize is given a profile, a list of
 * SupplierFingerprint and a client id, and CheckMustInitialize answers for a profile and client
 * pair. CheckFingerprints takes a SinglePageResultReader and returns a Supplier along with a
 * SupplierFingerprintResult out value.
 */
using valreza.AF.Core.Services;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Profiles;
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Learning.Core.IServices
{
    public interface ISupplierFingerprintAnalyzerService : IService
    {
        void Initialize(Profile profile, List<SupplierFingerprint> tempFps, int clientId);

        /// <summary>
        /// writeLog, client and recognitionAddressTypes all default to null. The out parameter is
        /// named fingerprintId although its type is SupplierFingerprintResult.
        /// </summary>
        Supplier CheckFingerprints(SinglePageResultReader reader, out SupplierFingerprintResult fingerprintId, 
            WriteLog writeLog = null, Client client = null, List<OrganizationvalreZaAddressType> recognitionAddressTypes = null);

        bool CheckMustInitialize(int profileId, int clientId);

        int FingerprintCount { get; set; }
    }
}
