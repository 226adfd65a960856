using System;

namespace valreza.Learning.Domain.ValueObjects.Training.SenderConflict
{
    /// <summary>
    /// One side of a sender conflict as it is shown: the rule, its keywords, its must-match ratio,
    /// its sender and its client.
    /// </summary>
    [Serializable]
    public class FingerprintConflictEntry
    {
        public int SupplierFingerprintId { get; set; }
        public string Keywords { get; set; }
        public string MustMatchCount { get; set; }
        public int SupplierId { get; set; }
        public string SenderName { get; set; }
        public int? ClientId { get; set; }
        public string ClientName { get; set; }
    }
}
