/*
 * Service contract for storing and looking up DmsFingerprint records by id or DMS name, and for
 * resolving a single Fingerprint from a DMS name together with a profile id.
 */
using System.Collections.Generic;
using valreza.AF.Core.Services;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.Learning.Core.IServices.Fingerprints
{
    public interface IDmsFingerprintService : IService
    {
        void Insert(DmsFingerprint dmsFingerprint);
        void Delete(DmsFingerprint dmsFingerprint);
        List<DmsFingerprint> GetDmsFingerprints();
        DmsFingerprint GetDmsFingerprint(int id);
        void Update(DmsFingerprint dmsFingerprint);
        List<DmsFingerprint> GetDmsFingerprints(string dmsName);
        Fingerprint GetMainFingerprintForDms(string dmsName, int profileId);
    }
}
