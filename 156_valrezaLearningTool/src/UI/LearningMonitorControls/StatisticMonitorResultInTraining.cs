/*
 * Plain property bag implementing IStatisticMonitorResult for the sender currently in training. It
 * holds no logic: whoever builds it sets each figure, and unset properties keep their defaults.
 */
using System;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;

namespace valreza.LearningTool.UI.LearningMonitorControls
{
    /// <summary>
    /// The statistic of the sender in training, computed from the documents of the training
    /// container (see TrainingStatisticHeadlineControl.CreateStatisticMonitorResultForTraining).
    /// </summary>
    public class StatisticMonitorResultInTraining : IStatisticMonitorResult
    {
        /// <summary>
        /// Number and Comment stay null until set; all counts and percentages default to 0.
        /// </summary>
        public string Number { get; set; }
        public int ClientId { get; set; }
        public AddressType AddressType { get; set; }
        public int FileCount { get; set; }
        public int FileCountInHistory { get; set; }
        public int FileCountEarlyTraining { get; set; }
        public int FileCountNotExported { get; set; }
        /// <summary>
        /// No range checks are made; percentages are stored as given.
        /// </summary>
        public double DocumentFieldPercent { get; set; }
        public double RuleFieldPercent { get; set; }
        public double PercentOfDarkProcessing { get; set; }
        public int CountDarkProcessing { get; set; }
        public int DocumentFieldValueCountRecognized { get; set; }
        public int DocumentFieldValueCountToRecognize { get; set; }
        public int RuleFieldValueCountRecognized { get; set; }
        public int RuleFieldValueCountToRecognize { get; set; }
        public double AddressFreeFormPercent { get; set; }
        public double AddressTrainingPercent { get; set; }
        public string Comment { get; set; }
        /// <summary>
        /// Defaults to DateTime.MinValue until a producer sets it.
        /// </summary>
        public DateTime LastChangeOn { get; set; }
    }
}
