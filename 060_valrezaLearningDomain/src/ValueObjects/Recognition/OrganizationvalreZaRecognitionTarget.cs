/*
 * Lists, in a fixed order, the receiver, sender, address and organizational unit kinds a
 * recognition can target.
 */
using System;

namespace valreza.Learning.Domain.ValueObjects.Recognition
{
    /// <summary>
    /// What an organizational level recognition looks for.
    /// </summary>
    [Serializable]
    public enum OrganizationvalreZaRecognitionTarget
    {
        /// <summary>
        /// Receiver is zero and the default. Values follow declaration order, so inserting or
        /// moving a member shifts the numbers of every later member, which matters wherever these
        /// values are stored as integers.
        /// </summary>
        Receiver,
        ReceiverInvoice,
        ReceiverOfInvoice,
        ReceiverOfInvoiceRegion,
        ReceiverOfGoods,
        ReceiverOfGoodsRegion,
        ReceiverOfGoodsAndReceiverOfInvoice,
        ReceiverOfDocument,
        ReceiverRegion,
        ReceiverWareneingang,
        ReceiverDepartmentAndPostBox,
        Recipient,
        Sender,
        SenderAddress,
        SenderOfGoods,
        SenderOfGoodsRegion,
        SenderWareneingang,
        AccountingEntryAddress,
        AccountsReceivableOrganizationvalreZa1,
        CompanyAddress,
        Contact,
        DeliveryAddress,
        InvoiceAddress,
        Department,
        Section,
        Position,
        Repertory,
        ExporterAddressing,
        ImporterAddressing,
        PrincipalAddressing,
        RanServicesAddressing,
        ForDistribution,
        ForResolve,
        ForValidation
    }
}
