using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Learning.Domain.ValueObjects.UIClasses
{
    /// <summary>
    /// Statistic overview of a sender's documents: rows for the sender, the doctype, the fields
    /// and the tables.
    /// </summary>
    [Serializable]
    public class StatisticOverviewDataContainer
    {
        public List<StatisticOverviewData> Sender { get; private set; } = new List<StatisticOverviewData>();

        public List<StatisticOverviewData> Doctype { get; private set; } = new List<StatisticOverviewData>();

        public List<StatisticOverviewData> Fields { get; set; } = new List<StatisticOverviewData>();

        public List<StatisticOverviewData> Tables { get; private set; } = new List<StatisticOverviewData>();

        public int FileCount { get; private set; }

        public void Initialize(List<StatisticOverviewData> dataForSender, List<StatisticOverviewData> dataForDoctype,
            List<StatisticOverviewData> dataForFields, List<StatisticOverviewData> dataForTables, int fileCount)
        {
            Sender = dataForSender;
            Doctype = dataForDoctype;
            Fields = dataForFields;
            Tables = dataForTables;
            FileCount = fileCount;
        }

        /// <summary>
        /// Quota and value counts of the indexing (document) fields, set by FillSplittedFieldOverviewData.
        /// </summary>
        public double DocumentFieldPercent { get; private set; }
        public int DocumentFieldValueCountRecognized { get; private set; }
        public int DocumentFieldValueCountToRecognize { get; private set; }

        /// <summary>
        /// Quota and value counts of the line item fields, set by FillSplittedFieldOverviewData.
        /// </summary>
        public double RuleFieldPercent { get; private set; }
        public int RuleFieldValueCountRecognized { get; private set; }
        public int RuleFieldValueCountToRecognize { get; private set; }

        /// <summary>
        /// True when every indexing field value to recognize was recognized (also with none to recognize).
        /// </summary>
        public bool AllDocumentFieldsAreOK => DocumentFieldValueCountRecognized >= DocumentFieldValueCountToRecognize;

        /// <summary>
        /// True when every line item field value to recognize was recognized (also with none to recognize).
        /// </summary>
        public bool AllRuleFieldsAreOK => RuleFieldValueCountRecognized >= RuleFieldValueCountToRecognize;

        /// <summary>
        /// All entries: sender, doctype, fields and tables.
        /// </summary>
        public List<StatisticOverviewData> GetTotalOverViewData()
        {
            return new[] { Sender, Doctype, Fields, Tables }.Where(x => x != null).SelectMany(x => x).ToList();
        }

        /// <summary>
        /// Sums the recognized and the to-recognize values of the indexing fields and of the line
        /// item fields; each percentage is recognized of to-recognize, 0 without values.
        /// </summary>
        public void FillSplittedFieldOverviewData(List<StatisticOverviewData> indexingFields, List<StatisticOverviewData> lineItemFields)
        {
            DocumentFieldValueCountRecognized = indexingFields.Sum(x => x.RecognizedCount);
            DocumentFieldValueCountToRecognize = indexingFields.Sum(x => x.DocumentCount);
            DocumentFieldPercent = Percent(DocumentFieldValueCountRecognized, DocumentFieldValueCountToRecognize);
            RuleFieldValueCountRecognized = lineItemFields.Sum(x => x.RecognizedCount);
            RuleFieldValueCountToRecognize = lineItemFields.Sum(x => x.DocumentCount);
            RuleFieldPercent = Percent(RuleFieldValueCountRecognized, RuleFieldValueCountToRecognize);
        }

        private static double Percent(int recognized, int toRecognize)
        {
            return toRecognize > 0 ? recognized * 100.0 / toRecognize : 0;
        }
    }
}
