/*
 * Translates between internal field names, short issue-class codes and ready-made DocumentIssue
 * objects. GetDocumentIssueClass turns a field name into a class code. GetDocumentIssue turns a
 * class code into a new DocumentIssue whose Title comes from TranslationKeys and whose Description
 * comes from DocumentIssueConstants, except in one case. Both are plain switches that share
 * nothing but the logger, and unknown input is logged as an error and answered with the code
 * "DEF". Every code GetDocumentIssueClass returns, other than "DEF", has its own case in
 * GetDocumentIssue.
 */
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Tools;
using valreza.Translation;

namespace valreza.Learning.Domain.Entities.Log
{
    public static class DocumentIssueMapper
    {
        /// <summary>
        /// Shared logger, written to only by the two default branches to record input that has no
        /// mapping.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(DocumentIssueMapper));

        /// <summary>
        /// Always returns a new object with DocumentIssueClass, Description and Title set; every
        /// other property keeps its default (Id 0, strings null, TimeStamp DateTime.MinValue).
        /// Example: "EMP4" falls into the EMP group, gets EMP_Description with the
        /// Empfaengererkennung title and keeps "EMP4" as its class.
        /// </summary>
        public static DocumentIssue GetDocumentIssue(string documentIssueClass)
        {
            DocumentIssue documentIssue = null;

            documentIssue = new DocumentIssue();

            // Set before the switch so every known code keeps the caller's exact spelling; only
            // the default branch overwrites it.
            documentIssue.DocumentIssueClass = documentIssueClass;

            // Matching is exact and case-sensitive, so "emp" or " EMP" reach the default branch; a
            // null code also lands there, because a null string matches no case label.
            switch (documentIssueClass)
            {
                // Absendererkennung
                case "ABS":
                    documentIssue.Description = DocumentIssueConstants.ABS_Description;
                    documentIssue.Title = TranslationKeys.Absendererkennung;
                    break;

                case "KON":
                    documentIssue.Description = DocumentIssueConstants.ABS_Description;
                    documentIssue.Title = TranslationKeys.KonflikteAbsendererkennung;
                    break;

                // Empfaengererkennung
                case "EMP":
                // EMP through EMP7 share one description and title; only the stored class code
                // tells them apart.
                case "EMP2":
                case "EMP3":
                case "EMP4":
                case "EMP5":
                case "EMP6":
                case "EMP7":
                    documentIssue.Description = DocumentIssueConstants.EMP_Description;
                    documentIssue.Title = TranslationKeys.Empfaengererkennung;
                    break;

                //  Adressatenerkennung (Workflowkompatibler Empfänger)
                case "WABS":
                    // WABS and WEMP get different descriptions but the same Adressatenerkennung
                    // title.
                    documentIssue.Description = DocumentIssueConstants.WABS_Description;
                    documentIssue.Title = TranslationKeys.Adressatenerkennung;
                    break;

                case "WEMP":
                    documentIssue.Description = DocumentIssueConstants.WEMP_Description;
                    documentIssue.Title = TranslationKeys.Adressatenerkennung;
                    break;

                // Duplikatspruefung
                case "DUP":
                    documentIssue.Description = DocumentIssueConstants.DUP_Description;
                    documentIssue.Title = TranslationKeys.Duplikatspruefung;
                    break;

                // Buchungstabelle
                case "BNOK":
                    documentIssue.Description = DocumentIssueConstants.BNOK_Description;
                    documentIssue.Title = TranslationKeys.Validierung;
                    break;

                // Pflichtfelder
                case "PF":
                    documentIssue.Description = DocumentIssueConstants.PF_Description;
                    documentIssue.Title = TranslationKeys.Pflichtfelder;
                    break;

                // Buchungstabelle
                case "SK":
                // These six codes share FieldInTableMissing_Description and the Buchungstabelle
                // title; SK, KO, KT, PR and TAX are the codes GetDocumentIssueClass produces for
                // booking-table fields.
                case "AN":
                case "KO":
                case "KT":
                case "PR":
                case "TAX":
                    documentIssue.Description = DocumentIssueConstants.FieldInTableMissing_Description;
                    documentIssue.Title = TranslationKeys.Buchungstabelle;
                    break;

                
                case "KU":
                    documentIssue.Description = DocumentIssueConstants.KU_Description;
                    documentIssue.Title = TranslationKeys.Konfiguration;
                    break;

                // Training
                case "TU":
                    documentIssue.Description = DocumentIssueConstants.TU_Description;
                    documentIssue.Title = TranslationKeys.Training;
                    break;

                // Erkennung
                case "EU":
                    documentIssue.Description = DocumentIssueConstants.EU_Description;
                    documentIssue.Title = TranslationKeys.Erkennung;
                    break;

                // BUT shares the Buchungstabelle title with the table-field group but has its own
                // description.
                case "BUT":
                    documentIssue.Description = DocumentIssueConstants.BUT_Description;
                    documentIssue.Title = TranslationKeys.Buchungstabelle;
                    break;

                case "AE":
                    documentIssue.Description = DocumentIssueConstants.AE_Description_NOK;
                    documentIssue.Title = TranslationKeys.AutomatischerExport;
                    break;

                // AE and AE_OK differ only in description, the NOK versus the OK variant; both
                // carry the AutomatischerExport title.
                case "AE_OK":
                    documentIssue.Description = DocumentIssueConstants.AE_Description_OK;
                    documentIssue.Title = TranslationKeys.AutomatischerExport;
                    break;

                // Buchhaltungsdatum auf korrektheit prüfen
                case "BD":
                    documentIssue.Description = DocumentIssueConstants.BD_Description;
                    documentIssue.Title = TranslationKeys.Validierung;
                    break;

                // Export
                case "FF":
                // FF, EX and EXP are treated as one class here; all three get FF_Description and
                // the Export title.
                case "EX":
                case "EXP":
                    documentIssue.Description = DocumentIssueConstants.FF_Description;
                    documentIssue.Title = TranslationKeys.Export;
                    break;

                
                // Pruefungsmodus
                case "F":
                    documentIssue.Description = DocumentIssueConstants.F_Description;
                    documentIssue.Title = TranslationKeys.Pruefung;
                    break;

                // §14
                case "§14":
                    // Unlike every other case, the description is taken from TranslationKeys
                    // rather than DocumentIssueConstants.
                    documentIssue.Description = TranslationKeys.P14_Pruefung_fehlgeschlagen;
                    documentIssue.Title = TranslationKeys.Pruefung;
                    break;

                // §14 Leistender
                case "§14LE":
                    // Each §14 sub-code gets its own description but shares the Pruefung title
                    // with F, §14, ERP and EDI; GetDocumentIssueClass produces these codes from
                    // the TAX_LAW_* and FormalCheck* field names.
                    documentIssue.Description = DocumentIssueConstants.P14LE_Description;
                    documentIssue.Title = TranslationKeys.Pruefung;
                    break;

                // §14 Leistungsempfaenger
                case "§14LU":
                    documentIssue.Description = DocumentIssueConstants.P14LU_Description;
                    documentIssue.Title = TranslationKeys.Pruefung;
                    break;

                // §14 USID
                case "§14USID":
                    documentIssue.Description = DocumentIssueConstants.P14USID_Description;
                    documentIssue.Title = TranslationKeys.Pruefung;
                    break;

                // §14 RD
                case "§14RD":
                    documentIssue.Description = DocumentIssueConstants.P14RD_Description;
                    documentIssue.Title = TranslationKeys.Pruefung;
                    break;

                // §14 RN
                case "§14RN":
                    documentIssue.Description = DocumentIssueConstants.P14RN_Description;
                    documentIssue.Title = TranslationKeys.Pruefung;
                    break;

                // §14 LD
                case "§14LD":
                    documentIssue.Description = DocumentIssueConstants.P14LD_Description;
                    documentIssue.Title = TranslationKeys.Pruefung;
                    break;

                // §14 GB
                case "§14GB":
                    documentIssue.Description = DocumentIssueConstants.P14GB_Description;
                    documentIssue.Title = TranslationKeys.Pruefung;
                    break;

                // §14 SB
                case "§14SB":
                    documentIssue.Description = DocumentIssueConstants.P14SB_Description;
                    documentIssue.Title = TranslationKeys.Pruefung;
                    break;

                // §14 SS
                case "§14SS":
                    documentIssue.Description = DocumentIssueConstants.P14SS_Description;
                    documentIssue.Title = TranslationKeys.Pruefung;
                    break;


                //IBAN
                case "IBAN":
                    documentIssue.Description = DocumentIssueConstants.IBAN_Description;
                    documentIssue.Title = TranslationKeys.Validierung;
                    break;

                //Reverse VAT
                case "RVAT":
                    documentIssue.Description = DocumentIssueConstants.RVAT_Description;
                    documentIssue.Title = TranslationKeys.Validierung;
                    break;

                //ERP
                case "ERP":
                    documentIssue.Description = DocumentIssueConstants.ERP_Description;
                    documentIssue.Title = TranslationKeys.Pruefung;
                    break;

                //EDI
                case "EDI":
                    documentIssue.Description = DocumentIssueConstants.ERechnung_Nicht_Regelkonform;
                    documentIssue.Title = TranslationKeys.Pruefung;
                    break;

                default:
                    // The raw input is logged at error level, then the class is replaced by "DEF"
                    // so callers see one placeholder code instead of the unmapped one.
                    // IssueActionDummy and the Fehler title mark the issue as unmatched. Passing
                    // "DEF" back in lands here again, since it has no case of its own.
                    _log.Error("No DocumentIssue.Description for " + documentIssueClass);
                    documentIssue.DocumentIssueClass = "DEF";
                    documentIssue.Description = DocumentIssueConstants.IssueActionDummy;
                    documentIssue.Title = TranslationKeys.Fehler;
                    break;
            }

            return documentIssue;
        }
        /// <summary>
        /// Maps an internal field name to the class code used for issues about that field,
        /// returning "DEF" when no mapping exists. Example: "CostCentre2" gives "KO", and
        /// GetDocumentIssue("KO") then yields FieldInTableMissing_Description with the
        /// Buchungstabelle title. Matching is exact and case-sensitive.
        /// </summary>
        public static string GetDocumentIssueClass(string internalFieldName)
        {
            // The initial empty string is never returned, because every branch, including default,
            // assigns a code.
            string documentIssueClass = "";

            switch (internalFieldName)
            {
                #region Buchungstabelle

                case "PostingAccount":
                    documentIssueClass = "SK";
                    break;

                case "CostCentre":
                // Both cost-centre fields map to one code, so an issue for either cannot be told
                // apart by its class alone.
                case "CostCentre2":
                    documentIssueClass = "KO";
                    break;

                case "CostObject":
                    documentIssueClass = "KT";
                    break;

                // CostType yields the same "KT" as CostObject, so both produce identical issues.
                case "CostType":
                    documentIssueClass = "KT";
                    break;

                case "Project":
                    documentIssueClass = "PR";
                    break;

                case "TaxRateKey":
                    documentIssueClass = "TAX";
                    break;

                #endregion

                #region §14

                case "TAX_LAW_TAXRATE_OK":
                // Each §14 code is reached from two field names, a TAX_LAW_*_OK name and a
                // FormalCheck*ExistsStatus name, so both naming schemes lead to the same issue
                // class.
                case "FormalCheckTaxRateExistsStatus":
                    documentIssueClass = "§14SS";
                    break;

                case "TAX_LAW_VAT_VALUE_OK":
                case "FormalCheckTaxValueExistsStatus":
                    documentIssueClass = "§14SB";
                    break;

                case "TAX_LAW_TOTAL_AMOUNT_OK":
                case "FormalCheckGrossTotalExistsStatus":
                    documentIssueClass = "§14GB";
                    break;

                case "TAX_LAW_SERVICEDATE_OK":
                case "FormalCheckServiceDateExistsStatus":
                    documentIssueClass = "§14LD";
                    break;

                case "TAX_LAW_INVOICENO_OK":
                case "FormalCheckInvoiceNumberExistsStatus":
                    documentIssueClass = "§14RN";
                    break;

                case "TAX_LAW_INVOICEDATE_OK":
                case "FormalCheckInvoiceDateExistsStatus":
                    documentIssueClass = "§14RD";
                    break;

                case "TAX_LAW_VAT_OR_TAXNO_OK":
                case "FormalCheckVatIdOrTaxNoExistsStatus":
                    documentIssueClass = "§14USID";
                    break;

                case "TAX_LAW_SENDER_OK":
                case "FormalCheckSenderExistsStatus":
                    documentIssueClass = "§14LU";
                    break;

                case "TAX_LAW_RECEIVER_OK":
                case "FormalCheckReceiverExistsStatus":
                    documentIssueClass = "§14LE";
                    break;

                #endregion

                #region EDI

                // InvoiceDate maps to "BD", which GetDocumentIssue describes with BD_Description
                // and the Validierung title.
                case "InvoiceDate":
                    documentIssueClass = "BD";
                    break;
                #endregion

                #region IBAN

                case "SenderBankDataFromDbFoundOnDocument":
                    documentIssueClass = "IBAN";
                    break;
                #endregion

                #region Reverse VAT
                case "ReceiverVatIdFromDbFoundOnDocument":
                    documentIssueClass = "RVAT";
                    break;
                #endregion


                #region Recognition
                case "Servicecode":
                // Both service fields map to "EU", which GetDocumentIssue gives the Erkennung
                // title.
                case "Servicedescription":
                    documentIssueClass = "EU";
                    break;
                #endregion
                default:
                    // The missing mapping is logged as an error and also passed to
                    // DebugCTTools.BreakIfDebuggerIsAttached. Execution then continues and returns
                    // "DEF" instead of throwing, so callers recognise the failure only by that
                    // code.
                    var msg = "Mapping for " + internalFieldName + " is missing for DocumentIssueClass";
                    _log.Error(msg);
                    DebugCTTools.BreakIfDebuggerIsAttached(msg);
                    documentIssueClass = "DEF";
                    break;
            }

            return documentIssueClass;
        }
    }
}
