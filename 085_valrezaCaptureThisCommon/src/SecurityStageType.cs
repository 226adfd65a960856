using System;

namespace valreza.CaptureThis.Common
{
    /// <summary>
    /// Die Sicherheitsstufe, mit der ein Ergebnis (z.B. ein Fuzzy-Treffer eines Tresholdsets) gefunden wurde.
    /// Frühere Versionen speicherten sie als valreza.Recognition.ImproveAndNormalize.FuzzyImprovement.SecurityStageType.
    /// </summary>
    [Serializable]
    public enum SecurityStageType
    {
        NotSet,
        Default,
        Start,
        Stage1,
        Stage2,
        Runtime1,
        CompanyFuzzy,
        UpdateReceiverMasterData,
        EditorView,
        EditUrgent,
        EditRevision,
        Automatic,
        ExpertAutomatic,
        Expert,
        Indexing,
        Completion,
        Supported,
        Free,
        NotExisting,
        SecurityIBANCreditor,
        Checked_for_Verification_Missing_Recognition
    }
}
