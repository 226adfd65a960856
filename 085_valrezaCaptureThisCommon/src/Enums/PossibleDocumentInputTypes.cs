namespace valreza.CaptureThis.Common.Enums
{
    /// <summary>
    /// Specifies if a document can be from incoming, outgoing or both
    /// </summary>
    public enum PossibleDocumentInputTypes
    {
        /// <summary>
        /// document input type is incoming
        /// </summary>
        Incoming = 1,

        /// <summary>
        /// document input type is outgoing
        /// </summary>
        Outgoing = 2,

        /// <summary>
        /// document input type is incoming and outgoing
        /// </summary>
        IncomingAndOutgoing = 3,

    }
}
