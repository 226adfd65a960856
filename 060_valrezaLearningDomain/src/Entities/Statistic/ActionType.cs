using System;

namespace valreza.Learning.Domain.Entities.Statistic
{
    [Serializable]
    public enum ActionType
    {
        /// <summary>
        /// not defined
        /// </summary>
        Unknown,

        /// <summary>
        /// used for training wizard offering the known business documents that constitute early training
        /// </summary>
        [Obsolete()] SupplierStatisticForEarlyTraining,

        RecognitionForTraining,

        RecognitionForTrainingForSenderGroup,

        RecognitionFromLearningTool,

        SupplierStatisticFromLearningTool,

        SenderGroupStatisticFromLearningTool,

        /// <summary>
        /// query words num from SG tool
        /// </summary>
        RecognitionFromLearningToolForSenderGroup,

        SupplierStatistic,

        SenderGroupStatistic,

        SenderGroupTraining,

        SupplierAddressTraining,

        P3_DokumentenPool,

        Trigger,

        TriggerUsecase,

        ANALYZING,

        FileStatistic,

        CheckDiscovered,

        CheckDiscovered2,

        StatRecognitionPerformanceClassificationByDoctype,

        EarlyUnloadTraining,

        EarlyUnloadTrainingForSenderGroup,

        // a supplier statistic queued after an edit (030's SenderGroupFactory)
        Edit,

        // the training recognition and supplier statistic queues that the statistic service (063) works through
        ProcessedDocuments = 23,
        ProcessedDocumentSuppliers = 24,
        UnprocessedDocuments = 25,
        UnprocessedDocumentSuppliers = 26,
        FaultProcessedDocuments = 27,
        FaultUnprocessedDocuments = 28,

        // the recognition of the files of a storage location after its training (156)
        LocationRecognition = 29,
        // the monitor entry of a sender that left a dissolved sender group (156)
        CreatedForSupplier = 30
    }

    public static class ActionTypeExtensions
    {
        /// <summary>
        /// Whether the action works on a sender group rather than on a single sender.
        /// </summary>
        public static bool IsSenderGroup(this ActionType actionType)
        {
            return actionType == ActionType.RecognitionForTrainingForSenderGroup
                || actionType == ActionType.SenderGroupStatisticFromLearningTool
                || actionType == ActionType.RecognitionFromLearningToolForSenderGroup
                || actionType == ActionType.SenderGroupStatistic
                || actionType == ActionType.SenderGroupTraining
                || actionType == ActionType.P3_DokumentenPool
                || actionType == ActionType.EarlyUnloadTrainingForSenderGroup;
        }
    }
}
