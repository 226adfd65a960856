using System;

namespace valreza.Learning.Domain.ValueObjects.Training.SenderConflict
{
    /// <summary>
    /// A keyword of a sender rule that another rule or the own company data holds as well.
    /// </summary>
    [Serializable]
    public abstract class SenderConflictInfo
    {
        protected SenderConflictInfo(FingerprintConflictEntry currentFingerprint, string keyword)
        {
            CurrentFingerprint = currentFingerprint;
            Keyword = keyword;
        }

        public FingerprintConflictEntry CurrentFingerprint { get; private set; }

        public string Keyword { get; private set; }
    }

    /// <summary>
    /// Conflict with the rule of another sender.
    /// </summary>
    [Serializable]
    public class SenderConflictInfoByFingerprint : SenderConflictInfo
    {
        public SenderConflictInfoByFingerprint(FingerprintConflictEntry currentFingerprint, FingerprintConflictEntry otherFingerprint, string keyword)
            : base(currentFingerprint, keyword)
        {
            OtherFingerprint = otherFingerprint;
        }

        public FingerprintConflictEntry OtherFingerprint { get; private set; }
    }

    /// <summary>
    /// Conflict with the company data of the sender's client; Details names the company data field.
    /// </summary>
    [Serializable]
    public class SenderConflictInfoByClientData : SenderConflictInfo
    {
        public SenderConflictInfoByClientData(FingerprintConflictEntry currentFingerprint, string clientName, int clientId, string keyword, string details)
            : base(currentFingerprint, keyword)
        {
            ClientName = clientName;
            ClientId = clientId;
            Details = details;
        }

        public string ClientName { get; private set; }

        public int ClientId { get; private set; }

        public string Details { get; private set; }
    }
}
