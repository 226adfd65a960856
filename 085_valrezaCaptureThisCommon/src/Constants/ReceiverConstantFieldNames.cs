/*
 * Names the receiver address fields as constants and answers whether a field name is one of them,
 * from a list built once and cached.
 */
using System.Collections.Generic;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.CaptureThis.Common.Constants
{
    /// <summary>
    /// Die Adressfelder des Empfängers; wie <see cref="SupplierConstantFieldNames"/> sammelt GetAllInternalNames die const-Werte.
    /// </summary>
    public class ReceiverConstantFieldNames : InternalNameBase
    {
        public const string FNAME_COMPANY = "ReceiverCompany";
        public const string FNAME_NAME = "ReceiverName";
        public const string FNAME_STREET = "ReceiverStreet";
        public const string FNAME_ZIP = "ReceiverZip";
        public const string FNAME_CITY = "ReceiverCity";
        public const string FNAME_COUNTRY = "ReceiverCountry";

        public static bool IsReceiverAddressField(string fieldName)
        {
            // Membership uses ordinal, case-sensitive string equality, so "receiverzip" is not a
            // receiver field.
            return GetAllInternalNames().Contains(fieldName);
        }

        public static new List<string> GetAllInternalNames()
        {
            // Fills the cache on first use; should the base lookup yield nothing, the list stays
            // empty and the lookup repeats on every call.
            if (_allInternalNames.Count == 0)
            {
                _allInternalNames.AddRange(GetAllInternalNames(typeof(ReceiverConstantFieldNames)));
            }
            return _allInternalNames;
        }

        private static readonly List<string> _allInternalNames = new List<string>();
    }
}
