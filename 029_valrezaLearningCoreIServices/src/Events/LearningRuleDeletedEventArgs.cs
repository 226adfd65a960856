/*
 * Event data for a removed learning rule: the LearningField plus a supplier fingerprint id and a
 * Dms fingerprint id, all three assigned by the constructor and writable through public
 * properties.
 */
using System;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.Learning.Core.IServices.Events
{
    public class LearningRuleDeletedEventArgs : EventArgs
    {
        private LearningField learningField;

        public LearningField LearningField
        {
            get { return learningField; }
            set { learningField = value; }
        }

        public int SupplierFingerprintId
        {
            get;
            set;
        }

        public int DmsFingerprintId 
        { 
            get; 
            set; 
        }

        /// <summary>
        /// Both ids are stored as given, with no check for zero or negative values.
        /// </summary>
        public LearningRuleDeletedEventArgs(LearningField learningField, int supplierFingerprintId, int dmsFingerprintId)
        {
            this.learningField = learningField;
            this.SupplierFingerprintId = supplierFingerprintId;
            this.DmsFingerprintId = dmsFingerprintId;
        }
    }
}
