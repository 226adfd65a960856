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
        RecognitionFromLearningToolForSenderGroup
    }
}
