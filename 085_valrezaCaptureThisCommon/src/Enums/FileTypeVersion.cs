namespace valreza.CaptureThis.Common.Enums
{
    /// <summary>
    /// The file type version.
    /// </summary>
    public enum FileTypeVersion
    {
        /// <summary>
        /// The unknown.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// The irrelevant.
        /// </summary>
        Irrelevant = 1,

        /// <summary>
        /// The en 16931_ cii.
        /// </summary>
        EN16931_Cii = 10,

        /// <summary>
        /// The en 16931_ ubl.
        /// </summary>
        EN16931_Ubl = 11,

        /// <summary>
        /// The cii.
        /// </summary>
        Cii = 20,

        /// <summary>
        /// The ubl.
        /// </summary>
        Ubl = 21,

        /// <summary>
        /// The zugferd_1_0_ basic.
        /// </summary>
        Zugferd_1_0_Basic = 100,

        /// <summary>
        /// The zugferd_1_0_ comfort.
        /// </summary>
        Zugferd_1_0_Comfort = 101,

        /// <summary>
        /// The zugferd_1_0_ extended.
        /// </summary>
        Zugferd_1_0_Extended = 102,

        /// <summary>
        /// The zugferd_2_0_ minimum.
        /// </summary>
        Zugferd_2_0_Minimum = 103,

        /// <summary>
        /// The zugferd_2_0_ basic_ wl.
        /// </summary>
        Zugferd_2_0_Basic_WL = 104,

        /// <summary>
        /// The zugferd_2_0_ basic.
        /// </summary>
        Zugferd_2_0_Basic = 105,

        /// <summary>
        /// The zugferd_2_0_ en 16931.
        /// </summary>
        Zugferd_2_0_EN16931 = 106,

        /// <summary>
        /// The zugferd_2_0_ extended.
        /// </summary>
        Zugferd_2_0_Extended = 107,

        /// <summary>
        /// The zugferd_2_1_ minimum.
        /// </summary>
        Zugferd_2_1_Minimum = 108,

        /// <summary>
        /// The zugferd_2_1_ basic_ wl.
        /// </summary>
        Zugferd_2_1_Basic_WL = 109,

        /// <summary>
        /// The zugferd_2_1_ basic.
        /// </summary>
        Zugferd_2_1_Basic = 110,

        /// <summary>
        /// The zugferd_2_1_ en 16931.
        /// </summary>
        Zugferd_2_1_EN16931 = 111,

        /// <summary>
        /// The zugferd_2_1_ extended.
        /// </summary>
        Zugferd_2_1_Extended = 112,

        /// <summary>
        /// The zugferd_2_2_ minimum.
        /// </summary>
        Zugferd_2_2_Minimum = 113,

        /// <summary>
        /// The zugferd_2_2_ basic_ wl.
        /// </summary>
        Zugferd_2_2_Basic_WL = 114,

        /// <summary>
        /// The zugferd_2_2_ basic.
        /// </summary>
        Zugferd_2_2_Basic = 115,

        /// <summary>
        /// The zugferd_2_2_ en 16931.
        /// </summary>
        Zugferd_2_2_EN16931 = 116,

        /// <summary>
        /// The zugferd_2_2_ extended.
        /// </summary>
        Zugferd_2_2_Extended = 117,

        /// <summary>
        /// The x rechnung_1_0_ cii.
        /// </summary>
        XRechnung_1_0_Cii = 200,

        /// <summary>
        /// The x rechnung_1_0_ ubl.
        /// </summary>
        XRechnung_1_0_Ubl = 201,

        /// <summary>
        /// The x rechnung_1_1_ cii.
        /// </summary>
        XRechnung_1_1_Cii = 202,

        /// <summary>
        /// The x rechnung_1_1_ ubl.
        /// </summary>
        XRechnung_1_1_Ubl = 203,

        /// <summary>
        /// The x rechnung_1_2_ cii.
        /// </summary>
        XRechnung_1_2_Cii = 204,

        /// <summary>
        /// The x rechnung_1_2_ ubl.
        /// </summary>
        XRechnung_1_2_Ubl = 205,

        /// <summary>
        /// The x rechnung_2_0_ cii_ standard.
        /// </summary>
        XRechnung_2_0_Cii_Standard = 206,

        /// <summary>
        /// The x rechnung_2_0_ cii_ extension.
        /// </summary>
        XRechnung_2_0_Cii_Extension = 207,

        /// <summary>
        /// The x rechnung_2_0_ ubl_ standard.
        /// </summary>
        XRechnung_2_0_Ubl_Standard = 208,

        /// <summary>
        /// The x rechnung_2_0_ ubl_ extension.
        /// </summary>
        XRechnung_2_0_Ubl_Extension = 209,

        /// <summary>
        /// The x rechnung_2_1_ cii_ standard.
        /// </summary>
        XRechnung_2_1_Cii_Standard = 210,

        /// <summary>
        /// The x rechnung_2_1_ cii_ extension.
        /// </summary>
        XRechnung_2_1_Cii_Extension = 211,

        /// <summary>
        /// The x rechnung_2_1_ ubl_ standard.
        /// </summary>
        XRechnung_2_1_Ubl_Standard = 212,

        /// <summary>
        /// The x rechnung_2_1_ ubl_ extension.
        /// </summary>
        XRechnung_2_1_Ubl_Extension = 213,

        /// <summary>
        /// The x rechnung_2_2_ cii_ standard.
        /// </summary>
        XRechnung_2_2_Cii_Standard = 214,

        /// <summary>
        /// The x rechnung_2_2_ cii_ extension.
        /// </summary>
        XRechnung_2_2_Cii_Extension = 215,

        /// <summary>
        /// The x rechnung_2_2_ ubl_ standard.
        /// </summary>
        XRechnung_2_2_Ubl_Standard = 216,

        /// <summary>
        /// The x rechnung_2_2_ ubl_ extension.
        /// </summary>
        XRechnung_2_2_Ubl_Extension = 217,

        /// <summary>
        /// The x rechnung_2_3_ cii_ standard.
        /// </summary>
        XRechnung_2_3_Cii_Standard = 218,

        /// <summary>
        /// The x rechnung_2_3_ cii_ extension.
        /// </summary>
        XRechnung_2_3_Cii_Extension = 219,

        /// <summary>
        /// The x rechnung_2_3_ ubl_ standard.
        /// </summary>
        XRechnung_2_3_Ubl_Standard = 220,

        /// <summary>
        /// The x rechnung_2_3_ ubl_ extension.
        /// </summary>
        XRechnung_2_3_Ubl_Extension = 221,
        
        /// <summary>
        /// The x rechnung_3_0_ cii_ standard.
        /// </summary>
        XRechnung_3_0_Cii_Standard = 222,

        /// <summary>
        /// The x rechnung_3_0_ cii_ extension.
        /// </summary>
        XRechnung_3_0_Cii_Extension = 223,

        /// <summary>
        /// The x rechnung_3_0_ ubl_ standard.
        /// </summary>
        XRechnung_3_0_Ubl_Standard = 224,

        /// <summary>
        /// The x rechnung_3_0_ ubl_ extension.
        /// </summary>
        XRechnung_3_0_Ubl_Extension = 225,

        /// <summary>
        /// The Ksef_1_0
        /// </summary>
        Ksef_1_0 = 300,
        
        /// <summary>
        /// The Ksef_2_0
        /// </summary>
        Ksef_2_0 = 310,

        /// <summary>
        /// The EbInterface_5_0
        /// </summary>
        EbInterface_5_0 = 410,

        /// <summary>
        /// The EbInterface_6_0
        /// </summary>
        EbInterface_6_0 = 420,

        /// <summary>
        /// The EbInterface_6_1
        /// </summary>
        EbInterface_6_1 = 421,

        /// <summary>
        /// Not set: the same as Unknown.
        /// </summary>

        /// <summary>
        /// A file handed on from service to server, with no e-invoice type of its own.
        /// </summary>
        CenterIDServiceToServer = 2,

        /// <summary>
        /// The human-readable representation of an e-invoice.
        /// </summary>
        Human_1 = 3,

        /// <summary>
        /// The ZUGFeRD profiles as the e-invoice parts name them (ZUGFeRD 2.0 Comfort is its EN 16931 profile).
        /// </summary>
        /// <summary>
        /// The zugferd_2_0_ comfort extended.
        /// </summary>
        ZUGFeRD_2_0_ComfortExtended = 118,

        /// <summary>
        /// XRechnung in UBL and CII syntax, by XRechnung version.
        /// </summary>
        UBL_Invoice_1_2 = 500,
        UBL_CreditNote_2_0 = 501,
        UBL_CreditNote_2_1 = 502,
        UBL_Invoice_2_1 = 503,
        UBL_CreditNote_2_2 = 504,
        UBL_Invoice_2_2 = 505,
        UBL_CreditNote_2_3 = 506,
        UBL_Invoice_2_3 = 507,
        UBL_CreditNote_3_0 = 508,
        UBL_Invoice_3_0 = 509,
        UBL_CreditNote_3_1 = 510,
        CII_Invoice_1_2 = 600,
        CII_InvoiceCreditNote_2_0 = 601,
        CII_InvoiceCreditNote_2_1 = 602,
        CII_Invoice_2_1 = 603,
        CII_InvoiceCreditNote_2_2 = 604,
        CII_Invoice_2_2 = 605,
        CII_InvoiceCreditNote_2_3 = 606,
        CII_Invoice_2_3 = 607,
        CII_InvoiceCreditNote_3_0 = 608,
        CII_Invoice_3_0 = 609,
        CII_InvoiceCreditNote_3_1 = 610,

        /// <summary>
        /// KSeF, schema FA(2) and FA(3).
        /// </summary>
        KSeF_FA_2 = 320,
        KSeF_FA_3 = 330,

        /// <summary>
        /// ebInterface as the e-invoice parts name it.
        /// </summary>
    }
}
