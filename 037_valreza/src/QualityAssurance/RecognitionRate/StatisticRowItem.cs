/*
 * Holds one row of recognition statistics for a field or a line item of an archived document. It
 * carries the completed and recognized texts and flags derived from them, along with source and
 * validity details. It also keeps the ids used to look up extra info, plus the supplier, DMS and
 * rule-count values that SetAdditionalInfo fills in afterwards.
 */
using System;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;


namespace valreza.QualityAssurance.RecognitionRate
{
    public class StatisticRowItem
    {
        public enum ItemType
        {
            Field,
            LineItem
        }

        public string ArchiveId { get; set; }

        public string FieldName { get; set; }
        public string CompletedText { get; set; }
        public string RecognizedText { get; set; }

        /// <summary>
        /// Set by whoever builds the row; unlike the flags below, it is not derived from the two
        /// texts.
        /// </summary>
        public bool RecEqualsCompl { get; set; }

        /// <summary>
        /// Marks a missed value. Recognized "" with completed "123" gives true, while recognized
        /// "123" or completed "" gives false. Null counts as empty.
        /// </summary>
        public bool RecIsEmptyAndCompleted
        {
            get { return (string.IsNullOrEmpty(this.RecognizedText) && !string.IsNullOrEmpty(CompletedText)); }
        }

        public bool CompIsEmpty { get { return string.IsNullOrEmpty(this.CompletedText); } }

        public bool RecIsEmpty { get { return string.IsNullOrEmpty(this.RecognizedText); } }

        public OcrType OcrSource { get; set; }
        public RecognitionSource RecognitionSource { get; set; }

        public ValidityContainer Validity { get; set; }


        /// <summary>
        /// A value of zero or less means there is no id, and FillAdditionalInfoByIds then skips the
        /// lookup that uses it.
        /// </summary>
        public int TrainedLineItemId { get; set; }
        public int LearningFieldId { get; set; }
        public int FieldTableCloudId { get; set; }

        public string SupplierNo { get; set; }
        public string DmsName { get; set; }
        public int TrainedFieldRulesForSupplier { get; set; }
        public int TrainedFieldRulesForDms { get; set; }
        public int TrainedLineItemRulesForSupplier { get; set; }
        public int TrainedLineItemRulesForDms { get; set; }

        public ItemType Type { get; set; }

        public bool IsSumRow { get; set; }
        public string FileName { get; set; }

        public override string ToString()
        {
            return string.Format("ArchiveId: {0}, FieldName: {1}, OcrSource: {2}, RecognitionSource: {3}", ArchiveId, FieldName, OcrSource, RecognitionSource);
        }

        /// <summary>
        /// Sets all six additional-info properties at once, overwriting any earlier values.
        /// </summary>
        public void SetAdditionalInfo(string supplierNo, string dmsName, int trainedFieldRulesForSupplier, int trainedFieldRulesForDms, int trainedLineItemRulesForSupplier, int trainedLineItemRulesForDms)
        {
            this.SupplierNo = supplierNo;
            this.DmsName = dmsName;
            this.TrainedFieldRulesForSupplier = trainedFieldRulesForSupplier;
            this.TrainedFieldRulesForDms = trainedFieldRulesForDms;
            this.TrainedLineItemRulesForSupplier = trainedLineItemRulesForSupplier;
            this.TrainedLineItemRulesForDms = trainedLineItemRulesForDms;

        }
    }
}
