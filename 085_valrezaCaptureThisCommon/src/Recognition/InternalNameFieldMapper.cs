/*
 * Defines the string keys that identify document fields across recognition, checks, workflow and
 * export, and groups those keys with static predicates and list builders. A predicate tests a key
 * against a fixed switch or list, or by prefix, suffix or substring, and most predicates return
 * false for null or blank input. A list builder either creates a fresh list on each call or fills
 * a static cache once. The full name list comes from the base type's GetAllInternalNames(Type) and
 * is cached in _allInternalNames; the goods, invoice and region lists are derived from it or
 * filled on first use. The CreateSortedList methods build the display order for header and table
 * fields from the private Add* helpers, then append any remaining factual check names. Several
 * keys share one value (ReceiverNumber and DebitorNumber, QuantityUnit and Unit, SenderNumber and
 * SupplierRefId), so any test on one of them also matches the other.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Tools;
using valreza.AF.Common;
using valreza.CaptureThis.Common.Doctypes;
#pragma warning disable CS0612, CS0618
namespace valreza.CaptureThis.Common.Recognition
{
    /// <summary>
    /// Has no instance members: every key is a const or static member, and every method is static.
    /// The name getters call the GetAllInternalNames(Type) overload inherited from
    /// InternalNameBase, passing this type.
    /// </summary>
    public class InternalNameFieldMapper : InternalNameBase
    {
        /// <summary>
        /// Net, VAT, TotalPrice and OriginalFileName are aliases that take their value from another
        /// constant. Net is "Net" through Net1, VAT is "VAT" through VAT1, and TotalPrice is
        /// "TotalPrice" through TotalPriceNet. C# lets a const refer to a constant declared further
        /// down the class.
        /// </summary>
        public const string Net = Net1;
        public const string VAT = VAT1;
        public const string TotalPrice = TotalPriceNet;
        public const string OriginalFileName = OriginalDocumentFileName;
        /// <summary>
        /// Has the same value as ReceiverNumber. A switch may hold only one of the two as a case
        /// label, and both names address the same stored field.
        /// </summary>
        public const string DebitorNumber = "DebitorNumber";
        public const string ReceiverOrganizationalUnit3 = "ReceiverOrganizationalUnit3";
        // columns of the address value lists
        public const string Company = "Company";
        public const string Salutation = "Salutation";
        public const string Title = "Title";
        public const string FirstName = "FirstName";
        public const string Surname = "Surname";
        public const string Number2 = "Number2";
        public const string Street = "Street";
        /// <summary>
        /// The column is named "Zipcode" while the receiver field is ReceiverZip;
        /// GetReceiverDataColumnByFieldInternalName maps one to the other.
        /// </summary>
        public const string Zipcode = "Zipcode";
        public const string City = "City";
        public const string Country = "Country";

        public const string Undefined = "Undefined";
        public const string CreationTime = "CreationTime";
        public const string LastChangeOn = "LastChangeOn";
        public const string PositionNumber = "PositionNumber";
        public const string ActivityNumber = "ActivityNumber";
        public const string ActivityCategory = "ActivityCategory";

        //VehicleFields
        [Obsolete] public const string VehicleType = "Fahrzeugtyp";
        public const string HSN = "HSN";
        public const string TSN = "TSN";
        public const string VIN = "VIN";
        /// <summary>
        /// The stored value contains hyphens, "Dat-E-Code", unlike the identifier. Any look-up by
        /// stored name must use the constant, not the member name.
        /// </summary>
        public const string DatECode = "Dat-E-Code";
        public const string LicensePlateNo = "LicensePlateNo";
        /// <summary>
        /// These obsolete keys keep their stored values. Several values, such as "Glaskategorie",
        /// differ from the identifier, so matching must go by the string.
        /// </summary>
        [Obsolete] public const string Glas_Kategorie = "Glaskategorie";
        [Obsolete] public const string DVN_Werteliste = "DVN_Werteliste";
        [Obsolete] public const string PE_Kategorie = "PE_Kategorie";
        [Obsolete] public const string AddCostCategory = "AddCostCategory";
        [Obsolete] public const string PaintCategory = "PaintCategory";
        [Obsolete] public const string PartCategory = "PartCategory";
        [Obsolete] public const string CalculatedPaintMaterial = "CalculatedPaintMaterial";
        /// <summary>
        /// IsAmount returns false for this key in its own case label. It still appears next to the
        /// amount fields in both the table order and the invoice header order.
        /// </summary>
        public const string CurrencyUnit = "CurrencyUnit";
        /// <summary>
        /// IsAmount counts TotalPriceNetCalculated and UnitPriceNetCalculated as amounts, but not
        /// CurrencyUnitCalculated.
        /// </summary>
        public const string TotalPriceNetCalculated = "TotalPriceNetCalculated";
        public const string UnitPriceNetCalculated = "UnitPriceNetCalculated";
        public const string CurrencyUnitCalculated = "CurrencyUnitCalculated";
        /// <summary>
        /// IsAmount does not count this as an amount. In both the table order and the invoice
        /// header order it follows CurrencyUnitCalculated.
        /// </summary>
        public const string ExchangeRate = "ExchangeRate";
        /// <summary>
        /// The value lacks the substring "Payment", so IsPaymentConditionField returns false for
        /// it. Of the lists in this class, only the KopfDaten list adds it.
        /// </summary>
        public const string PayLock = "PayLock";
        public const string CarModel = "CarModel";
        public const string CarModelVariant = "CarModelVariant";
        public const string CarSpecialEqipment = "CarSpecialEqipment";
        /// <summary>
        /// IsBookingField counts this as a booking field. It appears in both the table order and
        /// the invoice header order, and the obsolete ImpersonalAccount key points to it.
        /// </summary>
        public const string PostingAccount = "PostingAccount";

        public const string DocumentFormat = "DocumentFormat";
        /// <summary>
        /// GetExportFileNames still returns these obsolete per-format file name keys next to the
        /// All* keys, so export consumers receive both the old and the new names.
        /// </summary>
        [Obsolete("Ab der Export Schnittstellen Version 28 ersetzt durch AllPdfFiles")]
        public const string PdfFilenames = "PdfFilenames";
        [Obsolete("Ab der Export Schnittstellen Version 28 ersetzt durch AllTiffFiles")]
        public const string TiffFilenames = "TiffFilenames";
        [Obsolete("Ab der Export Schnittstellen Version 28 ersetzt durch AllXmlFiles")]
        public const string XmlFileNames = "XmlFileNames";
        [Obsolete("Ab der Export Schnittstellen Version 28 ersetzt durch AllPdfFiles")]
        public const string ZugferdPdfFilename = "ZugferdPdfFilename";
        [Obsolete("Ab der Export Schnittstellen Version 28 ersetzt durch AllHumanReadableRepresentationFiles")]
        public const string ZugferdHumanReadableRepresentationFileName = "ZugferdHumanReadableRepresentationFileName";
        [Obsolete("Ab der Export Schnittstellen Version 28 ersetzt durch AllXmlFiles")]
        public const string ZugferdXmlFilename = "ZugferdXmlFilename";
        [Obsolete("Ab der Export Schnittstellen Version 28 ersetzt durch AllXmlFiles")]
        public const string XRechnungXmlFilename = "XRechnungXmlFilename";
        /// <summary>
        /// This is the only per-format file name key in this group without an Obsolete mark.
        /// GetExportFileNames returns it between the Zugferd human-readable key and the Zugferd XML
        /// key.
        /// </summary>
        public const string ValrezaHumanReadableRepresentationFileName = "ValrezaHumanReadableRepresentationFileName";
        [Obsolete("Ab der Export Schnittstellen Version 28 ersetzt durch AllHumanReadableRepresentationFiles")]
        public const string XRechnungPdfFilename = "XRechnungPdfFilename";
        /// <summary>
        /// The five All* keys come last in GetExportFileNames. AllEmlFiles has no obsolete
        /// predecessor here.
        /// </summary>
        public const string AllPdfFiles = "AllPdfFiles";
        public const string AllTiffFiles = "AllTiffFiles";
        public const string AllXmlFiles = "AllXmlFiles";
        public const string AllHumanReadableRepresentationFiles = "AllHumanReadableRepresentationFiles";
        public const string AllEmlFiles = "AllEmlFiles";

        /// <summary>
        /// IsAmount counts PostingNet, PostingVat and PostingGross as amounts. In the table order
        /// they come right after PositionNumber, as gross, net, VAT, ahead of the article numbers.
        /// </summary>
        public const string PostingNet = "PostingNet";
        public const string PostingVat = "PostingVat";
        public const string PostingGross = "PostingGross";
        /// <summary>
        /// IsBookingField counts PostingText, PostingText2 and PostingComment1 to 3 as booking
        /// fields. PostingTextCategory is not one.
        /// </summary>
        public const string PostingText = "PostingText";
        public const string PostingText2 = "PostingText2";
        /// <summary>
        /// The stored value is "PostingCategory", which is shorter than the identifier.
        /// </summary>
        public const string PostingTextCategory = "PostingCategory";
        public const string PostingComment1 = "PostingComment1";
        public const string PostingComment2 = "PostingComment2";
        public const string PostingComment3 = "PostingComment3";
        [Obsolete("use PostingAccount")] public const string ImpersonalAccount = "ImpersonalAccount";
        /// <summary>
        /// Appears in the invoice header order between the job number check keys and
        /// PostingAccount, and in the KopfDaten list.
        /// </summary>
        public const string AccountingPeriod = "AccountingPeriod";
        public const string AccountingProposal = "AccountingProposal";
        public const string TransactionType = "TransactionType";
        public const string AccountingBusinessKey = "AccountingBusinessKey";
        /// <summary>
        /// Every key containing "Payment" passes IsPaymentConditionField, because that test looks
        /// only at the substring. AddPaymentConditionFields adds this key after
        /// PaymentConditionDocument.
        /// </summary>
        public const string PaymentConditionFibu = "PaymentConditionFibu";
        public const string PaymentConditionDocument = "PaymentConditionDocument";
        public const string AccountingAttribute1 = "AccountingAttribute1";
        public const string AccountingAttribute2 = "AccountingAttribute2";
        public const string AccountingAttribute3 = "AccountingAttribute3";
        public const string CostType = "CostType";
        /// <summary>
        /// None of the Supplier* keys starts with "Sender", so IsSenderField returns false for all
        /// of them, even those describing sender data.
        /// </summary>
        public const string SupplierPostingAccount = "SupplierPostingAccount";
        public const string SupplierRefId = "SupplierRefId";
        public const string SupplierCostCentre1 = "SupplierCostCentre1";
        public const string SupplierCostCentre2 = "SupplierCostCentre2";
        public const string SupplierCostObject = "SupplierCostObject";
        public const string SupplierProject = "SupplierProject";
        public const string SupplierSubDoctype = "SupplierSubDoctype";
        /// <summary>
        /// Contains "WorkflowStep", so IsWorkflowStepField returns true for this key, although it
        /// is a supplier setting and not one of the five step keys.
        /// </summary>
        public const string SupplierWorkflowStepUsers = "SupplierWorkflowStepUsers";
        public const string SupplierAccountingAttribute1 = "SupplierAccountingAttribute1";
        public const string SupplierAccountingAttribute2 = "SupplierAccountingAttribute2";
        public const string SupplierAccountingAttribute3 = "SupplierAccountingAttribute3";
        public const string SkipREB = "SkipREB";
        /// <summary>
        /// Starts with "Sender", so IsSenderField returns true. ReceiverGLN is not in
        /// GetReceiverDataFields, so IsReceiverField returns false for it.
        /// </summary>
        public const string SenderGLN = "SenderGLN";
        public const string ReceiverGLN = "ReceiverGLN";
        public const string SupplierTaxCode = "SupplierTaxCode";
        public const string CostObject = "CostObject";
        /// <summary>
        /// Passes IsPaymentConditionField through its "Payment" substring. It is the fourth key
        /// AddPaymentConditionFields appends.
        /// </summary>
        public const string SupplierPaymentCondition = "SupplierPaymentCondition";
        public const string SupplierPaymentType = "SupplierPaymentType";
        /// <summary>
        /// Not in the ten keys IsDate accepts. AddPaymentConditionFields appends it last, after the
        /// three discount tiers.
        /// </summary>
        public const string PaymentDueDate = "PaymentDueDate";
        public const string PaymentDueDays = "PaymentDueDays";
        public const string PaymentValueDate = "PaymentValueDate";
        public const string PaymentType = "PaymentType";
        public const string IntendedUse = "IntendedUse";
        public const string InvoiceType = "InvoiceType";
        /// <summary>
        /// Each of the three discount tiers has an InDays, a ToDate and a Percent key.
        /// AddPaymentConditionFields orders each tier ToDate, InDays, Percent, while the KopfDaten
        /// list holds only the Percent and ToDate keys.
        /// </summary>
        public const string PaymentCDiscount1InDays = "PaymentCDiscount1InDays";
        public const string PaymentCDiscount1ToDate = "PaymentCDiscount1ToDate";
        public const string PaymentCDiscount1Percent = "PaymentCDiscount1Percent";

        public const string PaymentCDiscount2InDays = "PaymentCDiscount2InDays";
        public const string PaymentCDiscount2ToDate = "PaymentCDiscount2ToDate";
        public const string PaymentCDiscount2Percent = "PaymentCDiscount2Percent";
        public const string PaymentCDiscount3InDays = "PaymentCDiscount3InDays";
        public const string PaymentCDiscount3ToDate = "PaymentCDiscount3ToDate";
        public const string PaymentCDiscount3Percent = "PaymentCDiscount3Percent";

        /// <summary>
        /// IsBookingField counts CostCentre and CostCentre2 as booking fields. The table order
        /// places them after Project and before CostObject.
        /// </summary>
        public const string CostCentre = "CostCentre";
        public const string CostCentre2 = "CostCentre2";
        public const string CanProcessDark = "CanProcessDark";
        public const string ProcessedDark = "ProcessedDark";
        public const string DocumentExportSource = "DocumentExportSource";
        public const string CarSpecialEqipmentText = "CarSpecialEqipmentText";
        public const string CarStandardEquipmentText = "CarStandardEquipmentText";
        public const string CarSupplementaryEquipmentText = "CarSupplementaryEquipmentText";
        public const string CarStandardEquipment = "CarStandardEquipment";
        public const string CarEquipmentText = "CarEquipmentText";
        public const string CarEquipment = "CarEquipment";
        public const string PriceDate = "PriceDate";
        /// <summary>
        /// IsDate accepts this key alongside Date_01 to Date_05 and the document, invoice and
        /// service dates.
        /// </summary>
        public const string CustomDate = "CustomDate";
        public const string Custom = "Custom";
        /// <summary>
        /// Serves as a table column and also as the column name
        /// GetReceiverDataColumnByFieldInternalName returns for ReceiverDescription.
        /// </summary>
        public const string Description = "Description";
        public const string WageCategory = "WageCategory";
        public const string CostOfAdditionalCosts = "CostOfAdditionalCosts";
        /// <summary>
        /// IsAmount counts GoodWill and GoodWillTotal as amounts, but no list builder in this class
        /// adds either of them.
        /// </summary>
        public const string GoodWill = "GoodWill";
        public const string GoodWillTotal = "GoodWillTotal";
        public const string UPE = "UPE";
        public const string AdvancePayment = "AdvancePayment";

        public const string ArticleReferenceData = "ArticleReferenceData";

        /// <summary>
        /// IsFactualField counts ArticleNo, ArticleNo2 and ArticleNo3 as factual fields. In the
        /// table order they follow PostingVat.
        /// </summary>
        public const string ArticleNo = "ArticleNo";
        public const string ArticleNo2 = "ArticleNo2";
        public const string ArticleNo3 = "ArticleNo3";
        public const string CarManufacturer = "CarManufacturer";
        public const string CostOfLabour = "CostOfLabour";
        public const string CostOfMaterial = "CostOfMaterial";

        public const string CostOfPainting = "CostOfPainting";
        public const string DebitAndCreditSign = "DebitAndCreditSign";
        public const string DocumentInputType = "DocumentInputType";
        public const string FirstLicensingDate = "FirstLicensingDate";

        //INVOICE Specific Fields
        [DisplayName("Gesamt Brutto")] public const string GrossTotal = "Gross";
        /// <summary>
        /// IsAmount does not count Gross1 to Gross3 as amounts, unlike Net1 to Net3 and VAT1 to
        /// VAT3. AddHeaderAmountFields places each of them right after its numbered TaxRate.
        /// </summary>
        public const string Gross1 = "Gross1";
        public const string Gross2 = "Gross2";
        public const string Gross3 = "Gross3";

        /// <summary>
        /// IsDate accepts InvoiceDate and DocumentDate but not InternalInvoiceDate.
        /// </summary>
        public const string InvoiceDate = "InvoiceDate";
        public const string DocumentDate = "DocumentDate";
        public const string InvoiceNumber = "InvoiceNumber";
        /// <summary>
        /// Appears only in the invoice header order, right after InvoiceDate, and never in the
        /// delivery note order.
        /// </summary>
        public const string CreditNoteNumber = "CreditNoteNumber";
        public const string DocumentNumber = "DocumentNumber";
        public const string InternalDocumentNumber = "InternalDocumentNumber";
        public const string DocumentContext = "DocumentContext";
        public const string InvoiceNumber2 = "InvoiceNumber2";
        public const string InternalInvoiceDate = "InternalInvoiceDate";
        public const string InternalInvoiceNumber = "InternalInvoiceNumber";
        /// <summary>
        /// The three TotalAvis keys appear in the invoice header order and in KopfDaten. The
        /// AvisPosition keys appear in neither list.
        /// </summary>
        public const string AvisPositionGrossBeforeCashDiscount = "AvisPositionGrossBeforeCashDiscount";
        public const string AvisPositionCashDiscount = "AvisPositionCashDiscount";
        public const string AvisPositionDelkredere = "AvisPositionDelkredere";
        public const string AvisPositionGrossAfterCashDiscount = "AvisPositionGrossAfterCashDiscount";
        public const string TotalAvisGrossBeforeCashDiscount = "TotalAvisGrossBeforeCashDiscount";
        public const string TotalAvisPositionCashDiscount = "TotalAvisPositionCashDiscount";
        public const string TotalAvisGrossAfterCashDiscount = "TotalAvisGrossAfterCashDiscount";
        /// <summary>
        /// The stored value is "Net", the same value as the alias Net, so IsAmount accepts either
        /// name.
        /// </summary>
        [DisplayName("Netto 1")] public const string Net1 = "Net";
        [DisplayName("Netto 2")] public const string Net2 = "Net2";
        public const string Net3 = "Net3";
        /// <summary>
        /// AddHeaderAmountFields starts with GrossTotal, NetTotal and VatTotal, in that order,
        /// before the per-rate groups.
        /// </summary>
        public const string NetTotal = "NetTotal";
        /// <summary>
        /// IsFactualField counts this as a factual field. IsOrderCheck returns false for it,
        /// because "OrderNo" does not start with any order check stem.
        /// </summary>
        public const string OrderNo = "OrderNo";
        public const string OrderPositionData = "OrderPositionData";
        public const string OrderPositionNumber = "OrderPositionNumber";
        public const string OrderPositionId = "OrderPositionId";

        /// <summary>
        /// Starts with "DeliveryCheck", so IsDeliveryCheck returns true for this position id, just
        /// as it does for DeliveryCheckStatus and DeliveryCheckText.
        /// </summary>
        public const string DeliveryCheckPositionId = "DeliveryCheckPositionId";

        //Old Status Fields
        public const string ArticleCheckStatus = "ArticleCheckStatus";
        /// <summary>
        /// ArticleCheckStatus and ArticleCheckText start with "ArticleCheck", so IsArticleCheck
        /// returns true for them. The factual check tests list them as header status and header
        /// text.
        /// </summary>
        public const string ArticleCheckText = "ArticleCheckText";
        /// <summary>
        /// IsObsolete and IsFactualCheckHeaderStatusField both report this key. As a result,
        /// IsFactualCheckField returns true for it although it has no FactualCheck prefix, while
        /// IsOrderCheck returns false.
        /// </summary>
        [Obsolete("use: OrderCheckStatus")] public const string OrderNoOK = "OrderNoOK";
        //New Status Fields
        public const string OrderCheckStatus = "OrderCheckStatus";
        /// <summary>
        /// OrderCheckStatus and OrderCheckText start with "OrderCheck" and so pass IsOrderCheck.
        /// GetFactualStatusDetailFields uses OrderCheckStatus as the key that selects the order
        /// detail checks.
        /// </summary>
        public const string OrderCheckText = "OrderCheckText";

        /// <summary>
        /// IsFactualField counts this as a factual field. The delivery note order lists it first,
        /// right after the document date.
        /// </summary>
        public const string DeliveryNoteNumber = "DeliveryNoteNumber";
        [Obsolete("use: DeliveryCheckStatus")] public const string DeliveryNoteNumberOK = "DeliveryNoteNumberOK";
        /// <summary>
        /// GetFactualStatusDetailFields uses this key to select the delivery head and row checks.
        /// </summary>
        public const string DeliveryCheckStatus = "DeliveryCheckStatus";

        public const string DeliveryCheckText = "DeliveryCheckText";
        public const string DeliveryPositionData = "DeliveryPositionData";
        public const string JobNumber = "JobNumber";
        public const string JobDate = "JobDate";
        /// <summary>
        /// MainJobNumber1 to 3 and JobReference1 to 3 are exactly the six keys IsJobReferenceField
        /// accepts.
        /// </summary>
        public const string MainJobNumber1 = "MainJobNumber1";
        public const string MainJobNumber2 = "MainJobNumber2";
        public const string MainJobNumber3 = "MainJobNumber3";
        /// <summary>
        /// IsObsolete reports this key. The table order and the invoice header order list it
        /// between JobNumberCheckStatus and JobNumberCheckText.
        /// </summary>
        [Obsolete("use: JobNumberCheckStatus")] public const string JobNumberOK = "JobNumberOK";

        /// <summary>
        /// GetFactualStatusDetailFields uses this key to select the job number head and row checks.
        /// </summary>
        public const string JobNumberCheckStatus = "JobNumberCheckStatus";
        public const string JobNumberCheckText = "JobNumberCheckText";
        public const string JobPositionData = "JobPositionData";
        public const string JobPositionId = "JobPositionId";
        public const string JobPositionNumber = "JobPositionNumber";

        /// <summary>
        /// Servicecode and Servicedescription appear only in the table order, after PostingText2.
        /// </summary>
        public const string Servicecode = "Servicecode";
        public const string Servicedescription = "Servicedescription";
        /// <summary>
        /// The Obsolete mark only warns here. The invoice header order still lists this key,
        /// between MainJobNumber3 and JobReference1.
        /// </summary>
        [Obsolete("Kann 2021 nach der Migration gelöscht werden!", false)] public const string TransportEquipment = "TransportEquipment";
        public const string JobReference1 = "JobReference1";
        public const string JobReference2 = "JobReference2";
        public const string JobReference3 = "JobReference3";

        /// <summary>
        /// Each factual check is a Status and Text pair whose names differ only in the last word.
        /// GetFactualCheckFields relies on this: it builds each Text name by replacing "Status"
        /// with "Text".
        /// </summary>
        public const string FactualCheckOrderCheckNumberOnDocumentStatus = "FactualCheckOrderCheckNumberOnDocumentStatus";
        public const string FactualCheckOrderCheckNumberOnDocumentText = "FactualCheckOrderCheckNumberOnDocumentText";
        public const string FactualCheckOrderCheckNumberInReferenceSystemUniqueStatus = "FactualCheckOrderCheckNumberInReferenceSystemUniqueStatus";
        public const string FactualCheckOrderCheckNumberInReferenceSystemUniqueText = "FactualCheckOrderCheckNumberInReferenceSystemUniqueText";
        public const string FactualCheckOrderCheckRowmatchStatus = "FactualCheckOrderCheckRowmatchStatus";
        public const string FactualCheckOrderCheckRowmatchText = "FactualCheckOrderCheckRowmatchText";
        public const string FactualCheckOrderCheckSenderStatus = "FactualCheckOrderCheckSenderStatus";
        public const string FactualCheckOrderCheckSenderText = "FactualCheckOrderCheckSenderText";
        public const string FactualCheckOrderCheckServicePeriodStatus = "FactualCheckOrderCheckServicePeriodStatus";
        public const string FactualCheckOrderCheckServicePeriodText = "FactualCheckOrderCheckServicePeriodText";
        public const string FactualCheckOrderCheckAmountStatus = "FactualCheckOrderCheckAmountStatus";
        public const string FactualCheckOrderCheckAmountText = "FactualCheckOrderCheckAmountText";
        public const string FactualCheckOrderCheckLockedStatus = "FactualCheckOrderCheckLockedStatus";
        public const string FactualCheckOrderCheckLockedText = "FactualCheckOrderCheckLockedText";

        /// <summary>
        /// Row check names contain "OrderRowCheck" and never "OrderCheck". The flag filter in
        /// GetFactualCheckFields therefore keeps head checks and row checks apart.
        /// </summary>
        public const string FactualCheckOrderRowCheckNumberOnDocumentStatus = "FactualCheckOrderRowCheckNumberOnDocumentStatus";
        public const string FactualCheckOrderRowCheckNumberOnDocumentText = "FactualCheckOrderRowCheckNumberOnDocumentText";
        public const string FactualCheckOrderRowCheckNumberInReferenceSystemUniqueStatus = "FactualCheckOrderRowCheckNumberInReferenceSystemUniqueStatus";
        public const string FactualCheckOrderRowCheckNumberInReferenceSystemUniqueText = "FactualCheckOrderRowCheckNumberInReferenceSystemUniqueText";
        public const string FactualCheckOrderRowCheckRowmatchStatus = "FactualCheckOrderRowCheckRowmatchStatus";
        public const string FactualCheckOrderRowCheckRowmatchText = "FactualCheckOrderRowCheckRowmatchText";
        public const string FactualCheckOrderRowCheckSenderStatus = "FactualCheckOrderRowCheckSenderStatus";
        public const string FactualCheckOrderRowCheckSenderText = "FactualCheckOrderRowCheckSenderText";
        public const string FactualCheckOrderRowCheckServicePeriodStatus = "FactualCheckOrderRowCheckServicePeriodStatus";
        public const string FactualCheckOrderRowCheckServicePeriodText = "FactualCheckOrderRowCheckServicePeriodText";
        public const string FactualCheckOrderRowCheckQuantityStatus = "FactualCheckOrderRowCheckQuantityStatus";
        public const string FactualCheckOrderRowCheckQuantityText = "FactualCheckOrderRowCheckQuantityText";
        public const string FactualCheckOrderRowCheckUnitPriceAmountStatus = "FactualCheckOrderRowCheckUnitPriceAmountStatus";
        public const string FactualCheckOrderRowCheckUnitPriceAmountText = "FactualCheckOrderRowCheckUnitPriceAmountText";
        public const string FactualCheckOrderRowCheckAmountStatus = "FactualCheckOrderRowCheckAmountStatus";
        public const string FactualCheckOrderRowCheckAmountText = "FactualCheckOrderRowCheckAmountText";
        public const string FactualCheckOrderRowCheckLockedStatus = "FactualCheckOrderRowCheckLockedStatus";
        public const string FactualCheckOrderRowCheckLockedText = "FactualCheckOrderRowCheckLockedText";
        /// <summary>
        /// The Attribute1 to 30 row checks are not in the fixed GetFactualCheckFields list. They
        /// reach the table and header orders only through the pass over GetAllInternalNames
        /// filtered by IsFactualCheckField, and only if that list contains them.
        /// </summary>
        public const string FactualCheckOrderRowCheckAttribute1Status = "FactualCheckOrderRowCheckAttribute1Status";
        public const string FactualCheckOrderRowCheckAttribute1Text = "FactualCheckOrderRowCheckAttribute1Text";
        public const string FactualCheckOrderRowCheckAttribute2Status = "FactualCheckOrderRowCheckAttribute2Status";
        public const string FactualCheckOrderRowCheckAttribute2Text = "FactualCheckOrderRowCheckAttribute2Text";
        public const string FactualCheckOrderRowCheckAttribute3Status = "FactualCheckOrderRowCheckAttribute3Status";
        public const string FactualCheckOrderRowCheckAttribute3Text = "FactualCheckOrderRowCheckAttribute3Text";
        public const string FactualCheckOrderRowCheckAttribute4Status = "FactualCheckOrderRowCheckAttribute4Status";
        public const string FactualCheckOrderRowCheckAttribute4Text = "FactualCheckOrderRowCheckAttribute4Text";
        public const string FactualCheckOrderRowCheckAttribute5Status = "FactualCheckOrderRowCheckAttribute5Status";
        public const string FactualCheckOrderRowCheckAttribute5Text = "FactualCheckOrderRowCheckAttribute5Text";
        public const string FactualCheckOrderRowCheckAttribute6Status = "FactualCheckOrderRowCheckAttribute6Status";
        public const string FactualCheckOrderRowCheckAttribute6Text = "FactualCheckOrderRowCheckAttribute6Text";
        public const string FactualCheckOrderRowCheckAttribute7Status = "FactualCheckOrderRowCheckAttribute7Status";
        public const string FactualCheckOrderRowCheckAttribute7Text = "FactualCheckOrderRowCheckAttribute7Text";
        public const string FactualCheckOrderRowCheckAttribute8Status = "FactualCheckOrderRowCheckAttribute8Status";
        public const string FactualCheckOrderRowCheckAttribute8Text = "FactualCheckOrderRowCheckAttribute8Text";
        public const string FactualCheckOrderRowCheckAttribute9Status = "FactualCheckOrderRowCheckAttribute9Status";
        public const string FactualCheckOrderRowCheckAttribute9Text = "FactualCheckOrderRowCheckAttribute9Text";
        public const string FactualCheckOrderRowCheckAttribute10Status = "FactualCheckOrderRowCheckAttribute10Status";
        public const string FactualCheckOrderRowCheckAttribute10Text = "FactualCheckOrderRowCheckAttribute10Text";
        public const string FactualCheckOrderRowCheckAttribute11Status = "FactualCheckOrderRowCheckAttribute11Status";
        public const string FactualCheckOrderRowCheckAttribute11Text = "FactualCheckOrderRowCheckAttribute11Text";
        public const string FactualCheckOrderRowCheckAttribute12Status = "FactualCheckOrderRowCheckAttribute12Status";
        public const string FactualCheckOrderRowCheckAttribute12Text = "FactualCheckOrderRowCheckAttribute12Text";
        public const string FactualCheckOrderRowCheckAttribute13Status = "FactualCheckOrderRowCheckAttribute13Status";
        public const string FactualCheckOrderRowCheckAttribute13Text = "FactualCheckOrderRowCheckAttribute13Text";
        public const string FactualCheckOrderRowCheckAttribute14Status = "FactualCheckOrderRowCheckAttribute14Status";
        public const string FactualCheckOrderRowCheckAttribute14Text = "FactualCheckOrderRowCheckAttribute14Text";
        public const string FactualCheckOrderRowCheckAttribute15Status = "FactualCheckOrderRowCheckAttribute15Status";
        public const string FactualCheckOrderRowCheckAttribute15Text = "FactualCheckOrderRowCheckAttribute15Text";
        public const string FactualCheckOrderRowCheckAttribute16Status = "FactualCheckOrderRowCheckAttribute16Status";
        public const string FactualCheckOrderRowCheckAttribute16Text = "FactualCheckOrderRowCheckAttribute16Text";
        public const string FactualCheckOrderRowCheckAttribute17Status = "FactualCheckOrderRowCheckAttribute17Status";
        public const string FactualCheckOrderRowCheckAttribute17Text = "FactualCheckOrderRowCheckAttribute17Text";
        public const string FactualCheckOrderRowCheckAttribute18Status = "FactualCheckOrderRowCheckAttribute18Status";
        public const string FactualCheckOrderRowCheckAttribute18Text = "FactualCheckOrderRowCheckAttribute18Text";
        public const string FactualCheckOrderRowCheckAttribute19Status = "FactualCheckOrderRowCheckAttribute19Status";
        public const string FactualCheckOrderRowCheckAttribute19Text = "FactualCheckOrderRowCheckAttribute19Text";
        public const string FactualCheckOrderRowCheckAttribute20Status = "FactualCheckOrderRowCheckAttribute20Status";
        public const string FactualCheckOrderRowCheckAttribute20Text = "FactualCheckOrderRowCheckAttribute20Text";
        public const string FactualCheckOrderRowCheckAttribute21Status = "FactualCheckOrderRowCheckAttribute21Status";
        public const string FactualCheckOrderRowCheckAttribute21Text = "FactualCheckOrderRowCheckAttribute21Text";
        public const string FactualCheckOrderRowCheckAttribute22Status = "FactualCheckOrderRowCheckAttribute22Status";
        public const string FactualCheckOrderRowCheckAttribute22Text = "FactualCheckOrderRowCheckAttribute22Text";
        public const string FactualCheckOrderRowCheckAttribute23Status = "FactualCheckOrderRowCheckAttribute23Status";
        public const string FactualCheckOrderRowCheckAttribute23Text = "FactualCheckOrderRowCheckAttribute23Text";
        public const string FactualCheckOrderRowCheckAttribute24Status = "FactualCheckOrderRowCheckAttribute24Status";
        public const string FactualCheckOrderRowCheckAttribute24Text = "FactualCheckOrderRowCheckAttribute24Text";
        public const string FactualCheckOrderRowCheckAttribute25Status = "FactualCheckOrderRowCheckAttribute25Status";
        public const string FactualCheckOrderRowCheckAttribute25Text = "FactualCheckOrderRowCheckAttribute25Text";
        public const string FactualCheckOrderRowCheckAttribute26Status = "FactualCheckOrderRowCheckAttribute26Status";
        public const string FactualCheckOrderRowCheckAttribute26Text = "FactualCheckOrderRowCheckAttribute26Text";
        public const string FactualCheckOrderRowCheckAttribute27Status = "FactualCheckOrderRowCheckAttribute27Status";
        public const string FactualCheckOrderRowCheckAttribute27Text = "FactualCheckOrderRowCheckAttribute27Text";
        public const string FactualCheckOrderRowCheckAttribute28Status = "FactualCheckOrderRowCheckAttribute28Status";
        public const string FactualCheckOrderRowCheckAttribute28Text = "FactualCheckOrderRowCheckAttribute28Text";
        public const string FactualCheckOrderRowCheckAttribute29Status = "FactualCheckOrderRowCheckAttribute29Status";
        public const string FactualCheckOrderRowCheckAttribute29Text = "FactualCheckOrderRowCheckAttribute29Text";
        public const string FactualCheckOrderRowCheckAttribute30Status = "FactualCheckOrderRowCheckAttribute30Status";
        public const string FactualCheckOrderRowCheckAttribute30Text = "FactualCheckOrderRowCheckAttribute30Text";

        /// <summary>
        /// Delivery head checks have no ServicePeriod pair, unlike the order and job number head
        /// checks.
        /// </summary>
        public const string FactualCheckDeliveryCheckNumberOnDocumentStatus = "FactualCheckDeliveryCheckNumberOnDocumentStatus";
        public const string FactualCheckDeliveryCheckNumberOnDocumentText = "FactualCheckDeliveryCheckNumberOnDocumentText";
        public const string FactualCheckDeliveryCheckNumberInReferenceSystemUniqueStatus = "FactualCheckDeliveryCheckNumberInReferenceSystemUniqueStatus";
        public const string FactualCheckDeliveryCheckNumberInReferenceSystemUniqueText = "FactualCheckDeliveryCheckNumberInReferenceSystemUniqueText";
        public const string FactualCheckDeliveryCheckRowmatchStatus = "FactualCheckDeliveryCheckRowmatchStatus";
        public const string FactualCheckDeliveryCheckRowmatchText = "FactualCheckDeliveryCheckRowmatchText";
        public const string FactualCheckDeliveryCheckSenderStatus = "FactualCheckDeliveryCheckSenderStatus";
        public const string FactualCheckDeliveryCheckSenderText = "FactualCheckDeliveryCheckSenderText";
        public const string FactualCheckDeliveryCheckAmountStatus = "FactualCheckDeliveryCheckAmountStatus";
        public const string FactualCheckDeliveryCheckAmountText = "FactualCheckDeliveryCheckAmountText";
        public const string FactualCheckDeliveryCheckLockedStatus = "FactualCheckDeliveryCheckLockedStatus";
        public const string FactualCheckDeliveryCheckLockedText = "FactualCheckDeliveryCheckLockedText";

        /// <summary>
        /// Delivery row checks include Quantity and UnitPriceAmount pairs but no ServicePeriod
        /// pair.
        /// </summary>
        public const string FactualCheckDeliveryRowCheckNumberOnDocumentStatus = "FactualCheckDeliveryRowCheckNumberOnDocumentStatus";
        public const string FactualCheckDeliveryRowCheckNumberOnDocumentText = "FactualCheckDeliveryRowCheckNumberOnDocumentText";
        public const string FactualCheckDeliveryRowCheckNumberInReferenceSystemUniqueStatus = "FactualCheckDeliveryRowCheckNumberInReferenceSystemUniqueStatus";
        public const string FactualCheckDeliveryRowCheckNumberInReferenceSystemUniqueText = "FactualCheckDeliveryRowCheckNumberInReferenceSystemUniqueText";
        public const string FactualCheckDeliveryRowCheckRowmatchStatus = "FactualCheckDeliveryRowCheckRowmatchStatus";
        public const string FactualCheckDeliveryRowCheckRowmatchText = "FactualCheckDeliveryRowCheckRowmatchText";
        public const string FactualCheckDeliveryRowCheckSenderStatus = "FactualCheckDeliveryRowCheckSenderStatus";
        public const string FactualCheckDeliveryRowCheckSenderText = "FactualCheckDeliveryRowCheckSenderText";
        public const string FactualCheckDeliveryRowCheckQuantityStatus = "FactualCheckDeliveryRowCheckQuantityStatus";
        public const string FactualCheckDeliveryRowCheckQuantityText = "FactualCheckDeliveryRowCheckQuantityText";
        public const string FactualCheckDeliveryRowCheckUnitPriceAmountStatus = "FactualCheckDeliveryRowCheckUnitPriceAmountStatus";
        public const string FactualCheckDeliveryRowCheckUnitPriceAmountText = "FactualCheckDeliveryRowCheckUnitPriceAmountText";
        public const string FactualCheckDeliveryRowCheckAmountStatus = "FactualCheckDeliveryRowCheckAmountStatus";
        public const string FactualCheckDeliveryRowCheckAmountText = "FactualCheckDeliveryRowCheckAmountText";
        public const string FactualCheckDeliveryRowCheckLockedStatus = "FactualCheckDeliveryRowCheckLockedStatus";
        public const string FactualCheckDeliveryRowCheckLockedText = "FactualCheckDeliveryRowCheckLockedText";

        /// <summary>
        /// Job number head checks have the same seven pairs as order head checks: NumberOnDocument,
        /// ReferenceSystemUnique, Rowmatch, Sender, ServicePeriod, Amount and Locked.
        /// </summary>
        public const string FactualCheckJobNumberCheckNumberOnDocumentStatus = "FactualCheckJobNumberCheckNumberOnDocumentStatus";
        public const string FactualCheckJobNumberCheckNumberOnDocumentText = "FactualCheckJobNumberCheckNumberOnDocumentText";
        public const string FactualCheckJobNumberCheckNumberInReferenceSystemUniqueStatus = "FactualCheckJobNumberCheckNumberInReferenceSystemUniqueStatus";
        public const string FactualCheckJobNumberCheckNumberInReferenceSystemUniqueText = "FactualCheckJobNumberCheckNumberInReferenceSystemUniqueText";
        public const string FactualCheckJobNumberCheckRowmatchStatus = "FactualCheckJobNumberCheckRowmatchStatus";
        public const string FactualCheckJobNumberCheckRowmatchText = "FactualCheckJobNumberCheckRowmatchText";
        public const string FactualCheckJobNumberCheckSenderStatus = "FactualCheckJobNumberCheckSenderStatus";
        public const string FactualCheckJobNumberCheckSenderText = "FactualCheckJobNumberCheckSenderText";
        public const string FactualCheckJobNumberCheckServicePeriodStatus = "FactualCheckJobNumberCheckServicePeriodStatus";
        public const string FactualCheckJobNumberCheckServicePeriodText = "FactualCheckJobNumberCheckServicePeriodText";
        public const string FactualCheckJobNumberCheckAmountStatus = "FactualCheckJobNumberCheckAmountStatus";
        public const string FactualCheckJobNumberCheckAmountText = "FactualCheckJobNumberCheckAmountText";
        public const string FactualCheckJobNumberCheckLockedStatus = "FactualCheckJobNumberCheckLockedStatus";
        public const string FactualCheckJobNumberCheckLockedText = "FactualCheckJobNumberCheckLockedText";

        public const string FactualCheckJobNumberRowCheckNumberOnDocumentStatus = "FactualCheckJobNumberRowCheckNumberOnDocumentStatus";
        public const string FactualCheckJobNumberRowCheckNumberOnDocumentText = "FactualCheckJobNumberRowCheckNumberOnDocumentText";
        public const string FactualCheckJobNumberRowCheckNumberInReferenceSystemUniqueStatus = "FactualCheckJobNumberRowCheckNumberInReferenceSystemUniqueStatus";
        public const string FactualCheckJobNumberRowCheckNumberInReferenceSystemUniqueText = "FactualCheckJobNumberRowCheckNumberInReferenceSystemUniqueText";
        public const string FactualCheckJobNumberRowCheckRowmatchStatus = "FactualCheckJobNumberRowCheckRowmatchStatus";
        public const string FactualCheckJobNumberRowCheckRowmatchText = "FactualCheckJobNumberRowCheckRowmatchText";
        public const string FactualCheckJobNumberRowCheckSenderStatus = "FactualCheckJobNumberRowCheckSenderStatus";
        public const string FactualCheckJobNumberRowCheckSenderText = "FactualCheckJobNumberRowCheckSenderText";
        public const string FactualCheckJobNumberRowCheckServicePeriodStatus = "FactualCheckJobNumberRowCheckServicePeriodStatus";
        public const string FactualCheckJobNumberRowCheckServicePeriodText = "FactualCheckJobNumberRowCheckServicePeriodText";
        public const string FactualCheckJobNumberRowCheckQuantityStatus = "FactualCheckJobNumberRowCheckQuantityStatus";
        public const string FactualCheckJobNumberRowCheckQuantityText = "FactualCheckJobNumberRowCheckQuantityText";
        public const string FactualCheckJobNumberRowCheckUnitPriceAmountStatus = "FactualCheckJobNumberRowCheckUnitPriceAmountStatus";
        public const string FactualCheckJobNumberRowCheckUnitPriceAmountText = "FactualCheckJobNumberRowCheckUnitPriceAmountText";
        public const string FactualCheckJobNumberRowCheckAmountStatus = "FactualCheckJobNumberRowCheckAmountStatus";
        public const string FactualCheckJobNumberRowCheckAmountText = "FactualCheckJobNumberRowCheckAmountText";
        public const string FactualCheckJobNumberRowCheckLockedStatus = "FactualCheckJobNumberRowCheckLockedStatus";
        public const string FactualCheckJobNumberRowCheckLockedText = "FactualCheckJobNumberRowCheckLockedText";

        /// <summary>
        /// Article checks exist only at row level, with three pairs: Rowmatch, Sender and
        /// UnitPriceAmount. GetFactualCheckFields lists these three first.
        /// </summary>
        public const string FactualCheckArticleRowCheckRowmatchStatus = "FactualCheckArticleRowCheckRowmatchStatus";
        public const string FactualCheckArticleRowCheckRowmatchText = "FactualCheckArticleRowCheckRowmatchText";
        public const string FactualCheckArticleRowCheckSenderStatus = "FactualCheckArticleRowCheckSenderStatus";
        public const string FactualCheckArticleRowCheckSenderText = "FactualCheckArticleRowCheckSenderText";
        public const string FactualCheckArticleRowCheckUnitPriceAmountStatus = "FactualCheckArticleRowCheckUnitPriceAmountStatus";
        public const string FactualCheckArticleRowCheckUnitPriceAmountText = "FactualCheckArticleRowCheckUnitPriceAmountText";

        /// <summary>
        /// IsAmount counts Quantity and PartialQuantity as amounts, but not TotalQuantity.
        /// </summary>
        public const string TotalQuantity = "TotalQuantity";
        public const string Quantity = "Quantity";
        public const string PartialQuantity = "PartialQuantity";
        /// <summary>
        /// NetWeight and GrossWeight are table columns. NetTotalWeight and GrossTotalWeight appear
        /// in the delivery note header order and in KopfDaten.
        /// </summary>
        public const string NetWeight = "NetWeight";
        public const string NetTotalWeight = "NetTotalWeight";
        public const string GrossWeight = "GrossWeight";
        public const string GrossTotalWeight = "GrossTotalWeight";
        /// <summary>
        /// Not among the keys IsDate accepts.
        /// </summary>
        public const string ReceiptDate = "ReceiptDate";
        /// <summary>
        /// Comes before ServiceDate and ServiceDateEnd in the table order and in both header
        /// orders. IsServiceDate accepts only the latter two.
        /// </summary>
        public const string ServicePeriod = "ServicePeriod";
        public const string ServiceDate = "ServiceDate";
        public const string ServiceDateEnd = "ServiceDateEnd";
        /// <summary>
        /// TaxRate and TaxRate1 to 3 pass both IsTaxRate and IsAmount.
        /// </summary>
        public const string TaxRate = "TaxRate";
        public const string TaxRate1 = "TaxRate1";
        public const string TaxRate2 = "TaxRate2";
        public const string TaxRate3 = "TaxRate3";
        /// <summary>
        /// IsBookingField counts TaxRateKey and TaxRateKey1 to 3 as booking fields. The table order
        /// holds only TaxRateKey, the invoice header order all four.
        /// </summary>
        public const string TaxRateKey = "TaxRateKey";
        public const string TaxRateKey1 = "TaxRateKey1";
        public const string TaxRateKey2 = "TaxRateKey2";
        public const string TaxRateKey3 = "TaxRateKey3";
        //line fields
        public const string TotalPriceNetBeforeDiscount = "TotalPriceNetBeforeDiscount";
        /// <summary>
        /// The stored value is "TotalPrice", which the TotalPrice alias at the top also refers to.
        /// In the table order it follows the additional charges and comes before TotalPriceVat and
        /// TotalPriceGross.
        /// </summary>
        public const string TotalPriceNet = "TotalPrice";
        public const string TotalPriceGrossBeforeDiscount = "TotalPriceGrossBeforeDiscount";
        public const string TotalPriceGross = "TotalPriceGross";
        /// <summary>
        /// IsAmount does not count this as an amount, unlike TotalPriceNet and TotalPriceGross.
        /// </summary>
        public const string TotalPriceVat = "TotalPriceVat";
        /// <summary>
        /// The stored value is "UnitPrice", without the Net suffix.
        /// </summary>
        public const string UnitPriceNet = "UnitPrice";
        public const string UnitPriceNetBeforeDiscount = "UnitPriceNetBeforeDiscount";
        public const string UnitPriceGross = "UnitPriceGross";
        /// <summary>
        /// Among the unit price keys, this is the only one that is neither an amount in IsAmount
        /// nor a column in the table order.
        /// </summary>
        public const string UnitPriceGrossBeforeDiscount = "UnitPriceGrossBeforeDiscount";
        /// <summary>
        /// IsAmount counts this as an amount. In the invoice header order it follows
        /// OldPartsTaxBaseAmountTenth.
        /// </summary>
        [DisplayName("Altteilesteuerbetrag")] public const string UsedPartsTax = "UsedPartsTax"; // § 18 Abs. 1 Nr. 8 UStG bzw. § 1 Abs. 2 Satz 4 UStG
        [DisplayName("Altteilebasisbetrag")] public const string OldPartsTaxBaseAmount = "OldPartsTaxBaseAmount"; // Bemessungsgrundlage für Altteile nach § 8 Abs. 1 Nr. 1 UStG
        /// <summary>
        /// Unlike OldPartsTaxBaseAmount, IsAmount does not count this as an amount. Both keys sit
        /// in the invoice header order and in KopfDaten.
        /// </summary>
        [DisplayName("Altteilebasisbetrag / 10")] public const string OldPartsTaxBaseAmountTenth = "OldPartsTaxBaseAmountTenth";
        /// <summary>
        /// IsAmount counts this as an amount. The invoice header order places it right after the
        /// AddHeaderAmountFields block.
        /// </summary>
        public const string NoDecimalPlaceDiffValue = "NoDecimalPlaceDiffValue";
        /// <summary>
        /// Stored as "VAT"; the VAT alias at the top refers to the same value.
        /// </summary>
        public const string VAT1 = "VAT";
        public const string VAT2 = "VAT2";
        public const string VAT3 = "VAT3";
        public const string VatTotal = "VatTotal";
        public const string ReceiverType = "ReceiverType";
        /// <summary>
        /// Has the same value as DebitorNumber, so a field stored under either name is the same
        /// key.
        /// </summary>
        public const string ReceiverNumber = "DebitorNumber";
        /// <summary>
        /// GetReceiverDataColumnByFieldInternalName maps this key to the "Company" column, just
        /// like ReceiverCompany. It is not in GetReceiverDataFields, so IsReceiverDataField returns
        /// false for it.
        /// </summary>
        [Obsolete("Wird durch ReceiverCompany ersetzt")] public const string ReceiverName = "ReceiverName";
        public const string ReceiverStreet = "ReceiverStreet";
        public const string ReceiverZip = "ReceiverZip";
        public const string ReceiverCity = "ReceiverCity";
        public const string ReceiverCountry = "ReceiverCountry";
        /// <summary>
        /// The value is "SupplierRefId". It does not start with "Sender", so IsSenderField returns
        /// false for it. GetCompanyOrganizationvalreZaFieldName maps it to
        /// CompanyOrganizationvalreZa3.
        /// </summary>
        [Obsolete("Achtung ggf. durch 'PersonalAccount' oder 'CompanyOrganizationvalreZa3' zu ersetzen")] public const string SenderNumber = "SupplierRefId";
        public const string DocumentSender = "Dokumentenabsender";
        /// <summary>
        /// Does not start with "Sender", so IsSenderField returns false for it, as it does for
        /// DocumentSender.
        /// </summary>
        public const string DocumentSenderFingerprint = "DocumentSenderFingerprint";
        public const string SenderNumber2 = "SenderNumber2";
        public const string SenderGroup = "SenderGroup";
        public const string SenderType = "SenderType";
        /// <summary>
        /// The sender address list and the KopfDaten list both still add this key despite its
        /// Obsolete mark.
        /// </summary>
        [Obsolete("Achtung ggf. durch 'PersonalAccountNameData' zu ersetzen")] public const string SenderName = "SenderName";
        public const string SenderStreet = "SenderStreet";
        public const string SenderZip = "SenderZip";
        public const string SenderCity = "SenderCity";
        public const string SenderCountry = "SenderCountry";
        /// <summary>
        /// Starts with "FactualCheck" and ends with "Status", so it passes
        /// IsFactualCheckDetailStatusField as well as the header status list.
        /// </summary>
        public const string FactualCheckStatus = "FactualCheckStatus";
        public const string FactualCheckText = "FactualCheckText";

        /// <summary>
        /// FormalCheckStatus and FormalCheckText are the result fields IsFormalCheckResult looks
        /// for. The obsolete UStG14 pair also counts unless checkOldFields is false.
        /// </summary>
        public const string FormalCheckStatus = "FormalCheckStatus";
        public const string FormalCheckText = "FormalCheckText";

        /// <summary>
        /// Despite the Obsolete mark, this pair is still in the detail status and text tests and in
        /// GetFormalCheckFields, and GetCheckFieldPriority ranks it 7.
        /// </summary>
        [Obsolete("Diese Felder wurden nie für die Formale Prüfung finalisiert.")] public const string FormalCheckGrossTotalExistsStatus = "FormalCheckGrossTotalExistsStatus";
        [Obsolete("Diese Felder wurden nie für die Formale Prüfung finalisiert.")] public const string FormalCheckGrossTotalExistsText = "FormalCheckGrossTotalExistsText";
        /// <summary>
        /// Each formal detail status has a Text partner that GetTextFieldForStatusField returns,
        /// and a rank in GetCheckFieldPriority shared with its TAX_LAW_ twin. This one ranks 4,
        /// like TAX_LAW_INVOICEDATE_OK.
        /// </summary>
        public const string FormalCheckInvoiceDateExistsStatus = "FormalCheckInvoiceDateExistsStatus";
        public const string FormalCheckInvoiceDateExistsText = "FormalCheckInvoiceDateExistsText";
        public const string FormalCheckInvoiceNumberExistsStatus = "FormalCheckInvoiceNumberExistsStatus";
        public const string FormalCheckInvoiceNumberExistsText = "FormalCheckInvoiceNumberExistsText";
        public const string FormalCheckReceiverExistsStatus = "FormalCheckReceiverExistsStatus";
        public const string FormalCheckReceiverExistsText = "FormalCheckReceiverExistsText";
        public const string FormalCheckSenderExistsStatus = "FormalCheckSenderExistsStatus";
        public const string FormalCheckSenderExistsText = "FormalCheckSenderExistsText";
        public const string FormalCheckServiceDateExistsStatus = "FormalCheckServiceDateExistsStatus";
        public const string FormalCheckServiceDateExistsText = "FormalCheckServiceDateExistsText";
        public const string FormalCheckTaxRateExistsStatus = "FormalCheckTaxRateExistsStatus";
        public const string FormalCheckTaxRateExistsText = "FormalCheckTaxRateExistsText";
        public const string FormalCheckTaxValueExistsStatus = "FormalCheckTaxValueExistsStatus";
        public const string FormalCheckTaxValueExistsText = "FormalCheckTaxValueExistsText";
        public const string FormalCheckVatIdOrTaxNoExistsStatus = "FormalCheckVatIdOrTaxNoExistsStatus";
        public const string FormalCheckVatIdOrTaxNoExistsText = "FormalCheckVatIdOrTaxNoExistsText";

        /// <summary>
        /// This key and the three SenderBankData keys below all contain "BankData", so
        /// IsBankDataCheck's substring test would accept them even without its switch.
        /// </summary>
        public const string BankDataCheckStatus = "BankDataCheckStatus";
        public const string BankDataCheckText = "BankDataCheckText";
        public const string SenderBankDataFoundOnDocument = "SenderBankDataFoundOnDocument";
        public const string SenderBankDataFromDbFoundOnDocument = "SenderBankDataFromDbFoundOnDocument";
        /// <summary>
        /// Uses an upper-case "_TEXT" suffix, so the "Text" suffix tests in
        /// IsFactualCheckDetailTextField and GetFactualStatusDetailFields do not match it.
        /// IsFormalValidationTextField lists it by name instead.
        /// </summary>
        public const string SenderBankDataFromDbFoundOnDocument_TEXT = "SenderBankDataFromDbFoundOnDocument_TEXT";

        /// <summary>
        /// None of IsBankDataCheck, the formal validation tests or GetFormalCheckFields lists this
        /// key. Among this class's lists, only KopfDaten adds it.
        /// </summary>
        public const string SenderVatIdFromDbFoundOnDocument = "SenderVatIdFromDbFoundOnDocument";
        public const string SenderTaxIdFromDbFoundOnDocument = "SenderTaxIdFromDbFoundOnDocument";

        /// <summary>
        /// These two keys lack "BankData", so they reach IsBankDataCheck only through its switch.
        /// SenderCheckedIbanChars, below them, is in neither.
        /// </summary>
        public const string SenderCheckedMissingIbanOnDocument = "SenderCheckedMissingIbanOnDocument";
        public const string SenderCheckedWrongIbanInDatabase = "SenderCheckedWrongIbanInDatabase";
        public const string SenderCheckedIbanChars = "SenderCheckedIbanChars";

        public const string Sentence = "Sentence";
        /// <summary>
        /// AddListOfCompanyOrganizationvalreZas places this key between
        /// CompanyOrganizationvalreZa2Text and CompanyOrganizationvalreZa3.
        /// </summary>
        [Obsolete("Nach Möglichkeit durch CompanyOrganizationvalreZa3 ersetzen")] public const string ExternalClientNumber = "ExternalClientNumber";
        [Obsolete("Nach Möglichkeit durch CompanyOrganizationvalreZa3 ersetzen")] public const string MandantNo = "MandantNo";
        public const string ExternalClientNumber2 = "ExternalClientNumber2";
        public const string SapDocId = "SapDocId";
        public const string SapFilename = "SapFilename";

        [Obsolete("Durch OE ersetzt")] public const string AccountingArea = "AccountingArea";
        [Obsolete("Durch OE ersetzt")] public const string AreaCode = "AreaCode";

        public const string ExternalArchiveKey = "ExternalArchiveKey";
        /// <summary>
        /// The stored value is "DocumentRecord", which differs from the identifier.
        /// </summary>
        public const string ExternalDocument = "DocumentRecord";
        public const string Barcode = "Barcode";

        public const string NFAVatTotal = "NFAVatTotal";
        public const string NFAGross = "NFAGross";
        public const string NFANetTotal = "NFANetTotal";
        public const string TimeBase = "TimeBase";
        public const string TimeBasePaint = "TimeBasePaint";
        public const string UPECalculated = "UPECalculated";
        public const string AddCostFinalCategory = "AddCostFinalCategory";
        public const string WageFinalCategory = "WageFinalCategory";
        public const string PaintFinalCategory = "PaintFinalCategory";
        public const string PartFinalCategory = "PartFinalCategory";
        /// <summary>
        /// IsBookingField counts this as a booking field, yet none of the list builders here adds
        /// it.
        /// </summary>
        public const string BookingCode = "BookingCode";
        public const string IsWage = "IsWage";
        /// <summary>
        /// Unit and QuantityUnit share the value "Unit", and the table order adds that value as a
        /// string literal.
        /// </summary>
        [Obsolete("use QuantityUnit")] public const string Unit = "Unit";
        public const string QuantityUnit = "Unit";
        public const string QuantityOfContainer = "QuantityOfContainer";
        public const string ContainerUnit = "ContainerUnit";
        public const string QuantityOfPackaging = "QuantityOfPackaging";
        public const string PackageUnit = "PackageUnit";
        public const string UnitOfPriceQuantity = "UnitOfPriceQuantity";
        public const string UnitOfPrice = "UnitOfPrice";
        public const string ServiceDuration = "ServiceDuration";
        public const string ServiceDurationUnit = "ServiceDurationUnit";
        public const string Category = "Category";
        /// <summary>
        /// The last column of the line item block in the table order.
        /// </summary>
        public const string LineCategory = "LineCategory";

        //ORDER
        public const string WageClass = "WageClass";
        public const string ReleaseNumber = "ReleaseNumber";
        public const string Mileage = "Mileage";
        public const string PartNo = "PartNo";
        /// <summary>
        /// Placed after Discount4 in the table order. IsAmount does not count it as an amount,
        /// unlike Discount1 to 4 and DiscountTotal.
        /// </summary>
        public const string DiscountRate = "DiscountRate";
        public const string ModificationRate = "ModificationRate";
        public const string UnitPriceNetDiscount1 = "UnitPriceNetDiscount1";
        /// <summary>
        /// The stored value is "Discount", without the number.
        /// </summary>
        public const string Discount1 = "Discount";
        public const string Discount2 = "Discount2";
        public const string Discount3 = "Discount3";
        public const string Discount4 = "Discount4";
        public const string DiscountTotal = "DiscountTotal";
        /// <summary>
        /// Among the lists in this class, only KopfDaten adds this key.
        /// </summary>
        public const string TotalDiscountRate = "TotalDiscountRate";
        /// <summary>
        /// Each EarlyPayment key, and TotalEarlyPaymentDiscountableGross, contains "Payment", so
        /// IsPaymentConditionField returns true for all of them.
        /// </summary>
        public const string EarlyPaymentDiscountNet = "EarlyPaymentDiscountNet";
        public const string EarlyPaymentDiscountRate = "EarlyPaymentDiscountRate";
        public const string TotalEarlyPaymentDiscountNet = "TotalEarlyPaymentDiscountNet";
        public const string TotalEarlyPaymentDiscountRate = "TotalEarlyPaymentDiscountRate";
        public const string TotalEarlyPaymentDiscountableGross = "TotalEarlyPaymentDiscountableGross";
        /// <summary>
        /// IsAmount counts AdditionalCharge1 to 4 and AdditionalChargeTotal as amounts.
        /// AdditionalChargeRate and AdditionalChargeTotalRate are not amounts.
        /// </summary>
        public const string AdditionalCharge1 = "AdditionalCharge1";
        public const string AdditionalCharge2 = "AdditionalCharge2";
        public const string AdditionalCharge3 = "AdditionalCharge3";
        public const string AdditionalCharge4 = "AdditionalCharge4";
        /// <summary>
        /// A table column placed after AdditionalCharge4 and before TotalPriceNet.
        /// </summary>
        public const string AdditionalChargeRate = "AdditionalChargeRate";
        public const string AdditionalChargeTotal = "AdditionalChargeTotal";
        public const string AdditionalChargeTotalRate = "AdditionalChargeTotalRate";
        public const string Expenses = "Expenses";
        /// <summary>
        /// EUErwerb and EUErwerb_Suchfeld appear in KopfDaten and in the invoice header order.
        /// </summary>
        public const string EUErwerb_Suchfeld = "EUErwerb_Suchfeld";
        public const string EUErwerb = "EUErwerb";
        /// <summary>
        /// The stored values start with digits, "13b_Suchfeld" and "13b"; the identifiers add a
        /// Paragraph prefix that the stored values lack.
        /// </summary>
        public const string Paragraph13b_Suchfeld = "13b_Suchfeld";
        public const string Paragraph13bResult = "13b";
        public const string SenderReverseChargeDetails = "SenderReverseChargeDetails";
        public const string SenderReverseChargeDateOfExpiration = "SenderReverseChargeDateOfExpiration";
        public const string GrossEqualsNet = "GrossEqualsNet";
        [Obsolete("use AmountCheckDocumentStatus")] public const string CalculationOK = "CalculationOK";
        /// <summary>
        /// The four AmountCheck status keys are the whole set IsAmountCheck accepts and
        /// GetAmountCheckFields returns.
        /// </summary>
        public const string AmountCheckDocumentStatus = "AmountCheckDocumentStatus";
        public const string AmountCheckHeadStatus = "AmountCheckHeadStatus";
        public const string AmountCheckAccountingTableStatus = "AmountCheckAccountingTableStatus";
        public const string AmountCheckPositionTableStatus = "AmountCheckPositionTableStatus";
        /// <summary>
        /// These four stored values drop the Net suffix: "PackagingAndShipping", "Packaging",
        /// "Shipping" and "InvoiceValueOfGoods". IsAmount counts all four as amounts.
        /// </summary>
        public const string PackagingAndShippingNet = "PackagingAndShipping";
        public const string PackagingNet = "Packaging";
        public const string ShippingNet = "Shipping";
        public const string InvoiceValueOfGoodsNet = "InvoiceValueOfGoods";

        //About Achtung: If I make nscale CAS auto create od fields by using internalNames that users translate, then those fields can never be detected (and can never be filled) by our internal name functions

        //reporting fields
        public const string ReceiverRegion = "ReceiverRegion";
        public const string CheckStatus = "CheckStatus";
        public const string DocumentIssue = "DocumentIssue";
        public const string DataSourceToExport = "DataSourceToExport";

        //deleted
        public const string DocumentDeleted = "DocumentDeleted";
        public const string DocumentDeletedComment = "DocumentDeletedComment";

        //ReadOnly
        public const string Comment = "Comment";
        /// <summary>
        /// FullText, FullTextPage1 and FullTextLastPage are the three keys IsFullText accepts.
        /// KopfDaten lists only the first two.
        /// </summary>
        public const string FullText = "FullText";
        public const string FullTextPage1 = "FullTextPage1";
        public const string FullTextLastPage = "FullTextLastPage";

        //Neue lange Adressdatenfelder
        public const string SenderOfGoods = "SenderOfGoods";

        /// <summary>
        /// Ends with "Region", so the filter in GetSenderOfGoodsDataFieldNames skips it.
        /// GetRegionFieldNames and GetGoodsAddressFieldNames add it by name instead.
        /// </summary>
        public const string SenderOfGoodsRegion = "SenderOfGoodsRegion";
        public const string SenderOfGoodsDescription = "SenderOfGoodsDescription";
        /// <summary>
        /// Starts with SenderOfGoods and does not end with Region, so it passes the sender-of-goods
        /// data filter, as do the Department and VatId keys of this group.
        /// </summary>
        public const string SenderOfGoodsCompany = "SenderOfGoodsCompany";
        public const string SenderOfGoodsSalutation = "SenderOfGoodsSalutation";
        public const string SenderOfGoodsTitle = "SenderOfGoodsTitle";
        public const string SenderOfGoodsFirstName = "SenderOfGoodsFirstName";
        public const string SenderOfGoodsSurname = "SenderOfGoodsSurname";
        public const string SenderOfGoodsDepartment = "SenderOfGoodsDepartment";
        public const string SenderOfGoodsStreet = "SenderOfGoodsStreet";
        public const string SenderOfGoodsZip = "SenderOfGoodsZip";
        public const string SenderOfGoodsCity = "SenderOfGoodsCity";
        public const string SenderOfGoodsCountry = "SenderOfGoodsCountry";
        public const string SenderOfGoodsVatId = "SenderOfGoodsVatId";

        /// <summary>
        /// The bare prefix key. The data name filters exclude it by equality, and
        /// GetGoodsAddressFieldNames adds it by name.
        /// </summary>
        public const string ReceiverOfGoods = "ReceiverOfGoods";

        public const string ReceiverOfGoodsRegion = "ReceiverOfGoodsRegion";
        public const string ReceiverOfGoodsDescription = "ReceiverOfGoodsDescription";
        public const string ReceiverOfGoodsCompany = "ReceiverOfGoodsCompany";
        public const string ReceiverOfGoodsSalutation = "ReceiverOfGoodsSalutation";
        public const string ReceiverOfGoodsTitle = "ReceiverOfGoodsTitle";
        public const string ReceiverOfGoodsFirstName = "ReceiverOfGoodsFirstName";
        public const string ReceiverOfGoodsSurname = "ReceiverOfGoodsSurname";
        public const string ReceiverOfGoodsDepartment = "ReceiverOfGoodsDepartment";
        public const string ReceiverOfGoodsStreet = "ReceiverOfGoodsStreet";
        public const string ReceiverOfGoodsZip = "ReceiverOfGoodsZip";
        public const string ReceiverOfGoodsCity = "ReceiverOfGoodsCity";
        public const string ReceiverOfGoodsCountry = "ReceiverOfGoodsCountry";
        public const string ReceiverOfGoodsVatId = "ReceiverOfGoodsVatId";

        /// <summary>
        /// The bare prefix key for the invoice receiver. GetInvoiceAddressFieldNames adds it, while
        /// the data name filter excludes it.
        /// </summary>
        public const string ReceiverOfInvoice = "ReceiverOfInvoice";
        public const string ReceiverOfInvoiceVatId = "ReceiverOfInvoiceVatId";

        /// <summary>
        /// One of the four keys GetRegionFieldNames holds.
        /// </summary>
        public const string ReceiverOfInvoiceRegion = "ReceiverOfInvoiceRegion";
        public const string ReceiverOfInvoiceDescription = "ReceiverOfInvoiceDescription";
        public const string ReceiverOfInvoiceCompany = "ReceiverOfInvoiceCompany";
        public const string ReceiverOfInvoiceSalutation = "ReceiverOfInvoiceSalutation";
        public const string ReceiverOfInvoiceTitle = "ReceiverOfInvoiceTitle";
        public const string ReceiverOfInvoiceFirstName = "ReceiverOfInvoiceFirstName";
        public const string ReceiverOfInvoiceSurname = "ReceiverOfInvoiceSurname";
        public const string ReceiverOfInvoiceDepartment = "ReceiverOfInvoiceDepartment";
        public const string ReceiverOfInvoiceStreet = "ReceiverOfInvoiceStreet";
        public const string ReceiverOfInvoiceZip = "ReceiverOfInvoiceZip";
        public const string ReceiverOfInvoiceCity = "ReceiverOfInvoiceCity";
        public const string ReceiverOfInvoiceCountry = "ReceiverOfInvoiceCountry";

        /// <summary>
        /// Does not start with "Sender", so IsSenderField returns false for it; the same holds for
        /// TaxNoOfSender.
        /// </summary>
        public const string VatIdOfSender = "VatIdOfSender";
        public const string TaxNoOfSender = "TaxNoOfSender";
        /// <summary>
        /// The stored value is "ReceiverVatId", with the words in a different order from the
        /// identifier.
        /// </summary>
        public const string VatIdOfReceiver = "ReceiverVatId";
        /// <summary>
        /// A formal validation status. GetCheckFieldPriority ranks it 20, after all nine detail
        /// checks.
        /// </summary>
        public const string ReceiverVatIdFromDbFoundOnDocument = "ReceiverVatIdFromDbFoundOnDocument";
        public const string ReceiverVatIdFromDbFoundOnDocument_TEXT = "ReceiverVatIdFromDbFoundOnDocument_TEXT";

        //extended Description
        public const string DocumentInputDate = "DocumentInputDate";
        public const string BenefitRecipient = "BenefitRecipient";
        public const string DepartmentAtSender = "DepartmentAtSender";

        /// <summary>
        /// IsDistribution accepts this key, and AddListOfWorkflowUsers appends it before
        /// DepartmentAtSender.
        /// </summary>
        [Obsolete("USE OEX")] public const string DepartmentAtReceiver = "DepartmentAtReceiver";
        /// <summary>
        /// Comes first in AddListOfWorkflowUsers and is the first comparison in IsDistribution.
        /// </summary>
        [Obsolete("Use WorkflowStep1User")] public const string ContactAtReceiver = "ContactAtReceiver";
        public const string ReferencePerson = "ReferencePerson";
        /// <summary>
        /// These three are the only Jalretor* names. IsObsolete reports them, and IsWorkflowStepUser
        /// matches them because they contain "WorkflowStep" and end with "User".
        /// </summary>
        [Obsolete("Use WorkflowStep1User")] public const string JalretorWorkflowStep1User = "JalretorWorkflowStep1User";
        [Obsolete("Use WorkflowStep2User")] public const string JalretorWorkflowStep2User = "JalretorWorkflowStep2User";
        [Obsolete("Use WorkflowStep3User")] public const string JalretorWorkflowStep3User = "JalretorWorkflowStep3User";
        /// <summary>
        /// Steps 1 to 5 each have User, Comment, State, IsFinished and TimeLimit keys. All of them
        /// contain "WorkflowStep", so IsWorkflowStepField accepts each one.
        /// </summary>
        public const string WorkflowStep1User = "WorkflowStep1User";
        public const string WorkflowStep2User = "WorkflowStep2User";
        public const string WorkflowStep3User = "WorkflowStep3User";
        public const string WorkflowStep4User = "WorkflowStep4User";
        public const string WorkflowStep5User = "WorkflowStep5User";
        public const string WorkflowStep1Comment = "WorkflowStep1Comment";
        public const string WorkflowStep2Comment = "WorkflowStep2Comment";
        public const string WorkflowStep3Comment = "WorkflowStep3Comment";
        public const string WorkflowStep4Comment = "WorkflowStep4Comment";
        public const string WorkflowStep5Comment = "WorkflowStep5Comment";
        public const string WorkflowStep1State = "WorkflowStep1State";
        public const string WorkflowStep2State = "WorkflowStep2State";
        public const string WorkflowStep3State = "WorkflowStep3State";
        public const string WorkflowStep4State = "WorkflowStep4State";
        public const string WorkflowStep5State = "WorkflowStep5State";
        public const string WorkflowStep1IsFinished = "WorkflowStep1IsFinished";
        public const string WorkflowStep2IsFinished = "WorkflowStep2IsFinished";
        public const string WorkflowStep3IsFinished = "WorkflowStep3IsFinished";
        public const string WorkflowStep4IsFinished = "WorkflowStep4IsFinished";
        public const string WorkflowStep5IsFinished = "WorkflowStep5IsFinished";
        public const string WorkflowStep1TimeLimit = "WorkflowStep1TimeLimit";
        public const string WorkflowStep2TimeLimit = "WorkflowStep2TimeLimit";
        public const string WorkflowStep3TimeLimit = "WorkflowStep3TimeLimit";
        public const string WorkflowStep4TimeLimit = "WorkflowStep4TimeLimit";
        public const string WorkflowStep5TimeLimit = "WorkflowStep5TimeLimit";
        /// <summary>
        /// Lacks the substring "WorkflowStep", so IsWorkflowStepField returns false for it.
        /// IsDistribution still accepts it, and it is the last key AddListOfWorkflowUsers appends.
        /// </summary>
        public const string StartApprovalWorkflow = "StartApprovalWorkflow";
        public const string AssignedUser = "AssignedUser";
        //ReadOnly
        public const string ExportedByUser = "ExportedByUser";
        /// <summary>
        /// IsDistribution accepts this key, and AddListOfWorkflowUsers appends it right after the
        /// step 5 keys.
        /// </summary>
        public const string WorkflowAccessGroup = "WorkflowAccessGroup";
        public const string IsConfidential = "IsConfidential";
        public const string ConfidentialityLevel = "ConfidentialityLevel";
        public const string ContactAtSender = "ContactAtSender";
        /// <summary>
        /// IsBookingField counts this as a booking field. It appears in the table order and the
        /// invoice header order.
        /// </summary>
        public const string Project = "Project";
        public const string ObjectNumber = "ObjectNumber";
        public const string ObjectRegion = "ObjectRegion";
        public const string RentalUnit = "RentalUnit";
        [Obsolete("Durch OE ersetzt")] public const string Tenant = "Tenant";
        [Obsolete("Durch OE ersetzt")] public const string Owner = "Owner";
        [Obsolete("Durch OE ersetzt")] public const string OwnerSE = "OwnerSE";
        public const string HouseholdServiceType = "HouseholdServiceType";
        public const string HouseholdServiceAmount = "HouseholdServiceAmount";

        public const string LineItemNumber = "LineItemNumber";
        public const string SteuerSatzUstg14 = "SteuerSatzUstg14";
        public const string SteuerBetragUstg14 = "SteuerBetragUstg14";

        //Tax-Law Check Fields
        [Obsolete("use FormalCheckStatus")] public const string UStG14 = "UStG14";
        /// <summary>
        /// UStG14 and UStG14_Text count as formal check results as long as checkOldFields stays
        /// true, and IsObsolete reports both.
        /// </summary>
        [Obsolete("use FormalCheckText")] public const string UStG14_Text = "UStG14_Text";

        //Obsolete
        public const string TAX_LAW_TAXRATE_OK = "TAX_LAW_TAXRATE_OK";
        /// <summary>
        /// Every TAX_LAW_ key passes IsTaxLawField. GetTextFieldForStatusField links the _OK and
        /// _TEXT half of each pair.
        /// </summary>
        public const string TAX_LAW_TAXRATE_TEXT = "TAX_LAW_TAXRATE_TEXT";
        public const string TAX_LAW_VAT_VALUE_OK = "TAX_LAW_VAT_VALUE_OK";
        public const string TAX_LAW_VAT_VALUE_TEXT = "TAX_LAW_VAT_VALUE_TEXT";
        public const string TAX_LAW_TOTAL_AMOUNT_OK = "TAX_LAW_TOTAL_AMOUNT_OK";
        public const string TAX_LAW_TOTAL_AMOUNT_TEXT = "TAX_LAW_TOTAL_AMOUNT_TEXT";
        public const string TAX_LAW_SERVICEDATE_OK = "TAX_LAW_SERVICEDATE_OK";
        public const string TAX_LAW_SERVICEDATE_TEXT = "TAX_LAW_SERVICEDATE_TEXT";
        public const string TAX_LAW_INVOICENO_OK = "TAX_LAW_INVOICENO_OK";
        public const string TAX_LAW_INVOICENO_TEXT = "TAX_LAW_INVOICENO_TEXT";
        public const string TAX_LAW_INVOICEDATE_OK = "TAX_LAW_INVOICEDATE_OK";
        public const string TAX_LAW_INVOICEDATE_TEXT = "TAX_LAW_INVOICEDATE_TEXT";
        public const string TAX_LAW_VAT_OR_TAXNO_OK = "TAX_LAW_VAT_OR_TAXNO_OK";
        public const string TAX_LAW_VAT_OR_TAXNO_TEXT = "TAX_LAW_VAT_OR_TAXNO_TEXT";
        public const string TAX_LAW_SENDER_OK = "TAX_LAW_SENDER_OK";
        public const string TAX_LAW_SENDER_TEXT = "TAX_LAW_SENDER_TEXT";
        public const string TAX_LAW_RECEIVER_OK = "TAX_LAW_RECEIVER_OK";
        public const string TAX_LAW_RECEIVER_TEXT = "TAX_LAW_RECEIVER_TEXT";

        [Obsolete("Achtung bitte 'Doctype' verwenden", true)] public const string Documenttype = "Dokumenttyp";
        /// <summary>
        /// The first key the KopfDaten list appends.
        /// </summary>
        public const string Doctype = "Doctype";
        public const string SubDoctype = "SubDoctype";
        public const string RuleCondition1 = "RuleCondition1";
        public const string RuleCondition2 = "RuleCondition2";
        public const string RuleCondition3 = "RuleCondition3";
        /// <summary>
        /// All 25 keys start with "UserDefined" and so pass IsUserDefined.
        /// AddListOfUserDefinedFields adds only 1 to 20, while KopfDaten lists all 25.
        /// </summary>
        public const string UserDefined1 = "UserDefined1";
        public const string UserDefined2 = "UserDefined2";
        public const string UserDefined3 = "UserDefined3";
        public const string UserDefined4 = "UserDefined4";
        public const string UserDefined5 = "UserDefined5";
        public const string UserDefined6 = "UserDefined6";
        public const string UserDefined7 = "UserDefined7";
        public const string UserDefined8 = "UserDefined8";
        public const string UserDefined9 = "UserDefined9";
        public const string UserDefined10 = "UserDefined10";
        public const string UserDefined11 = "UserDefined11";
        public const string UserDefined12 = "UserDefined12";
        public const string UserDefined13 = "UserDefined13";
        public const string UserDefined14 = "UserDefined14";
        public const string UserDefined15 = "UserDefined15";
        public const string UserDefined16 = "UserDefined16";
        public const string UserDefined17 = "UserDefined17";
        public const string UserDefined18 = "UserDefined18";
        public const string UserDefined19 = "UserDefined19";
        public const string UserDefined20 = "UserDefined20";
        public const string UserDefined21 = "UserDefined21";
        public const string UserDefined22 = "UserDefined22";
        public const string UserDefined23 = "UserDefined23";
        public const string UserDefined24 = "UserDefined24";
        public const string UserDefined25 = "UserDefined25";

        /// <summary>
        /// Contains "Payment", so IsPaymentConditionField returns true for it, as it does for the
        /// two obsolete AmountForPayment keys below.
        /// </summary>
        public const string AmountForPaymentModification1 = "AmountForPaymentModification1";
        public const string AmountForPaymentModification2 = "AmountForPaymentModification2";
        public const string AmountForPaymentModification3 = "AmountForPaymentModification3";
        public const string AmountForPaymentModification4 = "AmountForPaymentModification4";
        [Obsolete("Use TotalAvisGrossAfterCashDiscount")] public const string AmountForPaymentGross = "AmountForPaymentGross";
        [Obsolete("Use TotalAvisGrossAfterCashDiscount")] public const string AmountForPaymentNet = "AmountForPaymentNet";
        public const string LineItemReference = "LineItemReference";

        /// <summary>
        /// Despite the Obsolete mark, the header order still adds it right after Barcode, and
        /// KopfDaten adds it as well.
        /// </summary>
        [Obsolete] public const string FileName = "FileName";
        /// <summary>
        /// Stored as "OriginalFileName"; the OriginalFileName alias at the top refers to this
        /// value.
        /// </summary>
        public const string OriginalDocumentFileName = "OriginalFileName";

        public const string OriginalImportDirectoryPath = "OriginalImportDirectoryPath";
        public const string OriginalImportDirectoryName = "OriginalImportDirectoryName";
        [Obsolete("Use OriginalImportDirectoryName or OriginalImportDirectoryPath", true)] public const string OriginalImportDirectory = "OriginalImportDirectory";

        public const string ExportFileName = "ExportFileName";
        public const string ExportDirectory = "ExportDirectory";
        public const string DocumentPages = "DocumentPages";
        public const string DocumentId = "DocumentId";
        /// <summary>
        /// Appears only in the table order, after CurrencyUnit.
        /// </summary>
        public const string IgnoreInExport = "IgnoreInExport";
        public const string StaticText = "StaticText";
        public const string EmailBody = "EmailBody";
        public const string EmailSubject = "EmailSubject";
        public const string EmailFromName = "EmailFromName";
        public const string EmailFrom = "EmailFrom";
        public const string EmailTo = "EmailTo";
        public const string ExportEmailSubject = "ExportEmailSubject";
        [Obsolete("Aus CE Zeiten")] public const string BezeichnungESK = "BezeichnungESK";
        [Obsolete("Aus CE Zeiten")] public const string DMS = "DMS";
        public const string DocuwareFileCabinet = "DocuwareFileCabinet";
        
        //neues Debitorenstamm Feld
        public const string PersonalAccount = "PersonalAccount";
        public const string PersonalAccountText = "PersonalAccountText";

        public const string CompanyNameData = "CompanyNameData";
        public const string CompanyStreetData = "CompanyStreetData";
        public const string CompanyZipData = "CompanyZipData";
        public const string CompanyCityData = "CompanyCityData";
        public const string CompanyCountryData = "CompanyCountryData";

        public const string PersonalAccountType = "PersonalAccountType";
        public const string PersonalAccountNameData = "PersonalAccountNameData";
        public const string PersonalAccountNumber2Data = "PersonalAccountNumber2Data";
        public const string PersonalAccountStreetData = "PersonalAccountStreetData";
        public const string PersonalAccountZipData = "PersonalAccountZipData";
        public const string PersonalAccountCityData = "PersonalAccountCityData";
        public const string PersonalAccountCountryData = "PersonalAccountCountryData";

        /// <summary>
        /// All *Document sender keys start with "Sender", so IsSenderField returns true for them.
        /// The header order adds only the first IBAN set, while the sender address list adds all
        /// five.
        /// </summary>
        public const string SenderNameDocument = "SenderNameDocument";
        public const string SenderSalutationFromDocument = "SenderSalutationFromDocument";
        public const string SenderTitleFromDocument = "SenderTitleFromDocument";
        public const string SenderFirstNameFromDocument = "SenderFirstNameFromDocument";
        public const string SenderSurnameFromDocument = "SenderSurnameFromDocument";
        public const string SenderStreetDocument = "SenderStreetDocument";
        public const string SenderCityDocument = "SenderCityDocument";
        public const string SenderZipDocument = "SenderZipDocument";
        public const string SenderCountryDocument = "SenderCountryDocument";
        public const string SenderVatIdDocument = "SenderVatIdDocument";
        public const string SenderTaxNoDocument = "SenderTaxNoDocument";

        /// <summary>
        /// The common start of the sender IBAN fields (SenderIban1Document ... SenderIban5Data): the XML recognition (106)
        /// matches the fields by this prefix.
        /// </summary>
        public const string SenderIban = "SenderIban";
        public const string SenderPhoneDocument = "SenderPhoneDocument";
        public const string SenderEmailDocument = "SenderEmailDocument";
        /// <summary>
        /// IBAN, account number and bank code come in five numbered sets. The sender address list
        /// adds them grouped by kind, account numbers first, not set by set.
        /// </summary>
        public const string SenderIban1Document = "SenderIban1Document";
        public const string SenderAccountNo1Document = "SenderAccountNo1Document";
        public const string SenderBankCode1Document = "SenderBankCode1Document";
        public const string SenderIban2Document = "SenderIban2Document";
        public const string SenderAccountNo2Document = "SenderAccountNo2Document";
        public const string SenderBankCode2Document = "SenderBankCode2Document";
        public const string SenderIban3Document = "SenderIban3Document";
        public const string SenderAccountNo3Document = "SenderAccountNo3Document";
        public const string SenderBankCode3Document = "SenderBankCode3Document";
        public const string SenderIban4Document = "SenderIban4Document";
        public const string SenderAccountNo4Document = "SenderAccountNo4Document";
        public const string SenderBankCode4Document = "SenderBankCode4Document";
        public const string SenderIban5Document = "SenderIban5Document";
        public const string SenderAccountNo5Document = "SenderAccountNo5Document";
        public const string SenderBankCode5Document = "SenderBankCode5Document";

        //Ausgelesene Adressdaten (auch genutzt für die OE-Datenextraktion in der GetOrganizationalInformationActivity)
        public const string SenderCompanyData = "SenderCompanyData";
        public const string SenderStreetData = "SenderStreetData";
        public const string SenderZipData = "SenderZipData";
        public const string SenderCityData = "SenderCityData";
        public const string SenderCountryData = "SenderCountryData";
        public const string SenderVatIdData = "SenderVatIdData";
        /// <summary>
        /// Only the first bank code and the first IBAN have *Data keys.
        /// </summary>
        public const string SenderBankCode1Data = "SenderBankCode1Data";
        public const string SenderIban1Data = "SenderIban1Data";
        public const string SenderTaxNoData = "SenderTaxNoData";

        /// <summary>
        /// Starts with "Receiver" but is not in GetReceiverDataFields, so IsReceiverDataField and
        /// IsReceiverField both return false for it.
        /// </summary>
        public const string ReceiverCompanyData = "ReceiverCompanyData";
        public const string ReceiverStreetData = "ReceiverStreetData";
        public const string ReceiverZipData = "ReceiverZipData";
        public const string ReceiverCityData = "ReceiverCityData";
        public const string ReceiverCountryData = "ReceiverCountryData";
        public const string ReceiverVatIdData = "ReceiverVatIdData";

        /// <summary>
        /// Starts with SenderOfGoods and does not end with Region, so the sender-of-goods data
        /// filter takes in these *Data keys alongside the plain ones whenever GetAllInternalNames
        /// returns them.
        /// </summary>
        public const string SenderOfGoodsCompanyData = "SenderOfGoodsCompanyData";
        public const string SenderOfGoodsDescriptionData = "SenderOfGoodsDescriptionData";
        public const string SenderOfGoodsSalutationData = "SenderOfGoodsSalutationData";
        public const string SenderOfGoodsTitleData = "SenderOfGoodsTitleData";
        public const string SenderOfGoodsFirstNameData = "SenderOfGoodsFirstNameData";
        public const string SenderOfGoodsSurnameData = "SenderOfGoodsSurnameData";
        public const string SenderOfGoodsStreetData = "SenderOfGoodsStreetData";
        public const string SenderOfGoodsZipData = "SenderOfGoodsZipData";
        public const string SenderOfGoodsCityData = "SenderOfGoodsCityData";
        public const string SenderOfGoodsCountryData = "SenderOfGoodsCountryData";
        public const string SenderOfGoodsVatIdData = "SenderOfGoodsVatIdData";

        public const string ReceiverOfGoodsCompanyData = "ReceiverOfGoodsCompanyData";
        public const string ReceiverOfGoodsDescriptionData = "ReceiverOfGoodsDescriptionData";
        public const string ReceiverOfGoodsSalutationData = "ReceiverOfGoodsSalutationData";
        public const string ReceiverOfGoodsTitleData = "ReceiverOfGoodsTitleData";
        public const string ReceiverOfGoodsFirstNameData = "ReceiverOfGoodsFirstNameData";
        public const string ReceiverOfGoodsSurnameData = "ReceiverOfGoodsSurnameData";
        public const string ReceiverOfGoodsStreetData = "ReceiverOfGoodsStreetData";
        public const string ReceiverOfGoodsZipData = "ReceiverOfGoodsZipData";
        public const string ReceiverOfGoodsCityData = "ReceiverOfGoodsCityData";
        public const string ReceiverOfGoodsCountryData = "ReceiverOfGoodsCountryData";
        public const string ReceiverOfGoodsVatIdData = "ReceiverOfGoodsVatIdData";

        public const string ReceiverOfInvoiceCompanyData = "ReceiverOfInvoiceCompanyData";
        public const string ReceiverOfInvoiceDescriptionData = "ReceiverOfInvoiceDescriptionData";
        public const string ReceiverOfInvoiceSalutationData = "ReceiverOfInvoiceSalutationData";
        public const string ReceiverOfInvoiceTitleData = "ReceiverOfInvoiceTitleData";
        public const string ReceiverOfInvoiceFirstNameData = "ReceiverOfInvoiceFirstNameData";
        public const string ReceiverOfInvoiceSurnameData = "ReceiverOfInvoiceSurnameData";
        public const string ReceiverOfInvoiceStreetData = "ReceiverOfInvoiceStreetData";
        public const string ReceiverOfInvoiceZipData = "ReceiverOfInvoiceZipData";
        public const string ReceiverOfInvoiceCityData = "ReceiverOfInvoiceCityData";
        public const string ReceiverOfInvoiceCountryData = "ReceiverOfInvoiceCountryData";
        public const string ReceiverOfInvoiceVatIdData = "ReceiverOfInvoiceVatIdData";

        //neue Kunden- und Artikelreferenzdatenerkennungsfelder
        public const string OfferNumber = "OfferNumber";
        public const string RequestOfferNumber = "RequestOfferNumber";
        public const string DelivererNumber = "DelivererNumber";
        public const string InternalOrderNo = "InternalOrderNo";
        /// <summary>
        /// Among this class's lists, only KopfDaten adds this key.
        /// </summary>
        public const string CustomerNumber = "CustomerNumber";
        public const string ContractNumber = "ContractNumber";
        public const string CertificationNumber = "CertificationNumber";
        public const string CertificationJobNumber = "CertificationJobNumber";
        public const string MaterialNumber = "MaterialNumber";
        public const string InsurancePolicyNumber = "InsurancePolicyNumber";

        /// <summary>
        /// IsDate accepts Date_01 to Date_05. The Text_, ValueList_, Decimal_ and Currency_ keys
        /// below are neither dates in IsDate nor amounts in IsAmount.
        /// </summary>
        public const string Date_01 = "Date_01";
        public const string Date_02 = "Date_02";
        public const string Date_03 = "Date_03";
        public const string Date_04 = "Date_04";
        public const string Date_05 = "Date_05";
        public const string Text_01 = "Text_01";
        public const string Text_02 = "Text_02";
        public const string Text_03 = "Text_03";
        public const string ValueList_01 = "ValueList_01";
        public const string ValueList_02 = "ValueList_02";
        public const string ValueList_03 = "ValueList_03";
        public const string ValueList_04 = "ValueList_04";
        public const string ValueList_05 = "ValueList_05";
        public const string ValueList_06 = "ValueList_06";
        public const string ValueList_07 = "ValueList_07";
        public const string ValueList_08 = "ValueList_08";
        public const string ValueList_09 = "ValueList_09";
        public const string ValueList_10 = "ValueList_10";
        public const string Decimal_01 = "Decimal_01";
        public const string Decimal_02 = "Decimal_02";
        public const string Decimal_03 = "Decimal_03";
        public const string Currency_01 = "Currency_01";
        public const string Currency_02 = "Currency_02";
        public const string Currency_03 = "Currency_03";

        /// <summary>
        /// The suffix the three data name filters exclude, which keeps the *Region keys out of the
        /// data name lists.
        /// </summary>
        private const string Region = "Region";


        /// <summary>
        /// Stays null until GetReceiverOfGoodsDataFieldNames first runs. From then on it keeps the
        /// filtered list for the rest of the process, and the getter returns this same instance to
        /// every caller.
        /// </summary>
        private static List<string> _receiverOfGoodsDataFieldNames;
        /// <summary>
        /// Same lazy cache for GetReceiverOfInvoiceDataFieldNames: null until first use, then
        /// shared with every caller.
        /// </summary>
        private static List<string> _receiverOfInvoiceDataFieldNames;
        /// <summary>
        /// Same lazy cache for GetSenderOfGoodsDataFieldNames; GetGoodsAddressFieldNames also
        /// copies it.
        /// </summary>
        private static List<string> _senderOfGoodsDataFieldNames;

        /// <summary>
        /// Mehrere Unternehmen (Mandanten) in einem Dokument können durch diese Felder angegeben werden.
        /// <para>Max. 7 verschiedene Ebenen möglich.</para>
        /// </summary>
        public const string CompanyOrganizationvalreZa2 = "CompanyOrganizationvalreZa2";

        /// <summary>
        /// Levels run from 2 to 7. GetReceiverOrganizationvalreZaFieldNameByLevel rejects any other
        /// level.
        /// </summary>
        public const string CompanyOrganizationvalreZa3 = "CompanyOrganizationvalreZa3";
        public const string CompanyOrganizationvalreZa4 = "CompanyOrganizationvalreZa4";
        public const string CompanyOrganizationvalreZa5 = "CompanyOrganizationvalreZa5";
        public const string CompanyOrganizationvalreZa6 = "CompanyOrganizationvalreZa6";
        public const string CompanyOrganizationvalreZa7 = "CompanyOrganizationvalreZa7";
        /// <summary>
        /// Each level has a Text partner. AddListOfCompanyOrganizationvalreZas puts each level
        /// directly before its Text key, while the level-list getters return only the six level
        /// keys.
        /// </summary>
        public const string CompanyOrganizationvalreZa2Text = "CompanyOrganizationvalreZa2Text";
        public const string CompanyOrganizationvalreZa3Text = "CompanyOrganizationvalreZa3Text";
        public const string CompanyOrganizationvalreZa4Text = "CompanyOrganizationvalreZa4Text";
        public const string CompanyOrganizationvalreZa5Text = "CompanyOrganizationvalreZa5Text";
        public const string CompanyOrganizationvalreZa6Text = "CompanyOrganizationvalreZa6Text";
        public const string CompanyOrganizationvalreZa7Text = "CompanyOrganizationvalreZa7Text";
        /// <summary>
        /// Each receiver and sender level maps to the company level with the same number in
        /// GetCompanyOrganizationvalreZaFieldName.
        /// </summary>
        public const string ReceiverOrganizationvalreZa2 = "ReceiverOrganizationvalreZa2";
        public const string ReceiverOrganizationvalreZa3 = "ReceiverOrganizationvalreZa3";
        public const string ReceiverOrganizationvalreZa4 = "ReceiverOrganizationvalreZa4";
        public const string ReceiverOrganizationvalreZa5 = "ReceiverOrganizationvalreZa5";
        public const string ReceiverOrganizationvalreZa6 = "ReceiverOrganizationvalreZa6";
        public const string ReceiverOrganizationvalreZa7 = "ReceiverOrganizationvalreZa7";
        /// <summary>
        /// No method here maps Text keys between the receiver, sender and company levels;
        /// GetCompanyOrganizationvalreZaFieldName returns null for them.
        /// </summary>
        public const string ReceiverOrganizationvalreZa2Text = "ReceiverOrganizationvalreZa2Text";
        public const string ReceiverOrganizationvalreZa3Text = "ReceiverOrganizationvalreZa3Text";
        public const string ReceiverOrganizationvalreZa4Text = "ReceiverOrganizationvalreZa4Text";
        public const string ReceiverOrganizationvalreZa5Text = "ReceiverOrganizationvalreZa5Text";
        public const string ReceiverOrganizationvalreZa6Text = "ReceiverOrganizationvalreZa6Text";
        public const string ReceiverOrganizationvalreZa7Text = "ReceiverOrganizationvalreZa7Text";
        /// <summary>
        /// Starts with "Sender", so IsSenderField returns true. No getter lists the sender levels,
        /// and IsReceiverOrganizationvalreZaField returns false for them.
        /// </summary>
        public const string SenderOrganizationvalreZa2 = "SenderOrganizationvalreZa2";
        public const string SenderOrganizationvalreZa3 = "SenderOrganizationvalreZa3";
        public const string SenderOrganizationvalreZa4 = "SenderOrganizationvalreZa4";
        public const string SenderOrganizationvalreZa5 = "SenderOrganizationvalreZa5";
        public const string SenderOrganizationvalreZa6 = "SenderOrganizationvalreZa6";
        public const string SenderOrganizationvalreZa7 = "SenderOrganizationvalreZa7";
        public const string SenderOrganizationvalreZa2Text = "SenderOrganizationvalreZa2Text";
        public const string SenderOrganizationvalreZa3Text = "SenderOrganizationvalreZa3Text";
        public const string SenderOrganizationvalreZa4Text = "SenderOrganizationvalreZa4Text";
        public const string SenderOrganizationvalreZa5Text = "SenderOrganizationvalreZa5Text";
        public const string SenderOrganizationvalreZa6Text = "SenderOrganizationvalreZa6Text";
        public const string SenderOrganizationvalreZa7Text = "SenderOrganizationvalreZa7Text";

        /// <summary>
        /// The first of the eleven receiver data keys in GetReceiverDataFields.
        /// </summary>
        public const string ReceiverCompany = "ReceiverCompany";
        public const string ReceiverSalutation = "ReceiverSalutation";
        public const string ReceiverTitle = "ReceiverTitle";
        public const string ReceiverFirstName = "ReceiverFirstName";
        public const string ReceiverSurname = "ReceiverSurname";
        /// <summary>
        /// GetReceiverDataColumnByFieldInternalName maps this key to the literal column name
        /// "Department".
        /// </summary>
        public const string ReceiverDepartment = "ReceiverDepartment";
        public const string ReceiverDescription = "ReceiverDescription";

        public const string ImportBatchNumber = "ImportBatchNumber";
        public const string PageNumber = "PageNumber";
        public const string DefaultActivity = "DefaultActivity";

        public const string Tabelle = "Tabelle";
        public const string BackupPostFix = "Backup";

        public const string ActivityTitle = "ActivityTitle";
        public const string ActivityLevel = "ActivityLevel";

        /// <summary>
        /// The cache both GetAllInternalNames overloads fill on first use. Only the reference is
        /// readonly; the list itself can change. If the base lookup returns no names, the cache
        /// stays empty and the next call tries the lookup again.
        /// </summary>
        private static readonly List<string> _allInternalNames = new List<string>();
        /// <summary>
        /// GetRegionFieldNames fills this with four keys on its first call.
        /// </summary>
        private static readonly List<string> _regionFieldNames = new List<string>();
        /// <summary>
        /// GetGoodsAddressFieldNames fills this on its first call. Because the guard tests Any(),
        /// the list always ends up holding at least the four fixed prefix and region keys.
        /// </summary>
        private static readonly List<string> _goodsAddressFieldNames = new List<string>();
        /// <summary>
        /// GetInvoiceAddressFieldNames fills this on its first call, with at least the invoice
        /// prefix and its region key.
        /// </summary>
        private static readonly List<string> _invoiceAddressFieldNames = new List<string>();

        /// <summary>
        /// Exact, case-sensitive match against sixteen keys: posting account, cost object and type,
        /// the four tax rate keys, project, booking code, the posting comments and texts, and both
        /// cost centres. TaxRate without "Key", PostingNet and PostingTextCategory are not booking
        /// fields.
        /// </summary>
        [Obsolete("Use valreza.FieldDefinitions?")]
        public static bool IsBookingField(string internalNameOfField)
        {
            if (String.IsNullOrWhiteSpace(internalNameOfField))
                return false;
            if (internalNameOfField == PostingAccount ||
                internalNameOfField == CostObject ||
                internalNameOfField == TaxRateKey ||
                internalNameOfField == TaxRateKey1 ||
                internalNameOfField == TaxRateKey2 ||
                internalNameOfField == TaxRateKey3 ||
                internalNameOfField == CostType ||
                internalNameOfField == Project ||
                internalNameOfField == BookingCode ||
                internalNameOfField == PostingComment1 ||
                internalNameOfField == PostingComment2 ||
                internalNameOfField == PostingComment3 ||
                internalNameOfField == PostingText ||
                internalNameOfField == PostingText2 ||
                internalNameOfField == CostCentre ||
                internalNameOfField == CostCentre2)
                return true;
            return false;
        }

        /// <summary>
        /// Forwards to IsBookingField, so both methods give the same answer for every input, null
        /// and blank included.
        /// </summary>
        [Obsolete("Use valreza.FieldDefinitions?")]
        public static bool IsAccounting(string internalNameOfField)
        {
            return IsBookingField(internalNameOfField);
        }

        /// <summary>
        /// A substring test, so it matches widely: "PaymentDueDate", "SupplierPaymentType",
        /// "EarlyPaymentDiscountRate" and "AmountForPaymentNet" all pass, while "PayLock" does not.
        /// The comparison is case-sensitive, so a lower-case "payment" fails.
        /// </summary>
        public static bool IsPaymentConditionField(string internalNameOfField)
        {
            if (String.IsNullOrWhiteSpace(internalNameOfField))
                return false;
            return internalNameOfField.Contains("Payment");
        }


        /// <summary>
        /// A read-only property returning the value "Gross" of GrossTotal. As a property rather
        /// than a const, it cannot be used as a case label.
        /// </summary>
        public static string Gross
        {
            get { return GrossTotal; }
        }


        /// <summary>
        /// Exact match on three keys. A null key simply compares unequal and returns false.
        /// </summary>
        public static bool IsFullText(string fieldInternalName)
        {
            return fieldInternalName == FullText || fieldInternalName == FullTextPage1 || fieldInternalName == FullTextLastPage;
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so the test reads (contains "WorkflowStep" and ends
        /// with "User") or equals ContactAtReceiver. "WorkflowStep2User" and
        /// "JalretorWorkflowStep1User" match; "SupplierWorkflowStepUsers" does not.
        /// </summary>
        public static bool IsWorkflowStepUser(string internalNameOfField)
        {
            if (String.IsNullOrWhiteSpace(internalNameOfField))
                return false;
            if (internalNameOfField.Contains("WorkflowStep") && internalNameOfField.EndsWith("User") || internalNameOfField == ContactAtReceiver)
                return true;
            return false;
        }


        /// <summary>
        /// A substring test on "WorkflowStep". It accepts the five steps' keys, the Jalretor users
        /// and "SupplierWorkflowStepUsers", but not ContactAtReceiver or StartApprovalWorkflow,
        /// both of which IsDistribution accepts.
        /// </summary>
        public static bool IsWorkflowStepField(string internalNameOfField)
        {
            if (String.IsNullOrWhiteSpace(internalNameOfField))
                return false;
            return internalNameOfField.Contains("WorkflowStep");
        }

        /// <summary>
        /// Matches "TAX_LAW_" anywhere in the name, upper case only. IsFormalCheck uses it, so
        /// every TAX_LAW_ key, _OK or _TEXT, counts as a formal check.
        /// </summary>
        public static bool IsTaxLawField(string internalNameOfField)
        {
            if (String.IsNullOrWhiteSpace(internalNameOfField))
                return false;
            return internalNameOfField.Contains("TAX_LAW_");
        }


        /// <summary>
        /// Fills the shared cache once from the base lookup for this type, then returns a new copy.
        /// Callers may change the result without affecting the cache.
        /// </summary>
        public static List<string> GetAllInternalNames()
        {
            // The count test doubles as the "not yet loaded" flag, so an empty lookup result is
            // retried on every call.
            if (_allInternalNames.Count == 0)
            {
                System.Type ctype = typeof(InternalNameFieldMapper);
                List<string> allInternalNamesFromInternalNameFieldMapperType = GetAllInternalNames(ctype);
                _allInternalNames.AddRange(allInternalNamesFromInternalNameFieldMapperType);
            }

            // ToList creates a new list on each call. The overload with info returns the cache
            // itself instead.
            return _allInternalNames.ToList();
        }

        /// <summary>
        /// Uses the same cache as the parameterless overload. Info is filled only on the call that
        /// fills the cache; on every later call it stays empty. The list returned is the cache
        /// itself, so a caller that adds or removes names changes what later calls of both
        /// overloads see.
        /// </summary>
        public static List<string> GetAllInternalNames(out string info)
        {
            info = string.Empty;
            if (_allInternalNames.Count == 0)
            {
                Type ctype = typeof(InternalNameFieldMapper);
                // Starts the listing with the full type name, a new line and the label "Names: ".
                info += "Type: " + ctype.FullName + Environment.NewLine + "Names: ";

                var allInternalNamesFromInternalNameFieldMapperType = GetAllInternalNames(ctype);
                // i counts the names on the current line of the listing; after the fifth name a
                // new line starts and the count resets. With seven names the listing reads
                // "a,b,c,d,e," then a new line, then "f,g,". Every name, the last included, is
                // followed by a comma.
                int i = 0;
                foreach (var internalName in allInternalNamesFromInternalNameFieldMapperType)
                {
                    i++;
                    info += internalName + ",";
                    if (i >= 5)
                    {
                        info += Environment.NewLine;
                        i = 0;
                    }
                }

                // The cache is filled only after the listing is built, from the same list the
                // listing came from.
                _allInternalNames.AddRange(allInternalNamesFromInternalNameFieldMapperType);
            }

            return _allInternalNames;
        }


        /// <summary>
        /// Exact match on ten keys: document, invoice and service dates, Date_01 to Date_05 and
        /// CustomDate. JobDate, PaymentDueDate, ReceiptDate, PriceDate and InternalInvoiceDate do
        /// not count as dates. A null key falls to the default and returns false.
        /// </summary>
        public static bool IsDate(string internalNameOfField)
        {
            switch (internalNameOfField)
            {
                case DocumentDate:
                case InvoiceDate:
                case ServiceDate:
                case ServiceDateEnd:
                case Date_01:
                case Date_02:
                case Date_03:
                case Date_04:
                case Date_05:
                case CustomDate:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Only ServiceDate and ServiceDateEnd qualify; ServicePeriod does not.
        /// </summary>
        public static bool IsServiceDate(string internalNameOfField)
        {
            switch (internalNameOfField)
            {
                case ServiceDate:
                case ServiceDateEnd:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Decides by exact key whether a field holds a number. Net, total, VAT, goodwill, tax
        /// rate, discount, charge, unit and total price, posting and quantity keys return true.
        /// Because aliases share values, "Net", "VAT" and "TotalPrice" match under either name.
        /// Gross1 to 3, TotalPriceVat, DiscountRate and unknown keys return false.
        /// </summary>
        public static bool IsAmount(string internalNameOfField)
        {
            //INVOICE Specific Fields

            switch (internalNameOfField)
            {
                case Net1: return true;
                case Net2: return true;
                case Net3: return true;
                case NetTotal: return true;
                case GrossTotal: return true;
                case GoodWill: return true;
                case GoodWillTotal: return true;
                case VAT1: return true;
                case VAT2: return true;
                case VAT3: return true;
                case VatTotal: return true;
                case InvoiceValueOfGoodsNet: return true;
                // This case gives the same result as the default; it states the rule for
                // CurrencyUnit explicitly.
                case CurrencyUnit: return false;
                // The four tax rate keys also count as amounts here, the same keys IsTaxRate
                // accepts.
                case TaxRate:
                case TaxRate1:
                case TaxRate2:
                case TaxRate3:
                    return true;
                case Discount1:
                case Discount2:
                case Discount3:
                case Discount4:
                case DiscountTotal:
                case UsedPartsTax:
                case OldPartsTaxBaseAmount:
                case NoDecimalPlaceDiffValue:
                case AdditionalCharge1:
                case AdditionalCharge2:
                case AdditionalCharge3:
                case AdditionalCharge4:
                case AdditionalChargeTotal:
                case PackagingNet:
                case ShippingNet:
                case PackagingAndShippingNet:
                case UnitPriceNetBeforeDiscount:
                case UnitPriceNetDiscount1:
                case UnitPriceNet:
                case UnitPriceGross:
                case TotalPriceNetBeforeDiscount:
                case TotalPriceNet:
                case TotalPriceGross:
                case UnitPriceNetCalculated:
                case TotalPriceNetCalculated:
                case PostingNet:
                case PostingVat:
                case PostingGross:
                // Quantity and PartialQuantity also count as amounts; TotalQuantity does not.
                case Quantity:
                case PartialQuantity:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Exact match on TaxRate and TaxRate1 to 3. TaxRateKey and its numbered forms are not
        /// rates.
        /// </summary>
        public static bool IsTaxRate(string internalNameOfField)
        {
            switch (internalNameOfField)
            {
                case TaxRate:
                    return true;
                case TaxRate1:
                    return true;
                case TaxRate2:
                    return true;
                case TaxRate3:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The fields of the company organisational levels 2 to 7, lowest level first.
        /// </summary>
        public static List<string> GetCompanyOrganizationvalreZaFields()
        {
            // Creates a new list on each call, so callers may change it freely. Its content and
            // order match GetCompanyOrganizationvalreZaFieldNames.
            return new List<string> { CompanyOrganizationvalreZa2, CompanyOrganizationvalreZa3, CompanyOrganizationvalreZa4, CompanyOrganizationvalreZa5, CompanyOrganizationvalreZa6, CompanyOrganizationvalreZa7 };
        }

        /// <summary>
        /// Eleven receiver address keys in a new list per call. ReceiverName, ReceiverNumber,
        /// ReceiverType and ReceiverRegion are not among them, so IsReceiverDataField rejects those
        /// keys.
        /// </summary>
        public static List<string> GetReceiverDataFields()
        {
            return new List<string>
            {
                ReceiverCompany, ReceiverDescription, ReceiverStreet, ReceiverZip, ReceiverCity, ReceiverCountry, ReceiverSalutation, ReceiverTitle, ReceiverFirstName, ReceiverSurname, ReceiverDepartment
            };
        }

        /// <summary>
        /// Translates a receiver field key into the column name used by the address value lists.
        /// ReceiverZip gives "Zipcode", ReceiverName and ReceiverCompany both give "Company", and
        /// ReceiverDepartment gives "Department". Any other key, null included, gives null, so
        /// callers must check the result before using it.
        /// </summary>
        public static string GetReceiverDataColumnByFieldInternalName(string internalFieldName)
        {
            switch (internalFieldName)
            {
                case ReceiverName:
                case ReceiverCompany: return "Company";
                case ReceiverDescription: return Description;
                case ReceiverSalutation: return "Salutation";
                case ReceiverTitle: return "Title";
                case ReceiverFirstName: return "FirstName";
                case ReceiverSurname: return "Surname";
                case ReceiverStreet: return "Street";
                case ReceiverZip: return "Zipcode";
                case ReceiverCity: return "City";
                case ReceiverCountry: return "Country";
                case ReceiverDepartment: return "Department";
                default: return null;
            }
        }

        /// <summary>
        /// Derives the receiver-of-goods data names from the full name list on first use and caches
        /// them. A name passes if it starts with "ReceiverOfGoods", is not that prefix itself, and
        /// does not end with "Region": "ReceiverOfGoodsZip" passes, "ReceiverOfGoodsRegion" fails.
        /// The cached list is returned itself, not a copy.
        /// </summary>
        public static List<string> GetReceiverOfGoodsDataFieldNames()
        {
            if (_receiverOfGoodsDataFieldNames == null)
            {
                _receiverOfGoodsDataFieldNames = GetAllInternalNames().Where(x => x.StartsWith(ReceiverOfGoods) && x != ReceiverOfGoods && !x.EndsWith(Region)).ToList();
            }

            return _receiverOfGoodsDataFieldNames;
        }

        /// <summary>
        /// Same filter as the goods version, with the "ReceiverOfInvoice" prefix:
        /// "ReceiverOfInvoiceVatId" passes, "ReceiverOfInvoiceRegion" and "ReceiverOfInvoice" do
        /// not.
        /// </summary>
        public static List<string> GetReceiverOfInvoiceDataFieldNames()
        {
            if (_receiverOfInvoiceDataFieldNames == null)
            {
                _receiverOfInvoiceDataFieldNames = GetAllInternalNames().Where(x => x.StartsWith(ReceiverOfInvoice) && x != ReceiverOfInvoice && !x.EndsWith(Region)).ToList();
            }

            return _receiverOfInvoiceDataFieldNames;
        }

        /// <summary>
        /// Fills the shared list with the four region keys on first use and returns that list
        /// itself. A caller that changes it also changes what IsRegionField and
        /// GetMultiTrainingFieldNames see.
        /// </summary>
        public static List<string> GetRegionFieldNames()
        {
            if (!_regionFieldNames.Any())
            {
                _regionFieldNames.Add(ReceiverRegion);
                _regionFieldNames.Add(ReceiverOfGoodsRegion);
                _regionFieldNames.Add(SenderOfGoodsRegion);
                _regionFieldNames.Add(ReceiverOfInvoiceRegion);

                
            }

            return _regionFieldNames;
        }

        /// <summary>
        /// Same filter with the "SenderOfGoods" prefix: "SenderOfGoodsStreet" passes,
        /// "SenderOfGoodsRegion" and "SenderOfGoods" do not.
        /// </summary>
        public static List<string> GetSenderOfGoodsDataFieldNames()
        {
            if (_senderOfGoodsDataFieldNames == null)
            {
                _senderOfGoodsDataFieldNames = GetAllInternalNames().Where(x => x.StartsWith(SenderOfGoods) && x != SenderOfGoods && !x.EndsWith(Region)).ToList();
            }

            return _senderOfGoodsDataFieldNames;
        }

        /// <summary>
        /// Builds the goods address set once: first for the receiver of goods, then for the sender
        /// of goods, each with the bare prefix key, its region key and its data names.
        /// IsGoodsAddressField tests against this set.
        /// </summary>
        private static List<string> GetGoodsAddressFieldNames()
        {
            if (!_goodsAddressFieldNames.Any())
            {
                _goodsAddressFieldNames.Add(ReceiverOfGoods);
                _goodsAddressFieldNames.Add(ReceiverOfGoodsRegion);
                _goodsAddressFieldNames.AddRange(GetReceiverOfGoodsDataFieldNames());

                _goodsAddressFieldNames.Add(SenderOfGoods);
                _goodsAddressFieldNames.Add(SenderOfGoodsRegion);
                _goodsAddressFieldNames.AddRange(GetSenderOfGoodsDataFieldNames());
            }

            return _goodsAddressFieldNames;
        }

        /// <summary>
        /// The same build for the invoice receiver only: prefix key, region key and data names.
        /// There is no sender side.
        /// </summary>
        private static List<string> GetInvoiceAddressFieldNames()
        {
            if (!_invoiceAddressFieldNames.Any())
            {
                _invoiceAddressFieldNames.Add(ReceiverOfInvoice);
                _invoiceAddressFieldNames.Add(ReceiverOfInvoiceRegion);
                _invoiceAddressFieldNames.AddRange(GetReceiverOfInvoiceDataFieldNames());
            }

            return _invoiceAddressFieldNames;
        }

        /// <summary>
        /// A new list of the six company level keys, 2 to 7. IsCompanyOrganizationvalreZaField and
        /// AddListOfCompanyOrganizationvalreZas use it.
        /// </summary>
        public static List<string> GetCompanyOrganizationvalreZaFieldNames()
        {
            return new List<string>
            {
                CompanyOrganizationvalreZa2, CompanyOrganizationvalreZa3, CompanyOrganizationvalreZa4, CompanyOrganizationvalreZa5, CompanyOrganizationvalreZa6, CompanyOrganizationvalreZa7
            };
        }

        /// <summary>
        /// A new list of the six receiver level keys, 2 to 7. IsReceiverOrganizationvalreZaField
        /// and IsReceiverField test against it.
        /// </summary>
        public static List<string> GetReceiverOrganizationvalreZaFieldNames()
        {
            return new List<string>
            {
                ReceiverOrganizationvalreZa2, ReceiverOrganizationvalreZa3, ReceiverOrganizationvalreZa4, ReceiverOrganizationvalreZa5, ReceiverOrganizationvalreZa6, ReceiverOrganizationvalreZa7
            };
        }

        /// <summary>
        /// Liefert zu einem Receiver-OE-Feld das Company-OE-Feld, zB. 'ReceiverOrganizationvalreZa2' -> 'CompanyOrganizationvalreZa2'
        /// </summary>
        public static string GetCompanyOrganizationvalreZaFieldName(string fieldInternalName)
        {
            // Receiver and sender keys of the same level map to the same company level, and
            // SenderNumber maps to level 3. Since SenderNumber holds "SupplierRefId", the
            // SupplierRefId key also maps to CompanyOrganizationvalreZa3. Text keys and all other
            // names give null.
            switch (fieldInternalName)
            {
                case ReceiverOrganizationvalreZa2:
                case SenderOrganizationvalreZa2: return CompanyOrganizationvalreZa2;
                case ReceiverOrganizationvalreZa3:
                case SenderOrganizationvalreZa3:
                case SenderNumber: return CompanyOrganizationvalreZa3;
                case ReceiverOrganizationvalreZa4:
                case SenderOrganizationvalreZa4: return CompanyOrganizationvalreZa4;
                case ReceiverOrganizationvalreZa5:
                case SenderOrganizationvalreZa5: return CompanyOrganizationvalreZa5;
                case ReceiverOrganizationvalreZa6:
                case SenderOrganizationvalreZa6: return CompanyOrganizationvalreZa6;
                case ReceiverOrganizationvalreZa7:
                case SenderOrganizationvalreZa7: return CompanyOrganizationvalreZa7;
                default: return null;
            }
        }

        /// <summary>
        /// The inverse, for company levels only: CompanyOrganizationvalreZa5 gives
        /// ReceiverOrganizationvalreZa5. There is no way back to a sender level or to SenderNumber,
        /// and any other input, null included, gives null.
        /// </summary>
        public static string GetReceiverOrganizationvalreZaFieldName(string fieldInternalName)
        {
            switch (fieldInternalName)
            {
                case CompanyOrganizationvalreZa2: return ReceiverOrganizationvalreZa2;
                case CompanyOrganizationvalreZa3: return ReceiverOrganizationvalreZa3;
                case CompanyOrganizationvalreZa4: return ReceiverOrganizationvalreZa4;
                case CompanyOrganizationvalreZa5: return ReceiverOrganizationvalreZa5;
                case CompanyOrganizationvalreZa6: return ReceiverOrganizationvalreZa6;
                case CompanyOrganizationvalreZa7: return ReceiverOrganizationvalreZa7;
                default: return null;
            }
        }

        /// <summary>
        /// Returns the region list itself, so the multi-training names are exactly the four region
        /// keys and share their cache.
        /// </summary>
        public static List<string> GetMultiTrainingFieldNames()
        {
            return GetRegionFieldNames();
        }

        /// <summary>
        /// Case-sensitive prefix test. It covers SenderOfGoods*, SenderOrganizationvalreZa* and
        /// SenderReverseCharge*, but not SenderNumber ("SupplierRefId") or DocumentSender
        /// ("Dokumentenabsender").
        /// </summary>
        public static bool IsSenderField(string internalNameOfField)
        {
            if (String.IsNullOrWhiteSpace(internalNameOfField))
                return false;
            // Also true for the Sender*Document, Sender*Data, SenderIban, SenderGLN and
            // SenderChecked* keys, all of which share the prefix.
            if (internalNameOfField.StartsWith("Sender"))
                return true;
            return false;
        }

        /// <summary>
        /// True only for the six receiver level keys and the eleven receiver data keys.
        /// Receiver-of-goods and receiver-of-invoice keys, ReceiverRegion, ReceiverGLN and the
        /// receiver *Data keys give false despite their "Receiver" prefix.
        /// </summary>
        public static bool IsReceiverField(string internalNameOfField)
        {
            return IsReceiverOrganizationvalreZaField(internalNameOfField) || IsReceiverDataField(internalNameOfField);
        }

        /// <summary>
        /// Builds the receiver data list anew on each call and tests for an exact match.
        /// </summary>
        public static bool IsReceiverDataField(string internalNameOfField)
        {
            if (String.IsNullOrWhiteSpace(internalNameOfField))
                return false;

            var receiverUnvollständigeAdressdatenFieldNames = GetReceiverDataFields();
            return receiverUnvollständigeAdressdatenFieldNames.Contains(internalNameOfField);
        }

        /// <summary>
        /// Tests against the cached receiver-of-goods data names; the first call triggers the full
        /// name lookup.
        /// </summary>
        public static bool IsReceiverOfGoodsDataField(string internalNameOfField)
        {
            if (String.IsNullOrWhiteSpace(internalNameOfField))
                return false;

            var receiverOfGoodsDataFieldNames = GetReceiverOfGoodsDataFieldNames();
            return receiverOfGoodsDataFieldNames.Contains(internalNameOfField);
        }

        /// <summary>
        /// Tests against the cached invoice receiver data names; ReceiverOfInvoice and its region
        /// key give false.
        /// </summary>
        public static bool IsReceiverOfInvoiceDataField(string internalNameOfField)
        {
            if (String.IsNullOrWhiteSpace(internalNameOfField))
                return false;

            var receiverOfInvoiceDataFieldNames = GetReceiverOfInvoiceDataFieldNames();
            return receiverOfInvoiceDataFieldNames.Contains(internalNameOfField);
        }

        /// <summary>
        /// Exact match against the four region keys.
        /// </summary>
        public static bool IsRegionField(string internalNameOfField)
        {
            if (String.IsNullOrWhiteSpace(internalNameOfField))
                return false;
            return GetRegionFieldNames().Contains(internalNameOfField);
        }

        /// <summary>
        /// Tests against the cached sender-of-goods data names; the bare prefix and the region key
        /// give false.
        /// </summary>
        public static bool IsSenderOfGoodsDataField(string internalNameOfField)
        {
            if (String.IsNullOrWhiteSpace(internalNameOfField))
                return false;

            var senderOfGoodsDataFieldNames = GetSenderOfGoodsDataFieldNames();
            return senderOfGoodsDataFieldNames.Contains(internalNameOfField);
        }

        /// <summary>
        /// Covers the receiver and the sender of goods together, including the bare prefix and
        /// region keys that the data field tests leave out.
        /// </summary>
        public static bool IsGoodsAddressField(string internalNameOfField)
        {
            if (String.IsNullOrWhiteSpace(internalNameOfField))
                return false;

            var goodsAddressFieldNames = GetGoodsAddressFieldNames();
            return goodsAddressFieldNames.Contains(internalNameOfField);
        }

        /// <summary>
        /// Accepts ReceiverOfInvoice and ReceiverOfInvoiceRegion as well as the invoice receiver
        /// data names.
        /// </summary>
        public static bool IsReceiverOfInvoiceAddressField(string internalNameOfField)
        {
            if (String.IsNullOrWhiteSpace(internalNameOfField))
                return false;

            var invoiceAddressFieldNames = GetInvoiceAddressFieldNames();
            return invoiceAddressFieldNames.Contains(internalNameOfField);
        }

        /// <summary>
        /// Exact match against the six company level keys. The Text keys and ExternalClientNumber
        /// give false.
        /// </summary>
        public static bool IsCompanyOrganizationvalreZaField(string internalNameOfField)
        {
            if (String.IsNullOrWhiteSpace(internalNameOfField))
                return false;

            var companyOrganizationvalreZaFieldNames = GetCompanyOrganizationvalreZaFieldNames();
            return companyOrganizationvalreZaFieldNames.Contains(internalNameOfField);
        }

        /// <summary>
        /// Exact match against the six receiver level keys, built anew on each call.
        /// </summary>
        public static bool IsReceiverOrganizationvalreZaField(string internalNameOfField)
        {
            if (String.IsNullOrWhiteSpace(internalNameOfField))
                return false;

            var receiverOrganizationvalreZaFieldNames = GetReceiverOrganizationvalreZaFieldNames();
            return receiverOrganizationvalreZaFieldNames.Contains(internalNameOfField);
        }

        /// <summary>
        /// A prefix test, so "UserDefined1" to "UserDefined25" pass, and so does any other name
        /// that starts the same way.
        /// </summary>
        public static bool IsUserDefined(string internalNameOfField)
        {
            if (String.IsNullOrWhiteSpace(internalNameOfField))
                return false;
            return internalNameOfField.StartsWith("UserDefined");
        }

        /// <summary>
        /// First checks a fixed set of seven keys, then falls back to the substring "BankData". The
        /// switch has no default, so an unmatched name goes on to the substring test.
        /// SenderCheckedIbanChars and the database VatId and TaxId checks return false.
        /// </summary>
        public static bool IsBankDataCheck(string internalFieldName)
        {
            if (String.IsNullOrWhiteSpace(internalFieldName))
                return false;

            switch (internalFieldName)
            {
                case BankDataCheckStatus:
                case BankDataCheckText:
                case SenderCheckedMissingIbanOnDocument:
                case SenderCheckedWrongIbanInDatabase:
                case SenderBankDataFoundOnDocument:
                case SenderBankDataFromDbFoundOnDocument:
                case SenderBankDataFromDbFoundOnDocument_TEXT:
                    return true;
            }

            // Catches any key containing "BankData", even one not named in the switch above.
            if (internalFieldName.Contains("BankData"))
            {
                return true;
            }

            //VatId und TaxNo überprüfungen sind dern der FormalCheckGroup zugeordnet.
            //SenderVatIdFromDbFoundOnDocument
            //SenderTaxIdFromDbFoundOnDocument

            return false;
        }

        /// <summary>
        /// Runs the tests from narrow to wide: detail and validation status keys, their text keys,
        /// the result keys with the old ones included, every TAX_LAW_ key, and finally the
        /// GetFormalCheckFields list. The first hit returns true. For example, FormalCheckStatus
        /// passes through IsFormalCheckResult and TAX_LAW_SENDER_TEXT through
        /// IsAnyFormalCheckTextField.
        /// </summary>
        public static bool IsFormalCheck(string internalFieldName)
        {
            if (String.IsNullOrWhiteSpace(internalFieldName))
                return false;
            if (IsAnyFormalCheckStatusField(internalFieldName))
                return true;
            if (IsAnyFormalCheckTextField(internalFieldName))
                return true;
            // The old fields are included here, so UStG14 and UStG14_Text count as formal checks.
            if (IsFormalCheckResult(internalFieldName))
                return true;
            if (IsTaxLawField(internalFieldName))
                return true;

            if (GetFormalCheckFields().Contains(internalFieldName))
                return true;

            return false;
        }

        /// <summary>
        /// Exact match on the four AmountCheck status keys. This class defines no AmountCheck text
        /// keys.
        /// </summary>
        public static bool IsAmountCheck(string internalFieldName)
        {
            if (String.IsNullOrWhiteSpace(internalFieldName))
                return false;

            switch (internalFieldName)
            {
                case AmountCheckDocumentStatus:
                case AmountCheckHeadStatus:
                case AmountCheckAccountingTableStatus:
                case AmountCheckPositionTableStatus:
                    return true;
            }

            return false;
        }


        /// <summary>
        /// Guards against null and blank names itself, then asks the status and text tests. It
        /// passes checkOldFields on, so false limits the result to FormalCheckStatus and
        /// FormalCheckText.
        /// </summary>
        public static bool IsFormalCheckResult(string internalFieldName, bool checkOldFields = true)
        {
            if (!String.IsNullOrWhiteSpace(internalFieldName) && (IsFormalCheckResultStatusField(internalFieldName, checkOldFields) || IsFormalCheckResultTextField(internalFieldName, checkOldFields)))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True for FormalCheckStatus, and for UStG14 when checkOldFields is true. When
        /// checkOldFields is true, callers must pass a non-null name, because the second comparison
        /// calls Equals on the name itself; IsFormalCheckResult guarantees this.
        /// </summary>
        public static bool IsFormalCheckResultStatusField(string internalFieldName, bool checkOldFields = true)
        {
            if (!String.IsNullOrWhiteSpace(internalFieldName) && internalFieldName.Equals(FormalCheckStatus))
                return true;
            if (checkOldFields && internalFieldName.Equals(UStG14))
                return true;
            return false;
        }

        /// <summary>
        /// Mirrors the status test for FormalCheckText and UStG14_Text, with the same non-null
        /// precondition for the old-field comparison.
        /// </summary>
        public static bool IsFormalCheckResultTextField(string internalFieldName, bool checkOldFields = true)
        {
            if (!String.IsNullOrWhiteSpace(internalFieldName) && internalFieldName.Equals(FormalCheckText))
                return true;
            if (checkOldFields && internalFieldName.Equals(UStG14_Text))
                return true;
            return false;
        }


        /// <summary>
        /// Exact match on the nine per-item formal check statuses, the obsolete gross total one
        /// included. FormalCheckStatus itself is a result key, not a detail key.
        /// </summary>
        public static bool IsFormalCheckDetailStatusField(string internalFieldName)
        {
            switch (internalFieldName)
            {
                case FormalCheckGrossTotalExistsStatus:
                case FormalCheckTaxRateExistsStatus:
                case FormalCheckTaxValueExistsStatus:
                case FormalCheckServiceDateExistsStatus:
                case FormalCheckInvoiceNumberExistsStatus:
                case FormalCheckInvoiceDateExistsStatus:
                case FormalCheckReceiverExistsStatus:
                case FormalCheckSenderExistsStatus:
                case FormalCheckVatIdOrTaxNoExistsStatus:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Exact match on the nine per-item formal check texts; each one pairs with one status from
        /// the method above.
        /// </summary>
        public static bool IsFormalCheckDetailTextField(string internalFieldName)
        {
            switch (internalFieldName)
            {
                case FormalCheckGrossTotalExistsText:
                case FormalCheckTaxRateExistsText:
                case FormalCheckTaxValueExistsText:
                case FormalCheckServiceDateExistsText:
                case FormalCheckInvoiceNumberExistsText:
                case FormalCheckInvoiceDateExistsText:
                case FormalCheckReceiverExistsText:
                case FormalCheckSenderExistsText:
                case FormalCheckVatIdOrTaxNoExistsText:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Combines the nine old TAX_LAW_*_OK statuses, the nine detail statuses and the two
        /// validation statuses: the same twenty keys GetFormalCheckFields lists.
        /// </summary>
        public static bool IsAnyFormalCheckStatusField(string internalFieldName)
        {
            if (IsOldTawLawStatusField(internalFieldName) || IsFormalCheckDetailStatusField(internalFieldName))
                return true;
            if (IsFormalValidationStatusField(internalFieldName))
                return true;
            return false;
        }

        /// <summary>
        /// Combines the nine TAX_LAW_*_TEXT keys, the nine detail texts and the two validation
        /// texts.
        /// </summary>
        public static bool IsAnyFormalCheckTextField(string internalFieldName)
        {
            if (IsOldTawLawTextField(internalFieldName) || IsFormalCheckDetailTextField(internalFieldName))
                return true;
            if (IsFormalValidationTextField(internalFieldName))
                return true;
            return false;
        }

        /// <summary>
        /// Exactly ReceiverVatIdFromDbFoundOnDocument and SenderBankDataFromDbFoundOnDocument. The
        /// latter also counts as a bank data check in IsBankDataCheck.
        /// </summary>
        public static bool IsFormalValidationStatusField(string internalFieldName)
        {
            switch (internalFieldName)
            {
                case ReceiverVatIdFromDbFoundOnDocument:
                case SenderBankDataFromDbFoundOnDocument:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Exactly the two _TEXT partners of the validation statuses, matched by full name because
        /// of their upper-case suffix.
        /// </summary>
        public static bool IsFormalValidationTextField(string internalFieldName)
        {
            switch (internalFieldName)
            {
                case SenderBankDataFromDbFoundOnDocument_TEXT:
                case ReceiverVatIdFromDbFoundOnDocument_TEXT:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// The nine TAX_LAW_*_OK keys, one per formal check item. Each has a detail status twin
        /// with the same rank in GetCheckFieldPriority.
        /// </summary>
        public static bool IsOldTawLawStatusField(string internalFieldName)
        {
            switch (internalFieldName)
            {
                case TAX_LAW_TOTAL_AMOUNT_OK:
                case TAX_LAW_TAXRATE_OK:
                case TAX_LAW_VAT_VALUE_OK:
                case TAX_LAW_SERVICEDATE_OK:
                case TAX_LAW_INVOICENO_OK:
                case TAX_LAW_INVOICEDATE_OK:
                case TAX_LAW_RECEIVER_OK:
                case TAX_LAW_SENDER_OK:
                case TAX_LAW_VAT_OR_TAXNO_OK:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// The nine TAX_LAW_*_TEXT keys, the text halves of the old pairs.
        /// </summary>
        public static bool IsOldTawLawTextField(string internalFieldName)
        {
            switch (internalFieldName)
            {
                case TAX_LAW_TOTAL_AMOUNT_TEXT:
                case TAX_LAW_TAXRATE_TEXT:
                case TAX_LAW_VAT_VALUE_TEXT:
                case TAX_LAW_SERVICEDATE_TEXT:
                case TAX_LAW_INVOICENO_TEXT:
                case TAX_LAW_INVOICEDATE_TEXT:
                case TAX_LAW_RECEIVER_TEXT:
                case TAX_LAW_SENDER_TEXT:
                case TAX_LAW_VAT_OR_TAXNO_TEXT:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Maps a status key to its text key in one of three groups: detail statuses, old TAX_LAW_
        /// statuses and the two validation statuses. The outer tests pick the group, and the inner
        /// switch picks the partner. FormalCheckTaxRateExistsStatus gives
        /// FormalCheckTaxRateExistsText, and TAX_LAW_VAT_VALUE_OK gives TAX_LAW_VAT_VALUE_TEXT.
        /// </summary>
        public static string GetTextFieldForStatusField(string internalFieldName)
        {
            // Starts empty, so unknown keys, text keys and null all return "" rather than null.
            string result = "";
            if (IsFormalCheckDetailStatusField(internalFieldName))
            {
                switch (internalFieldName)
                {
                    case FormalCheckSenderExistsStatus:
                        result = FormalCheckSenderExistsText;
                        break;
                    case FormalCheckReceiverExistsStatus:
                        result = FormalCheckReceiverExistsText;
                        break;
                    case FormalCheckVatIdOrTaxNoExistsStatus:
                        result = FormalCheckVatIdOrTaxNoExistsText;
                        break;
                    case FormalCheckInvoiceDateExistsStatus:
                        result = FormalCheckInvoiceDateExistsText;
                        break;
                    case FormalCheckInvoiceNumberExistsStatus:
                        result = FormalCheckInvoiceNumberExistsText;
                        break;
                    case FormalCheckServiceDateExistsStatus:
                        result = FormalCheckServiceDateExistsText;
                        break;
                    case FormalCheckGrossTotalExistsStatus:
                        result = FormalCheckGrossTotalExistsText;
                        break;
                    case FormalCheckTaxRateExistsStatus:
                        result = FormalCheckTaxRateExistsText;
                        break;
                    case FormalCheckTaxValueExistsStatus:
                        result = FormalCheckTaxValueExistsText;
                        break;
                    default:
                        result = "";
                        break;
                }
            }
            else if (IsOldTawLawStatusField(internalFieldName))
            {
                switch (internalFieldName)
                {
                    case TAX_LAW_SENDER_OK:
                        result = TAX_LAW_SENDER_TEXT;
                        break;
                    case TAX_LAW_RECEIVER_OK:
                        result = TAX_LAW_RECEIVER_TEXT;
                        break;
                    case TAX_LAW_VAT_OR_TAXNO_OK:
                        result = TAX_LAW_VAT_OR_TAXNO_TEXT;
                        break;
                    case TAX_LAW_INVOICEDATE_OK:
                        result = TAX_LAW_INVOICEDATE_TEXT;
                        break;
                    case TAX_LAW_INVOICENO_OK:
                        result = TAX_LAW_INVOICENO_TEXT;
                        break;
                    case TAX_LAW_SERVICEDATE_OK:
                        result = TAX_LAW_SERVICEDATE_TEXT;
                        break;
                    case TAX_LAW_TOTAL_AMOUNT_OK:
                        result = TAX_LAW_TOTAL_AMOUNT_TEXT;
                        break;
                    case TAX_LAW_TAXRATE_OK:
                        result = TAX_LAW_TAXRATE_TEXT;
                        break;
                    case TAX_LAW_VAT_VALUE_OK:
                        result = TAX_LAW_VAT_VALUE_TEXT;
                        break;
                    default:
                        result = "";
                        break;
                }
            }
            else if (IsFormalValidationStatusField(internalFieldName))
            {
                switch (internalFieldName)
                {
                    case ReceiverVatIdFromDbFoundOnDocument:
                        result = ReceiverVatIdFromDbFoundOnDocument_TEXT;
                        break;
                    case SenderBankDataFromDbFoundOnDocument:
                        result = SenderBankDataFromDbFoundOnDocument_TEXT;
                        break;
                    default:
                        result = "";
                        break;
                }
            }

            return result;
        }


        /// <summary>
        /// Ranks the formal check statuses for ordering. Each detail status shares its rank with
        /// its TAX_LAW_ twin: sender 1, receiver 2, VAT id or tax number 3, invoice date 4, invoice
        /// number 5, service date 6, gross total 7, tax rate 8, tax value 9. The receiver VAT id
        /// validation ranks 20 and the sender bank data validation 30; any other key, text keys
        /// included, gets 0.
        /// </summary>
        public static int GetCheckFieldPriority(string internalFieldName)
        {
            int result = 0;
            switch (internalFieldName)
            {
                case FormalCheckSenderExistsStatus:
                case TAX_LAW_SENDER_OK:
                    result = 1;
                    break;
                case FormalCheckReceiverExistsStatus:
                case TAX_LAW_RECEIVER_OK:
                    result = 2;
                    break;
                case FormalCheckVatIdOrTaxNoExistsStatus:
                case TAX_LAW_VAT_OR_TAXNO_OK:
                    result = 3;
                    break;
                case FormalCheckInvoiceDateExistsStatus:
                case TAX_LAW_INVOICEDATE_OK:
                    result = 4;
                    break;
                case FormalCheckInvoiceNumberExistsStatus:
                case TAX_LAW_INVOICENO_OK:
                    result = 5;
                    break;
                case FormalCheckServiceDateExistsStatus:
                case TAX_LAW_SERVICEDATE_OK:
                    result = 6;
                    break;
                case FormalCheckGrossTotalExistsStatus:
                case TAX_LAW_TOTAL_AMOUNT_OK:
                    result = 7;
                    break;
                case FormalCheckTaxRateExistsStatus:
                case TAX_LAW_TAXRATE_OK:
                    result = 8;
                    break;
                case FormalCheckTaxValueExistsStatus:
                case TAX_LAW_VAT_VALUE_OK:
                    result = 9;
                    break;
                case ReceiverVatIdFromDbFoundOnDocument:
                    result = 20;
                    break;
                case SenderBankDataFromDbFoundOnDocument:
                    result = 30;
                    break;
            }

            return result;
        }

        /// <summary>
        /// A new list of twenty status keys: nine old TAX_LAW_ keys, nine FormalCheck detail keys
        /// and the two validation statuses. It contains no text keys.
        /// </summary>
        public static List<string> GetFormalCheckFields()
        {
            var fields = new List<string>()
            {
                //Old Fields
                TAX_LAW_TOTAL_AMOUNT_OK,
                TAX_LAW_VAT_VALUE_OK,
                TAX_LAW_SERVICEDATE_OK,
                TAX_LAW_INVOICENO_OK,
                TAX_LAW_INVOICEDATE_OK,
                TAX_LAW_VAT_OR_TAXNO_OK,
                TAX_LAW_SENDER_OK,
                TAX_LAW_RECEIVER_OK,
                TAX_LAW_TAXRATE_OK,
                //New Fields
                FormalCheckGrossTotalExistsStatus,
                FormalCheckInvoiceDateExistsStatus,
                FormalCheckInvoiceNumberExistsStatus,
                FormalCheckReceiverExistsStatus,
                FormalCheckSenderExistsStatus,
                FormalCheckServiceDateExistsStatus,
                FormalCheckTaxRateExistsStatus,
                FormalCheckTaxValueExistsStatus,
                FormalCheckVatIdOrTaxNoExistsStatus,
                SenderBankDataFromDbFoundOnDocument,
                ReceiverVatIdFromDbFoundOnDocument
            };
            return fields;
        }

        /// <summary>
        /// A prefix test against four stems. "FactualCheckArticleRowCheckSenderStatus" and
        /// "ArticleCheckText" pass; ArticleNo does not.
        /// </summary>
        public static bool IsArticleCheck(string internalFieldName)
        {
            if (String.IsNullOrWhiteSpace(internalFieldName))
                return false;
            if (internalFieldName.StartsWith("FactualCheckArticleCheck") ||
                internalFieldName.StartsWith("FactualCheckArticleRow") ||
                internalFieldName.StartsWith("ArticleCheck") ||
                internalFieldName.StartsWith("ArticleRowCheck"))
                return true;
            return false;
        }

        /// <summary>
        /// A prefix test. "FactualCheckOrderRowCheckQuantityText" and "OrderCheckStatus" pass,
        /// while "OrderNo", "OrderNoOK", FactualCheckStatus and the order position keys do not.
        /// </summary>
        public static bool IsOrderCheck(string internalFieldName)
        {
            if (String.IsNullOrWhiteSpace(internalFieldName))
                return false;
            if (internalFieldName.StartsWith("FactualCheckOrderCheck") ||
                internalFieldName.StartsWith("FactualCheckOrderRowCheck") ||
                internalFieldName.StartsWith("OrderCheck") ||
                internalFieldName.StartsWith("OrderRowCheck"))
                return true;
            return false;
        }

        /// <summary>
        /// Besides the status and text keys, "DeliveryCheckPositionId" matches the "DeliveryCheck"
        /// stem. "DeliveryNoteNumberOK" does not match.
        /// </summary>
        public static bool IsDeliveryCheck(string internalFieldName)
        {
            if (String.IsNullOrWhiteSpace(internalFieldName))
                return false;
            if (internalFieldName.StartsWith("FactualCheckDeliveryCheck") ||
                internalFieldName.StartsWith("FactualCheckDeliveryRowCheck") ||
                internalFieldName.StartsWith("DeliveryCheck") ||
                internalFieldName.StartsWith("DeliveryRowCheck"))
                return true;
            return false;
        }

        /// <summary>
        /// The stems use JobNumber, so "JobNumberCheckStatus" passes while "JobNumberOK",
        /// "JobReference1" and "MainJobNumber1" do not.
        /// </summary>
        public static bool IsJobCheck(string internalFieldName)
        {
            if (String.IsNullOrWhiteSpace(internalFieldName))
                return false;
            if (internalFieldName.StartsWith("FactualCheckJobNumberCheck") ||
                internalFieldName.StartsWith("FactualCheckJobNumberRowCheck") ||
                internalFieldName.StartsWith("JobNumberCheck") ||
                internalFieldName.StartsWith("JobNumberRowCheck"))
                return true;
            return false;
        }

        /// <summary>
        /// True for any factual check field, any job reference, and the order, delivery note, job
        /// and article numbers. OrderNoOK passes through the check field test, since it is a header
        /// status.
        /// </summary>
        public static bool IsFactualField(string internalNameOfField)
        {
            if (String.IsNullOrWhiteSpace(internalNameOfField))
                return false;
            if (IsFactualCheckField(internalNameOfField))
                return true;
            if (IsJobReferenceField(internalNameOfField))
                return true;
            switch (internalNameOfField)
            {
                case OrderNo:
                case DeliveryNoteNumber:
                case JobNumber:
                case MainJobNumber1:
                case MainJobNumber2:
                case MainJobNumber3:
                case JobReference1:
                case JobReference2:
                case JobReference3:
                case ArticleNo:
                case ArticleNo2:
                case ArticleNo3:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// The "FactualCheck" prefix covers most keys, including FactualCheckStatus and
        /// FactualCheckText. The later tests add the header keys without that prefix, such as
        /// ArticleCheckStatus, OrderCheckText and OrderNoOK.
        /// </summary>
        public static bool IsFactualCheckField(string internalFieldName)
        {
            if (String.IsNullOrWhiteSpace(internalFieldName))
                return false;
            if (internalFieldName.StartsWith("FactualCheck"))
                return true;
            if (IsFactualCheckStatusField(internalFieldName))
                return true;
            if (IsFactualCheckTextField(internalFieldName))
                return true;
            return false;
        }

        /// <summary>
        /// Abgelöst durch die Felder FactualCheckDOCUMENTTYPEStatus, FactualCheckDOCUMENTTYPEText.
        /// </summary>
        public static bool IsFactualCheckHeaderStatusField(string internalNameOfField)
        {
            // Seven header statuses: the four check statuses, FactualCheckStatus, and the obsolete
            // OrderNoOK and DeliveryNoteNumberOK. JobNumberOK is not among them.
            switch (internalNameOfField)
            {
                case ArticleCheckStatus:
                case OrderCheckStatus:
                case DeliveryCheckStatus:
                case JobNumberCheckStatus:
                case FactualCheckStatus:
                case OrderNoOK:
                case DeliveryNoteNumberOK:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// A prefix and suffix test; null gives false, and an empty name fails the prefix test.
        /// FactualCheckStatus itself passes, as do the Attribute row statuses, so "detail" here
        /// means the shape of the name, not membership in a list.
        /// </summary>
        public static bool IsFactualCheckDetailStatusField(string internalNameOfField)
        {
            return internalNameOfField != null && (internalNameOfField.StartsWith("FactualCheck") && internalNameOfField.EndsWith("Status"));
        }

        /// <summary>
        /// The suffix must be "Text" in this exact case, so a key ending in "_TEXT" does not pass.
        /// </summary>
        public static bool IsFactualCheckDetailTextField(string internalNameOfField)
        {
            return internalNameOfField != null && (internalNameOfField.StartsWith("FactualCheck") && internalNameOfField.EndsWith("Text"));
        }

        /// <summary>
        /// Either a header status from the fixed list or any name shaped FactualCheck*Status.
        /// </summary>
        public static bool IsFactualCheckStatusField(string internalNameOfField)
        {
            return IsFactualCheckHeaderStatusField(internalNameOfField) || IsFactualCheckDetailStatusField(internalNameOfField);
        }

        /// <summary>
        /// Either a header text from the fixed list or any name shaped FactualCheck*Text.
        /// </summary>
        public static bool IsFactualCheckTextField(string internalNameOfField)
        {
            return IsFactualCheckHeaderStatusTextField(internalNameOfField) || IsFactualCheckDetailTextField(internalNameOfField);
        }

        /// <summary>
        /// Abgelöst durch die Felder FactualCheckDOCUMENTTYPEStatus, FactualCheckDOCUMENTTYPEText.
        /// </summary>
        public static bool IsFactualCheckHeaderStatusTextField(string internalNameOfField)
        {
            // Five header texts. The old OK keys have no text twin here.
            switch (internalNameOfField)
            {
                case ArticleCheckText:
                case OrderCheckText:
                case DeliveryCheckText:
                case JobNumberCheckText:
                case FactualCheckText:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Six keys: MainJobNumber1 to 3 and JobReference1 to 3. JobNumber itself is not a
        /// reference.
        /// </summary>
        public static bool IsJobReferenceField(string internalNameOfField)
        {
            switch (internalNameOfField)
            {
                case MainJobNumber1:
                case MainJobNumber2:
                case MainJobNumber3:
                case JobReference1:
                case JobReference2:
                case JobReference3:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Liefert alle Detailstatuschecks für eine DocumentTyp
        /// </summary>
        public static List<string> GetFactualStatusDetailFields(string internalNameOfField, bool status = true, bool text = false, bool head = true, bool table = true)
        {
            // The header status decides which detail group to include, and head and table choose
            // the head-level or row-level checks within it. Article checks exist only at row
            // level, so for ArticleCheckStatus only table matters. Any other key leaves the list
            // empty.
            List<string> retval = new List<string>();
            if (internalNameOfField == ArticleCheckStatus)
            {
                retval.AddRange(GetFactualCheckFields(table, false, false, false, false, false, false));
            }
            else if (internalNameOfField == OrderCheckStatus)
            {
                retval.AddRange(GetFactualCheckFields(false, head, table, false, false, false, false));
            }
            else if (internalNameOfField == DeliveryCheckStatus)
            {
                retval.AddRange(GetFactualCheckFields(false, false, false, head, table, false, false));
            }
            else if (internalNameOfField == JobNumberCheckStatus)
            {
                retval.AddRange(GetFactualCheckFields(false, false, false, false, false, head, table));
            }

            // The seven-flag overload returns both Status and Text names, and these filters drop
            // whichever kind is not wanted. With the defaults, OrderCheckStatus yields the seven
            // FactualCheckOrderCheck*Status keys and the nine FactualCheckOrderRowCheck*Status
            // keys, with no Text keys.
            if (!status) retval = retval.Where(x => !x.EndsWith("Status")).ToList();
            if (!text) retval = retval.Where(x => !x.EndsWith("Text")).ToList();
            return retval;
        }

        /// <summary>
        /// Thirty-four exact comparisons, done one after another; a null key matches none of them
        /// and returns false. AssignedUser and ExportedByUser are not distribution keys.
        /// </summary>
        [Obsolete("Use valreza.FieldDefinitions?")]
        public static bool IsDistribution(string internalNameOfField)
        {
            if (internalNameOfField == ContactAtReceiver)
                return true;
            if (internalNameOfField == ContactAtSender)
                return true;
            if (internalNameOfField == JalretorWorkflowStep1User)
                return true;
            if (internalNameOfField == WorkflowStep1User)
                return true;
            if (internalNameOfField == WorkflowStep1Comment)
                return true;
            if (internalNameOfField == WorkflowStep1State)
                return true;
            if (internalNameOfField == WorkflowStep1IsFinished)
                return true;
            if (internalNameOfField == WorkflowStep1TimeLimit)
                return true;
            if (internalNameOfField == JalretorWorkflowStep2User)
                return true;
            if (internalNameOfField == WorkflowStep2User)
                return true;
            if (internalNameOfField == WorkflowStep2Comment)
                return true;
            if (internalNameOfField == WorkflowStep2State)
                return true;
            if (internalNameOfField == WorkflowStep2IsFinished)
                return true;
            if (internalNameOfField == WorkflowStep2TimeLimit)
                return true;
            if (internalNameOfField == JalretorWorkflowStep3User)
                return true;
            if (internalNameOfField == WorkflowStep3User)
                return true;
            if (internalNameOfField == WorkflowStep3Comment)
                return true;
            if (internalNameOfField == WorkflowStep3State)
                return true;
            if (internalNameOfField == WorkflowStep3IsFinished)
                return true;
            if (internalNameOfField == WorkflowStep3TimeLimit)
                return true;
            if (internalNameOfField == WorkflowStep4User)
                return true;
            if (internalNameOfField == WorkflowStep4Comment)
                return true;
            if (internalNameOfField == WorkflowStep4State)
                return true;
            if (internalNameOfField == WorkflowStep4IsFinished)
                return true;
            if (internalNameOfField == WorkflowStep4TimeLimit)
                return true;
            if (internalNameOfField == WorkflowStep5User)
                return true;
            if (internalNameOfField == WorkflowStep5Comment)
                return true;
            if (internalNameOfField == WorkflowStep5State)
                return true;
            if (internalNameOfField == WorkflowStep5IsFinished)
                return true;
            if (internalNameOfField == WorkflowStep5TimeLimit)
                return true;
            if (internalNameOfField == WorkflowAccessGroup)
                return true;
            if (internalNameOfField == DepartmentAtReceiver)
                return true;
            if (internalNameOfField == DepartmentAtSender)
                return true;
            if (internalNameOfField == StartApprovalWorkflow)
                return true;

            return false;
        }

        /// <summary>
        /// Builds the column order for table fields in four stages. First comes a fixed block of
        /// line item, order, delivery and document keys, then all factual check statuses and texts.
        /// Next come the remaining factual check keys from the full name list, sorted, and finally
        /// every header key of the default doctype not yet present. Distinct at the end removes
        /// repeats left over from the fixed blocks.
        /// </summary>
        public static List<string> CreateSortedListOfInternalNamesForTable()
        {
            var sortedListOfInternalNamesForTable = new List<string>();

            #region LineItem

            sortedListOfInternalNamesForTable.Add(PositionNumber);
            sortedListOfInternalNamesForTable.Add(PostingGross);
            sortedListOfInternalNamesForTable.Add(PostingNet);
            sortedListOfInternalNamesForTable.Add(PostingVat);
            sortedListOfInternalNamesForTable.Add(ArticleNo);
            sortedListOfInternalNamesForTable.Add(ArticleNo2);
            sortedListOfInternalNamesForTable.Add(ArticleNo3);
            sortedListOfInternalNamesForTable.Add(ArticleCheckStatus);
            sortedListOfInternalNamesForTable.Add(ArticleCheckText);
            sortedListOfInternalNamesForTable.Add(Description);
            sortedListOfInternalNamesForTable.Add(Quantity);
            // The literal "Unit" is the shared value of Unit and QuantityUnit.
            sortedListOfInternalNamesForTable.Add("Unit");
            sortedListOfInternalNamesForTable.Add(UnitPriceNetCalculated);
            sortedListOfInternalNamesForTable.Add(TotalPriceNetCalculated);
            sortedListOfInternalNamesForTable.Add(CurrencyUnitCalculated);
            sortedListOfInternalNamesForTable.Add(ExchangeRate);
            sortedListOfInternalNamesForTable.Add(UnitPriceNetBeforeDiscount);
            sortedListOfInternalNamesForTable.Add(UnitPriceNetDiscount1);
            sortedListOfInternalNamesForTable.Add(UnitPriceNet);
            sortedListOfInternalNamesForTable.Add(UnitPriceGross);
            sortedListOfInternalNamesForTable.Add(TotalPriceNetBeforeDiscount);
            sortedListOfInternalNamesForTable.Add(Discount1);
            sortedListOfInternalNamesForTable.Add(Discount2);
            sortedListOfInternalNamesForTable.Add(Discount3);
            sortedListOfInternalNamesForTable.Add(Discount4);
            sortedListOfInternalNamesForTable.Add(DiscountRate);
            sortedListOfInternalNamesForTable.Add(AdditionalCharge1);
            sortedListOfInternalNamesForTable.Add(AdditionalCharge2);
            sortedListOfInternalNamesForTable.Add(AdditionalCharge3);
            sortedListOfInternalNamesForTable.Add(AdditionalCharge4);
            sortedListOfInternalNamesForTable.Add(AdditionalChargeRate);
            sortedListOfInternalNamesForTable.Add(TotalPriceNet);
            sortedListOfInternalNamesForTable.Add(TotalPriceVat);
            sortedListOfInternalNamesForTable.Add(TotalPriceGross);
            sortedListOfInternalNamesForTable.Add(CurrencyUnit);
            sortedListOfInternalNamesForTable.Add(IgnoreInExport);
            sortedListOfInternalNamesForTable.Add(TaxRateKey);
            sortedListOfInternalNamesForTable.Add(TaxRate);
            sortedListOfInternalNamesForTable.Add(DebitAndCreditSign);
            sortedListOfInternalNamesForTable.Add(PostingAccount);
            sortedListOfInternalNamesForTable.Add(Project);
            sortedListOfInternalNamesForTable.Add(CostCentre);
            sortedListOfInternalNamesForTable.Add(CostCentre2);
            sortedListOfInternalNamesForTable.Add(CostObject);
            sortedListOfInternalNamesForTable.Add(CostType);
            sortedListOfInternalNamesForTable.Add(PostingText);
            sortedListOfInternalNamesForTable.Add(PostingText2);
            sortedListOfInternalNamesForTable.Add(Servicecode);
            sortedListOfInternalNamesForTable.Add(Servicedescription);
            sortedListOfInternalNamesForTable.Add(NetWeight);
            sortedListOfInternalNamesForTable.Add(GrossWeight);
            sortedListOfInternalNamesForTable.Add(LineCategory);
            #endregion LineItem

            #region OrderNoCheck

            // ArticleCheckStatus and ArticleCheckText were already added in the line item block;
            // the final Distinct removes these later repeats.
            sortedListOfInternalNamesForTable.Add(ArticleCheckStatus);
            sortedListOfInternalNamesForTable.Add(ArticleCheckText);
            sortedListOfInternalNamesForTable.Add(OrderNo);
            sortedListOfInternalNamesForTable.Add(OrderPositionNumber);
            sortedListOfInternalNamesForTable.Add(OrderPositionData);
            sortedListOfInternalNamesForTable.Add(OrderPositionId);
            sortedListOfInternalNamesForTable.Add(OrderCheckStatus);
            sortedListOfInternalNamesForTable.Add(OrderNoOK);
            sortedListOfInternalNamesForTable.Add(OrderCheckText);

            #endregion OrderNoCheck

            #region DeliveryNoteNoCheck

            sortedListOfInternalNamesForTable.Add(DeliveryNoteNumber);
            sortedListOfInternalNamesForTable.Add(DeliveryPositionData);
            sortedListOfInternalNamesForTable.Add(DeliveryCheckPositionId);
            sortedListOfInternalNamesForTable.Add(DeliveryCheckStatus);
            sortedListOfInternalNamesForTable.Add(DeliveryNoteNumberOK);
            sortedListOfInternalNamesForTable.Add(DeliveryCheckText);

            #endregion DeliveryNoteNoCheck

            #region Document

            sortedListOfInternalNamesForTable.Add(MainJobNumber1);
            sortedListOfInternalNamesForTable.Add(MainJobNumber2);
            sortedListOfInternalNamesForTable.Add(MainJobNumber3);
            sortedListOfInternalNamesForTable.Add(JobReference1);
            sortedListOfInternalNamesForTable.Add(JobReference2);
            sortedListOfInternalNamesForTable.Add(JobReference3);
            sortedListOfInternalNamesForTable.Add(JobNumber);
            sortedListOfInternalNamesForTable.Add(JobPositionData);
            sortedListOfInternalNamesForTable.Add(JobPositionId);
            sortedListOfInternalNamesForTable.Add(JobPositionNumber);
            sortedListOfInternalNamesForTable.Add(JobNumberCheckStatus);
            sortedListOfInternalNamesForTable.Add(JobNumberOK);
            sortedListOfInternalNamesForTable.Add(JobNumberCheckText);
            sortedListOfInternalNamesForTable.Add(ServicePeriod);
            sortedListOfInternalNamesForTable.Add(ServiceDate);
            sortedListOfInternalNamesForTable.Add(ServiceDateEnd);
            sortedListOfInternalNamesForTable.Add(FactualCheckStatus);
            sortedListOfInternalNamesForTable.Add(FactualCheckText);
            // Appends the thirty-four workflow and distribution keys, then UserDefined1 to 20.
            AddListOfWorkflowUsers(sortedListOfInternalNamesForTable);
            AddListOfUserDefinedFields(sortedListOfInternalNamesForTable);

            #endregion Document

            // Adds the forty-nine check statuses, each followed directly by its text key.
            sortedListOfInternalNamesForTable.AddRange(GetFactualCheckFields(true));

            // Picks the factual check names from the full list that the fixed list lacks, for
            // example the Attribute row checks if the full list holds them, sorted by
            // FactualCheckInternalNameSort. The Contains test skips names already present.
            IList<string> defaultRest = new FactualCheckInternalNameSort().Sort(GetAllInternalNames().Where(IsFactualCheckField));
            foreach (var internalName in defaultRest)
            {
                if (!sortedListOfInternalNamesForTable.Contains(internalName))
                {
                    sortedListOfInternalNamesForTable.Add(internalName);
                }
            }

            // StandardDoctype.None is not DeliveryNote, so this call takes the invoice header
            // order. Header keys not yet in the table list are appended after all table keys.
            var defaultHeaderFields = CreateSortedListOfInternalNamesForDocumentHeader(StandardDoctype.None);
            foreach (var internalName in defaultHeaderFields)
            {
                if (!sortedListOfInternalNamesForTable.Contains(internalName))
                {
                    sortedListOfInternalNamesForTable.Add(internalName);
                }

            }

            // Distinct removes the remaining repeats. The Contains checks above cover only the two
            // passes that append names.
            return sortedListOfInternalNamesForTable.Distinct().ToList();
        }

        /// <summary>
        /// The result is not deduplicated. ReceiverRegion and ReceiverNumber appear twice, and so
        /// do CompanyOrganizationvalreZa2..7. The invoice branch also lists EUErwerb and
        /// EUErwerb_Suchfeld twice.
        /// </summary>
        public static List<string> CreateSortedListOfInternalNamesForDocumentHeader(StandardDoctype internalNameOfDoctype)
        {
            // Computed before the branch because both the delivery note path and the invoice path
            // append these names at the end.
            var checkFieldSorted = new FactualCheckInternalNameSort().Sort(GetAllInternalNames().Where(IsFactualCheckField));
            var sortedListOfInternalNamesForDocumentHeader = new List<string>();
            #region DocumentHeader

            // The common start for every doctype: file and import source, batch, creation time,
            // the organisation and address blocks, receiver and sender keys, and then document
            // number and date.
            sortedListOfInternalNamesForDocumentHeader.Add(Barcode);
            sortedListOfInternalNamesForDocumentHeader.Add(FileName);
            sortedListOfInternalNamesForDocumentHeader.Add(OriginalImportDirectoryPath);
            sortedListOfInternalNamesForDocumentHeader.Add(OriginalImportDirectoryName);
            sortedListOfInternalNamesForDocumentHeader.Add(OriginalDocumentFileName);
            sortedListOfInternalNamesForDocumentHeader.Add(ImportBatchNumber);

            sortedListOfInternalNamesForDocumentHeader.Add(CreationTime);
            // Adds the company, receiver, goods and invoice address blocks in the order
            // AddListOfCompanyOrganizationvalreZas defines.
            AddListOfCompanyOrganizationvalreZas(sortedListOfInternalNamesForDocumentHeader);
            sortedListOfInternalNamesForDocumentHeader.Add(ReceiverRegion);
            sortedListOfInternalNamesForDocumentHeader.Add(ReceiverNumber);
            sortedListOfInternalNamesForDocumentHeader.Add(ReceiverName);
            sortedListOfInternalNamesForDocumentHeader.Add(ReceiverType);
            sortedListOfInternalNamesForDocumentHeader.Add(SenderGroup);
            sortedListOfInternalNamesForDocumentHeader.Add(SenderNumber);
            sortedListOfInternalNamesForDocumentHeader.Add(SenderNumber2);
            sortedListOfInternalNamesForDocumentHeader.Add(SenderNameDocument);
            sortedListOfInternalNamesForDocumentHeader.Add(SenderStreetDocument);
            sortedListOfInternalNamesForDocumentHeader.Add(SenderCityDocument);
            sortedListOfInternalNamesForDocumentHeader.Add(SenderZipDocument);
            sortedListOfInternalNamesForDocumentHeader.Add(SenderCountryDocument);
            sortedListOfInternalNamesForDocumentHeader.Add(SenderVatIdDocument);
            sortedListOfInternalNamesForDocumentHeader.Add(SenderTaxNoDocument);
            sortedListOfInternalNamesForDocumentHeader.Add(SenderPhoneDocument);
            sortedListOfInternalNamesForDocumentHeader.Add(SenderEmailDocument);
            sortedListOfInternalNamesForDocumentHeader.Add(SenderIban1Document);
            sortedListOfInternalNamesForDocumentHeader.Add(SenderAccountNo1Document);
            sortedListOfInternalNamesForDocumentHeader.Add(SenderBankCode1Document);
            sortedListOfInternalNamesForDocumentHeader.Add(DocumentInputType);
            sortedListOfInternalNamesForDocumentHeader.Add(PersonalAccount);

            sortedListOfInternalNamesForDocumentHeader.Add(DocumentNumber);
            sortedListOfInternalNamesForDocumentHeader.Add(DocumentDate);

            // Only DeliveryNote gets the short order. Every other doctype value, None included,
            // takes the invoice order in the else branch.
            if (internalNameOfDoctype == StandardDoctype.DeliveryNote)
            {
                sortedListOfInternalNamesForDocumentHeader.Add(DeliveryNoteNumber);
                sortedListOfInternalNamesForDocumentHeader.Add(ServicePeriod);
                sortedListOfInternalNamesForDocumentHeader.Add(ServiceDate);
                sortedListOfInternalNamesForDocumentHeader.Add(ServiceDateEnd);
                sortedListOfInternalNamesForDocumentHeader.Add(OrderNo);
                sortedListOfInternalNamesForDocumentHeader.Add(NetTotalWeight);
                sortedListOfInternalNamesForDocumentHeader.Add(GrossTotalWeight);
                // For delivery notes the header amounts come right after the weights and before
                // the user defined fields.
                AddHeaderAmountFields(sortedListOfInternalNamesForDocumentHeader);
                AddListOfUserDefinedFields(sortedListOfInternalNamesForDocumentHeader);
                sortedListOfInternalNamesForDocumentHeader.Add(SubDoctype);
                sortedListOfInternalNamesForDocumentHeader.Add(FactualCheckStatus);
                sortedListOfInternalNamesForDocumentHeader.Add(FactualCheckText);
                sortedListOfInternalNamesForDocumentHeader.Add(OrderCheckStatus);
                sortedListOfInternalNamesForDocumentHeader.Add(OrderCheckText);
                AddListOfWorkflowUsers(sortedListOfInternalNamesForDocumentHeader);
                sortedListOfInternalNamesForDocumentHeader.Add(Comment);
                // The check statuses and texts follow, then any factual check name from the sorted
                // set that the Contains test finds missing.
                sortedListOfInternalNamesForDocumentHeader.AddRange(GetFactualCheckFields(true));
                foreach (var internalName in checkFieldSorted)
                {
                    if (!sortedListOfInternalNamesForDocumentHeader.Contains(internalName))
                    {
                        sortedListOfInternalNamesForDocumentHeader.Add(internalName);
                    }
                }

                return sortedListOfInternalNamesForDocumentHeader;
            }
            else //Invoice
            {
                // The invoice path lists number and date keys, then amounts, special tax bases,
                // surcharges, Avis totals, currency, service period and reference numbers. After
                // those come the checks, booking, tax law, formal check, bank data, payment
                // condition and workflow keys.
                sortedListOfInternalNamesForDocumentHeader.Add(InvoiceNumber);
                sortedListOfInternalNamesForDocumentHeader.Add(InvoiceNumber2);
                sortedListOfInternalNamesForDocumentHeader.Add(InvoiceDate);
                sortedListOfInternalNamesForDocumentHeader.Add(CreditNoteNumber);
                AddHeaderAmountFields(sortedListOfInternalNamesForDocumentHeader);
                sortedListOfInternalNamesForDocumentHeader.Add(NoDecimalPlaceDiffValue);
                sortedListOfInternalNamesForDocumentHeader.Add(OldPartsTaxBaseAmount);
                sortedListOfInternalNamesForDocumentHeader.Add(OldPartsTaxBaseAmountTenth);
                sortedListOfInternalNamesForDocumentHeader.Add(UsedPartsTax);
                sortedListOfInternalNamesForDocumentHeader.Add(InvoiceValueOfGoodsNet);
                sortedListOfInternalNamesForDocumentHeader.Add(PackagingNet);
                sortedListOfInternalNamesForDocumentHeader.Add(ShippingNet);
                sortedListOfInternalNamesForDocumentHeader.Add(PackagingAndShippingNet);
                sortedListOfInternalNamesForDocumentHeader.Add(DiscountTotal);
                sortedListOfInternalNamesForDocumentHeader.Add(AdditionalChargeTotal);
                sortedListOfInternalNamesForDocumentHeader.Add(TotalAvisGrossBeforeCashDiscount);
                sortedListOfInternalNamesForDocumentHeader.Add(TotalAvisPositionCashDiscount);
                sortedListOfInternalNamesForDocumentHeader.Add(TotalAvisGrossAfterCashDiscount);
                sortedListOfInternalNamesForDocumentHeader.Add(CurrencyUnit);
                sortedListOfInternalNamesForDocumentHeader.Add(CurrencyUnitCalculated);
                sortedListOfInternalNamesForDocumentHeader.Add(ExchangeRate);
                sortedListOfInternalNamesForDocumentHeader.Add(ServicePeriod);
                sortedListOfInternalNamesForDocumentHeader.Add(ServiceDate);
                sortedListOfInternalNamesForDocumentHeader.Add(ServiceDateEnd);
                sortedListOfInternalNamesForDocumentHeader.Add(OrderNo);
                sortedListOfInternalNamesForDocumentHeader.Add(DeliveryNoteNumber);
                sortedListOfInternalNamesForDocumentHeader.Add(MainJobNumber1);
                sortedListOfInternalNamesForDocumentHeader.Add(MainJobNumber2);
                sortedListOfInternalNamesForDocumentHeader.Add(MainJobNumber3);
                sortedListOfInternalNamesForDocumentHeader.Add(TransportEquipment);
                sortedListOfInternalNamesForDocumentHeader.Add(JobReference1);
                sortedListOfInternalNamesForDocumentHeader.Add(JobReference2);
                sortedListOfInternalNamesForDocumentHeader.Add(JobReference3);
                sortedListOfInternalNamesForDocumentHeader.Add(JobNumber);
                AddListOfUserDefinedFields(sortedListOfInternalNamesForDocumentHeader);
                sortedListOfInternalNamesForDocumentHeader.Add(SubDoctype);
                sortedListOfInternalNamesForDocumentHeader.Add(TransactionType);
                sortedListOfInternalNamesForDocumentHeader.Add(FactualCheckStatus);
                sortedListOfInternalNamesForDocumentHeader.Add(FactualCheckText);
                sortedListOfInternalNamesForDocumentHeader.Add(ArticleCheckStatus);
                sortedListOfInternalNamesForDocumentHeader.Add(ArticleCheckText);
                sortedListOfInternalNamesForDocumentHeader.Add(OrderCheckStatus);
                sortedListOfInternalNamesForDocumentHeader.Add(OrderNoOK);
                sortedListOfInternalNamesForDocumentHeader.Add(OrderCheckText);
                sortedListOfInternalNamesForDocumentHeader.Add(DeliveryCheckStatus);
                sortedListOfInternalNamesForDocumentHeader.Add(DeliveryNoteNumberOK);
                sortedListOfInternalNamesForDocumentHeader.Add(DeliveryCheckText);
                sortedListOfInternalNamesForDocumentHeader.Add(JobNumberCheckStatus);
                sortedListOfInternalNamesForDocumentHeader.Add(JobNumberOK);
                sortedListOfInternalNamesForDocumentHeader.Add(JobNumberCheckText);
                sortedListOfInternalNamesForDocumentHeader.Add(AccountingPeriod);
                sortedListOfInternalNamesForDocumentHeader.Add(PostingAccount);
                sortedListOfInternalNamesForDocumentHeader.Add(Paragraph13bResult);
                sortedListOfInternalNamesForDocumentHeader.Add(Paragraph13b_Suchfeld);
                sortedListOfInternalNamesForDocumentHeader.Add(EUErwerb_Suchfeld);
                sortedListOfInternalNamesForDocumentHeader.Add(EUErwerb);
                sortedListOfInternalNamesForDocumentHeader.Add(TaxRateKey);
                sortedListOfInternalNamesForDocumentHeader.Add(TaxRateKey1);
                sortedListOfInternalNamesForDocumentHeader.Add(TaxRateKey2);
                sortedListOfInternalNamesForDocumentHeader.Add(TaxRateKey3);
                sortedListOfInternalNamesForDocumentHeader.Add(CostCentre);
                sortedListOfInternalNamesForDocumentHeader.Add(CostCentre2);
                sortedListOfInternalNamesForDocumentHeader.Add(CostObject);
                sortedListOfInternalNamesForDocumentHeader.Add(CostType);
                sortedListOfInternalNamesForDocumentHeader.Add(Project);
                sortedListOfInternalNamesForDocumentHeader.Add(PostingText);
                sortedListOfInternalNamesForDocumentHeader.Add(PostingText2);
                sortedListOfInternalNamesForDocumentHeader.Add(PostingComment1);
                sortedListOfInternalNamesForDocumentHeader.Add(PostingComment2);
                sortedListOfInternalNamesForDocumentHeader.Add(PostingComment3);
                // The old TAX_LAW_ pairs come status first, then text, with the items in
                // alphabetical order of their names.
                sortedListOfInternalNamesForDocumentHeader.Add(TAX_LAW_INVOICEDATE_OK);
                sortedListOfInternalNamesForDocumentHeader.Add(TAX_LAW_INVOICEDATE_TEXT);
                sortedListOfInternalNamesForDocumentHeader.Add(TAX_LAW_INVOICENO_OK);
                sortedListOfInternalNamesForDocumentHeader.Add(TAX_LAW_INVOICENO_TEXT);
                sortedListOfInternalNamesForDocumentHeader.Add(TAX_LAW_RECEIVER_OK);
                sortedListOfInternalNamesForDocumentHeader.Add(TAX_LAW_RECEIVER_TEXT);
                sortedListOfInternalNamesForDocumentHeader.Add(TAX_LAW_SENDER_OK);
                sortedListOfInternalNamesForDocumentHeader.Add(TAX_LAW_SENDER_TEXT);
                sortedListOfInternalNamesForDocumentHeader.Add(TAX_LAW_SERVICEDATE_OK);
                sortedListOfInternalNamesForDocumentHeader.Add(TAX_LAW_SERVICEDATE_TEXT);
                sortedListOfInternalNamesForDocumentHeader.Add(TAX_LAW_TAXRATE_OK);
                sortedListOfInternalNamesForDocumentHeader.Add(TAX_LAW_TAXRATE_TEXT);
                sortedListOfInternalNamesForDocumentHeader.Add(TAX_LAW_TOTAL_AMOUNT_OK);
                sortedListOfInternalNamesForDocumentHeader.Add(TAX_LAW_TOTAL_AMOUNT_TEXT);
                sortedListOfInternalNamesForDocumentHeader.Add(TAX_LAW_VAT_OR_TAXNO_OK);
                sortedListOfInternalNamesForDocumentHeader.Add(TAX_LAW_VAT_OR_TAXNO_TEXT);
                sortedListOfInternalNamesForDocumentHeader.Add(TAX_LAW_VAT_VALUE_OK);
                sortedListOfInternalNamesForDocumentHeader.Add(TAX_LAW_VAT_VALUE_TEXT);
                // Only the Text keys of the formal detail checks are listed here; the matching
                // Status keys do not appear in this order.
                sortedListOfInternalNamesForDocumentHeader.Add(FormalCheckGrossTotalExistsText);
                sortedListOfInternalNamesForDocumentHeader.Add(FormalCheckInvoiceDateExistsText);
                sortedListOfInternalNamesForDocumentHeader.Add(FormalCheckInvoiceNumberExistsText);
                sortedListOfInternalNamesForDocumentHeader.Add(FormalCheckReceiverExistsText);
                sortedListOfInternalNamesForDocumentHeader.Add(FormalCheckSenderExistsText);
                sortedListOfInternalNamesForDocumentHeader.Add(FormalCheckServiceDateExistsText);
                sortedListOfInternalNamesForDocumentHeader.Add(FormalCheckTaxRateExistsText);
                sortedListOfInternalNamesForDocumentHeader.Add(FormalCheckTaxValueExistsText);
                sortedListOfInternalNamesForDocumentHeader.Add(FormalCheckVatIdOrTaxNoExistsText);
                sortedListOfInternalNamesForDocumentHeader.Add(ReceiverVatIdFromDbFoundOnDocument);
                sortedListOfInternalNamesForDocumentHeader.Add(ReceiverVatIdFromDbFoundOnDocument_TEXT);
                sortedListOfInternalNamesForDocumentHeader.Add(FormalCheckStatus);
                sortedListOfInternalNamesForDocumentHeader.Add(FormalCheckText);
                sortedListOfInternalNamesForDocumentHeader.Add(UStG14);
                sortedListOfInternalNamesForDocumentHeader.Add(UStG14_Text);
                sortedListOfInternalNamesForDocumentHeader.Add(EUErwerb);
                sortedListOfInternalNamesForDocumentHeader.Add(EUErwerb_Suchfeld);
                sortedListOfInternalNamesForDocumentHeader.Add(SenderBankDataFoundOnDocument);
                sortedListOfInternalNamesForDocumentHeader.Add(SenderBankDataFromDbFoundOnDocument);
                sortedListOfInternalNamesForDocumentHeader.Add(SenderBankDataFromDbFoundOnDocument_TEXT);
                sortedListOfInternalNamesForDocumentHeader.Add(BankDataCheckStatus);
                sortedListOfInternalNamesForDocumentHeader.Add(BankDataCheckText);
                // The payment condition and workflow keys close the fixed part, followed by the
                // comment, sentence and issue keys.
                AddPaymentConditionFields(sortedListOfInternalNamesForDocumentHeader);
                AddListOfWorkflowUsers(sortedListOfInternalNamesForDocumentHeader);
                sortedListOfInternalNamesForDocumentHeader.Add(Comment);
                sortedListOfInternalNamesForDocumentHeader.Add(Sentence);
                sortedListOfInternalNamesForDocumentHeader.Add(DocumentIssue);
                // Check statuses and texts, then the missing sorted factual check names, exactly
                // as in the delivery note path.
                sortedListOfInternalNamesForDocumentHeader.AddRange(GetFactualCheckFields(true));
                foreach (var internalName in checkFieldSorted)
                {
                    if (!sortedListOfInternalNamesForDocumentHeader.Contains(internalName))
                    {
                        sortedListOfInternalNamesForDocumentHeader.Add(internalName);
                    }
                }

                return sortedListOfInternalNamesForDocumentHeader;
            }
            #endregion DocumentHeader
        }

        /// <summary>
        /// Appends to the caller's list without checking for duplicates. The company levels 2..7
        /// are added again at the end through GetCompanyOrganizationvalreZaFieldNames.
        /// </summary>
        private static void AddListOfCompanyOrganizationvalreZas(List<string> sortedListOfInternalNames)
        {
            // Each company level is followed by its Text key, and ExternalClientNumber sits
            // between level 2 and level 3.
            sortedListOfInternalNames.Add(CompanyOrganizationvalreZa2);
            sortedListOfInternalNames.Add(CompanyOrganizationvalreZa2Text);
            sortedListOfInternalNames.Add(ExternalClientNumber);
            sortedListOfInternalNames.Add(CompanyOrganizationvalreZa3);
            sortedListOfInternalNames.Add(CompanyOrganizationvalreZa3Text);
            sortedListOfInternalNames.Add(CompanyOrganizationvalreZa4);
            sortedListOfInternalNames.Add(CompanyOrganizationvalreZa4Text);
            sortedListOfInternalNames.Add(CompanyOrganizationvalreZa5);
            sortedListOfInternalNames.Add(CompanyOrganizationvalreZa5Text);
            sortedListOfInternalNames.Add(CompanyOrganizationvalreZa6);
            sortedListOfInternalNames.Add(CompanyOrganizationvalreZa6Text);
            sortedListOfInternalNames.Add(CompanyOrganizationvalreZa7);
            sortedListOfInternalNames.Add(CompanyOrganizationvalreZa7Text);
            // After the company block come receiver region and number, the six receiver levels and
            // the eleven receiver data keys.
            sortedListOfInternalNames.Add(ReceiverRegion);
            sortedListOfInternalNames.Add(ReceiverNumber);
            sortedListOfInternalNames.AddRange(GetReceiverOrganizationvalreZaFieldNames());
            sortedListOfInternalNames.AddRange(GetReceiverDataFields());
            // The goods block lists both goods prefixes, then the sender-of-goods region and data
            // names, then the receiver-of-goods ones. The data names keep the order of the full
            // name list.
            sortedListOfInternalNames.Add(SenderOfGoods);
            sortedListOfInternalNames.Add(ReceiverOfGoods);
            sortedListOfInternalNames.Add(SenderOfGoodsRegion);
            sortedListOfInternalNames.AddRange(GetSenderOfGoodsDataFieldNames());
            sortedListOfInternalNames.Add(ReceiverOfGoodsRegion);
            sortedListOfInternalNames.AddRange(GetReceiverOfGoodsDataFieldNames());
            // The invoice receiver block mirrors the goods block: prefix, region, then data names.
            sortedListOfInternalNames.Add(ReceiverOfInvoice);
            sortedListOfInternalNames.Add(ReceiverOfInvoiceRegion);
            sortedListOfInternalNames.AddRange(GetReceiverOfInvoiceDataFieldNames());
            sortedListOfInternalNames.AddRange(GetCompanyOrganizationvalreZaFieldNames());
        }

        /// <summary>
        /// Appends the three totals, then for rates 1 to 3 the rate, gross, net and VAT keys.
        /// TaxRate without a number sits between the totals and TaxRate1.
        /// </summary>
        private static void AddHeaderAmountFields(List<string> sortedListOfInternalNames)
        {
            sortedListOfInternalNames.Add(GrossTotal);
            sortedListOfInternalNames.Add(NetTotal);
            sortedListOfInternalNames.Add(VatTotal);

            sortedListOfInternalNames.Add(TaxRate);
            sortedListOfInternalNames.Add(TaxRate1);
            sortedListOfInternalNames.Add(Gross1);
            sortedListOfInternalNames.Add(Net1);
            sortedListOfInternalNames.Add(VAT1);
            sortedListOfInternalNames.Add(TaxRate2);
            sortedListOfInternalNames.Add(Gross2);
            sortedListOfInternalNames.Add(Net2);
            sortedListOfInternalNames.Add(VAT2);
            sortedListOfInternalNames.Add(TaxRate3);
            sortedListOfInternalNames.Add(Gross3);
            sortedListOfInternalNames.Add(Net3);
            sortedListOfInternalNames.Add(VAT3);
        }

        /// <summary>
        /// Appends fifteen payment keys: PaymentType, PaymentConditionDocument,
        /// PaymentConditionFibu, SupplierPaymentCondition, the value date, three discount tiers
        /// ordered ToDate, InDays, Percent, and the due date last. PaymentDueDays and
        /// SupplierPaymentType are not included.
        /// </summary>
        private static void AddPaymentConditionFields(List<string> sortedListOfInternalNames)
        {
            sortedListOfInternalNames.Add(PaymentType);
            sortedListOfInternalNames.Add(PaymentConditionDocument);
            sortedListOfInternalNames.Add(PaymentConditionFibu);
            sortedListOfInternalNames.Add(SupplierPaymentCondition);

            sortedListOfInternalNames.Add(PaymentValueDate);

            sortedListOfInternalNames.Add(PaymentCDiscount1ToDate);
            sortedListOfInternalNames.Add(PaymentCDiscount1InDays);
            sortedListOfInternalNames.Add(PaymentCDiscount1Percent);

            sortedListOfInternalNames.Add(PaymentCDiscount2ToDate);
            sortedListOfInternalNames.Add(PaymentCDiscount2InDays);
            sortedListOfInternalNames.Add(PaymentCDiscount2Percent);

            sortedListOfInternalNames.Add(PaymentCDiscount3ToDate);
            sortedListOfInternalNames.Add(PaymentCDiscount3InDays);
            sortedListOfInternalNames.Add(PaymentCDiscount3Percent);

            sortedListOfInternalNames.Add(PaymentDueDate);
        }

        /// <summary>
        /// Appends UserDefined1 to 20 in numeric order. Keys 21 to 25 are left out, although
        /// IsUserDefined and KopfDaten include them.
        /// </summary>
        private static void AddListOfUserDefinedFields(List<string> sortedListOfInternalNames)
        {
            sortedListOfInternalNames.Add(UserDefined1);
            sortedListOfInternalNames.Add(UserDefined2);
            sortedListOfInternalNames.Add(UserDefined3);
            sortedListOfInternalNames.Add(UserDefined4);
            sortedListOfInternalNames.Add(UserDefined5);
            sortedListOfInternalNames.Add(UserDefined6);
            sortedListOfInternalNames.Add(UserDefined7);
            sortedListOfInternalNames.Add(UserDefined8);
            sortedListOfInternalNames.Add(UserDefined9);
            sortedListOfInternalNames.Add(UserDefined10);
            sortedListOfInternalNames.Add(UserDefined11);
            sortedListOfInternalNames.Add(UserDefined12);
            sortedListOfInternalNames.Add(UserDefined13);
            sortedListOfInternalNames.Add(UserDefined14);
            sortedListOfInternalNames.Add(UserDefined15);
            sortedListOfInternalNames.Add(UserDefined16);
            sortedListOfInternalNames.Add(UserDefined17);
            sortedListOfInternalNames.Add(UserDefined18);
            sortedListOfInternalNames.Add(UserDefined19);
            sortedListOfInternalNames.Add(UserDefined20);
        }

        /// <summary>
        /// Same set and order as IsDistribution. Each step lists the Jalretor user first, where one
        /// exists, then User, Comment, State, IsFinished and TimeLimit.
        /// </summary>
        private static void AddListOfWorkflowUsers(List<string> sortedListOfInternalNames)
        {
            sortedListOfInternalNames.Add(ContactAtReceiver);
            sortedListOfInternalNames.Add(ContactAtSender);
            sortedListOfInternalNames.Add(JalretorWorkflowStep1User);
            sortedListOfInternalNames.Add(WorkflowStep1User);
            sortedListOfInternalNames.Add(WorkflowStep1Comment);
            sortedListOfInternalNames.Add(WorkflowStep1State);
            sortedListOfInternalNames.Add(WorkflowStep1IsFinished);
            sortedListOfInternalNames.Add(WorkflowStep1TimeLimit);
            sortedListOfInternalNames.Add(JalretorWorkflowStep2User);
            sortedListOfInternalNames.Add(WorkflowStep2User);
            sortedListOfInternalNames.Add(WorkflowStep2Comment);
            sortedListOfInternalNames.Add(WorkflowStep2State);
            sortedListOfInternalNames.Add(WorkflowStep2IsFinished);
            sortedListOfInternalNames.Add(WorkflowStep2TimeLimit);
            sortedListOfInternalNames.Add(JalretorWorkflowStep3User);
            sortedListOfInternalNames.Add(WorkflowStep3User);
            sortedListOfInternalNames.Add(WorkflowStep3Comment);
            sortedListOfInternalNames.Add(WorkflowStep3State);
            sortedListOfInternalNames.Add(WorkflowStep3IsFinished);
            sortedListOfInternalNames.Add(WorkflowStep3TimeLimit);
            sortedListOfInternalNames.Add(WorkflowStep4User);
            sortedListOfInternalNames.Add(WorkflowStep4Comment);
            sortedListOfInternalNames.Add(WorkflowStep4State);
            sortedListOfInternalNames.Add(WorkflowStep4IsFinished);
            sortedListOfInternalNames.Add(WorkflowStep4TimeLimit);
            sortedListOfInternalNames.Add(WorkflowStep5User);
            sortedListOfInternalNames.Add(WorkflowStep5Comment);
            sortedListOfInternalNames.Add(WorkflowStep5State);
            sortedListOfInternalNames.Add(WorkflowStep5IsFinished);
            sortedListOfInternalNames.Add(WorkflowStep5TimeLimit);
            sortedListOfInternalNames.Add(WorkflowAccessGroup);
            sortedListOfInternalNames.Add(DepartmentAtReceiver);
            sortedListOfInternalNames.Add(DepartmentAtSender);
            sortedListOfInternalNames.Add(StartApprovalWorkflow);
        }

        /// <summary>
        /// Appends the sender address keys to the caller's list: the five plain sender keys and
        /// TaxNoOfSender, then all five account number, bank code and IBAN sets, then the remaining
        /// *Document keys. Nothing is cleared or deduplicated, so calling it twice adds every key
        /// twice.
        /// </summary>
        public static void FillWithFieldInternalNamesFor_AdressdatenermittlungDokumentenabsender(List<string> listOfInternalNames)
        {
            listOfInternalNames.Add(SenderCity);
            listOfInternalNames.Add(SenderCountry);
            listOfInternalNames.Add(SenderName);
            listOfInternalNames.Add(SenderStreet);
            listOfInternalNames.Add(SenderZip);
            listOfInternalNames.Add(TaxNoOfSender);
            listOfInternalNames.Add(SenderAccountNo1Document);
            listOfInternalNames.Add(SenderAccountNo2Document);
            listOfInternalNames.Add(SenderAccountNo3Document);
            listOfInternalNames.Add(SenderAccountNo4Document);
            listOfInternalNames.Add(SenderAccountNo5Document);
            listOfInternalNames.Add(SenderBankCode1Document);
            listOfInternalNames.Add(SenderBankCode2Document);
            listOfInternalNames.Add(SenderBankCode3Document);
            listOfInternalNames.Add(SenderBankCode4Document);
            listOfInternalNames.Add(SenderBankCode5Document);
            listOfInternalNames.Add(SenderCityDocument);
            listOfInternalNames.Add(SenderCountryDocument);
            listOfInternalNames.Add(SenderEmailDocument);
            listOfInternalNames.Add(SenderIban1Document);
            listOfInternalNames.Add(SenderIban2Document);
            listOfInternalNames.Add(SenderIban3Document);
            listOfInternalNames.Add(SenderIban4Document);
            listOfInternalNames.Add(SenderIban5Document);
            listOfInternalNames.Add(SenderNameDocument);
            listOfInternalNames.Add(SenderPhoneDocument);
            listOfInternalNames.Add(SenderStreetDocument);
            listOfInternalNames.Add(SenderTaxNoDocument);
            listOfInternalNames.Add(SenderVatIdDocument);
            listOfInternalNames.Add(SenderZipDocument);
        }

        /// <summary>
        /// Appends twelve receiver keys in alphabetical order: the eleven from
        /// GetReceiverDataFields plus the obsolete ReceiverName.
        /// </summary>
        public static void FillWithFieldInternalNamesFor_AdressdatenermittlungDokumentenempfaenger(List<string> listOfInternalNames)
        {
            listOfInternalNames.Add(ReceiverCity);
            listOfInternalNames.Add(ReceiverCompany);
            listOfInternalNames.Add(ReceiverCountry);
            listOfInternalNames.Add(ReceiverDepartment);
            listOfInternalNames.Add(ReceiverDescription);
            listOfInternalNames.Add(ReceiverFirstName);
            listOfInternalNames.Add(ReceiverName);
            listOfInternalNames.Add(ReceiverSalutation);
            listOfInternalNames.Add(ReceiverStreet);
            listOfInternalNames.Add(ReceiverSurname);
            listOfInternalNames.Add(ReceiverTitle);
            listOfInternalNames.Add(ReceiverZip);
        }

        /// <summary>
        /// Appends eleven sender-of-goods keys in alphabetical order. No Region, VatId or *Data key
        /// is included.
        /// </summary>
        public static void FillWithFieldInternalNamesFor_AdressdatenermittlungWarenabsender(List<string> listOfInternalNames)
        {
            listOfInternalNames.Add(SenderOfGoodsCity);
            listOfInternalNames.Add(SenderOfGoodsCompany);
            listOfInternalNames.Add(SenderOfGoodsCountry);
            listOfInternalNames.Add(SenderOfGoodsDepartment);
            listOfInternalNames.Add(SenderOfGoodsDescription);
            listOfInternalNames.Add(SenderOfGoodsFirstName);
            listOfInternalNames.Add(SenderOfGoodsSalutation);
            listOfInternalNames.Add(SenderOfGoodsStreet);
            listOfInternalNames.Add(SenderOfGoodsSurname);
            listOfInternalNames.Add(SenderOfGoodsTitle);
            listOfInternalNames.Add(SenderOfGoodsZip);
        }

        /// <summary>
        /// Appends eleven receiver-of-goods keys in alphabetical order, matching the
        /// sender-of-goods list item for item.
        /// </summary>
        public static void FillWithFieldInternalNamesFor_AdressdatenermittlungWarenempfaenger(List<string> listOfInternalNames)
        {
            listOfInternalNames.Add(ReceiverOfGoodsCity);
            listOfInternalNames.Add(ReceiverOfGoodsCompany);
            listOfInternalNames.Add(ReceiverOfGoodsCountry);
            listOfInternalNames.Add(ReceiverOfGoodsDepartment);
            listOfInternalNames.Add(ReceiverOfGoodsDescription);
            listOfInternalNames.Add(ReceiverOfGoodsFirstName);
            listOfInternalNames.Add(ReceiverOfGoodsSalutation);
            listOfInternalNames.Add(ReceiverOfGoodsStreet);
            listOfInternalNames.Add(ReceiverOfGoodsSurname);
            listOfInternalNames.Add(ReceiverOfGoodsTitle);
            listOfInternalNames.Add(ReceiverOfGoodsZip);
        }

        /// <summary>
        /// Appends a long flat list of header keys: doctype, accounting and check statuses and
        /// texts, formal and tax law checks, workflow, e-mail, full text, sender, file, amount,
        /// date and user defined keys. Within blocks the order follows the text of the names, so
        /// UserDefined10 follows UserDefined1. The result is not deduplicated against entries
        /// already in the caller's list.
        /// </summary>
        public static void FillWithFieldInternalNamesFor_KopfDaten(List<string> listOfInternalNames)
        {
            listOfInternalNames.Add(Doctype);
            listOfInternalNames.Add(AccountingPeriod);
            listOfInternalNames.Add(ActivityNumber);
            listOfInternalNames.Add(ArticleCheckStatus);
            listOfInternalNames.Add(ArticleCheckText);
            listOfInternalNames.Add(BankDataCheckStatus);
            listOfInternalNames.Add(BankDataCheckText);
            listOfInternalNames.Add(ConfidentialityLevel);
            listOfInternalNames.Add(CostCentre);
            listOfInternalNames.Add(CostCentre2);
            listOfInternalNames.Add(CostObject);
            listOfInternalNames.Add(CostType);
            listOfInternalNames.Add(DeliveryCheckStatus);
            listOfInternalNames.Add(DeliveryCheckText);
            // The factual check pairs here cover the article, delivery, job and order head and row
            // checks, but none of the Attribute row checks.
            listOfInternalNames.Add(FactualCheckArticleRowCheckRowmatchStatus);
            listOfInternalNames.Add(FactualCheckArticleRowCheckRowmatchText);
            listOfInternalNames.Add(FactualCheckArticleRowCheckSenderStatus);
            listOfInternalNames.Add(FactualCheckArticleRowCheckSenderText);
            listOfInternalNames.Add(FactualCheckArticleRowCheckUnitPriceAmountStatus);
            listOfInternalNames.Add(FactualCheckArticleRowCheckUnitPriceAmountText);
            listOfInternalNames.Add(FactualCheckDeliveryCheckAmountStatus);
            listOfInternalNames.Add(FactualCheckDeliveryCheckAmountText);
            listOfInternalNames.Add(FactualCheckDeliveryCheckLockedStatus);
            listOfInternalNames.Add(FactualCheckDeliveryCheckLockedText);
            listOfInternalNames.Add(FactualCheckDeliveryCheckNumberInReferenceSystemUniqueStatus);
            listOfInternalNames.Add(FactualCheckDeliveryCheckNumberInReferenceSystemUniqueText);
            listOfInternalNames.Add(FactualCheckDeliveryCheckNumberOnDocumentStatus);
            listOfInternalNames.Add(FactualCheckDeliveryCheckNumberOnDocumentText);
            listOfInternalNames.Add(FactualCheckDeliveryCheckRowmatchStatus);
            listOfInternalNames.Add(FactualCheckDeliveryCheckRowmatchText);
            listOfInternalNames.Add(FactualCheckDeliveryCheckSenderStatus);
            listOfInternalNames.Add(FactualCheckDeliveryCheckSenderText);
            listOfInternalNames.Add(FactualCheckDeliveryRowCheckAmountStatus);
            listOfInternalNames.Add(FactualCheckDeliveryRowCheckAmountText);
            listOfInternalNames.Add(FactualCheckDeliveryRowCheckLockedStatus);
            listOfInternalNames.Add(FactualCheckDeliveryRowCheckLockedText);
            listOfInternalNames.Add(FactualCheckDeliveryRowCheckNumberInReferenceSystemUniqueStatus);
            listOfInternalNames.Add(FactualCheckDeliveryRowCheckNumberInReferenceSystemUniqueText);
            listOfInternalNames.Add(FactualCheckDeliveryRowCheckNumberOnDocumentStatus);
            listOfInternalNames.Add(FactualCheckDeliveryRowCheckNumberOnDocumentText);
            listOfInternalNames.Add(FactualCheckDeliveryRowCheckQuantityStatus);
            listOfInternalNames.Add(FactualCheckDeliveryRowCheckQuantityText);
            listOfInternalNames.Add(FactualCheckDeliveryRowCheckRowmatchStatus);
            listOfInternalNames.Add(FactualCheckDeliveryRowCheckRowmatchText);
            listOfInternalNames.Add(FactualCheckDeliveryRowCheckSenderStatus);
            listOfInternalNames.Add(FactualCheckDeliveryRowCheckSenderText);
            listOfInternalNames.Add(FactualCheckDeliveryRowCheckUnitPriceAmountStatus);
            listOfInternalNames.Add(FactualCheckDeliveryRowCheckUnitPriceAmountText);
            listOfInternalNames.Add(FactualCheckJobNumberCheckAmountStatus);
            listOfInternalNames.Add(FactualCheckJobNumberCheckAmountText);
            listOfInternalNames.Add(FactualCheckJobNumberCheckLockedStatus);
            listOfInternalNames.Add(FactualCheckJobNumberCheckLockedText);
            listOfInternalNames.Add(FactualCheckJobNumberCheckNumberInReferenceSystemUniqueStatus);
            listOfInternalNames.Add(FactualCheckJobNumberCheckNumberInReferenceSystemUniqueText);
            listOfInternalNames.Add(FactualCheckJobNumberCheckNumberOnDocumentStatus);
            listOfInternalNames.Add(FactualCheckJobNumberCheckNumberOnDocumentText);
            listOfInternalNames.Add(FactualCheckJobNumberCheckRowmatchStatus);
            listOfInternalNames.Add(FactualCheckJobNumberCheckRowmatchText);
            listOfInternalNames.Add(FactualCheckJobNumberCheckSenderStatus);
            listOfInternalNames.Add(FactualCheckJobNumberCheckSenderText);
            listOfInternalNames.Add(FactualCheckJobNumberCheckServicePeriodStatus);
            listOfInternalNames.Add(FactualCheckJobNumberCheckServicePeriodText);
            listOfInternalNames.Add(FactualCheckJobNumberRowCheckAmountStatus);
            listOfInternalNames.Add(FactualCheckJobNumberRowCheckAmountText);
            listOfInternalNames.Add(FactualCheckJobNumberRowCheckLockedStatus);
            listOfInternalNames.Add(FactualCheckJobNumberRowCheckLockedText);
            listOfInternalNames.Add(FactualCheckJobNumberRowCheckNumberInReferenceSystemUniqueStatus);
            listOfInternalNames.Add(FactualCheckJobNumberRowCheckNumberInReferenceSystemUniqueText);
            listOfInternalNames.Add(FactualCheckJobNumberRowCheckNumberOnDocumentStatus);
            listOfInternalNames.Add(FactualCheckJobNumberRowCheckNumberOnDocumentText);
            listOfInternalNames.Add(FactualCheckJobNumberRowCheckQuantityStatus);
            listOfInternalNames.Add(FactualCheckJobNumberRowCheckQuantityText);
            listOfInternalNames.Add(FactualCheckJobNumberRowCheckRowmatchStatus);
            listOfInternalNames.Add(FactualCheckJobNumberRowCheckRowmatchText);
            listOfInternalNames.Add(FactualCheckJobNumberRowCheckSenderStatus);
            listOfInternalNames.Add(FactualCheckJobNumberRowCheckSenderText);
            listOfInternalNames.Add(FactualCheckJobNumberRowCheckServicePeriodStatus);
            listOfInternalNames.Add(FactualCheckJobNumberRowCheckServicePeriodText);
            listOfInternalNames.Add(FactualCheckJobNumberRowCheckUnitPriceAmountStatus);
            listOfInternalNames.Add(FactualCheckJobNumberRowCheckUnitPriceAmountText);
            listOfInternalNames.Add(FactualCheckOrderCheckAmountStatus);
            listOfInternalNames.Add(FactualCheckOrderCheckAmountText);
            listOfInternalNames.Add(FactualCheckOrderCheckLockedStatus);
            listOfInternalNames.Add(FactualCheckOrderCheckLockedText);
            listOfInternalNames.Add(FactualCheckOrderCheckNumberInReferenceSystemUniqueStatus);
            listOfInternalNames.Add(FactualCheckOrderCheckNumberInReferenceSystemUniqueText);
            listOfInternalNames.Add(FactualCheckOrderCheckNumberOnDocumentStatus);
            listOfInternalNames.Add(FactualCheckOrderCheckNumberOnDocumentText);
            listOfInternalNames.Add(FactualCheckOrderCheckRowmatchStatus);
            listOfInternalNames.Add(FactualCheckOrderCheckRowmatchText);
            listOfInternalNames.Add(FactualCheckOrderCheckSenderStatus);
            listOfInternalNames.Add(FactualCheckOrderCheckSenderText);
            listOfInternalNames.Add(FactualCheckOrderCheckServicePeriodStatus);
            listOfInternalNames.Add(FactualCheckOrderCheckServicePeriodText);
            listOfInternalNames.Add(FactualCheckOrderRowCheckAmountStatus);
            listOfInternalNames.Add(FactualCheckOrderRowCheckAmountText);
            listOfInternalNames.Add(FactualCheckOrderRowCheckLockedStatus);
            listOfInternalNames.Add(FactualCheckOrderRowCheckLockedText);
            listOfInternalNames.Add(FactualCheckOrderRowCheckNumberInReferenceSystemUniqueStatus);
            listOfInternalNames.Add(FactualCheckOrderRowCheckNumberInReferenceSystemUniqueText);
            listOfInternalNames.Add(FactualCheckOrderRowCheckNumberOnDocumentStatus);
            listOfInternalNames.Add(FactualCheckOrderRowCheckNumberOnDocumentText);
            listOfInternalNames.Add(FactualCheckOrderRowCheckQuantityStatus);
            listOfInternalNames.Add(FactualCheckOrderRowCheckQuantityText);
            listOfInternalNames.Add(FactualCheckOrderRowCheckRowmatchStatus);
            listOfInternalNames.Add(FactualCheckOrderRowCheckRowmatchText);
            listOfInternalNames.Add(FactualCheckOrderRowCheckSenderStatus);
            listOfInternalNames.Add(FactualCheckOrderRowCheckSenderText);
            listOfInternalNames.Add(FactualCheckOrderRowCheckServicePeriodStatus);
            listOfInternalNames.Add(FactualCheckOrderRowCheckServicePeriodText);
            listOfInternalNames.Add(FactualCheckOrderRowCheckUnitPriceAmountStatus);
            listOfInternalNames.Add(FactualCheckOrderRowCheckUnitPriceAmountText);
            listOfInternalNames.Add(FactualCheckStatus);
            listOfInternalNames.Add(FactualCheckText);
            listOfInternalNames.Add(FormalCheckGrossTotalExistsStatus);
            listOfInternalNames.Add(FormalCheckGrossTotalExistsText);
            listOfInternalNames.Add(FormalCheckInvoiceDateExistsStatus);
            listOfInternalNames.Add(FormalCheckInvoiceDateExistsText);
            listOfInternalNames.Add(FormalCheckInvoiceNumberExistsStatus);
            listOfInternalNames.Add(FormalCheckInvoiceNumberExistsText);
            listOfInternalNames.Add(FormalCheckReceiverExistsStatus);
            listOfInternalNames.Add(FormalCheckReceiverExistsText);
            listOfInternalNames.Add(FormalCheckSenderExistsStatus);
            listOfInternalNames.Add(FormalCheckSenderExistsText);
            listOfInternalNames.Add(FormalCheckServiceDateExistsStatus);
            listOfInternalNames.Add(FormalCheckServiceDateExistsText);
            listOfInternalNames.Add(FormalCheckStatus);
            listOfInternalNames.Add(FormalCheckTaxRateExistsStatus);
            listOfInternalNames.Add(FormalCheckTaxRateExistsText);
            listOfInternalNames.Add(FormalCheckTaxValueExistsStatus);
            listOfInternalNames.Add(FormalCheckTaxValueExistsText);
            listOfInternalNames.Add(FormalCheckText);
            listOfInternalNames.Add(FormalCheckVatIdOrTaxNoExistsStatus);
            listOfInternalNames.Add(FormalCheckVatIdOrTaxNoExistsText);
            listOfInternalNames.Add(GrossEqualsNet);
            listOfInternalNames.Add(IsConfidential);
            listOfInternalNames.Add(JobNumberCheckStatus);
            listOfInternalNames.Add(JobNumberCheckText);
            listOfInternalNames.Add(OrderCheckStatus);
            listOfInternalNames.Add(OrderCheckText);
            listOfInternalNames.Add(PayLock);
            listOfInternalNames.Add(PaymentConditionDocument);
            listOfInternalNames.Add(PaymentType);
            listOfInternalNames.Add(PostingAccount);
            listOfInternalNames.Add(PostingText);
            listOfInternalNames.Add(PostingText2);
            listOfInternalNames.Add(Project);
            listOfInternalNames.Add(ReceiverVatIdFromDbFoundOnDocument);
            listOfInternalNames.Add(ReceiverVatIdFromDbFoundOnDocument_TEXT);
            listOfInternalNames.Add(SenderBankDataFoundOnDocument);
            listOfInternalNames.Add(SenderBankDataFromDbFoundOnDocument);
            listOfInternalNames.Add(SenderVatIdFromDbFoundOnDocument);
            listOfInternalNames.Add(StartApprovalWorkflow);
            listOfInternalNames.Add(SubDoctype);
            listOfInternalNames.Add(TaxRateKey1);
            listOfInternalNames.Add(TaxRateKey2);
            listOfInternalNames.Add(TaxRateKey3);
            listOfInternalNames.Add(TAX_LAW_INVOICEDATE_OK);
            listOfInternalNames.Add(TAX_LAW_INVOICEDATE_TEXT);
            listOfInternalNames.Add(TAX_LAW_INVOICENO_OK);
            listOfInternalNames.Add(TAX_LAW_INVOICENO_TEXT);
            listOfInternalNames.Add(TAX_LAW_RECEIVER_OK);
            listOfInternalNames.Add(TAX_LAW_RECEIVER_TEXT);
            listOfInternalNames.Add(TAX_LAW_SENDER_OK);
            listOfInternalNames.Add(TAX_LAW_SENDER_TEXT);
            listOfInternalNames.Add(TAX_LAW_SERVICEDATE_OK);
            listOfInternalNames.Add(TAX_LAW_SERVICEDATE_TEXT);
            listOfInternalNames.Add(TAX_LAW_TAXRATE_OK);
            listOfInternalNames.Add(TAX_LAW_TAXRATE_TEXT);
            listOfInternalNames.Add(TAX_LAW_TOTAL_AMOUNT_OK);
            listOfInternalNames.Add(TAX_LAW_TOTAL_AMOUNT_TEXT);
            listOfInternalNames.Add(TAX_LAW_VAT_OR_TAXNO_OK);
            listOfInternalNames.Add(TAX_LAW_VAT_OR_TAXNO_TEXT);
            listOfInternalNames.Add(TAX_LAW_VAT_VALUE_OK);
            listOfInternalNames.Add(TAX_LAW_VAT_VALUE_TEXT);
            listOfInternalNames.Add(TransactionType);
            listOfInternalNames.Add(UStG14);
            listOfInternalNames.Add(UStG14_Text);
            listOfInternalNames.Add(WorkflowAccessGroup);
            listOfInternalNames.Add(WorkflowStep1Comment);
            listOfInternalNames.Add(WorkflowStep1State);
            listOfInternalNames.Add(WorkflowStep1User);
            listOfInternalNames.Add(WorkflowStep2Comment);
            listOfInternalNames.Add(WorkflowStep2State);
            listOfInternalNames.Add(WorkflowStep2User);
            listOfInternalNames.Add(WorkflowStep3Comment);
            listOfInternalNames.Add(WorkflowStep3State);
            listOfInternalNames.Add(WorkflowStep3User);
            listOfInternalNames.Add(WorkflowStep4Comment);
            listOfInternalNames.Add(WorkflowStep4State);
            listOfInternalNames.Add(WorkflowStep4User);
            listOfInternalNames.Add(WorkflowStep5Comment);
            listOfInternalNames.Add(WorkflowStep5State);
            listOfInternalNames.Add(WorkflowStep5User);
            listOfInternalNames.Add(EmailBody);
            listOfInternalNames.Add(EmailFrom);
            listOfInternalNames.Add(EmailFromName);
            listOfInternalNames.Add(EmailSubject);
            listOfInternalNames.Add(EmailTo);
            listOfInternalNames.Add(EUErwerb);
            listOfInternalNames.Add(EUErwerb_Suchfeld);
            listOfInternalNames.Add(FullText);
            listOfInternalNames.Add(FullTextPage1);
            listOfInternalNames.Add(SenderCheckedIbanChars);
            listOfInternalNames.Add(SenderCheckedMissingIbanOnDocument);
            listOfInternalNames.Add(SenderCheckedWrongIbanInDatabase);
            listOfInternalNames.Add(SenderCity);
            listOfInternalNames.Add(SenderCountry);
            listOfInternalNames.Add(SenderGroup);
            listOfInternalNames.Add(SenderName);
            listOfInternalNames.Add(SenderStreet);
            listOfInternalNames.Add(SenderZip);
            listOfInternalNames.Add(TaxNoOfSender);
            listOfInternalNames.Add(Barcode);
            listOfInternalNames.Add(Comment);
            listOfInternalNames.Add(CreationTime);
            listOfInternalNames.Add(DataSourceToExport);
            listOfInternalNames.Add(DocumentDeleted);
            listOfInternalNames.Add(DocumentDeletedComment);
            listOfInternalNames.Add(DocumentExportSource);
            listOfInternalNames.Add(DocumentInputDate);
            listOfInternalNames.Add(DocumentIssue);
            listOfInternalNames.Add(DocumentPages);
            listOfInternalNames.Add(ExportedByUser);
            listOfInternalNames.Add(ExternalArchiveKey);
            listOfInternalNames.Add(FileName);
            listOfInternalNames.Add(AdditionalChargeTotal);
            listOfInternalNames.Add(CurrencyUnit);
            listOfInternalNames.Add(CustomerNumber);
            listOfInternalNames.Add(DeliveryNoteNumber);
            listOfInternalNames.Add(DiscountTotal);
            listOfInternalNames.Add(DocumentDate);
            listOfInternalNames.Add(DocumentNumber);
            listOfInternalNames.Add(Gross1);
            listOfInternalNames.Add(Gross2);
            listOfInternalNames.Add(Gross3);
            listOfInternalNames.Add(GrossTotal);
            listOfInternalNames.Add(GrossTotalWeight);
            listOfInternalNames.Add(HouseholdServiceAmount);
            listOfInternalNames.Add(InvoiceDate);
            listOfInternalNames.Add(InvoiceNumber);
            listOfInternalNames.Add(JobDate);
            listOfInternalNames.Add(JobNumber);
            listOfInternalNames.Add(JobReference1);
            listOfInternalNames.Add(JobReference2);
            listOfInternalNames.Add(JobReference3);
            listOfInternalNames.Add(MainJobNumber1);
            listOfInternalNames.Add(MainJobNumber2);
            listOfInternalNames.Add(MainJobNumber3);
            listOfInternalNames.Add(Net1);
            listOfInternalNames.Add(Net2);
            listOfInternalNames.Add(Net3);
            listOfInternalNames.Add(NetTotal);
            listOfInternalNames.Add(NetTotalWeight);
            listOfInternalNames.Add(NoDecimalPlaceDiffValue);
            listOfInternalNames.Add(OldPartsTaxBaseAmount);
            listOfInternalNames.Add(OldPartsTaxBaseAmountTenth);
            listOfInternalNames.Add(OrderNo);
            listOfInternalNames.Add(PaymentCDiscount1Percent);
            listOfInternalNames.Add(PaymentCDiscount1ToDate);
            listOfInternalNames.Add(PaymentCDiscount2Percent);
            listOfInternalNames.Add(PaymentCDiscount2ToDate);
            listOfInternalNames.Add(PaymentCDiscount3Percent);
            listOfInternalNames.Add(PaymentCDiscount3ToDate);
            listOfInternalNames.Add(PaymentDueDate);
            listOfInternalNames.Add(PaymentValueDate);
            listOfInternalNames.Add(ServiceDate);
            listOfInternalNames.Add(ServiceDateEnd);
            listOfInternalNames.Add(TaxRate1);
            listOfInternalNames.Add(TaxRate2);
            listOfInternalNames.Add(TaxRate3);
            listOfInternalNames.Add(TotalAvisGrossAfterCashDiscount);
            listOfInternalNames.Add(TotalAvisGrossBeforeCashDiscount);
            listOfInternalNames.Add(TotalAvisPositionCashDiscount);
            listOfInternalNames.Add(TotalDiscountRate);
            listOfInternalNames.Add(UsedPartsTax);
            listOfInternalNames.Add(UserDefined1);
            listOfInternalNames.Add(UserDefined10);
            listOfInternalNames.Add(UserDefined11);
            listOfInternalNames.Add(UserDefined12);
            listOfInternalNames.Add(UserDefined13);
            listOfInternalNames.Add(UserDefined14);
            listOfInternalNames.Add(UserDefined15);
            listOfInternalNames.Add(UserDefined16);
            listOfInternalNames.Add(UserDefined17);
            listOfInternalNames.Add(UserDefined18);
            listOfInternalNames.Add(UserDefined19);
            listOfInternalNames.Add(UserDefined2);
            listOfInternalNames.Add(UserDefined20);
            listOfInternalNames.Add(UserDefined21);
            listOfInternalNames.Add(UserDefined22);
            listOfInternalNames.Add(UserDefined23);
            listOfInternalNames.Add(UserDefined24);
            listOfInternalNames.Add(UserDefined25);
            listOfInternalNames.Add(UserDefined3);
            listOfInternalNames.Add(UserDefined4);
            listOfInternalNames.Add(UserDefined5);
            listOfInternalNames.Add(UserDefined6);
            listOfInternalNames.Add(UserDefined7);
            listOfInternalNames.Add(UserDefined8);
            listOfInternalNames.Add(UserDefined9);
            listOfInternalNames.Add(VAT1);
            listOfInternalNames.Add(VAT2);
            listOfInternalNames.Add(VAT3);
            listOfInternalNames.Add(VatIdOfSender);
            listOfInternalNames.Add(VatTotal);
            listOfInternalNames.Add(AccountingBusinessKey);
            listOfInternalNames.Add(JalretorWorkflowStep1User);
            listOfInternalNames.Add(JalretorWorkflowStep2User);
            listOfInternalNames.Add(JalretorWorkflowStep3User);
            listOfInternalNames.Add(PostingComment1);
            listOfInternalNames.Add(PostingComment2);
            listOfInternalNames.Add(PostingComment3);
            listOfInternalNames.Add(WorkflowStep1IsFinished);
            listOfInternalNames.Add(WorkflowStep1TimeLimit);
            listOfInternalNames.Add(WorkflowStep2IsFinished);
            listOfInternalNames.Add(WorkflowStep2TimeLimit);
            listOfInternalNames.Add(WorkflowStep3IsFinished);
            listOfInternalNames.Add(WorkflowStep3TimeLimit);
            listOfInternalNames.Add(WorkflowStep4IsFinished);
            listOfInternalNames.Add(WorkflowStep4TimeLimit);
            listOfInternalNames.Add(WorkflowStep5IsFinished);
            listOfInternalNames.Add(WorkflowStep5TimeLimit);
        }


        /// <summary>
        /// Returns the four AmountCheck status keys whether or not withText is set. With withText
        /// true, the default, it also writes a debug line through DebugCTTools and adds nothing.
        /// </summary>
        public static List<string> GetAmountCheckFields(bool withText = true)
        {
            List<string> fields = new List<string>() { AmountCheckDocumentStatus, AmountCheckHeadStatus, AmountCheckAccountingTableStatus, AmountCheckPositionTableStatus };

            if (withText)
            {
                DebugCTTools.WriteLine4Debug("GetAmountCheckFields(bool withText = true) is missing!", true);
            }

            return fields;
        }

        /// <summary>
        /// Starts from all status and text keys and keeps those whose name contains the stem of any
        /// enabled group. The stems do not overlap: "FactualCheckOrderRowCheckAmountStatus"
        /// contains "OrderRowCheck" but not "OrderCheck", so orderCheck alone selects only the head
        /// checks. With all flags false the list is empty.
        /// </summary>
        public static List<string> GetFactualCheckFields(bool articleRowCheck, bool orderCheck, bool orderRowCheck, bool deliveryCheck, bool deliveryRowCheck, bool jobNumberCheck, bool jobNumberRowCheck)
        {
            List<string> fields = GetFactualCheckFields(true);
            var result = fields
                .Where(x =>
                    (articleRowCheck && x.Contains("ArticleRowCheck"))
                    || (orderCheck && x.Contains("OrderCheck"))
                    || (orderRowCheck && x.Contains("OrderRowCheck"))
                    || (deliveryCheck && x.Contains("DeliveryCheck"))
                    || (deliveryRowCheck && x.Contains("DeliveryRowCheck"))
                    || (jobNumberCheck && x.Contains("JobNumberCheck"))
                    || (jobNumberRowCheck && x.Contains("JobNumberRowCheck"))).ToList();
            return result;
        }

        /// <summary>
        /// A fixed list of forty-nine status keys: three article row, seven order head, nine order
        /// row, six delivery head, eight delivery row, seven job head and nine job row checks. The
        /// Attribute row checks are not included.
        /// </summary>
        public static List<string> GetFactualCheckFields(bool withText = true)
        {
            var fields = new List<string>()
            {
                //+++Artikelnummernprüfung+++

                //+++Bestellnummernprüfung+++

                #region Bestellnummernprüfung

                //+++Kopf+++
                FactualCheckArticleRowCheckRowmatchStatus,
                FactualCheckArticleRowCheckSenderStatus,
                FactualCheckArticleRowCheckUnitPriceAmountStatus,

                //+++Kopf+++
                FactualCheckOrderCheckNumberOnDocumentStatus,
                FactualCheckOrderCheckNumberInReferenceSystemUniqueStatus,
                FactualCheckOrderCheckRowmatchStatus,
                FactualCheckOrderCheckSenderStatus,
                FactualCheckOrderCheckServicePeriodStatus,
                FactualCheckOrderCheckAmountStatus,
                FactualCheckOrderCheckLockedStatus,
                //+++Zeile+++
                FactualCheckOrderRowCheckNumberOnDocumentStatus,
                FactualCheckOrderRowCheckNumberInReferenceSystemUniqueStatus,
                FactualCheckOrderRowCheckRowmatchStatus,
                FactualCheckOrderRowCheckSenderStatus,
                FactualCheckOrderRowCheckServicePeriodStatus,
                FactualCheckOrderRowCheckQuantityStatus,
                FactualCheckOrderRowCheckUnitPriceAmountStatus,
                FactualCheckOrderRowCheckAmountStatus,
                FactualCheckOrderRowCheckLockedStatus,

                #endregion Bestellnummernprüfung

                //+++ Lieferscheinnummernprüfung +++
                #region Lieferscheinnummernprüfung

                //+++Kopf+++
                FactualCheckDeliveryCheckNumberOnDocumentStatus,
                FactualCheckDeliveryCheckNumberInReferenceSystemUniqueStatus,
                FactualCheckDeliveryCheckRowmatchStatus,
                FactualCheckDeliveryCheckSenderStatus,
                FactualCheckDeliveryCheckAmountStatus,
                FactualCheckDeliveryCheckLockedStatus,
                //+++Zeile+++
                FactualCheckDeliveryRowCheckNumberOnDocumentStatus,
                FactualCheckDeliveryRowCheckNumberInReferenceSystemUniqueStatus,
                FactualCheckDeliveryRowCheckRowmatchStatus,
                FactualCheckDeliveryRowCheckSenderStatus,
                FactualCheckDeliveryRowCheckQuantityStatus,
                FactualCheckDeliveryRowCheckUnitPriceAmountStatus,
                FactualCheckDeliveryRowCheckAmountStatus,
                FactualCheckDeliveryRowCheckLockedStatus,

                #endregion Lieferscheinnummernprüfung

                //+++Auftragsnummernprüfung+++
                #region Auftragsnummernprüfung

                //+++Kopf+++
                FactualCheckJobNumberCheckNumberOnDocumentStatus,
                FactualCheckJobNumberCheckNumberInReferenceSystemUniqueStatus,
                FactualCheckJobNumberCheckRowmatchStatus,
                FactualCheckJobNumberCheckSenderStatus,
                FactualCheckJobNumberCheckServicePeriodStatus,
                FactualCheckJobNumberCheckAmountStatus,
                FactualCheckJobNumberCheckLockedStatus,
                //+++Zeile+++
                FactualCheckJobNumberRowCheckNumberOnDocumentStatus,
                FactualCheckJobNumberRowCheckNumberInReferenceSystemUniqueStatus,
                FactualCheckJobNumberRowCheckRowmatchStatus,
                FactualCheckJobNumberRowCheckSenderStatus,
                FactualCheckJobNumberRowCheckServicePeriodStatus,
                FactualCheckJobNumberRowCheckQuantityStatus,
                FactualCheckJobNumberRowCheckUnitPriceAmountStatus,
                FactualCheckJobNumberRowCheckAmountStatus,
                FactualCheckJobNumberRowCheckLockedStatus

                #endregion Auftragsnummernprüfung
            };

            // With withText, each status is followed by its text twin, built by replacing "Status"
            // with "Text": "FactualCheckJobNumberCheckLockedStatus" becomes
            // "FactualCheckJobNumberCheckLockedText". This relies on every status key containing
            // "Status" only at its end. The result holds ninety-eight names.
            if (withText)
            {
                List<string> result = new List<string>();
                foreach (var statusField in fields)
                {
                    result.Add(statusField);
                    result.Add(statusField.Replace("Status", "Text"));
                }

                // Distinct removes any repeated name and keeps the alternating status and text
                // order.
                fields = result.Distinct().ToList();
            }

            return fields;
        }

        /// <summary>
        /// Builds the name from the number. For example 4 gives "ReceiverOrganizationvalreZa4", the
        /// same value as the constant. Levels below 2 or above 7 throw ArgumentException.
        /// </summary>
        public static string GetReceiverOrganizationvalreZaFieldNameByLevel(int level)
        {
            if (level < 2 || level > 7)
            {
                throw new ArgumentException("Level must be between 2 and 7", "level");
            }

            return String.Format("ReceiverOrganizationvalreZa{0}", level);
        }

        /// <summary>
        /// Liefert nur Parallelfelder / durch andere Felder ersetzte Felder => OSL, .. etc...
        /// </summary>
        public static bool IsObsolete(string internalName)
        {
            // Reports eight keys only: the three old OK keys, the UStG14 pair and the three
            // Jalretor users. Many other keys marked Obsolete, such as ReceiverName, SenderName or
            // FileName, return false here.
            switch (internalName)
            {
                case OrderNoOK:
                case DeliveryNoteNumberOK:
                case JobNumberOK:
                case UStG14:
                case UStG14_Text:
                case JalretorWorkflowStep1User:
                case JalretorWorkflowStep2User:
                case JalretorWorkflowStep3User:
                    return true;
                default: return false;
            }
        }

        /// <summary>
        /// Fourteen export file name keys, the nine per-format ones followed by the five All* ones,
        /// in a new list returned as a read-only collection.
        /// </summary>
        public static IReadOnlyCollection<string> GetExportFileNames()
        {
            var retVal = new List<string>()
            {
                PdfFilenames,
                TiffFilenames,
                XmlFileNames,
                ZugferdPdfFilename,
                ZugferdHumanReadableRepresentationFileName,
                ValrezaHumanReadableRepresentationFileName,
                ZugferdXmlFilename,
                XRechnungXmlFilename,
                XRechnungPdfFilename,
                AllPdfFiles,
                AllTiffFiles,
                AllXmlFiles,
                AllHumanReadableRepresentationFiles,
                AllEmlFiles
            };
            return retVal;
        }
        #region Translatables

        /// <summary>
        /// These are static mutable fields rather than constants. nameof sets each one to its own
        /// field name, so the value equals the identifier. Because they are not constants, they
        /// cannot be used as case labels in a switch.
        /// </summary>
        public static string ElectronicDataInterchangeSchemaValidationResultText = nameof(ElectronicDataInterchangeSchemaValidationResultText);

        public static string ElectronicDataInterchangeSchemaValidationResultStatus = nameof(ElectronicDataInterchangeSchemaValidationResultStatus);

        public static string ElectronicDataInterchangeLogicalValidationResultText = nameof(ElectronicDataInterchangeLogicalValidationResultText);

        public static string ElectronicDataInterchangeLogicalValidationResultStatus = nameof(ElectronicDataInterchangeLogicalValidationResultStatus);

        #endregion Translatables
    }
}
#pragma warning restore CS0612, CS0618
