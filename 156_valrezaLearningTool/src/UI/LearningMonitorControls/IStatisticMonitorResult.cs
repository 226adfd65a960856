/*
 * Contract for one set of sender statistic figures, so the training headline can show any
 * implementation through the same properties. Every member has a setter, so a producer fills an
 * instance property by property, as the training variant does.
 */
using System;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;

namespace valreza.LearningTool.UI.LearningMonitorControls
{
    /// <summary>
    /// The figures of a sender's statistic that the training headline shows: counts, quotas and
    /// the comment.
    /// </summary>
    public interface IStatisticMonitorResult
    {
        string Number { get; set; }
        int ClientId { get; set; }
        AddressType AddressType { get; set; }
        int FileCount { get; set; }
        int FileCountInHistory { get; set; }
        int FileCountEarlyTraining { get; set; }
        int FileCountNotExported { get; set; }
        double DocumentFieldPercent { get; set; }
        double RuleFieldPercent { get; set; }
        double PercentOfDarkProcessing { get; set; }
        int CountDarkProcessing { get; set; }
        /// <summary>
        /// Recognized and to-recognize counts come in pairs, one pair for document fields and one
        /// for rule fields, beside DocumentFieldPercent and RuleFieldPercent.
        /// </summary>
        int DocumentFieldValueCountRecognized { get; set; }
        int DocumentFieldValueCountToRecognize { get; set; }
        int RuleFieldValueCountRecognized { get; set; }
        int RuleFieldValueCountToRecognize { get; set; }
        double AddressFreeFormPercent { get; set; }
        double AddressTrainingPercent { get; set; }
        string Comment { get; set; }
        DateTime LastChangeOn { get; set; }
    }
}
