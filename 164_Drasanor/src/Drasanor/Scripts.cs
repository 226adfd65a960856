/*
 * Prepares incoming Drasanor documents before input processing by importing files and filling
 * document fields. PreInputBatchProcessing merges files from a folder named in the profile's
 * custom settings into the batch directory. PreInputFileProcessing reads selected properties from
 * an XML file found through the document container's origin hint. It copies them into the
 * container as imported fields and resolves the client through a database view and the client
 * service. Unless it throws, the client step always writes a client number field, using a fixed
 * literal when the XML gives no MandantID that the view resolves. Constants holds field names and
 * German log message templates, and DrasanorStatics holds one process-wide mutable value.
 */
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Recognition;
using valreza.Data;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Workflow.Core;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Data.SqlClient;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.CaptureThis.Common.Profiles;
using System.Xml.Linq;

namespace Drasanor
{
    #region PreInputBatchProcessing
    /// <summary>
    /// Batch-level hook whose Process receives the batch directory and the active profile, and
    /// which does all its work through NornetixImport.MergeFiles.
    /// </summary>
    [Programmability("Drasanor - PreInputBatchProcessing")]
    public class PreInputBatchProcessing : IPreInputBatchProcessing
    {
        /// <summary>
        /// One logger shared by every instance of the hook, so log lines carry this type's name
        /// whichever instance wrote them.
        /// </summary>
        private static readonly ILog _log
          = LogManager.GetLogger(typeof(PreInputBatchProcessing));

        /// <summary>
        /// Merges files from the folder in the DrasanorImportPath custom setting into the batch
        /// directory. The hook does nothing, without logging, when the profile, its settings or
        /// that key is missing.
        /// </summary>
        public void Process(string directoryName, Profile profile)
        {
            var key = "DrasanorImportPath";
            if (profile != null && profile.CustomSettings != null && profile.CustomSettings.ContainsKey(key))
            {
                NornetixImport im = new NornetixImport();
                var dropDir = profile.CustomSettings[key];

                // A key that is present but blank, or that names a folder that does not exist, is
                // logged as an error and the method returns normally, so a bad setting never stops
                // the batch.
                if (string.IsNullOrWhiteSpace(dropDir))
                {
                    _log.ErrorFormat("CustomSetting '{0}' ist nicht gesetzt!", key);
                }
                else if (!Directory.Exists(dropDir))
                {
                    _log.ErrorFormat("Import Pfad '{0}' exisitert nicht!", dropDir);
                }
                else
                {
                    // The backup path is read only after the import path has been checked, and it
                    // is read with the indexer, so the DrasanorBackupPath key is expected whenever
                    // DrasanorImportPath is set.
                    var backupDir = profile.CustomSettings["DrasanorBackupPath"];
                    // Argument order is import folder first, then the batch directory passed to
                    // Process, then the backup folder.
                    im.MergeFiles(dropDir, directoryName, backupDir);
                }
            }
        }
    }
    #endregion PreInputBatchProcessing

    #region PreInputFileProcessing
    /// <summary>
    /// File-level hook that turns the properties of an XML file into document fields and sets the
    /// client on the DocumentContainer passed in as an object.
    /// </summary>
    [Programmability("Drasanor - PreInputFileProcessing")]
    public class PreInputFileProcessing : IPreInputFileProcessing
    {
        private static readonly ILog _log
            = LogManager.GetLogger(typeof(PreInputFileProcessing));

        /// <summary>
        /// The documentContainer argument must be a DocumentContainer, or an ArgumentException is
        /// thrown before any file is read.
        /// </summary>
        public void Process(string fileName, Profile profile, object documentContainer, bool isAttatchment = false)
        {
            DocumentContainer container = documentContainer as DocumentContainer;

            if (container == null)
                throw new ArgumentException("Der Dokumentcontainer wurde nicht korrekt übergeben");

            // The fileName argument is overwritten here, so the XML file comes from the
            // container's origin hint with extension xml and not from the path the caller passed.
            fileName = container.PropOriginHint.GetNewFileName("xml");

            // A missing XML file stops processing of this document with FileNotFoundException, so
            // no fields and no client number are written.
            if (!File.Exists(fileName))
            {
                throw new FileNotFoundException("Xml file is missing", fileName);
            }

            // These names are compared case-sensitively with the first attribute of each property
            // element, so creationdate must match exactly in lower case.
            List<string> properties = new List<string>();
            properties.Add("Barcode");
            properties.Add("creationdate");
            properties.Add("MailEmpfDatum");
            properties.Add("MandantID");
            properties.Add("Absender");
            properties.Add("Betreff");
            // Becomes true only when the MandantID value resolves to a non-blank value in the
            // database view; otherwise the fallback client number is used after the loop.
            var isExternalMandantNumberSet = false;

            var nameValues = GetPropertiesFromInputFile(properties, fileName);

            if (nameValues.Any())
            {
                // The field service is resolved once and reused for every property, and only when
                // the XML yielded at least one wanted property.
                var field = Kernel.Instance.Get<IFieldService>();
                foreach (var item in nameValues)
                {
                    _log.InfoFormat("Process {0} {1}", item.Key, item.Value);

                    // Each property becomes an imported field with page -1, which ties it to no
                    // page of the document.
                    var newField = new DocumentField
                    {
                        FieldName = item.Key,
                        Text = item.Value,
                        Page = -1,
                        RecognitionSource = RecognitionSource.Import
                    };

                    // The indexer replaces any field of the same name already in the collection
                    // instead of adding a second one.
                    container.FieldCollection[item.Key] = newField;
                    if (item.Key == "MandantID")
                    {
                        if (!string.IsNullOrWhiteSpace(item.Value))
                        {
                            // The MandantID value is used as the id in the view lookup, and the
                            // VirtualdataArea column it returns is what CreateClientNumber
                            // receives as the client number.
                            string number = GetClientByNumber(item.Value);
                            // A value that the view does not know, or whose area is NULL, yields
                            // an empty string, so the flag stays false and the fallback applies.
                            if (!string.IsNullOrWhiteSpace(number))
                            {
                                CreateClientNumber(container, number);
                                isExternalMandantNumberSet = true;
                            }
                            // This field is written even when the view lookup failed, and it
                            // stores the raw MandantID from the XML, not the value returned by the
                            // view.
                            var scriptField = field.GetFieldByInternalName("ExternalClientNumber");

                            if (scriptField != null)
                            {
                                var script = new valreza.Workflow.Core.DocumentField();
                                script.FieldName = scriptField.Name;
                                script.FieldId = scriptField.Id;
                                script.InternalNameOfField = "ExternalClientNumber";
                                script.InternalValue = item.Value;
                                script.Text = item.Value;
                                script.RecognitionSource = RecognitionSource.Import;
                                container.AddOrReplaceDocumentField(script);
                            }
                        }
                    }
                    else if (item.Key == "Barcode")
                    {
                        // The Barcode property also sets the container's own Barcode, besides the
                        // field already stored under that name.
                        container.Barcode = item.Value;
                    }
                }
            }

            // Both routes into CreateClientNumber pass a non-empty number, either the view's
            // result or this literal.
            if (!isExternalMandantNumberSet)
            {
                CreateClientNumber(container, "VDE");
            }
        }

        /// <summary>
        /// Collects the wanted properties into a dictionary keyed by name. For example, a property
        /// element with first attribute value Barcode and last attribute named value, holding 4711,
        /// yields Barcode mapped to 4711. A Betreff element with only its name attribute yields
        /// Betreff mapped to an empty string. Names not in the list are ignored.
        /// </summary>
        private Dictionary<string, string> GetPropertiesFromInputFile(List<string> properties, string fileName)
        {
            var doc = XElement.Load(fileName);
            var temp = new Dictionary<string, string>();

            // Descendants matches property elements at any depth below the root, not only direct
            // children.
            var xmlObject = doc.Descendants("property");
            foreach (var item in xmlObject)
            {
                foreach (string check in properties)
                {
                    // Only the value of the first attribute is checked, not its name, so attribute
                    // order in the XML decides which attribute is treated as the property name.
                    if (item.FirstAttribute.Value == check)
                    {
                        // When the element has a single attribute, LastAttribute is the name
                        // attribute itself, so the check fails and the empty-string branch is
                        // taken.
                        if (item.LastAttribute.Name == "value")
                        {
                            // Dictionary.Add throws ArgumentException if the same wanted name
                            // appears on two property elements.
                            temp.Add(check, item.LastAttribute.Value);
                        }
                        else
                        {
                            temp.Add(check, "");
                        }
                    }
                }
            }

            return temp;
        }


        /// <summary>
        /// Looks up the VirtualdataArea column of V_VIRT_MANDANT for the given id. It returns the
        /// first row's value as text, or an empty string when the input is empty or no row matches.
        /// </summary>
        public string GetClientByNumber(string number)
        {
            // Empty input returns before a connection is opened, so no database call is made for
            // it.
            if (string.IsNullOrEmpty(number)) return "";

            var selectStatement = "Select VirtualdataArea from V_VIRT_MANDANT where id = @number";

            // The connection comes from the IoC kernel's factory and is disposed by the using
            // block on every return path, including the early return inside the reader loop.
            using (IDBConnection db = Kernel.Instance.Get<IDBConnectionFactory>().Create())
            {
                db.Open();

                // The cast requires the factory's connection to be a SqlConnection; any other
                // provider throws InvalidCastException here.
                using (SqlCommand cmd = new SqlCommand(selectStatement, (SqlConnection)db.Connection))
                {
                    // The value is passed as a parameter rather than concatenated into the SQL
                    // text.
                    cmd.Parameters.Add("number", number);
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Only the first row is read, and a NULL column becomes an empty
                            // string because DBNull.ToString returns empty.
                            return reader[0].ToString();
                        }
                    }
                }
            }

            return "";
        }

        /// <summary>
        /// Decides the external client number and sets the ClientId property. With no clients it
        /// uses null, and with exactly one client it uses that client's number whatever was passed
        /// in. With several clients it uses the passed number or the default profile's default
        /// client. Example: clients A with Id 3 and B with Id 5, called with B, give ClientId 5 and
        /// field text B. Called with X, the field text is X and ClientId is left unchanged.
        /// </summary>
        private void CreateClientNumber(DocumentContainer documentContainer, string clientNumber)
        {
            string externalNumber;

            // The field is built up front and always written at the end, even when the resolved
            // number is null.
            var documentField = new DocumentField();
            documentField.FieldName = "MandantNo";
            documentField.InternalNameOfField = "ExternalClientNumber";

            IClientService clientService = Kernel.Instance.Get<IClientService>();
            // All clients are loaded on each call, and the list count decides which branch runs.
            List<Client> clients = clientService.GetClients();

            // With no clients configured, the field ends up with a null value and no ClientId is
            // set.
            if (clients.Count < 1)
            {
                externalNumber = null;
            }
            else if (clients.Count == 1)
            {
                // A single client wins regardless of the clientNumber argument, so the value from
                // the XML or the fallback literal is ignored.
                Client client = clients.First();
                externalNumber = client.ExternalNumber;
            }
            else
            {
                // With several clients the passed number is used as is, and it is matched against
                // ExternalNumber only later, when the ClientId is set.
                externalNumber = clientNumber;

                if (string.IsNullOrEmpty(externalNumber))
                {
                    IProfileService profileService = Kernel.Instance.Get<IProfileService>();
                    Profile profile = profileService.GetDefaultProfile();

                    string defaultMandantNo;
                    // TryGetValue leaves defaultMandantNo null when the setting is missing, which
                    // leads to the null branch below.
                    profile.CustomSettings.TryGetValue(ProfileCustomSettingConstants.DEFAULT_MANDANT_NO, out defaultMandantNo);

                    if (!string.IsNullOrWhiteSpace(defaultMandantNo))
                    {
                        // The default setting is matched against ExternalNumber by exact,
                        // case-sensitive string equality.
                        Client client = clients.FirstOrDefault(x => x.ExternalNumber == defaultMandantNo);

                        if (client != null)
                        {
                            externalNumber = client.ExternalNumber;
                            if (documentContainer.PropertyCollection.ContainsKey("ClientId"))
                            {
                                documentContainer.PropertyCollection["ClientId"].Value = client.Id.ToString();
                            }
                            else
                            {
                                documentContainer.PropertyCollection.Add("ClientId",
                                new DocumentProperty()
                                {
                                    Name = "ClientId",
                                    Value = client.Id.ToString()
                                });
                            }
                        }
                        else
                        {
                            // A default client number that names no existing client aborts
                            // processing of the document instead of leaving the client empty.
                            throw new InvalidOperationException(string.Format("Standardmandant '{0}' wurde nicht gefunden", defaultMandantNo));
                        }

                    }
                    else
                    {
                        externalNumber = null;
                    }
                }
            }

            // Runs for every branch that produced a number. In the default-client branch it sets
            // the same ClientId a second time.
            if (!string.IsNullOrEmpty(externalNumber))
            {
                // When no client has this ExternalNumber, ClientId keeps whatever value it had
                // before, while the field below still takes the unmatched number.
                var client = clients.FirstOrDefault(x => x.ExternalNumber == externalNumber);
                if (client != null)
                {
                    if (documentContainer.PropertyCollection.ContainsKey("ClientId"))
                    {
                        documentContainer.PropertyCollection["ClientId"].Value = client.Id.ToString();
                    }
                    else
                    {
                        documentContainer.PropertyCollection.Add("ClientId", new DocumentProperty()
                        {
                            Name = "ClientId",
                            Value = client.Id.ToString()
                        });
                    }
                }
            }

            // Text and InternalValue always carry the same value, which may be null.
            documentField.InternalValue = externalNumber;
            documentField.Text = externalNumber;
            documentField.RecognitionSource = RecognitionSource.Import;
            documentContainer.AddOrReplaceDocumentField(documentField);
        }
    }
    #endregion PreInputFileProcessing

    #region Constants
    /// <summary>
    /// Holds shared field names and log message templates. The templates are format strings with
    /// {0} and {1} placeholders that are meant for string.Format.
    /// </summary>
    public static class Constants
    {
        public const string _projectNumberFieldName = "Projektnummer";
        public const string _invoiceDateFieldName = "Belegdatum";
        public const string _supplierFieldName = "Kreditor";
        public const string _supplierSucheFieldName = "Kreditor_Suche";
        public const string _departmendFieldName = "Abteilung";
        public const string _contactFieldName = "Ansprechpartner";
        public const string _receiverFieldName = "Debitor";
        public const string _costCenterFieldName = "Kostenstelle";
        public const string _costCenterSearchName = "Kostenstelle_Suche";
        public const string CurrencyFieldName = "Währung";
        public const string _grossTotalAmountFieldName = "Bruttobetrag";
        public const string _netAmountFieldName = "Nettobetrag";
        public const string _netAmountFieldName2 = "Nettobetrag_2";
        public const string _invoiceNoFieldName = "Belegnummer";
        public const string _bestellnummerSucheFieldName = "Bestellnummer_Suche";
        public const string _bestellnummerAXSucheFieldName = "BestellnummerAX_Suche";
        public const string _bestellnummerAvantiFieldName = "Bestellnummer";
        public const string _bestellnummerAXFieldName = "BestellnummerAX";
        public const string _projectNumberSearchFieldName = "Projektnummer_Suche";
        public const string _taxRate1Fieldname = "Steuersatz1";
        public const string _taxRate2Fieldname = "Steuersatz2";
        public const string _taxAmount1Fieldname = "Steuer Gesamt";
        public const string _VatGroupFieldName = "13b";
        public const string _VatGroupSearchFieldName = "13b_Suche";
        public const string _vatKeyFieldName = "SteuersatzSchluessel";

        /// <summary>
        /// A public static list that is not readonly, filled from five of the field-name constants
        /// above: project number, supplier, department, receiver and cost center.
        /// </summary>
        public static List<string> _contactRelevantFields = new List<string>()
        {
            _projectNumberFieldName,
            _supplierFieldName,
            _departmendFieldName,
            _receiverFieldName,
            _costCenterFieldName
        };

        public static readonly string patternsToMatchKey = "PATTERNSTOMATCH_";
        public static readonly string[] TaxIrrelevantFields = { "k13b", "k19a", "k-aus", "k-dritt", "k-eu" };
        public static readonly string[] TaxIrrelevantFieldsPL = { "ob", "ob_kor", "ob_ust", "bezvat", "wnu", "wnt", "wnt st" };

        public static string VDE_ReverseChargeTaxRate = "19";
        public static string VAT_ReverseChargeTaxRate = "20";
        public static string VCH_ReverseChargeTaxRate = "7.7";
        public static string VPL_ReverseChargeTaxRate = "23";

        public static string VatKey_ANZ19 = "ANZ19%";
        public static string VatKey_ANZ20 = "ANZ20%";

        public static int VDE_ClientId = 7;
        public static int VGB_ClientId = 8;
        public static int VAT_ClientId = 9;
        public static int VCH_ClientId = 10;
        public static int VPL_ClientId = 11;

        public const string vAvantiBestellung = "Bestellnummer";
        public const string vProjectNumber = "Projektnummer";
        public const string vBestellnummerAX = "BestellnummerAX";

        /// <summary>
        /// This template and the ones after it are German texts, where {0} and {1} take the field
        /// name and value or the number named in each message.
        /// </summary>
        public const string FieldFound = "Feld {0} gefunden: Wert '{1}'";
        public const string Feldp0AufWertp1Gesetzt = "Feld '{0}' auf Wert '{1}' gesetzt";
        public const string Feldp0Plausibel = "Feld '{0}' ist plausibel";
        public const string NormalizationFailed = "Feld '{0}' Normalisierung fehlgeschlagen";
        public const string SupplierSafeTrained = "Kreditoren Erkennung stammt aus Training. Kreditorennummer ist sicher {0}";
        public const string SupplierSafeByDatabase = "Kreditor stammt aus Datenbankabgleich. Kreditorennummer ist sicher {0}";
        public const string DoctypeFoundFromScript = "Dokumenttyp '{0}' wurde aus Script erkannt.";
        public const string DoctypeRecognized = "Dokumenttyp: '{0}' erkannt";
        public const string DoctypeSafe = "Dokumenttyp sicher {0}";
        public const string NoDoctypeFound = "Kein Dokumenttyp gefunden";
        public const string DoctypeAbschlagsrechnung = "Abschlagsrechnung";
        public const string P0ForSenderP1NotValid = "Dokumenttyp '{0}' ist für Absender '{1}' nicht gültig.";

        // Supplier
        public const string SupplierSafeFromPoAndReceiver = "Kreditor von Bestellnummer und Empfänger gleich {0}";
        public const string SupplierSafeFromRecognitionAndReceiver = "Kreditor von Erkennung und Empfänger gleich {0}";
        public const string SupplierFromRecognitionInSupplierFromPo = "Kreditor von Bestellnummer und Erkennung gleich {0}";
        public const string SupplierBankdataCorrect = "Kreditoren Bankdaten sind korrekt {0}";
        public const string MultipleSuppliersFound = "Es wurde mehr als ein Kreditor ermittelt";
        public const string SupplierNotFound = "Kreditor wurde nicht gefunden";

        // InvoiceDate
        public const string InvoiceDateSafe = "Rechnungsdatum sicher {0}";
        public const string InvoiceDateTooOld = "Rechnungsdatum liegt mehr als {0} Tage in der Vergangenheit {1}";
        public const string InvoiceDateNotFound = "Rechnungsdatum nicht gefunden";
        public const string InvoiceDateWrongRecognitionSource = "Rechnungsdatum {0} stammt aus der falschen Quelle";

        // InvoiceNumber
        public const string InvoiceNumberWrongRecognitionSource = "Rechnungsnummer {0} stammt aus der falschen Quelle";
        public const string InvoiceNumberNotFound = "Rechnungsnummer nicht gefunden";

        // WrongRecognitionSource
        public const string WrongRecognitionSource = "{0} stammt aus der falschen Quelle";

        // Vat
        public const string VatSafe = "Umsatzsteuer sicher {0}";
        public const string VatKeyNotFound = "Für die Umsatzsteuer {0} wurde kein Umsatzsteuerschlüssel ermittelt";
        public const string VatKeyFound = "Für die Umsatzsteuer wurde folgender Umsatzsteuerschlüssel ermittelt: {0}";
        public const string MoreThanOneVat = "Mehr als ein Umsatzsteuersatz gefunden! {0}";

        public const string VatNotSafe = "Umsatzsteuer nicht sicher: {0}";
        public const string VatNotFound = "Umsatzsteuer nicht gefunden";
        public static string MwSt_Satz_ungueltig = "MwSt Satz {0} des Dokument ist kein gültiger MwSt.";

        // Contact
        public const string ContactFound = "Ansprechpartner gefunden: {0}";
        public const string ContactNotFound = "Ansprechpartner konnte nicht ermittelt werden";

        // Duplicate
        public const string DuplicateFound = "Für diese Rechnungsnummer existiert bereits ein Eintrag. Barcode: {0}";
        public const string DuplicateCheckSuccess = "Rechnungsnummer ist eindeutig";

        public const string BothPoFound = "Es wurde sowohl eine Avanti als auch eine AX Bestellnummer gefunden. Avanti:{0} AX:{1}";
        public const string NoPoFound = "Es wurde keine Bestellnummer gefunden";

        // Bestellung
        public const string AvantiPoDoesNotExist = "Die Avanti Bestellnummer wurde nicht gefunden. Nummer:{0}";
        public const string AvantiNoProjectForPo = "Für die Avanti Bestellnummer konnte kein Projekt ermittelt werden. Nummer:{0}";
        public const string AvantiProjectWrong = "Das Projekt ist für die Avanti Bestellnummer ungültig. Projektnummer(n): '{0}' Bestellnummer: '{1}'";
        public const string AXPoDoesNotExist = "Die AX Bestellnummer {0} wurde nicht gefunden";
        public const string AXPoCleared = "Die AX Bestellnummer {0} wird gelöscht";
        public const string AXNoProjectForPo = "Für die AX Bestellnummer konnte kein Projekt ermittelt werden. Nummer:{0}";
        public const string AXProjectWrong = "Das Projekt ist für die AX Bestellnummer ungültig. Projektnummer:{0} Bestellnummer: {1}";
        public const string AXNoSupplierForPo = "Für die AX Bestellnummer konnte kein Kreditor ermittelt werden. Nummer:{0}";
        public const string AXSupplierWrong = "Der Kreditor ist für die AX Bestellnummer ungültig. Projektnummer:{0} Bestellnummer: {1}";

        // Sonstiges
        public const string ReverseChargeFoundOnImage = "Auf dem Dokument wurde ein {0} Kennzeichen ermittelt ({1})";
        public const string ReverseChargeNotFoundOnImage = "Auf dem Dokument wurde kein {0} Kennzeichen ermittelt.";
        public const string ReverseChargeFromSupplier = "Aus der Kreditorendatenbank wurde folgender Wert ermittelt: {0}";
        public const string TaxGroupForSupplierNotFoundInDatabase = "In der Datenbank ist keine MWST-Gruppe hinterlegt.";


        public const string ReverseChargeFromSupplierAndImageEqual = "MWST-Gruppe für Kreditor und vom Dokument ermittelt sind gleich ({0})";
        public const string ReverseChargeFromSupplierAndImageNotEqual = "MWST-Gruppe für Kreditor und vom Dokument ermittelt sind nicht gleich (Kreditor: {0}, Dokument: {1})";

        public const string SenderTaxGroupEmptyUseStandardp0 = "Steuergruppe des Absenders ist leer. Standardwert '{0}' wird verwendet!";
        public const string TaxGroupOfSenderIsp0 = "Steuergruppe des Absenders ist: '{0}'";
        public const string TaxGroupSetToDefaultValuep0 = "Steuergruppe K-Inl durch FF erkannt! Steuergruppe des Absenders wird auf Standardwert {0} gesetzt!";

        public const string DocumentSuccess = "Dokument konnte vollständig validiert werden";
        public const string DocumentFailed = "Dokument konnte nicht vollständig validiert werden";
        public const string AmountsSafe = "Rechnungsbeträge sind sicher";
        public const string Wertp0Feldp1AusTraining = "Der Wert {0} für {1} stammt aus dem Training.";
        public const string AmountsReverseChargeAndTrained = "Nettobetrag wurde trainiert und 13B/19A/K-Aus wurde ermittelt. Brutto wird = Netto gesetzt. Beträge sind sicher!";
        public const string AmountsReverseChargeAndNotTrained = "Nettobetrag wurde nicht trainiert und 13B/19A/K-Aus wurde ermittelt. Beträge sind nicht sicher!";
        public const string AmountsSetToZero = "Es wurde eine sichere AX Bestellnummer ermittelt. Beträge werden auf 0 gesetzt und sind sicher";
        public const string MultipleValidProjectsFound = "Es wurde mehrere gültige Projekte gefunden";
        public const string NoAXFound = "Es wurde keine AX Bestellnummer gefunden. Dokument ist nicht sicher";

        public const string p0_auf_p1_gesetzt = "{0} auf {1} gesetzt";
        public const string ReverseCharge_via_Lookup = "§19a/13b wurde durch die Kontierungsregeln auf {0} gesetzt! Eine weitere Validierung wird nicht ausgeführt!";
        public const string ReverseCharge_MwStGruppe_nicht_verwendet_p0 = "Steuergruppe des Absenders wird nicht verwendet! ({0} = true)";
        public const string IgnoreTaxGroupFromSupplierIfReverseChargeAndNotOnDocumentKey = "IgnoreTaxGroupFromSupplierIfK19aAndNotOnDocument";
        public const string Steuergruppe_aus_AX_ignoriert_p0 = "Steuergruppe aus AX wird ignoriert! ({0} = true)";
        public const string TaxRate_viaLookup_p0 = "Steuersatz wurde durch Kontierungsregel auf {0} gesetzt.";
        public const string ReverseChargeRecognized = "Umkehr der Steuerschuld festgestellt.";

        public static string SupplierNotFoundInRepository = "Absender nicht mehr in externer Datenbank gefunden. Kreditor existiert nicht mehr und wird gelöscht.";
        public static string SupplierFoundInRepository = "Absender in externer Datenbank gefunden.";
        public static string SupplierCheckInRepositoryNotPossible = "Prüfung ob Absender in externer Datenbank existiert nicht möglich. ProfileId {0} ClientId {1}";

        // Tax submit base
        public const string SupplierColumn = "Supplier";
        public const string InvoiceColumn = "Invoice";
        public const string AmountColumn = "Rechnungsbetrag";
        public const string DateColumn = "Rechnungsdatum";
        public const string TaxKeyColumn = "";
        public const string TaxValueList = "";
        public const string TaxValueColumn = "";
        public const string TaxGroup_K13b_Key = "K13b";
        public const string TaxGroup_K19a_Key = "K19a";
        public const string TaxGroup_OB_Key = "OB";
        public const string TaxGroup_CH_Key = "K-Aus";
        public const string TaxGroup_Kreditor_Inland_Key = "K-Inl";
    }

    /// <summary>
    /// Holds state shared across the whole process rather than per document.
    /// </summary>
    public static class DrasanorStatics
    {
        /// <summary>
        /// A single static string that starts empty and is visible to and writable by every caller
        /// in the process, so concurrent documents share one value.
        /// </summary>
        public static string LastCheckedSupplierNumber = string.Empty;
    }
    #endregion constants
}
