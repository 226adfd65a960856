using System;
namespace valreza.CaptureThis.Common.Recognition
{
    // Enthaelt alle Felder.
    [Serializable]
    public enum LearningFieldType2
    {
        // pro kunde unterschiedliche felder
        Custom,
        /// <summary>
        /// Members have no explicit values, so each takes its position from 0; inserting or
        /// reordering shifts every later value and breaks stored or serialized numbers.
        /// </summary>
        Date,
        Number,
        // in der neuen Faktura Statistik ersetzt Amount das alte Gross
        Amount,
        LicensePlateNo,
        CarManufacturer,
        VIN,
        Mileage,
        HSN,
        TSN,
        DocumentNumber,
        Sentence,

        // Gesamtbetrag der Rechnung
        Gross,
        // NLF A3-K-1-1
        // Gross for Not for Adjustment
        NFAGross,
        // Nettobetrag
        Net,
        // MwSt.
        VAT,
        /// <summary>
        /// ServiceDate and InvoiceDate are distinct from the general Date member above; a generic
        /// date check does not cover them.
        /// </summary>
        ServiceDate,
        InvoiceDate,
        InvoiceNumber,
        Discount,
        DiscountRate,
        Net2,
        VAT2,
        ArticleNo,
        // Vorgangsnummer
        DVN,
        WorkPosNo,
        PartNo,
        Description,
        Quantity,
        UnitPrice,
        /// <summary>
        /// The member name is used as is; the trailing note only describes how its value is formed.
        /// </summary>
        TotalPrice,//"Einzelpreis netto x Mengenfaktor",
        SupplierNumber,
        SpecialFormat,
        ValueList,
        OrderNo,
        PostingAccount,
        UsedPartsTax,
        Expenses,
        VatTotal,
        NFAVatTotal,
        NetTotal,
        NFANetTotal,
        AdvancePayment,
        CostOfMaterial,
        CostOfLabour,
        CostOfPainting,
        CostOfAdditionalCosts,
        GoodWill,
        FixedValue,
        DebitorNumber,
        ClientNumber,
        DocumentInputType,
        //Steuersatz, besser Steuerkennung
        TaxRate,
        Currency,
        TaxRateKey,
        DebitAndCreditSign,
        DiscountTotal,
        GoodWillTotal,
        Category,
        IsWage,
        Net3,
        VAT3, // mehrwertsteuer
        Unit, // Einheit (KG, GRAM, ...)
        BookingCode,
        JobNumber,
        ReceiptDate,
        FirstLicensingDate,
        ReleaseNumber,
        CarModel,
        CarModelVariant,
        /// <summary>
        /// Metadata, UPE and UPECalculated carry the same note but are three distinct values.
        /// </summary>
        Metadata, // Zeitbewertungswert
        CarEquipment, // ausstattung
        CarStandardEquipment, // Serienausstattung
        /// <summary>
        /// The spelling Eqipment is part of the member name; renaming it changes serialized names
        /// and any lookup by name.
        /// </summary>
        CarSpecialEqipment, // Sonderausstattung
        CarEquipmentText, // ausstattung Textform
        CarStandardEquipmentText, // Serienausstattung Textform
        CarSpecialEqipmentText, // Sonderausstattung Textform
        DatECode, // Codierung
        ImpersonalAccount, // pers. Konto
        CostCentre, // KostenstellenNr
        UPE, // Zeitbewertungswert
        UPECalculated, // Zeitbewertungswert Kalkuliert
        TimeBase,
        TimeBasePaint,
        PriceDate,
        SpecialSign,
        // Folgende drei Felder werden zum Mapping verwendet
        WageClass,
        RepairCode,
        PaintStage,
        // finale Kategorien
        WageFinalCategory,
        PaintFinalCategory,
        PartFinalCategory,
        AddCostFinalCategory,
        // DAuSFP-Kategorien
        WageCategory,
        PaintCategory,
        PartCategory,
        AddCostCategory,
        //Textart für Audatex »» SF_AU > SF_BE - Textart
        AudatexTypecode,
        //Lieferschein-Nummer
        DeliveryNoteNumber,

        // field types of the CI formats (136)
        AllowRecommendation,
        CreationDate,
        DateType,
        DatumX,
        DiscountAmount,
        DiscountPercent,
        DocDate,
        ExchangeAmount,
        ExchangeFreightAmount,
        FreightAmount,
        FreightPercent,
        HsnTsn,
        Index,
        InvoiceDueDate,
        InvoiceNetAmount,
        InvoiceTaxationAmount,
        InvoicesNetAmounts,
        NetAmount,
        NetAmtExcludingTaxAmount,
        NetSubTotalAmount,
        NetTotalAmount,
        PosAmount,
        PriceAmount,
        ServiceAmount,
        ServiceNetAmount,
        ServiceServicePackageRealAmount,
        ServiceSumAmount2,
        ServiceTaxationAmount,
        ServiceToSendAmount,
        ServiceToSendToAmount,
        ServiceValueAddedTaxAmount,
        String,
        VatRatio,
        VatRatio2AmmountResult,
        VatRatio2PercentResult,
        VatRatio2TaxableBasisResult,
        VatRatioPercent,
        VatRebate,
        VatRebatePercent,
    }
}
