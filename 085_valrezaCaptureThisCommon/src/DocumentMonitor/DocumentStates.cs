namespace valreza.CaptureThis.Common.DocumentMonitor
{
    /// <summary>
    /// The states of a document in the completion step that the document monitor filters by
    /// default.
    /// </summary>
    public enum DocumentStates
    {
        INCOMPLETE,
        COMPLETE,
        PROOF,
        UNLICENSED,
        COMPLETEPROOF
    }
}
