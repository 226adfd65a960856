using System;
using System.Collections.Generic;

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
    }
}
