/*
 * Builds accounting export data from a captured document container. ExportAsDataTable turns each
 * row of the profile's "AccountingTable" line-item data into one DataTable row with booking
 * columns. Values that belong to the whole document (period, advisor number, direction and
 * account) are computed once and repeated on every row. SetupFieldsAndLineItemTable must run
 * first: it resolves the Field definitions into instance fields that the per-row readers then use.
 * CreateTorderelExportForDms reads fixed header fields, then writes the document's first file and
 * an '@'-separated index file into a new GUID-named folder.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Workflow.Core;
using Ninject;

namespace Torderel
{
    /// <summary>
    /// Instance fields hold the Field definitions found by SetupFieldsAndLineItemTable. A field
    /// that could not be found stays null, and GetFieldValue then returns an empty string for it,
    /// so the matching export column is blank rather than failing.
    /// </summary>
    public class TorderelExport
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(TorderelExport));
        private Field _buTextField;
        private Field _clientField;
        private Field _invoiceDateField;
        private Field _debitorField;
        private Field _documentInputField;
        /// <summary>
        /// Every field the profile service reports as relevant for the profile. The lookup helpers
        /// fall back to this list when a name is not found in the accounting table's line-item
        /// types.
        /// </summary>
        private List<Field> _fields;
        private Field _ktoField;
        private Field _invoiceNumberField;
        private Field _serviceDate;
        private Field _shField;
        /// <summary>
        /// The supplier, debitor and client fields come from the client service, not from the
        /// table. They are read from the document's FieldCollection, not from line-item rows.
        /// </summary>
        private Field _supplierField;
        private List<LineItemTable> _tables;
        private Field _umsatzField;
        private Field _taxRateKeyField;
        /// <summary>
        /// Found first by internal name "VatIdOfSender". Only if that fails is it looked up by
        /// internal name "__UmsatzsteuerId".
        /// </summary>
        private Field _vatIdField;
        private Field _waehrungField;

        private Field _costCentreField;
        private Field _costCentre2Field;
      
        /// <summary>
        /// Feeds the Kostfeld 1 column only when the Torderel_WriteProjectToCostCentre1 setting is
        /// true; otherwise the CostCentre field is used.
        /// </summary>
        private Field _projectField;

        /// <summary>
        /// Produces one output row per row of the accounting line-item table, with values in the
        /// same order as the columns from PrepareDataTable. Passing a non-empty saperionGuid adds a
        /// trailing "Beleglink" column and value to every row. Throws ArgumentNullException for a
        /// null container or profile.
        /// </summary>
        public DataTable ExportAsDataTable(DocumentContainer container, Profile profile, string saperionGuid = null)
        {
            if (container == null) throw new ArgumentNullException("container");
            if (profile == null) throw new ArgumentNullException("profile");

            DataTable datatable = PrepareDataTable(saperionGuid);
            // Has to come before any GetFieldValue call below, because it assigns the Field
            // instance fields they read. It throws OperationCanceledException when the profile has
            // no table named "AccountingTable".
            LineItemTable accountingTable = SetupFieldsAndLineItemTable(profile);

            var berater = GetTaxBerater(container, profile);

            string month;
            string year;
            // Month and year are read once per document. After adjustment they are written to
            // every row and also passed on to the invoice date adjustment.
            GetPeriodData(container, out month, out year);
            year = TorderelFieldAdjustmentHelper.AdjustPeriodYear(year);
            month = TorderelFieldAdjustmentHelper.AdjustPeriodMonth(month);

            var documentInputType = GetDocumentInputType(container);
            string supplierNumber = GetFieldValue(container.FieldCollection, _supplierField);
            string debitorNumber = GetFieldValue(container.FieldCollection, _debitorField);
            string clientNumber = GetFieldValue(container.FieldCollection, _clientField);

            // For incoming documents the account is the supplier number, for outgoing ones the
            // debitor number. GetDocumentInputType replaces Unknown and errors with Incoming.
            var konto = GetKonto(debitorNumber, documentInputType, supplierNumber);

            var itemDataTable = container.LineItemData[accountingTable.Id];

            // The client's external number picks client-specific custom settings over the global
            // ones. It is an empty string when the document has no client id.
            string externalClientNumber = GetExternalClientNumber(container);
            string[] taxRateKeysToNullArray = profile.GetCustomSettingValuesForClientOrGlobal(ProfileCustomSettingConstants.ACCOUNTING_TAXRATEKEYS_TO_NULL_IN_EXPORT, externalClientNumber);
            bool disableTaxRateKeySetting = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.ACCOUNTING_TAXRATEKEYS_DISABLE_EXPORT, false, externalClientNumber);
            bool writeProjectToCostCentre1 = profile.GetCustomSettingValue(ProfileCustomSettingConstants.Torderel_WriteProjectToCostCentre1, false);

            foreach (LineItemDataRow itemDataRow in itemDataTable.Rows)
            {
                var newRow = new List<object>();

                var gegenKonto = GetFieldValue(itemDataRow, _ktoField);
                // ReSharper disable once SuggestVarOrType_SimpleTypes
                string waehrung = GetFieldValue(itemDataRow, _waehrungField);
                var umsatz = GetAmount(itemDataRow);
                var sollHaben = GetSollHaben(profile, itemDataRow);
                var steuerSchluessel = GetFieldValue(itemDataRow, _taxRateKeyField);
                // When the disable flag is set, every tax rate key is blanked. Otherwise only keys
                // on the configured list are blanked: with the list {"9"}, a row key of "9" gives
                // an empty BU column and "19" is kept.
                if (disableTaxRateKeySetting || taxRateKeysToNullArray.Contains(steuerSchluessel))
                {
                    steuerSchluessel = string.Empty;
                }

                // The row's own invoice date wins. Only a blank or whitespace value falls back to
                // the document-level field with the same Field name.
                var dateString = GetFieldValue(itemDataRow, _invoiceDateField);
                if (string.IsNullOrWhiteSpace(dateString))
                {
                    dateString = GetFieldValue(container.FieldCollection, _invoiceDateField);
                }
                dateString = TorderelFieldAdjustmentHelper.AdjustInvoiceDate(dateString, year, month);
                // Same fallback as the date: the row value first, then the document-level invoice
                // number.
                var belegfeld1 = GetFieldValue(itemDataRow, _invoiceNumberField);
                if (string.IsNullOrWhiteSpace(belegfeld1))
                {
                    belegfeld1 = GetFieldValue(container.FieldCollection, _invoiceNumberField);
                }

                // The invoice number is passed the set of allowed characters: ASCII letters,
                // digits and $ % & * + - /.
                string belegNr = belegfeld1.RemoveNotAllowedChars("ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz$%&*+-/1234567890");
                
                // Belegfeld 2 is always exported empty.
                string belegfeld2 = string.Empty;
                string kost1;
                if (writeProjectToCostCentre1)
                {
                    kost1 = GetFieldValue(itemDataRow, _projectField);                    
                }
                else
                {
                    kost1 = GetFieldValue(itemDataRow, _costCentreField);                    
                }
                
                // Kostfeld 2 always comes from the CostCentre2 field, whatever the project setting
                // is.
                string kost2 = GetFieldValue(itemDataRow, _costCentre2Field);
                string buText = GetFieldValue(itemDataRow, _buTextField);

                var vatid = GetFieldValue(itemDataRow, _vatIdField);

                // The order of these Add calls must match the 19 columns created in
                // PrepareDataTable. Inserting or reordering one here without doing the same there
                // shifts every later value into the wrong column.
                newRow.Add(container.Header.DocumentId);
                newRow.Add(clientNumber);
                newRow.Add(konto);
                newRow.Add(gegenKonto);
                newRow.Add(waehrung);
                newRow.Add(umsatz);
                newRow.Add(sollHaben);
                newRow.Add(steuerSchluessel);
                newRow.Add(dateString);
                newRow.Add(belegNr);
                newRow.Add(belegfeld2); //belegfelder2
                newRow.Add(kost1); //Kost1 - Kostenstelle 
                newRow.Add(kost2); //Kost2 - Kostenträger 
                newRow.Add(buText);
                newRow.Add(berater);
                newRow.Add(year);
                newRow.Add(month);
                // Writes the enum name, for example "Incoming" or "Outgoing", not the "E"/"A"
                // codes read from the document.
                newRow.Add(documentInputType.ToString());
                newRow.Add(vatid);

                // Uses the same condition as PrepareDataTable, so the value count matches the
                // column count in both cases.
                if (!string.IsNullOrEmpty(saperionGuid))
                {
                    newRow.Add(saperionGuid);
                }

                datatable.Rows.Add(newRow.ToArray());
            }

            return datatable;
        }

        /// <summary>
        /// A ClientId greater than zero is resolved through the IoC kernel's client service. The
        /// result is that client's ExternalNumber, or null when no client is returned. Zero or
        /// negative ids give an empty string.
        /// </summary>
        private static string GetExternalClientNumber(DocumentContainer container)
        {
            if (container.Header.ClientId > 0)
            {
                var clientService = Kernel.Instance.Get<IClientService>();
                var client = clientService.Get(container.Header.ClientId);
                return client?.ExternalNumber;
            }

            return string.Empty;
        }

        /// <summary>
        /// decimal.Parse uses the current culture and throws for an empty value. That includes the
        /// case where the amount field was not resolved, so one unparsable row aborts the whole
        /// export. Only the magnitude is exported: "-119.00" becomes 119.00, and the debit/credit
        /// side is carried only by the SollHaben column.
        /// </summary>
        private decimal GetAmount(LineItemDataRow lineItemDataRow)
        {
            var betrag = GetFieldValue(lineItemDataRow, _umsatzField);
            decimal value = decimal.Parse(betrag);
            value = Math.Abs(value);
            return value;
        }

        /// <summary>
        /// Without the SH_GEGENKONTO setting, the sign field is returned as stored. The setting
        /// must equal "TRUE" exactly, case included. When it does, the side is flipped: "S" becomes
        /// "H", and any other value, including "H" or empty, becomes "S".
        /// </summary>
        private string GetSollHaben(Profile profile, LineItemDataRow lineItemDataRow)
        {
            string sh = GetFieldValue(lineItemDataRow, _shField);
            if (profile.CustomSettings.ContainsKey("SH_GEGENKONTO") && profile.CustomSettings["SH_GEGENKONTO"] == "TRUE")
            {
                sh = sh.Trim() == "S" ? "H" : "S";
            }
            return sh;
        }

        /// <summary>
        /// Maps the direction to the account number: supplier for Incoming, debitor for Outgoing.
        /// Any other enum value throws NotSupportedException.
        /// </summary>
        private static string GetKonto(string deb, DocumentInputType documentInputType, string kred)
        {
            string konto;
            switch (documentInputType)
            {
                case DocumentInputType.Incoming:
                    konto = kred;
                    break;
                case DocumentInputType.Outgoing:
                    konto = deb;
                    break;
                default:
                    throw new NotSupportedException(documentInputType.ToString());
            }
            return konto;
        }

        /// <summary>
        /// Creates the columns by name only, so they all have the DataTable default type of string.
        /// Values added later, such as the decimal amount, are stored converted. The optional
        /// "Beleglink" column is last, matching the optional value appended per row.
        /// </summary>
        private static DataTable PrepareDataTable(string saperionGuid)
        {
            var datatable = new DataTable();
            datatable.Columns.Add("ArchiveId");
            datatable.Columns.Add("Mandant");
            datatable.Columns.Add("Konto");
            datatable.Columns.Add("Gegenkonto");
            datatable.Columns.Add("Währung");
            datatable.Columns.Add("Umsatz");
            datatable.Columns.Add("SollHaben");
            datatable.Columns.Add("BU");
            datatable.Columns.Add("Datum");
            datatable.Columns.Add("Belegfeld 1");
            datatable.Columns.Add("Belegfeld 2");
            datatable.Columns.Add("Kostfeld 1");
            datatable.Columns.Add("Kostfeld 2");
            datatable.Columns.Add("Buchungstext");
            datatable.Columns.Add("Beraternummer");
            datatable.Columns.Add("Jahr");
            datatable.Columns.Add("Monat");
            datatable.Columns.Add("Typ");
            datatable.Columns.Add("__UmsatzsteuerId");

            if(!string.IsNullOrEmpty(saperionGuid))
            {
                datatable.Columns.Add("Beleglink");
            }

            return datatable;
        }

        /// <summary>
        /// Loads the profile's relevant fields and tables, then resolves each field. The accounting
        /// table's line-item types are searched first, then the whole profile field list. Each
        /// lookup is passed the current instance field, and one that is already set is returned
        /// unchanged. Fields found on an earlier call are therefore kept on later calls of the same
        /// instance, while _fields and _tables are reloaded each time.
        /// </summary>
        private LineItemTable SetupFieldsAndLineItemTable(Profile profile)
        {
            IProfileService profileService = Kernel.Instance.Get<IProfileService>();
            IClientService clientService = Kernel.Instance.Get<IClientService>();

            _fields = profileService.GetRelevantFieldsForProfile(profile);
            _tables = profileService.GetRelevantTablesForProfile(profile, false);

            var table = _tables.FirstOrDefault(x => x.InternalName == "AccountingTable");

            // Cancels the export: no rows can be built without this table.
            if (table == null) throw new OperationCanceledException("Es wurde keine AccountingTable gefunden!");

            _invoiceDateField = GetFieldByInternalName(_invoiceDateField, table, "InvoiceDate");
            _serviceDate = GetFieldByInternalName(_serviceDate, table, "ServiceDate");
            _invoiceNumberField = GetFieldByInternalName(_invoiceNumberField, table, "InvoiceNumber");

            _costCentreField = GetFieldByInternalName(_costCentreField, table, "CostCentre");
            _costCentre2Field = GetFieldByInternalName(_costCentre2Field, table, "CostCentre2");
            _projectField = GetFieldByInternalName(_projectField, table, "Project");
            _shField = GetFieldByInternalName(_shField, table, "DebitAndCreditSign");
            _documentInputField = GetFieldByInternalName(_documentInputField, table, "DocumentInputType");
            _ktoField = GetFieldByInternalName(_ktoField, table, "PostingAccount");
            _waehrungField = GetFieldByInternalName(_waehrungField, table, "CurrencyUnit");
            // Alternatives are searched per line-item type, in argument order within each type. If
            // the first type has only "Gross" and a later one has "PostingGross", "Gross" from the
            // first type is returned.
            _umsatzField = GetFieldByInternalName(_umsatzField, table, "PostingGross", "Gross");
            _buTextField = GetFieldByInternalName(_buTextField, table, "Description", "PostingText");

            // The second lookup receives this result, so it searches for "__UmsatzsteuerId" only
            // when "VatIdOfSender" was not found.
            _vatIdField = GetFieldByInternalName(_vatIdField, table, "VatIdOfSender");
            // Workaround
            _vatIdField = GetFieldByName(_vatIdField, table, "__UmsatzsteuerId");
            _taxRateKeyField = GetFieldByInternalName(_taxRateKeyField, table, "TaxRateKey");

            // These fields are looked up by profile id. Any of them may be null, which yields
            // empty supplier, debitor or client numbers.
            _supplierField = clientService.GetSupplierNumberField(profile.Id);
            _debitorField = clientService.GetDebitorNumberField(profile.Id);
            _clientField = clientService.GetClientNumberField(profile.Id);

            return table;
        }

        /// <summary>
        /// Both values default to empty. They are then taken from the texts of TaxBuchungsmonat and
        /// TaxBuchungsjahr. A DateTime value in the AccountingPeriod result overrides both. The
        /// month is then not zero-padded: March gives "3", and the year gives four digits.
        /// </summary>
        private static void GetPeriodData(DocumentContainer container, out string monat, out string jahr)
        {
            var result = container.GetResultByInternalName("AccountingPeriod");
            // Any InternalValue that is not a DateTime, including null, leaves accounting null, so
            // the text fields stay in effect.
            var accounting = result?.InternalValue as DateTime?;

            var resultMonth = container.GetResult("TaxBuchungsmonat");
            var resultYear = container.GetResult("TaxBuchungsjahr");

            //Defaults
            monat = string.Empty;
            jahr = string.Empty;

            if (resultMonth != null) monat = resultMonth.Text;
            if (resultYear != null) jahr = resultYear.Text;

            //Override if set
            if (accounting != null)
            {
                monat = Convert.ToString(accounting.Value.Month) ?? "";
                jahr = Convert.ToString(accounting.Value.Year) ?? "";
            }
        }

        /// <summary>
        /// A non-blank TaxBerater text on the document wins. Otherwise the profile's
        /// Torderel_TaxBerater custom setting is used.
        /// </summary>
        private static string GetTaxBerater(DocumentContainer container, Profile profile)
        {
            var resultBerater = container.GetResult("TaxBerater");
            var berater = (resultBerater != null && !string.IsNullOrWhiteSpace(resultBerater.Text)) ? resultBerater.Text : profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.Torderel_TaxBerater);
            return berater;
        }

        /// <summary>
        /// Takes the container result with internal name "DocumentInputType" first. Failing that,
        /// it uses the result named after the table's direction field. A text of "E" means Incoming
        /// and "A" means Outgoing. Otherwise InternalValue is parsed with Enum.Parse, which is
        /// case-sensitive and accepts enum names or numbers. An unknown name throws, and the catch
        /// logs it and returns Incoming, as does an Unknown or missing value.
        /// </summary>
        private DocumentInputType GetDocumentInputType(DocumentContainer container)
        {
            try
            {
                DocumentField resultFromContainer;
                if (container.GetResultByInternalName("DocumentInputType") != null)
                    resultFromContainer = container.GetResultByInternalName("DocumentInputType");
                else if (_documentInputField != null)
                {
                    resultFromContainer = container.GetResult(_documentInputField.Name);
                }
                else
                {
                    resultFromContainer = null;
                }

                var type = DocumentInputType.Unknown;
                if (resultFromContainer != null)
                {
                    if (resultFromContainer.Text == "E") 
                        type = DocumentInputType.Incoming;
                    else if (resultFromContainer.Text == "A")
                        type = DocumentInputType.Outgoing;
                    else
                    {
                        var result = resultFromContainer.InternalValue?.ToString() ?? "";
                        if (!string.IsNullOrWhiteSpace(result))
                        {
                            type = (DocumentInputType)Enum.Parse(typeof(DocumentInputType), result);
                        }
                    }
                }
                if (type == DocumentInputType.Unknown)
                {
                    type = DocumentInputType.Incoming;
                    _log.WarnFormat("Use default DocumentInputType: {0}", type);
                }
                return type;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                return DocumentInputType.Incoming;
            }
        }

        /// <summary>
        /// Same search as GetFieldByInternalName but for a single name. It also compares against
        /// InternalName, not Name. It logs an error and returns null when neither the table nor the
        /// profile field list has a match.
        /// </summary>
        private Field GetFieldByName(Field allreadyExistingField, LineItemTable table, string fieldName)
        {
            Field field;
            if (allreadyExistingField != null)
            {
                field = allreadyExistingField;
            }
            else
            {
                if (table != null)
                {
                    foreach (LineItemType type in table.Types)
                    {
                        foreach (Field f in type.Fields.Values)
                        {
                            if (f.InternalName == fieldName)
                            {
                                return f;
                            }
                        }
                    }
                }

                field = _fields.FirstOrDefault(c => c.InternalName == fieldName);
                if (field == null)
                    _log.ErrorFormat("Ein Feld für {0} konnte nicht gefunden werden", fieldName);
            }
            return field;
        }

        /// <summary>
        /// An already set field is returned as is. Otherwise the accounting table's line-item types
        /// are searched in order, returning the first field whose InternalName equals any of the
        /// given names.
        /// </summary>
        private Field GetFieldByInternalName(Field allreadyExistingField, LineItemTable table, params string[] internalNamesOfField)
        {
            Field field;
            if (allreadyExistingField != null)
            {
                field = allreadyExistingField;
            }
            else
            {
                if (table != null)
                {
                    foreach (LineItemType type in table.Types)
                    {
                        foreach (var s in internalNamesOfField)
                        {
                            foreach (Field f in type.Fields.Values)
                            {
                                if (s == f.InternalName)
                                {
                                    return f;
                                }
                            }
                        }
                    }
                }

                // In this fallback, the order of _fields decides, not the order of the names. If
                // "Gross" comes before "PostingGross" in the profile list, "Gross" is chosen. A
                // miss logs all names joined by " oder ".
                field = _fields.FirstOrDefault(c => internalNamesOfField.Contains(c.InternalName));
                if (field == null)
                    _log.ErrorFormat("Ein Feld für {0} konnte nicht gefunden werden", string.Join(" oder ", internalNamesOfField));
            }
            return field;
        }

        /// <summary>
        /// Looks up the document field by the Field's Name, not its InternalName. A non-null
        /// InternalValue wins over Text: an InternalValue of 4711 gives "4711" even when Text
        /// differs. A null field, a missing key or a null entry all give an empty string.
        /// </summary>
        public string GetFieldValue(Dictionary<string, DocumentField> coll, Field field)
        {
            if (field == null) return string.Empty;

            if (coll != null && coll.ContainsKey(field.Name))
            {
                var collField = coll[field.Name];
                if (collField != null)
                {
                    if (collField.InternalValue != null)
                    {
                        return collField.InternalValue?.ToString() ?? "";
                    }
                    if (collField.Text != null)
                    {
                        return collField.Text;
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Line-item variant of the lookup. A cell holding an IValueRow returns that row's
        /// ExportValue. Otherwise a non-null InternalValue is returned as a string, then a
        /// non-empty Text. Anything else gives an empty string.
        /// </summary>
        public static string GetFieldValue(LineItemDataRow row, Field field)
        {
            if (row == null) return string.Empty;
            if (field == null) return string.Empty;

            var cell = row[field.Name];
            if (cell != null)
            {
                if (cell.InternalValue is IValueRow lineItem)
                {
                    // Wenn Zeilenartikel bereits zugewiesen wurde, dann den Wert der Artikelnummer zurueckgeben
                    return lineItem.ExportValue;
                }
                if (cell.InternalValue != null)
                {
                    return cell.InternalValue?.ToString() ?? "";
                }
                if (!string.IsNullOrEmpty(cell.Text))
                {
                    return cell.Text;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Reads mandant, month, year and advisor through the dictionary indexer. A missing key
        /// there throws KeyNotFoundException before anything is written.
        /// </summary>
        public void CreateTorderelExportForDms(DocumentContainer container, string folder, int profileId)
        {
            // Die Werte aus dem jeweiligen Belegcontainer holen
            string mandant = container.FieldCollection["TaxMandant"].Text;
            string monat = container.FieldCollection["TaxBuchungsmonat"].Text;
            string jahr = container.FieldCollection["TaxBuchungsjahr"].Text;
            string berater = container.FieldCollection["TaxBerater"].Text;
            string dokumenttyp = null;



            var clientService = Kernel.Instance.Get<IClientService>();

            // The direction field must be configured for the profile, present in the document and
            // filled. Otherwise a general Exception with a German message stops the export.
            var resultDocInput = clientService.GetDocumenttypeField(profileId);
            if (resultDocInput == null)
            {
                throw new Exception("Dokumenteingangstyp muss als Feld definiert sein");
            }
            if (!container.FieldCollection.ContainsKey(resultDocInput.Name))
            {
                throw new Exception("Dokumenteingangstyp Feld nicht vorhanden");
            }
            var resultDocInputText = container.FieldCollection[resultDocInput.Name];
            if (string.IsNullOrEmpty(resultDocInputText.Text))
            {
                throw new Exception("Dokumenteingangstyp Feld nicht gefüllt");
            }
            // The field text is read as a name or display name of the direction, not as the "E"/"A"
            // codes accepted by the table export.
            if (resultDocInputText.Text.IsIncoming())
            {
                dokumenttyp = "Eingangsrechnung";
            }
            else if (resultDocInputText.Text.IsOutgoing())
            {
                dokumenttyp = "Ausgangsrechnung";
            }
            else
            {
                throw new Exception("Dokumenteingangstyp Feld hat einen ungültigen Wert. Wert:" + resultDocInputText.Text);
            }

            // A two-digit year is prefixed with "20", so "24" becomes "2024". Any other length is
            // passed on unchanged and fails the length-4 check unless it already has four digits.
            if (jahr.Length == 2)
            {
                jahr = "20" + jahr;
            }
            // The first document file's bytes are written under the name "<DocumentId>.tif".
            var file = container.GetFirstDocumentFile();

            // Export mit diesen Parametern erstellen
            // Rest der Werte bleibt leer ("")
            CreateTorderelExportForDms(folder, container.Header.DocumentId.ToString(), mandant, dokumenttyp, jahr, monat, "",
                ""
                , "", "Export aus VALREZA", "erledigt", "", container.Header.DocumentId + ".tif", file.FileContent
            );
        }

        /// <summary>
        /// Checks every argument before creating anything on disk, so a failed check leaves no
        /// folder behind. It then writes the image, and finally writes an index line in the order
        /// given by the header row. The month is not padded here: "3" fails the length-2 check, and
        /// only "03" passes.
        /// </summary>
        private void CreateTorderelExportForDms(string directory, string docGuid, string mandant, string dokumenttyp, string jahr, string vm, string erstelldatum, string pe_datum, string pa_datum,
            string betreff, string doku_status, string erlediger, string fileName, byte[] file)
        {
            //Ziel: Im Ordner(mandant) ein temporaerer Ordner mit allen Daten erstellen. Dazu muss der Rechner Schreibrechte auf den Torderel Ordner haben
            string tempDirName = Guid.NewGuid().ToString().ToUpper();
            var tempPath = Path.Combine(directory, tempDirName);
            // The folder name is a fresh GUID, so this branch is practically never taken.
            // Directory.Delete without the recursive flag throws for a folder that is not empty.
            if (Directory.Exists(tempPath))
            {
                Directory.Delete(tempPath);
            }
            if (string.IsNullOrEmpty(mandant)) throw new ArgumentException("Beim Feld Mandant handelt es sich um ein Pflichtfeld");

            if (file == null) throw new ArgumentException("Keine Bilddatei zum schreiben übergeben worden");

            if (jahr == null) throw new ArgumentException("Bei dem Feld Jahr handelt es sich um ein Pflichfeld");
            if (vm == null) throw new ArgumentException("Bei dem Feld Monat handelt es sich um ein Pflichtfeld");
            if (jahr.Length != 4) throw new ArgumentException("Die Länge für das Feld Jahr muss 4 betragen");
            if (vm.Length != 2) throw new ArgumentException("Die Länge für das Feld Monat muss 2 Betragen");

            if (string.IsNullOrEmpty(betreff)) throw new ArgumentException("Bei dem Feld Betreff handelt es sich um ein Pflichfeld");
            if (string.IsNullOrEmpty(doku_status)) throw new ArgumentException("Bei dem Feld Belegstatus handelt es sich um ein Pflichfeld");
            if (string.IsNullOrEmpty(docGuid)) throw new ArgumentException("Bei dem Feld DocGuid handelt es sich um ein Pflichfeld");

            // Together with the length check above, the year must be exactly four ASCII digits,
            // such as "2024".
            if (!Regex.IsMatch(jahr, "^[0-9]*$"))
            {
                throw new ArgumentException("Das Feld Jahr darf nur aus Zahlen bestehen");
            }
            // The class [0;1] accepts '0', ';' or '1' as the first character, followed by one
            // digit. "03" and "12" pass, "20" fails.
            if (!Regex.IsMatch(vm, @"^[0;1][0-9]$"))
            {
                throw new ArgumentException("Das Feld Monat darf nur aus Zahlen bestehen");
            }
            // Each optional date must match dd.MM.yyyy exactly under de-DE rules, or a general
            // Exception is thrown. The parsed value itself is not used, and empty dates skip the
            // check.
            if (!string.IsNullOrEmpty(erstelldatum))
            {
                DateTime dtResult = DateTime.Now;
                if (!DateTime.TryParseExact(erstelldatum, "dd.MM.yyyy", new CultureInfo("de-DE"), DateTimeStyles.None, out dtResult))
                {
                    throw new Exception("Das Erstelldatum hat das Falsche Format. Erwartetes Format: TT.MM.YYYY");
                }
            }
            if (!string.IsNullOrEmpty(pe_datum))
            {
                DateTime dtResult = DateTime.Now;
                if (!DateTime.TryParseExact(pe_datum, "dd.MM.yyyy", new CultureInfo("de-DE"), DateTimeStyles.None, out dtResult))
                {
                    throw new Exception("Das PE_Datum hat das Falsche Format. Erwartetes Format: TT.MM.YYYY");
                }
            }
            if (!string.IsNullOrEmpty(pa_datum))
            {
                DateTime dtResult = DateTime.Now;
                if (!DateTime.TryParseExact(pa_datum, "dd.MM.yyyy", new CultureInfo("de-DE"), DateTimeStyles.None, out dtResult))
                {
                    throw new Exception("Das Pa_Datum hat das Falsche Format. Erwartetes Format: TT.MM.YYYY");
                }
            }

            // The image is written before the index. The index is written as index.tmp and renamed
            // only after it is flushed and closed, so a file named index.txt appears only once its
            // content is complete.
            Directory.CreateDirectory(tempPath);
            File.WriteAllBytes(Path.Combine(tempPath, fileName), file);
            // Written with the system default encoding and overwrite mode. The path is built by
            // appending a backslash to the temp folder.
            using (var write = new StreamWriter(Path.Combine(new [] {tempPath + @"\index.tmp"}), false, System.Text.Encoding.Default))
            {
                // Both lines have twelve '@'-separated entries in the same order. Only the file
                // name is cleaned of '@' characters; the other values are written as given, so an
                // '@' inside them would add entries.
                write.WriteLine("MANDANT_NR@DOKUMENTTYP@VJ@VM@ERSTELL_DATUM@PE_DATUM@PA_DATUM@BETREFF@DOKU_STATUS@ERLEDIGER_BEZ@GUID@IMPORT_FILES");
                write.WriteLine(mandant + "@" + dokumenttyp + "@" + jahr + "@" + vm + "@" + erstelldatum + "@" + pe_datum + "@" + pa_datum + "@" + betreff + "@" + doku_status + "@" + erlediger + "@" + docGuid.ToUpper() + "@" + CorrectString(fileName));
                write.Flush();
            }

            File.Move(Path.Combine(new [] {tempPath + @"\index.tmp"}), Path.Combine(new [] {tempPath + @"\index.txt"}));
        }

        private string CorrectString(string input)
        {
            if (input == null) return "";
            return input.Replace("@", "").Substring(0);
        }
    }
}
