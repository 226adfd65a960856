/*
 * Maps a field's name to the display name of the category it belongs to, such as sender, receiver,
 * amounts or workflow. Each category name is a lazily translated property: the first read asks the
 * translation service held from construction and caches the text in a backing field.
 * GetCategoryByInternalName matches exact internal names through a large switch and, for unknown
 * names, falls back to helper predicates, prefix tests and finally Sonstiges.
 * GetCategoryByFieldName first applies display-level and prefix rules, then defers to
 * GetCategoryByInternalName, while GetFormalCheckCategory returns a translation key, not
 * translated text, for formal-check fields.
 */
using Ninject;
using System;

namespace valreza.CaptureThis.Common.Recognition
{
    public class FieldCategoryNameSetter
    {
        /// <summary>
        /// Backing caches for the category properties below; each stays null until its property is
        /// first read, then holds the translated text.
        /// </summary>
        private string _metadata;
        private string _helperFields;
        private string _global;
        private string _invoiceData;
        private string _bookingData;
        private string _positionData;
        private string _formalCheck;
        private string _amountCheck;
        private string factualCheck;
        private string _sender;
        private string _receiver;
        private string _amounts;
        private string _sonstiges;
        private string _workflow;
        private string _zusatzfelder;
        private string _zahlungskonditionen;
        private string _dokumenttyp;
        private string _immobilien;
        private string _email;
        private string _fahrzeugDaten;
        private string _summenfelderRechnung;
        private string _summenfelderKalkulation;
        private string _fahrzeugTexte;
        private string _driverIdentification;

        /// <summary>
        /// Set once in the constructor and used only by the lazy properties; the switch methods
        /// never call it directly.
        /// </summary>
        private readonly Translation.Service.ITranslationService _translationService;

        /// <summary>
        /// Each property returns its cached text or, on first read, calls Translate with its key
        /// and stores the result. Because the cache test is for null, a Translate call that returns
        /// null is repeated on every later read. No property is read in the constructor, so the
        /// service is first used when some lookup returns that category.
        /// </summary>
        public string Metadata => _metadata 
            ?? (_metadata 
                ?? (_metadata = _translationService.Translate(Translation.TranslationKeys.Metadaten)));
        public string HelperFields => _helperFields 
            ?? (_helperFields 
                ?? (_helperFields = _translationService.Translate(Translation.TranslationKeys.Hilfsfelder)));
        /// <summary>
        /// Global and InvoiceData pass a second string argument to Translate alongside the key; the
        /// other properties pass only the key.
        /// </summary>
        public string Global => _global 
            ?? (_global 
                ?? (_global = _translationService.Translate(Translation.TranslationKeys.Allgemein, "Allgemein")));
        public string InvoiceData => _invoiceData 
            ?? (_invoiceData ?? (_invoiceData = _translationService.Translate(Translation.TranslationKeys.Rechnungsdaten, "Rechnungsdaten")));
        public string BookingData => _bookingData 
            ?? (_bookingData 
                ?? (_bookingData = _translationService.Translate(Translation.TranslationKeys.Buchhaltung)));
        public string PositionData => _positionData 
            ?? (_positionData 
                ?? (_positionData = _translationService.Translate(Translation.TranslationKeys.Positionsdaten)));
        public string FormalCheck => _formalCheck 
            ?? (_formalCheck 
                ?? (_formalCheck = _translationService.Translate(Translation.TranslationKeys.Formale_Pruefung)));
        /// <summary>
        /// AmountCheck is read only by the default branch of GetCategoryByInternalName, so its
        /// translation is fetched only after some name passes IsAmountCheck.
        /// </summary>
        public string AmountCheck => _amountCheck 
            ?? (_amountCheck 
                ?? (_amountCheck = _translationService.Translate(Translation.TranslationKeys.Rechnerische_Pruefung)));
        public string FactualCheck => factualCheck 
            ?? (factualCheck 
                ?? (factualCheck = _translationService.Translate(Translation.TranslationKeys.Sachliche_Pruefung)));
        public string Sender => _sender 
            ?? (_sender 
                ?? (_sender = _translationService.Translate(Translation.TranslationKeys.Absenderinformationen)));
        public string Receiver => _receiver 
            ?? (_receiver 
                ?? (_receiver = _translationService.Translate(Translation.TranslationKeys.Empfängerinformationen)));
        public string Amounts => _amounts 
            ?? (_amounts 
                ?? (_amounts = _translationService.Translate(Translation.TranslationKeys.Betraege)));
        public string Sonstiges => _sonstiges 
            ?? (_sonstiges 
                ?? (_sonstiges = _translationService.Translate(Translation.TranslationKeys.Sonstiges)));
        public string Workflow => _workflow 
            ?? (_workflow 
                ?? (_workflow = _translationService.Translate(Translation.TranslationKeys.Workflow)));
        public string Zusatzfelder => _zusatzfelder 
            ?? (_zusatzfelder 
                ?? (_zusatzfelder = _translationService.Translate(Translation.TranslationKeys.Zusatzfelder)));
        public string Zahlungskonditionen => _zahlungskonditionen 
            ??(_zahlungskonditionen 
                ?? (_zahlungskonditionen = _translationService.Translate(Translation.TranslationKeys.Zahlungskonditionen)));
        public string Dokumenttyp => _dokumenttyp 
            ?? (_dokumenttyp 
                ?? (_dokumenttyp = _translationService.Translate(Translation.TranslationKeys.Dokumenttyp)));
        public string Immobilien => _immobilien 
            ?? (_immobilien 
                ?? (_immobilien = _translationService.Translate(Translation.TranslationKeys.Immobilien)));
        public string Email => _email 
            ?? (_email 
                ?? (_email = _translationService.Translate(Translation.TranslationKeys.Email)));
        public string Fahrzeugdaten => _fahrzeugDaten 
            ?? (_fahrzeugDaten 
                ?? (_fahrzeugDaten = _translationService.Translate(Translation.TranslationKeys.Fahrzeugdaten)));
        /// <summary>
        /// The two sum-field categories are returned only by GetCategoryByFieldName, for names
        /// starting with Summe or AWs.
        /// </summary>
        public string SummenfelderRechnung => _summenfelderRechnung 
            ?? (_summenfelderRechnung 
                ?? (_summenfelderRechnung = _translationService.Translate(Translation.TranslationKeys.SummenfelderRechnung)));
        public string SummenfelderKalkulation => _summenfelderKalkulation 
            ?? (_summenfelderKalkulation 
                ?? (_summenfelderKalkulation = _translationService.Translate(Translation.TranslationKeys.SummenfelderKalkulation)));
        public string FahrzeugTexte => _fahrzeugTexte 
            ?? (_fahrzeugTexte 
                ?? (_fahrzeugTexte = _translationService.Translate(Translation.TranslationKeys.FahrzeugTexte)));
        /// <summary>
        /// DriverIdentification is returned only for the LicensePlateNo and VIN cases.
        /// </summary>
        public string DriverIdentification => _driverIdentification 
            ?? (_driverIdentification 
                ?? (_driverIdentification = _translationService.Translate(Translation.TranslationKeys.DriverIdentification)));

        /// <summary>
        /// When no service is passed, one is resolved from the shared Ninject kernel, so
        /// construction without an argument depends on that kernel being able to supply
        /// ITranslationService.
        /// </summary>
        public FieldCategoryNameSetter(Translation.Service.ITranslationService translationService = null)
        {
            _translationService = translationService 
                ?? AF.Common.IoC_Kernel.Kernel.Instance.Get<Translation.Service.ITranslationService>();
        }

        /// <summary>
        /// Looks up the category for an exact internal field name. Matching is ordinal and
        /// case-sensitive, as with any C# string switch, so "net" misses the Net case and falls
        /// through to default. Each case returns one of the cached category properties, so the
        /// first hit of a category triggers its translation.
        /// </summary>
        public string GetCategoryByInternalName(string internalNameOfField)
        {
            // A null name matches no case and reaches default, where the StartsWith calls would
            // throw unless one of the helper checks returns first.
            switch (internalNameOfField)
            {
                //*************** Metadata ********************
                case "ExternalClientNumber":
                case "ExternalClientNumber2":
                case "Barcode":
                case "ExternalArchiveKey":
                case "DocumentInputDate":
                case "OriginalFileName":
                case "FileName":
                case "DocumentPages":
                case "DocumentIssue":
                case "DataSourceToExport":
                case "DocumentExportSource":
                case "CreationTime":
                case "LastChangeOn":
                case "ExportedByUser":
                case "ImportBatchNumber":
                case "DocumentFormat":
                    // The document, company-data and personal-account groups are separated only by
                    // their headings; all three return Metadata.
                    return Metadata;

                //*************** Metadata CompanyData ********************     
                case "CompanyCityData":
                case "CompanyCountryData":
                case "CompanyNameData":
                case "CompanyStreetData":
                case "CompanyZipData":
                    return Metadata;

                //*************** Metadata PersonalAccountData ********************
                case "PersonalAccountCityData":
                case "PersonalAccountCountryData":
                case "PersonalAccountNameData":
                case "PersonalAccountStreetData":
                case "PersonalAccountType":
                case "PersonalAccountZipData":
                case "PersonalAccount":
                    // Personal account fields, including PersonalAccount and its type, return
                    // Metadata rather than Sender or Receiver.
                    return Metadata;

                //*************** Helperfields ********************
                case "FullText":
                case "FullTextPage1":
                case "FullTextLastPage":
                case "StaticText":
                case "Undefined":
                    // These helper names are the only ones that map to HelperFields; nothing in
                    // default returns it.
                    return HelperFields;

                //*************** Dokumenttyp ********************
                case "Doctype":
                case "SubDoctype":
                case "TransactionType":
                case "DocumentInputType":
                    // Document type fields go to Dokumenttyp; GetCategoryByFieldName also sends
                    // the display name Dokumenttyp there before consulting this switch.
                    return Dokumenttyp;

                //*************** Sender ********************
                case "DocumentSenderFingerprint":
                case "SenderName":
                case "SupplierRefId":
                case "SenderNumber2":
                case "SenderStreet":
                case "SenderZip":
                case "SenderCity":
                case "SenderCountry":
                case "SenderType":
                case "SenderGroup":
                case "ContactAtSender":
                case "BankDataCheckStatus":
                case "BankDataCheckText":
                case "SenderBankDataFoundOnDocument":
                case "VatIdOfSender":
                    // Besides the address fields, the fingerprint, VAT id and bank-data check
                    // fields are listed explicitly; other names beginning with Sender reach the
                    // same category through the prefix test in default, unless a helper check
                    // claims them first.
                    return Sender;

                // *************** SenderOfGoods ********************  
                case "SenderOfGoods":
                case "SenderOfGoodsRegion":
                case "SenderOfGoodsCompany":
                case "SenderOfGoodsDepartment":
                case "SenderOfGoodsDescription":
                case "SenderOfGoodsTitle":
                case "SenderOfGoodsSalutation":
                case "SenderOfGoodsFirstName":
                case "SenderOfGoodsSurname":
                case "SenderOfGoodsStreet":
                case "SenderOfGoodsCity":
                case "SenderOfGoodsZip":
                case "SenderOfGoodsCountry":
                    // Goods-sender fields share the Sender category with the document sender, so
                    // the two are not told apart by category.
                    return Sender;

                //*************** Receiver ********************
                case "ReceiverName":
                case "DebitorNumber":
                case "ReceiverType":
                case "ReceiverStreet":
                case "ReceiverZip":
                case "ReceiverCity":
                case "ReceiverCountry":
                case "ReceiverCompany":
                case "ReceiverSalutation":
                case "ReceiverTitle":
                case "ReceiverFirstName":
                case "ReceiverSurname":
                case "ReceiverDepartment":
                case "ReceiverOrganizationvalreZa2":
                case "ReceiverOrganizationvalreZa3":
                case "ReceiverOrganizationvalreZa4":
                case "ReceiverOrganizationvalreZa5":
                case "ReceiverOrganizationvalreZa6":
                case "ReceiverOrganizationvalreZa7":
                    // Receiver fields include numbered organization variants 2 to 7; the matching
                    // company variants further down return Global instead.
                    return Receiver;

                //*************** ReceiverOfGoods ********************     
                case "ReceiverOfGoods":
                case "ReceiverOfGoodsRegion":
                case "ReceiverOfGoodsCompany":
                case "ReceiverOfGoodsDepartment":
                case "ReceiverOfGoodsDescription":
                case "ReceiverOfGoodsTitle":
                case "ReceiverOfGoodsSalutation":
                case "ReceiverOfGoodsFirstName":
                case "ReceiverOfGoodsSurname":
                case "ReceiverOfGoodsStreet":
                case "ReceiverOfGoodsCity":
                case "ReceiverOfGoodsZip":
                case "ReceiverOfGoodsCountry":
                    return Receiver;

                // *************** Global ********************
                case "CompanyOrganizationvalreZa2":
                case "CompanyOrganizationvalreZa3":
                case "CompanyOrganizationvalreZa4":
                case "CompanyOrganizationvalreZa5":
                case "CompanyOrganizationvalreZa6":
                case "CompanyOrganizationvalreZa7":
                    // These six company organization names are the only cases in this class that
                    // return Global.
                    return Global;

                // These four single-name cases return Receiver, the same as the receiver block
                // above; they are listed apart but behave identically.
                case "ContactAtReceiver":
                    return Receiver;
                case "DepartmentAtReceiver":
                    return Receiver;
                case "ReceiverRegion":
                    return Receiver;
                case "ReceiverVatId":
                    return Receiver;

                // *************** Rechnungsdaten ********************
                case "ReceiptDate":
                    // Receipt, service, invoice and document dates and numbers all return
                    // InvoiceData even though they are split into separate returns.
                    return InvoiceData;
                case "ServiceDate":
                case "ServiceDateEnd":
                case "ServicePeriod":
                    return InvoiceData;
                case "InvoiceDate":
                    return InvoiceData;
                case "InvoiceNumber":
                case "InvoiceNumber2":
                    return InvoiceData;
                case "DocumentDate":
                case "DocumentNumber":
                    return InvoiceData;

                //*************** Betraege ********************
                case "Net":
                    // Net, gross, goodwill and VAT variants, including the numbered ones, all
                    // return Amounts.
                    return Amounts;
                case "Net2":
                    return Amounts;
                case "Net3":
                    return Amounts;
                case "NetTotal":
                    return Amounts;

                case "Gross1":
                case "Gross2":
                case "Gross3":
                case "Gross":
                    return Amounts;

                //*************** Buchhaltung ********************
                case "PostingGross":
                // Although under the Buchhaltung heading, posting amounts return Amounts;
                // BookingData is first returned for AccountingPeriod further down.
                case "PostingNet":
                case "PostingVat":
                    return Amounts;

                case "GoodWill":
                    return Amounts;
                case "GoodWillTotal":
                    return Amounts;

                case "VAT":
                case "VAT2":
                case "VAT3":
                    // VAT amounts return Amounts, while VatIdOfSender and ReceiverVatId are filed
                    // under Sender and Receiver.
                    return Amounts;

                case "OldPartsTaxBaseAmount":
                case "OldPartsTaxBaseAmountTenth":
                case "UsedPartsTax":
                case "NoDecimalPlaceDiffValue":
                    // Old-parts tax bases, used-parts tax and NoDecimalPlaceDiffValue are grouped
                    // with amounts too.
                    return Amounts;

                //*************** BetraegePlus ********************
                case "VatTotal":
                    // Besides money values, this block puts the currency unit, calculated currency
                    // unit and exchange rate under Amounts.
                    return Amounts;
                case "InvoiceValueOfGoods":
                    return Amounts;
                case "Shipping":
                    return Amounts;
                case "PackagingAndShipping":
                    return Amounts;
                case "Packaging":
                    return Amounts;
                case "TotalDiscountRate":
                    return Amounts;
                case "DiscountTotal":
                    return Amounts;
                case "AdditionalChargeTotal":
                    return Amounts;
                case "CurrencyUnit":
                    return Amounts;
                case "CurrencyUnitCalculated":
                    return Amounts;
                case "ExchangeRate":
                    return Amounts;

                // *************** Mehrwertsteuersaetze ********************
                case "TaxRate":
                    // Tax rates return Amounts, while their TaxRateKey counterparts return
                    // BookingData; weights and total quantity also land in Amounts.
                    return Amounts;
                case "TaxRate1":
                case "TaxRate2":
                case "TaxRate3":
                    return Amounts;
                case "GrossTotalWeight":
                case "GrossWeight":
                case "TotalQuantity":
                    return Amounts;

                // *************** Positionen ********************
                case "NetTotalWeight":
                // Under the Positionen heading these unit, price, discount and weight fields still
                // return Amounts; PositionData covers only the article, quantity, description and
                // line-item names listed later.
                case "NetWeight":
                case "Unit":
                case "Discount":
                case "Discount2":
                case "Discount3":
                case "Discount4":
                case "UnitPriceGross":
                case "UnitPrice":
                case "UnitPriceNetBeforeDiscount":
                case "UnitPriceNetDiscount1":
                case "DiscountRate":
                case "DebitAndCreditSign":
                case "TotalPriceNetBeforeDiscount":
                case "TotalPriceVat":
                case "TotalPriceGross":
                case "TotalPrice":
                    return Amounts;

                // *************** RegulatedFields ********************
                case "TotalAvisPositionCashDiscount":
                // Payment-modification and avis amounts, and the GrossEqualsNet flag, return
                // Amounts as well.
                case "AmountForPaymentModification1":
                case "AmountForPaymentModification2":
                case "AmountForPaymentModification3":
                case "AmountForPaymentModification4":
                case "AmountForPaymentNet":
                case "AvisPositionGrossBeforeCashDiscount":
                case "AvisPositionDelkredere":
                case "TotalAvisGrossBeforeCashDiscount":
                case "TotalAvisGrossAfterCashDiscount":
                case "GrossEqualsNet":
                    return Amounts;

                // *************** BookingData ********************
                case "AccountingPeriod":
                    // AccountingPeriod opens the BookingData names: cost accounting, posting
                    // account, EU acquisition, 13b, tax rate keys, posting category, texts and
                    // comments.
                    return BookingData;
                case "CostCentre":
                case "CostCentre2":
                case "CostObject":
                case "CostType":
                case "Project":
                case "PostingAccount":
                    return BookingData;

                // Search-field and value forms are listed separately; each form must appear here
                // to be filed under BookingData, since default's prefix tests do not cover them.
                case "EUErwerb_Suchfeld":
                    return BookingData;
                case "EUErwerb":
                    return BookingData;
                case "13b_Suchfeld":
                case "13b":
                    return BookingData;

                case "TaxRateKey":
                case "TaxRateKey1":
                case "TaxRateKey2":
                case "TaxRateKey3":
                    return BookingData;
                case "PostingCategory":
                case "PostingText":
                case "PostingText2":
                    return BookingData;

                case "PostingComment1":
                case "PostingComment2":
                case "PostingComment3":
                    return BookingData;

                // *************** PositionData ********************
                case "ArticleNo":
                // PositionData is returned only for these line-item names; no default rule yields
                // it.
                case "ArticleNo2":
                case "ArticleNo3":
                case "Quantity":
                case "PartialQuantity":
                case "Description":
                case "IgnoreInExport":
                case "LineCategory":
                case "PositionNumber":
                case "LineItemNumber":
                case "LineItemReference":
                    return PositionData;

                // *************** FormalCheck ********************
                case "UStG14":
                // This list must stay in step with GetFormalCheckCategory: there, the same names
                // are split into three translation keys, with the bank-data and receiver-VAT
                // checks getting their own keys, while here all return FormalCheck.
                case "UStG14_Text":
                case "TAX_LAW_INVOICEDATE_OK":
                case "TAX_LAW_INVOICENO_OK":
                case "TAX_LAW_RECEIVER_OK":
                case "TAX_LAW_SENDER_OK":
                case "TAX_LAW_SERVICEDATE_OK":
                case "TAX_LAW_TAXRATE_OK":
                case "TAX_LAW_TOTAL_AMOUNT_OK":
                case "TAX_LAW_VAT_OR_TAXNO_OK":
                case "TAX_LAW_VAT_VALUE_OK":
                case "TAX_LAW_INVOICEDATE_TEXT":
                case "TAX_LAW_INVOICENO_TEXT":
                case "TAX_LAW_RECEIVER_TEXT":
                case "TAX_LAW_SENDER_TEXT":
                case "TAX_LAW_SERVICEDATE_TEXT":
                case "TAX_LAW_TAXRATE_TEXT":
                case "TAX_LAW_TOTAL_AMOUNT_TEXT":
                case "TAX_LAW_VAT_OR_TAXNO_TEXT":
                case "TAX_LAW_VAT_VALUE_TEXT":
                case "FormalCheckGrossTotalExistsStatus":
                case "FormalCheckGrossTotalExistsText":
                case "FormalCheckInvoiceDateExistsStatus":
                case "FormalCheckInvoiceDateExistsText":
                case "FormalCheckInvoiceNumberExistsStatus":
                case "FormalCheckInvoiceNumberExistsText":
                case "FormalCheckReceiverExistsStatus":
                case "FormalCheckReceiverExistsText":
                case "FormalCheckSenderExistsStatus":
                case "FormalCheckSenderExistsText":
                case "FormalCheckServiceDateExistsStatus":
                case "FormalCheckServiceDateExistsText":
                case "FormalCheckTaxRateExistsStatus":
                case "FormalCheckTaxRateExistsText":
                case "FormalCheckTaxValueExistsStatus":
                case "FormalCheckTaxValueExistsText":
                case "FormalCheckVatIdOrTaxNoExistsStatus":
                case "FormalCheckVatIdOrTaxNoExistsText":
                case "FormalCheckStatus":
                case "FormalCheckText":
                case "SenderBankDataFromDbFoundOnDocument":
                case "SenderBankDataFromDbFoundOnDocument_TEXT":
                case "ReceiverVatIdFromDbFoundOnDocument":
                case "ReceiverVatIdFromDbFoundOnDocument_TEXT":
                    return FormalCheck;

                // *************** FactualCheck ********************
                case "FactualCheckStatus":
                // Factual check covers the overall status and text plus article, order,
                // delivery-note and job checks; names not listed can still reach FactualCheck
                // through IsFactualCheckField in default.
                case "FactualCheckText":
                    return FactualCheck;

                case "ArticleCheckStatus":
                case "ArticleCheckText":
                case "ArticleReferenceData":
                    return FactualCheck;

                case "OrderNo":
                case "OrderCheckText":
                case "OrderNoOK":
                case "OrderCheckStatus":
                case "OrderPositionData":
                case "OrderPositionId":
                case "OrderPositionNumber":
                    // Order and delivery-note numbers with their check status, text and position
                    // data all return FactualCheck.
                    return FactualCheck;
                case "DeliveryNoteNumber":
                case "DeliveryCheckText":
                case "DeliveryNoteNumberOK":
                case "DeliveryCheckStatus":
                case "DeliveryCheckPositionId":
                    return FactualCheck;

                case "JobNumber":
                case "JobNumberCheckText":
                case "JobNumberOK":
                case "JobNumberCheckStatus":
                case "MainJobNumber1":
                case "MainJobNumber2":
                case "MainJobNumber3":
                case "JobReference1":
                case "JobReference2":
                case "JobReference3":
                case "JobPositionData":
                case "JobPositionNumber":
                case "JobPositionId":
                    // Job numbers, main job numbers, job references and job position data return
                    // FactualCheck as well.
                    return FactualCheck;

                // *************** Workflow ********************
                case "AssignedUser":
                // Workflow covers step users for steps 1 to 5 and three Jalretor step users, plus
                // step states, comments, finished flags, time limits, access group, check status,
                // confidentiality level and activity fields.
                case "JalretorWorkflowStep1User":
                case "JalretorWorkflowStep2User":
                case "JalretorWorkflowStep3User":
                case "WorkflowStep1User":
                case "WorkflowStep2User":
                case "WorkflowStep3User":
                case "WorkflowStep4User":
                case "WorkflowStep5User":
                    return Workflow;

                case "WorkflowStep1State":
                case "WorkflowStep2State":
                case "WorkflowStep3State":
                case "WorkflowStep4State":
                case "WorkflowStep5State":
                    return Workflow;

                case "WorkflowStep1Comment":
                case "WorkflowStep2Comment":
                case "WorkflowStep3Comment":
                case "WorkflowStep4Comment":
                case "WorkflowStep5Comment":
                    return Workflow;

                case "WorkflowStep1IsFinished":
                case "WorkflowStep2IsFinished":
                case "WorkflowStep3IsFinished":
                case "WorkflowStep4IsFinished":
                case "WorkflowStep5IsFinished":
                    return Workflow;

                case "WorkflowAccessGroup":
                    return Workflow;

                case "WorkflowStep1TimeLimit":
                case "WorkflowStep2TimeLimit":
                case "WorkflowStep3TimeLimit":
                case "WorkflowStep4TimeLimit":
                case "WorkflowStep5TimeLimit":
                    return Workflow;

                case "CheckStatus":
                    // CheckStatus, without any prefix, is filed under Workflow, separate from
                    // FormalCheckStatus and FactualCheckStatus.
                    return Workflow;

                case "ConfidentialityLevel":
                    return Workflow;

                case "ActivityCategory":
                case "ActivityNumber":
                    return Workflow;

                // *************** Immobilien ********************
                case "HouseholdServiceType":
                // Household service, owner, tenant, rental unit, object, area code and accounting
                // area return Immobilien.
                case "HouseholdServiceAmount":
                case "Owner":
                case "OwnerSE":
                case "Tenant":
                case "RentalUnit":
                case "ObjectNumber":
                    return Immobilien;

                case "AreaCode":
                    return Immobilien;

                case "AccountingArea":
                    return Immobilien;

                // These payment-term names sit under the Immobilien heading but return
                // Zahlungskonditionen, as does IntendedUse.
                case "PayLock":
                case "PaymentCDiscount1Percent":
                case "PaymentCDiscount2Percent":
                case "PaymentCDiscount3Percent":
                case "PaymentDueDate":
                case "PaymentCDiscount1InDays":
                case "PaymentCDiscount2InDays":
                case "PaymentCDiscount3InDays":
                case "PaymentCDiscount1ToDate":
                case "PaymentCDiscount2ToDate":
                case "PaymentCDiscount3ToDate":
                case "PaymentValueDate":
                case "PaymentConditionDocument":
                case "PaymentConditionFibu":
                case "PaymentType":
                    return Zahlungskonditionen;

                case "IntendedUse":
                    return Zahlungskonditionen;

                // *************** Zusatzfelder ********************      
                case "UserDefined1":
                // Only UserDefined1 to UserDefined25 are explicit; a higher number such as
                // UserDefined30 reaches default and gets Zusatzfelder from the prefix test, unless
                // an earlier helper check claims it first.
                case "UserDefined2":
                case "UserDefined3":
                case "UserDefined4":
                case "UserDefined5":
                case "UserDefined6":
                case "UserDefined7":
                case "UserDefined8":
                case "UserDefined9":
                case "UserDefined10":
                case "UserDefined11":
                case "UserDefined12":
                case "UserDefined13":
                case "UserDefined14":
                case "UserDefined15":
                case "UserDefined16":
                case "UserDefined17":
                case "UserDefined18":
                case "UserDefined19":
                case "UserDefined20":
                case "UserDefined21":
                case "UserDefined22":
                case "UserDefined23":
                case "UserDefined24":
                case "UserDefined25":
                    return Zusatzfelder;
                // *************** eMail ********************   
                case "EmailBody":
                // Five email names are matched here; other email fields can still reach Email
                // through IsEmailField in default.
                case "EmailFrom":
                case "EmailFromName":
                case "EmailSubject":
                case "EmailTo":
                    return Email;

                // License plate and VIN return DriverIdentification, not Fahrzeugdaten.
                case "LicensePlateNo":
                case "VIN":
                    return DriverIdentification;

                //*************** Fahrzeug ********************
                case "Mileage":
                // Vehicle data fields; GetCategoryByFieldName additionally maps the display name
                // Typ to this category.
                case "Fahrzeugtyp":
                case "CarManufacturer":
                case "CarModel":
                case "CarModelVariant":
                case "FirstLicensingDate":
                case "HSN":
                case "TSN":
                    return Fahrzeugdaten;

                // *************** FahrzeugTexte ********************
                case "CarEquipmentText":
                // Matching is exact, so these names must stay spelled exactly as the field names
                // they match.
                case "CarSpecialEqipment":
                case "CarSpecialEqipmentText":
                case "CarSupplementaryEquipmentText":
                case "CarEquipment":
                    return FahrzeugTexte;

                // *************** Sonstiges ********************
                default:
                    // Default tries the helper predicates in a fixed order, so a name accepted by
                    // several gets the first category: factual check, then formal check, then
                    // amount check, then email.
                    if (InternalNameFieldMapper.IsFactualCheckField(internalNameOfField))
                        return FactualCheck;
                    if (InternalNameFieldMapper.IsFormalCheck(internalNameOfField))
                        return FormalCheck;
                    if (InternalNameFieldMapper.IsAmountCheck(internalNameOfField))
                        return AmountCheck;
                    if (InternalNameExtensions.IsEmailField(internalNameOfField))
                        return Email;
                    // The prefix tests run only after every helper has declined; for example
                    // SenderNumber3, not listed above, returns Sender here.
                    if (internalNameOfField.StartsWith("UserDefined"))
                        return Zusatzfelder;
                    if (internalNameOfField.StartsWith("Sender"))
                        return Sender;

                    // Unmapped names are written to the debug output only on a developer PC, in an
                    // interactive session and outside unit tests; the lookup result is the same
                    // either way.
                    if (AF.Common.Tools.DebugTools.IsDeveloperPC() 
                        && Environment.UserInteractive 
                        && !Tools.ApplicationExecutableHelper.IsUnitTest)
                    {
                        Tools.DebugCTTools.WriteLine4Debug("Set Field:'" + internalNameOfField + "' to Category:'" + Sonstiges + "'", true);
                    }

                    // Anything left over gets Sonstiges, so this method returns null only if
                    // Translate gave null for the chosen key.
                    return Sonstiges;

            }
        }

        /// <summary>
        /// Liefert den Übersetzungsschlüssel der Kategorie eines Feldes der formalen Prüfung zurück
        /// </summary>
        /// <param name="internalNameOfField"></param>
        /// <returns></returns>
        public string GetFormalCheckCategory(string internalNameOfField)
        {
            // Unlike the other lookups, this returns a raw key from TranslationKeys rather than
            // translated text, and never calls the translation service.
            switch (internalNameOfField)
            {
                // *************** FormalCheck ********************
                case "UStG14":
                case "UStG14_Text":
                case "TAX_LAW_INVOICEDATE_OK":
                case "TAX_LAW_INVOICENO_OK":
                case "TAX_LAW_RECEIVER_OK":
                case "TAX_LAW_SENDER_OK":
                case "TAX_LAW_SERVICEDATE_OK":
                case "TAX_LAW_TAXRATE_OK":
                case "TAX_LAW_TOTAL_AMOUNT_OK":
                case "TAX_LAW_VAT_OR_TAXNO_OK":
                case "TAX_LAW_VAT_VALUE_OK":
                case "TAX_LAW_INVOICEDATE_TEXT":
                case "TAX_LAW_INVOICENO_TEXT":
                case "TAX_LAW_RECEIVER_TEXT":
                case "TAX_LAW_SENDER_TEXT":
                case "TAX_LAW_SERVICEDATE_TEXT":
                case "TAX_LAW_TAXRATE_TEXT":
                case "TAX_LAW_TOTAL_AMOUNT_TEXT":
                case "TAX_LAW_VAT_OR_TAXNO_TEXT":
                case "TAX_LAW_VAT_VALUE_TEXT":
                case "FormalCheckGrossTotalExistsStatus":
                case "FormalCheckGrossTotalExistsText":
                case "FormalCheckInvoiceDateExistsStatus":
                case "FormalCheckInvoiceDateExistsText":
                case "FormalCheckInvoiceNumberExistsStatus":
                case "FormalCheckInvoiceNumberExistsText":
                case "FormalCheckReceiverExistsStatus":
                case "FormalCheckReceiverExistsText":
                case "FormalCheckSenderExistsStatus":
                case "FormalCheckSenderExistsText":
                case "FormalCheckServiceDateExistsStatus":
                case "FormalCheckServiceDateExistsText":
                case "FormalCheckTaxRateExistsStatus":
                case "FormalCheckTaxRateExistsText":
                case "FormalCheckTaxValueExistsStatus":
                case "FormalCheckTaxValueExistsText":
                case "FormalCheckVatIdOrTaxNoExistsStatus":
                case "FormalCheckVatIdOrTaxNoExistsText":
                case "FormalCheckStatus":
                case "FormalCheckText":
                    return Translation.TranslationKeys.Formale_Pruefung;
                // The bank-data and receiver-VAT checks, which GetCategoryByInternalName files
                // under FormalCheck, get their own keys here: Bankdaten_Pruefung and Weitere.
                case "SenderBankDataFromDbFoundOnDocument":
                case "SenderBankDataFromDbFoundOnDocument_TEXT":
                    return Translation.TranslationKeys.Bankdaten_Pruefung;
                case "ReceiverVatIdFromDbFoundOnDocument":
                case "ReceiverVatIdFromDbFoundOnDocument_TEXT":
                    return Translation.TranslationKeys.Weitere;
                // *************** Sonstiges ********************
                default:
                    // Any other name, and null, yields an empty string instead of a key.
                    return "";

            }
        }

        /// <summary>
        /// Liefert die Kategorie zu einem Feld
        /// Bezeichnung wird in der Anwendung angezeigt
        /// </summary>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        public string GetCategoryByFieldName(string fieldName)
        {
            // fieldName must not be null: the == test tolerates null, but the Equals call on the
            // next check throws on it.
            if (fieldName == ("Dokumenttyp"))
                return Dokumenttyp;
            if (fieldName.Equals("DocumentPages") || fieldName.Equals("DocumentIssue") || fieldName.Equals("DocumentInputDate") || fieldName.Equals("DataSourceToExport") || fieldName.Equals("ExportedByUser"))
                return Metadata;

            // These checks run before the internal-name switch, so order decides the result:
            // UStG14 returns Amounts here, although GetCategoryByInternalName alone would give
            // FormalCheck.
            if (fieldName.Equals("UStG14") || fieldName.Equals("SteuerSatzUstg14"))
                return Amounts;

            //Berechnete Felder
            if (fieldName.StartsWith("Summe ") || fieldName.StartsWith("AWs "))
            {
                // Calculated sum fields are recognized by prefix; for example "Summe A (Rechnung)"
                // gives SummenfelderRechnung, while "AWs A" gives SummenfelderKalkulation.
                if (fieldName.Contains("(Rechnung)"))
                    return SummenfelderRechnung;
                else return SummenfelderKalkulation;
            }
            // Only the exact display name Typ maps to Fahrzeugdaten here.
            if (fieldName == ("Typ"))
                return Fahrzeugdaten;
            // The receiver constant names are fetched on each call and tested before the Receiver
            // prefix; both routes return Receiver, so ReceiverVatIdFromDbFoundOnDocument gets
            // Receiver here instead of FormalCheck.
            if (Constants.ReceiverConstantFieldNames.GetAllInternalNames().Contains(fieldName) || fieldName.StartsWith("Receiver"))
                return Receiver;
            // Supplier constants and the Sender, Sales and Bill prefixes return Sender; thus
            // SenderBankDataFromDbFoundOnDocument, if not already matched as a receiver name, gets
            // Sender here and never reaches the switch that would give FormalCheck.
            if (Constants.SupplierConstantFieldNames.GetAllInternalNames().Contains(fieldName) || fieldName.StartsWith("Sender")
                 || fieldName.StartsWith("Sales") || fieldName.StartsWith("Bill"))
                return Sender;
            // Bank account, bank code and tax number prefixes are also filed as sender data.
            if (fieldName.StartsWith("AccountNo") || fieldName.StartsWith("BankCode") || fieldName.StartsWith("TaxNo") || fieldName.StartsWith("SalesTaxNo"))
                return Sender;

            // Anything not caught above goes through the internal-name rules, including their
            // Sonstiges fallback.
            return GetCategoryByInternalName(fieldName);
        }
    }
}
