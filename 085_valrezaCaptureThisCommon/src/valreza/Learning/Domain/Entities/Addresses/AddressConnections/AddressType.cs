using System;
using System.Linq.Expressions;

namespace valreza.Learning.Domain.Entities.Addresses.AddressConnections
{
    [Serializable]
    public enum AddressType
    {
        /// <summary>
        /// Undefined is 0 and the default; Folder keeps its place so SenderGroup stays at 6.
        /// </summary>
        Undefined,
        Receiver,
        Sender,
        ImpersonalAccounts,
        Client,
        
        [Obsolete("War ein prototyp. nicht mehr verwenden")]
        Folder,
        SenderGroup,
        ReceiverOfGoods,
        SenderOfGoods,
        Customer,
        CtClient,

        SenderOrReceiver = 11,
        // used by the statistic and profile services (030)
        CustomerAddress = 12,
        Classification = 13,
        Inbasket = 14,
        SenderWithinClassification = 15,
        Doctype = 16,
        SenderBundle = 17,
        Invoice = 18,
        Contact = 19,
        SenderNumber = 20,
        // used by the completion services (124) and 030's DatabaseSearchCacheHelper
        Global = 21,
        /// <summary>
        /// Mappings of sender e-mail addresses to suppliers.
        /// </summary>
        Email = 22,
        // the further arguments of a fuzzy improvement (030's FuzzyImprovementService)
        TmpPo = 23,
        // address data read from a directory service; its search cache goes to a web client whole (089)
        Ldap = 24,
        // used by the completion screens (130)
        ExternalClient = 25,
        // the AX purchase orders as an address database (164)
        AXPurchOrder = 26,
        // the address selections of the custom settings (032): plant, recorder, life-insurer payer
        Werk = 27,
        Erfasser = 28,
        LebensversichererZahler = 29,
        // used by the completion screen (116)
        CREDITOR_DEBITOR = 1600,
        Company = 1601,
        // addresses that a script or an ERP system delivers (156's line-item controls)
        Script = 1602,
        ERP = 1603,
        // the training screen (156): a DMS (document class) in training, a storage location,
        // and the address of the document whose parts are trained
        DMS = 1660,
        StorageLocation = 1661,
        DocumentAddress = 1662
    }
}
