/*
 * Collects the outcome of a conflict check: the supplier account IDs and fingerprint IDs involved,
 * and the external numbers that ToString reports. The two ID lists are always copied by Clone,
 * while the external numbers exist only in memory.
 */
using System;
using System.Collections.Generic;

namespace valreza.CaptureThis.Common.Recognition
{
    /// <summary>
    /// Hält das Ergebnis der Konfliktprüfung
    /// </summary>
    [Serializable]
    public class ConflictResult : ICloneable
    {
        /// <summary>
        /// my invoicenumber(s)
        /// </summary>
        [NonSerialized]
        private List<string> _externalNumbers;

        /// <summary>
        /// List of accounts it might conflict with
        /// </summary>

        private List<int> _supplierIds = new List<int>();

        /// <summary>
        /// Lists of fingerprints I'd conflict with
        /// </summary>
        private List<int> _fingerprintIds = new List<int>();

        public ConflictResult()
        {
        }

        /// <summary>
        /// List of account which don't want this invoicenumber (but might match with another)
        /// </summary>
        public List<int> SupplierIds
        {
            get { return _supplierIds; }
            set { _supplierIds = value; }
        }

        /// <summary>
        /// My Fingerprints I'd conflict with other suppliers (but don't necessarily match)
        /// </summary>
        public List<int> FingerprintIds
        {
            get { return _fingerprintIds; }
            set { _fingerprintIds = value; }
        }

        public override string ToString()
        {
            // Reads ExternalNumbers rather than the field, so a list that was never created prints
            // as empty instead of failing.
            return $"Conflicts: {string.Join(";", ExternalNumbers)}";
        }

        /// <summary>
        /// Richtige Invoicenumber
        /// </summary>
        public List<string> ExternalNumbers
        {
            // Created on first access. Because the field is excluded from serialization, it is
            // null after deserialization and is recreated here.
            get { return (_externalNumbers ?? (_externalNumbers = new List<string>())); }
        }
        public object Clone()
        {
            // The clone gets new lists with the same supplier and fingerprint IDs, so later
            // changes to either object's lists do not affect the other. ExternalNumbers is not
            // copied and starts empty in the clone. A null source list leaves the clone with its
            // default empty list.
            var conflictResult = new ConflictResult();
            if (FingerprintIds != null)
            {
                conflictResult.FingerprintIds = new List<int>();
                foreach (var fingerprintId in FingerprintIds)
                {
                    conflictResult.FingerprintIds.Add(fingerprintId); 
                }
            }

            if (SupplierIds != null)
            {
                conflictResult.SupplierIds = new List<int>();
                foreach (var supplierId in SupplierIds)
                {
                    conflictResult.SupplierIds.Add(supplierId); 
                }                
            }

            return conflictResult;
        }

        /// <summary>
        /// clears object
        /// </summary>
        public void Clear()
        {
            // The null-conditional calls cover lists set to null through the public setters and an
            // external-number list that was never created.
            _supplierIds?.Clear();
            _fingerprintIds?.Clear();
            _externalNumbers?.Clear();
        }
    }
}
