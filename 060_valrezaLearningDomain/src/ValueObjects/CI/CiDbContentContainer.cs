/*
 * Holds the integer ids and external-number strings that describe the context a CI record applies
 * to. An int of -1 (or any value at or below zero) and a blank string mean "undefined". Values are
 * set through the properties and copied with Clone. Three comparisons of different strictness
 * match containers: CompareTo(other) demands full equality, CompareTo(other, searchExact) treats
 * this side's undefined values as wildcards, and CompareWithRecognitionContainer treats the
 * argument's defined values as required filters. GetCheckedCiValidities reports which of five key
 * ids are set, and ToString condenses that list into a short code.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using valreza.CaptureThis.Common.CaptureIntelligence;

#endregion

namespace valreza.Learning.Domain.ValueObjects.CI
{
    /// <summary>
    /// Container für alle CI-Informationen, wird als die Such-, Training-, Vorbelegungslogik sowie in ViewModels verwendet.
    /// </summary> 
    [Serializable]
    public class CiDbContentContainer : ICloneable
    {
        #region Fields

        /// <summary>
        /// Starts at the default of its type. Only the single-argument CompareTo compares it, and
        /// Clone copies it.
        /// </summary>
        private CiType _ciType;
        /// <summary>
        /// Every int id starts at -1. The validity and tolerant comparison methods treat any value
        /// at or below zero as undefined, so 0 behaves like -1 there, but CompareTo(other) still
        /// sees 0 and -1 as different.
        /// </summary>
        private int _fieldId = -1;
        private int _groupId = -1;

        /// <summary>
        /// Clone copies it and both CompareTo overloads compare it, but
        /// CompareWithRecognitionContainer and GetCheckedCiValidities never read it.
        /// </summary>
        [Obsolete("Wird nicht mehr verwendet")]
        private int _ruleId = -1;

        private int _supplierId = -1;
        private int _lineitemTypeId = -1;
        private int _trainedLineItemId = -1;
        private int _variantFingerprintId = -1;
        /// <summary>
        /// Unlike _variantFingerprintId this is not a validity, yet all three comparison methods
        /// still compare it.
        /// </summary>
        private int _fingerprintId = -1;
        private int _doctypeId = -1;
        private int _profileId = -1;
        private int _tableId = -1;
        private int _fieldTableSupplierId = -1;
        private int _fieldTableCloudId = -1;
        private int _fieldTypeId = -1;
        private int _lcid = -1;
        /// <summary>
        /// The four strings start as null. The tolerant CompareTo treats null, empty and whitespace
        /// alike as blank, while CompareWithRecognitionContainer treats only null and empty as
        /// unset.
        /// </summary>
        private string _archiveId;
        private string _clientExternalNumber;
        private string _supplierExternalNumber;
        private string _receiverExternalNumber;
        private int _trainedLineItemProposalId = -1;
        private int _clientId = -1;

        #endregion
        #region public properties

        public CiType CiType
        {
            get => _ciType;
            set => _ciType = value;
        }

        /// <summary>
        /// Feld, undefiniert = -1
        /// </summary>
        public int FieldId
        {
            get => _fieldId;
            set => _fieldId = value;
        }

        /// <summary>
        /// Gruppe, undefiniert = -1
        /// </summary>
        public int GroupId
        {
            get => _groupId;
            set => _groupId = value;
        }

        /// <summary>
        /// Regel, undefiniert = -1
        /// </summary>
        public int RuleId
        {
            get => _ruleId;
            set => _ruleId = value;
        }

        /// <summary>
        /// Lieferant, undefiniert = -1
        /// </summary>
        public int SupplierId
        {
            get => _supplierId;
            set => _supplierId = value;
        }

        /// <summary>
        /// Posten-Typ, undefiniert = -1
        /// </summary>
        public int LineItemTypeId
        {
            get => _lineitemTypeId;
            set => _lineitemTypeId = value;
        }

        /// <summary>
        /// Trainierter Posten, undefiniert = -1
        /// </summary>
        public int TrainedLineItemId
        {
            get => _trainedLineItemId;
            set => _trainedLineItemId = value;
        }

        /// <summary>
        /// Fingerabdruckvariante, undefiniert = -1
        /// </summary>
        public int VariantFingerprintId
        {
            get => _variantFingerprintId;
            set => _variantFingerprintId = value;
        }

        /// <summary>
        /// Fingerabdruck, undefiniert = -1
        /// </summary>
        public int FingerprintId
        {
            get => _fingerprintId;
            set => _fingerprintId = value;
        }

        /// <summary>
        /// Dokumenttyp, undefiniert = -1
        /// </summary>
        public int DoctypeId
        {
            get => _doctypeId;
            set => _doctypeId = value;
        }

        /// <summary>
        /// Fingerabdrucksprofil, undefiniert = -1
        /// </summary>
        public int ProfileId
        {
            get => _profileId;
            set => _profileId = value;
        }

        /// <summary>
        /// Tabelle, undefiniert = -1
        /// </summary>
        public int TableId
        {
            get => _tableId;
            set => _tableId = value;
        }

        /// <summary>
        /// Lieferantentabellenfeld, undefiniert = -1
        /// </summary>
        public int FieldTableSupplierId
        {
            get => _fieldTableSupplierId;
            set => _fieldTableSupplierId = value;
        }

        /// <summary>
        /// F-to-Cloud Tabellenfeld, undefiniert = -1
        /// </summary>
        public int FieldTableCloudId
        {
            get => _fieldTableCloudId;
            set => _fieldTableCloudId = value;
        }

        /// <summary>
        /// Feldtyp, undefiniert = -1
        /// </summary>
        public int FieldTypeId
        {
            get => _fieldTypeId;
            set => _fieldTypeId = value;
        }

        /// <summary>
        /// Landeseinstellung, undefiniert = -1
        /// </summary>
        public int Lcid
        {
            get => _lcid;
            set => _lcid = value;
        }

	    /// <summary>
	    /// Lieferanten-Externe Nummer
	    /// </summary>
	    public string SupplierExternalNumber
		{
			get => _supplierExternalNumber;
		    set => _supplierExternalNumber = value;
		}

		/// <summary>
		/// empfänger-Übergeschobene Externe Nummer
		/// </summary>
		public string ReceiverExternalNumber
		{
			get => _receiverExternalNumber;
		    set => _receiverExternalNumber = value;
		}

		/// <summary>
		/// Mandant-Externe Nummer
		/// </summary>
		public string ClientExternalNumber
		{
		    get => _clientExternalNumber;
		    set => _clientExternalNumber = value;
		}

		/// <summary>
		/// Archiv ID
		/// </summary>
		public string ArchiveId
        {
            get => _archiveId;
            set => _archiveId = value;
        }

        /// <summary>
        /// Defaults to -1. It is not a validity, but Clone copies it and all three comparison
        /// methods check it.
        /// </summary>
        public int TrainedLineItemProposalId
        {
            get => _trainedLineItemProposalId;
            set => _trainedLineItemProposalId = value;
        }

        /// <summary>
        /// Defaults to -1. Like TrainedLineItemProposalId it is copied and compared but never
        /// reported by GetCheckedCiValidities.
        /// </summary>
        public int ClientId
        {
            get => _clientId;
            set => _clientId = value;
        }

        #endregion

        #region methods
        /// <summary>
        /// Builds a code such as "(Abc;Def)" from the first three characters of each set validity's
        /// CiValidityText. With no validity set the result is "()".
        /// </summary>
        public override string ToString()
        {
            // get all checked CiValidities and filter distinct
            List<CiValidity> checkedCiValidities = GetCheckedCiValidities();
            // Sorting by enum name rather than numeric value makes the code independent of the
            // order in which GetCheckedCiValidities adds entries.
            checkedCiValidities = checkedCiValidities.Distinct().OrderBy(c => c.ToString()).ToList();

            string validityCode = "";
            foreach (CiValidity validity in checkedCiValidities)
            {
                // Reflection fetches the enum member's static field by its name so its attributes
                // can be read. If several CiValidityText attributes are present, the last one
                // enumerated wins.
                var fieldInfo = validity.GetType().GetField(validity.ToString());
                string text = "";
                foreach (var attribute in fieldInfo.GetCustomAttributes(true))
                {
                    if (attribute is CiValidityText)
                    {
                        var validityText = attribute as CiValidityText;
                        text = validityText.Text;
                    }
                }
                // The separator goes only between entries, so a single validity yields "(Abc)"
                // with no semicolon.
                if (!string.IsNullOrEmpty(validityCode)) validityCode += ";";
                validityCode += text.Substring(0, 3);
            }

            string validityCodeText = "(" + validityCode + ")";
            return validityCodeText;
        }

        /// <summary>
        /// Copies all 22 fields one by one into a new container. A field added to the class must be
        /// added here as well, or clones keep its default value.
        /// </summary>
        public object Clone()
        {
	        var clone = new CiDbContentContainer();

            clone._ciType = _ciType;
            clone._doctypeId = _doctypeId;
            clone._fieldId = _fieldId;
            clone._fingerprintId = _fingerprintId;
            clone._groupId = _groupId;
            clone._profileId = _profileId;
            clone._ruleId = _ruleId;
            clone._supplierId = _supplierId;
            clone._clientId = _clientId;
            clone._tableId = _tableId;
            clone._variantFingerprintId = _variantFingerprintId;
            clone._fieldTableCloudId = _fieldTableCloudId;
            clone._fieldTableSupplierId = _fieldTableSupplierId;
            clone._fieldTypeId = _fieldTypeId;
            clone._lcid = _lcid;
            clone._trainedLineItemId = _trainedLineItemId;
            clone._lineitemTypeId = _lineitemTypeId;
            clone._archiveId = _archiveId;
            clone._clientExternalNumber = _clientExternalNumber;
            clone._receiverExternalNumber = _receiverExternalNumber;
            clone._supplierExternalNumber = _supplierExternalNumber;
            clone._trainedLineItemProposalId = _trainedLineItemProposalId;
            return clone;
        }

        /// <summary>
        /// Only FieldId, DoctypeId, VariantFingerprintId, ProfileId and SupplierId count as
        /// validities, and only when they are above zero. The plain FingerprintId is not one of
        /// them; a set variant fingerprint is what yields CiValidity.Variant.
        /// </summary>
        public List<CiValidity> GetCheckedCiValidities()
        {
            // Entries are added in the order Field, Doctype, Variant, Profile, Supplier, each at
            // most once.
            List<CiValidity> ciValidities = new List<CiValidity>();
            if (_fieldId > 0)
            {
                ciValidities.Add(CiValidity.Field);
            }
            if (_doctypeId > 0)
            {
                ciValidities.Add(CiValidity.Doctype);
            }
            if (_variantFingerprintId > 0)
            {
                ciValidities.Add(CiValidity.Variant);
            }
            if (_profileId > 0)
            {
                ciValidities.Add(CiValidity.Profile);
            }
            if (_supplierId > 0)
            {
                ciValidities.Add(CiValidity.Supplier);
            }
            return ciValidities;
        }

        /// <summary>
        /// The argument works as a filter: each of its ids above zero and each of its non-empty
        /// strings must equal the value here, and its undefined values are skipped. CiType and
        /// RuleId are not compared. Example: recognition has DoctypeId 5 and SupplierId 9,
        /// everything else unset; a container with DoctypeId 5, SupplierId 9 and FieldId 12 returns
        /// true, while one with SupplierId 4 returns false.
        /// </summary>
        public bool CompareWithRecognitionContainer(CiDbContentContainer containerFromRecognition)
        {
            // The checks return at the first mismatch, so their order changes only how early false
            // is returned, never the result.
            if (containerFromRecognition._doctypeId > 0)
            {
                if (_doctypeId != containerFromRecognition._doctypeId) return false;
            }
            if (containerFromRecognition._profileId > 0)
            {
                if (_profileId != containerFromRecognition._profileId) return false;
            }
            if (containerFromRecognition._fingerprintId > 0)
            {
                if (_fingerprintId != containerFromRecognition._fingerprintId) return false;
            }
            if (containerFromRecognition._supplierId > 0)
            {
                if (_supplierId != containerFromRecognition._supplierId) return false;
            }
            if (containerFromRecognition._variantFingerprintId > 0)
            {
                if (_variantFingerprintId != containerFromRecognition._variantFingerprintId) return false;
            }
            if (containerFromRecognition._fieldId > 0)
            {
                if (_fieldId != containerFromRecognition._fieldId) return false;
            }
            if (containerFromRecognition._groupId > 0)
            {
                if (_groupId != containerFromRecognition._groupId) return false;
            }
            if (containerFromRecognition._tableId > 0)
            {
                if (_tableId != containerFromRecognition._tableId) return false;
            }
            if (containerFromRecognition._lcid > 0)
            {
                if (_lcid != containerFromRecognition._lcid) return false;
            }
            if (containerFromRecognition._fieldTableCloudId > 0)
            {
                if (_fieldTableCloudId != containerFromRecognition._fieldTableCloudId) return false;
            }
            if (containerFromRecognition._fieldTableSupplierId > 0)
            {
                if (_fieldTableSupplierId != containerFromRecognition._fieldTableSupplierId) return false;
            }
            if (containerFromRecognition._fieldTypeId > 0)
            {
                if (_fieldTypeId != containerFromRecognition._fieldTypeId) return false;
            }
            if (containerFromRecognition._trainedLineItemId > 0)
            {
                if (_trainedLineItemId != containerFromRecognition._trainedLineItemId) return false;
            }
            if (containerFromRecognition._lineitemTypeId > 0)
            {
                if (_lineitemTypeId != containerFromRecognition._lineitemTypeId) return false;
            }
            // Strings are compared with ordinal ==, so a difference in case or spacing is a
            // mismatch. A whitespace-only value counts as set here.
            if (!string.IsNullOrEmpty(containerFromRecognition._supplierExternalNumber))
            {
                if (_supplierExternalNumber != containerFromRecognition._supplierExternalNumber) return false;
            }
            if (!string.IsNullOrEmpty(containerFromRecognition._receiverExternalNumber))
            {
                if (_receiverExternalNumber != containerFromRecognition._receiverExternalNumber) return false;
            }
            if (!string.IsNullOrEmpty(containerFromRecognition._clientExternalNumber))
            {
                if (_clientExternalNumber != containerFromRecognition._clientExternalNumber) return false;
            }
            if (containerFromRecognition._clientId > 0)
            {
                if (_clientId != containerFromRecognition._clientId) return false;
            }
            if (!string.IsNullOrEmpty(containerFromRecognition._archiveId))
            {
                if (_archiveId != containerFromRecognition._archiveId) return false;
            }
            if (containerFromRecognition._trainedLineItemProposalId > 0)
            {
                if (_trainedLineItemProposalId != containerFromRecognition._trainedLineItemProposalId) return false;
            }

            // Reached only when every defined filter value matched, so an argument with nothing
            // defined matches any container.
            return true;
        }

        /// <summary>
        /// With searchExact set, every compared value must be equal. Otherwise an int id may differ
        /// only where this container leaves it undefined (&lt;= 0), and a string only where it is
        /// blank. Example: this has SupplierId -1 and other has 7, so it still matches. If this has
        /// 3 and other has 7, it fails.
        /// </summary>
        public bool CompareTo(CiDbContentContainer other, bool searchExact)
        {
            // CiType and LineItemTypeId are not compared here, so containers that differ only in
            // those still match. The tolerance is one-sided: with SupplierId 7 here and -1 in
            // other the call returns false, while the reversed call returns true.
            if (other == null) return false;
            // For each id that differs, searchExact fails at once; otherwise the call fails only
            // when this side's id is above zero.
            if (other._doctypeId != _doctypeId)
            {
                if (searchExact || _doctypeId > 0) return false;
            }
            if (other._fieldId != _fieldId)
            {
                if (searchExact || _fieldId > 0) return false;
            }
            if (other._fieldTableCloudId != _fieldTableCloudId)
            {
                if (searchExact || _fieldTableCloudId > 0) return false;
            }
            if (other._fieldTableSupplierId != _fieldTableSupplierId)
            {
                if (searchExact || _fieldTableSupplierId > 0) return false;
            }
            if (other._fieldTypeId != _fieldTypeId)
            {
                if (searchExact || _fieldTypeId > 0) return false;
            }
            if (other._fingerprintId != _fingerprintId)
            {
                if (searchExact || _fingerprintId > 0) return false;
            }
            if (other._groupId != _groupId)
            {
                if (searchExact || _groupId > 0) return false;
            }
            if (other._lcid != _lcid)
            {
                if (searchExact || _lcid > 0) return false;
            }
            if (other._profileId != _profileId)
            {
                if (searchExact || _profileId > 0) return false;
            }
            if (other._ruleId != _ruleId)
            {
                if (searchExact || _ruleId > 0) return false;
            }
            if (other._supplierId != _supplierId)
            {
                if (searchExact || _supplierId > 0) return false;
            }
            if (other._tableId != _tableId)
            {
                if (searchExact || _tableId > 0) return false;
            }
            if (other._variantFingerprintId != _variantFingerprintId)
            {
                if (searchExact || _variantFingerprintId > 0) return false;
            }
            if (other._trainedLineItemId != _trainedLineItemId)
            {
                if (searchExact || _trainedLineItemId > 0) return false;
            }
            // The strings are tolerated like the ids: a difference is only accepted when this
            // side's value is blank.
            if (other._archiveId != _archiveId)
            {
                if (searchExact || !string.IsNullOrWhiteSpace(_archiveId)) return false;
            }
            if (other._receiverExternalNumber != _receiverExternalNumber)
            {
                if (searchExact || !string.IsNullOrWhiteSpace(_receiverExternalNumber)) return false;
            }
            if (other._clientExternalNumber != _clientExternalNumber)
            {
                if (searchExact || !string.IsNullOrWhiteSpace(_clientExternalNumber)) return false;
            }
            if (other._clientId != _clientId)
            {
                if (searchExact || _clientId > 0) return false;
            }
            if (other._supplierExternalNumber != _supplierExternalNumber)
            {
                if (searchExact || !string.IsNullOrWhiteSpace(_supplierExternalNumber)) return false;
            }
            if (other._trainedLineItemProposalId != _trainedLineItemProposalId)
            {
                if (searchExact || _trainedLineItemProposalId > 0) return false;
            }

            // Reached when every compared pair was either equal or tolerated as undefined on this
            // side.
            return true;
        }
        /// <summary>
        /// Demands strict equality of all 22 fields, including CiType and LineItemTypeId, with no
        /// wildcard for undefined values; null returns false. For example, FieldId 0 and FieldId -1
        /// differ here, although both count as undefined elsewhere.
        /// </summary>
        public bool CompareTo(CiDbContentContainer other)
        {
            if (other == null) return false;
            if (other._ciType != _ciType) return false;
            if (other._doctypeId != _doctypeId) return false;
            if (other._fieldId != _fieldId) return false;
            if (other._fieldTableCloudId != _fieldTableCloudId) return false;
            if (other._fieldTableSupplierId != _fieldTableSupplierId) return false;
            if (other._fieldTypeId != _fieldTypeId) return false;
            if (other._fingerprintId != _fingerprintId) return false;
            if (other._groupId != _groupId) return false;
            if (other._lcid != _lcid) return false;
            if (other._profileId != _profileId) return false;
            if (other._ruleId != _ruleId) return false;
            if (other._supplierId != _supplierId) return false;
            if (other._tableId != _tableId) return false;
            if (other._variantFingerprintId != _variantFingerprintId) return false;
            if (other._trainedLineItemId != _trainedLineItemId) return false;
            if (other._lineitemTypeId != _lineitemTypeId) return false;
            // The == operator makes null and "" unequal, so both containers must hold the same
            // kind of blank value.
            if (other._archiveId != _archiveId) return false;
            if (other._receiverExternalNumber != _receiverExternalNumber) return false;
            if (other._clientExternalNumber != _clientExternalNumber) return false;
            if (other._clientId != _clientId) return false;
            if (other._supplierExternalNumber != _supplierExternalNumber) return false;
            if (other._trainedLineItemProposalId != _trainedLineItemProposalId) return false;

            return true;
        }

        #endregion
    }
}
