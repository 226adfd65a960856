/*
 * Carries the client, supplier and fingerprint ids of one supplier fingerprint match, all set by
 * the constructor, and formats them as text.
 */
using System;

namespace valreza.CaptureThis.Common.Recognition
{
    public class SupplierFingerprintMatchResult
    {
        [NonSerialized]
        private readonly string _buildStack;

        public SupplierFingerprintMatchResult(int clientId, int supplierId, int fingerprintId)
        {
            ClientId = clientId;
            SupplierId = supplierId;
            FingerprintId = fingerprintId;
        }

        public string BuildStack
        {
            get { return _buildStack; }
        }

        public int ClientId { get; set; }
        public int SupplierId { get; set; }
        public int FingerprintId { get; set; }

        /// <summary>
        /// Example: supplier 5, fingerprint 7 and client 1 give "SupplierId: 5, FingerprintId: 7,
        /// ClientId: 1".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}: {1}, {2}: {3}, {4}: {5}", "SupplierId", SupplierId, "FingerprintId", FingerprintId, "ClientId", ClientId);
        }
    }
}
