/*
 * Holds the statistics of one sender as plain settable properties: dark processing and file
 * counts, recognition percentages and recognized-versus-expected value counts, plus identifying
 * data such as number, name, profile and client. The two constructors differ only in whether
 * AddressType is set. FullName is the single derived value. WriteDataTo copies an entry onto
 * another instance by reflection, so a property added later is copied without further code as long
 * as it is public and writable.
 */
using System;
using System.Linq;

namespace valreza.Learning.Domain.ValueObjects.Suppliers
{
    [Serializable]
    public class StatisticMonitorResult
    {
        /// <summary>
        /// Leaves every property at its type default, AddressType included.
        /// </summary>
        public StatisticMonitorResult()
        {
        }

        /// <summary>
        /// The statistic of a sender of this address type (supplier, sender group, ...).
        /// </summary>
        public StatisticMonitorResult(valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType addressType)
        {
            AddressType = addressType;
        }

        /// <summary>
        /// Stored values only: no member computes PercentOfDarkProcessing or the other percentages
        /// from the counts below, so whoever fills an entry keeps them consistent.
        /// </summary>
        public int CountDarkProcessing { get; set; }
        public double PercentOfDarkProcessing { get; set; }
        public int SupplierIdForTraining { get; set; }
        public int ParentSenderGroupIdForTraining { get; set; }
        public int FileCountEarlyTraining { get; set; }
        public int FileCountNormalTraining { get; set; }
        public int FileCountNotExported { get; set; }
        public int FileCountInHistory { get; set; }
        public int FileCountInSystem { get; set; }
        public DateTime LastChangeOn { get; set; }
        public bool IsGroupContainer { get; set; }
        public int ProfileId { get; set; }
        public int ClientId { get; set; }
        public string Number { get; set; }
        public double AddressFreeFormPercent { get; set; }
        public double AddressTrainingPercent { get; set; }
        public double PercentOfSender { get; set; }
        public int Id { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// Number and name, e.g. "70001 Muster GmbH".
        /// </summary>
        public string FullName => string.Format("{0} {1}", Number, Name).Trim();

        public double RecognitionPercent { get; set; }
        public double DocumentFieldPercent { get; set; }
        public double RuleFieldPercent { get; set; }
        public string TresholdWarning { get; set; }
        public int DocumentFieldValueCountRecognized { get; set; }
        public int DocumentFieldValueCountToRecognize { get; set; }
        public int RuleFieldValueCountRecognized { get; set; }
        public int RuleFieldValueCountToRecognize { get; set; }
        public valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType AddressType { get; set; }
        public int FileCount { get; set; }
        public bool IgnoreSupplierWarning { get; set; }
        public bool IsGroupMember { get; set; }
        public string Comment { get; set; }
        public int SupplierId { get; set; }
        public valreza.CaptureThis.Common.Doctypes.DocumentInputType DocumentInputType { get; set; }
        public bool Visible { get; set; }
        public string AdditionalSearchText { get; set; }
        public valreza.Learning.Domain.Entities.Suppliers.Supplier Supplier { get; set; }

        /// <summary>
        /// Copies every value of this entry onto the target (SupplierStatisticService.Refresh).
        /// </summary>
        public void WriteDataTo(StatisticMonitorResult target)
        {
            // Takes every public instance property with a setter, so the read-only FullName is
            // skipped. Values are assigned as they are, so reference values such as Supplier end
            // up shared by both objects rather than duplicated. A null target makes the first
            // SetValue throw.
            foreach (var property in typeof(StatisticMonitorResult).GetProperties().Where(p => p.CanWrite))
            {
                property.SetValue(target, property.GetValue(this));
            }
        }
    }
}
