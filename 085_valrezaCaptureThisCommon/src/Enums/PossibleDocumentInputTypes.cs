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

        // names of the document input type recognition (030)
        BillInput = Incoming,
        BillSalesInvoice = Outgoing,
        // used by the recognition engine (106)
        IncomingOnly = Incoming,
        OutgoingOnly = Outgoing,
        Both = IncomingAndOutgoing,
        SenderOnly = Incoming,
        ReceiverOnly = Outgoing,
        ReceiverOrSender = IncomingAndOutgoing,
        // names of the master data settings' document kinds (046)
        Invoice = Incoming,
        ArriveChange = Outgoing,
        InvoiceAndArriveChange = IncomingAndOutgoing
    }
}
