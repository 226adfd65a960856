/*
 * Links a fingerprint to a profile, a release and a file by their ids, with an active flag, and
 * can carry the Fingerprint object itself in Data.
 */
using System;

namespace valreza.Learning.Domain.Entities.Recognition
{
    [Serializable]
    public class SupplierFingerprint : EntityBase
    {
        public virtual int ProfileId { get; set; }
        public virtual bool Active { get; set; }
        public virtual int ReleaseId { get; set; }
        public virtual int FileId { get; set; }
        public virtual int FingerprintId { get; set; }
        public virtual Fingerprint Data { get; set; }
    }
}
