/*
 * Builds one AMS invoice XML file for a captured invoice or credit note and writes the document
 * file it refers to. Process checks the container and prepares the output folder and the planned
 * document file name. It then filters by document type, derives the XML path, makes credit amounts
 * positive and builds RECHNUNGEN/REBUCHK with header fields, VAT slots, positions and a document
 * reference. _profile, _directoryName, _documentFileExportHelper and DocumentFilePath are set
 * before the XML is built and are read throughout it. Every value passes through
 * AddElementWithNullabilityCheck, which throws on an empty mandatory field and drops an empty
 * optional one.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;
using valreza.ImportExport.DocumentContainerExport;
using valreza.ImportExport.DocumentContainerExport.StandardExport;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services.Booking;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Workflow.Core;
using Ninject;
using Exception = System.Exception;

namespace valreza.AMS
{
	[Programmability("AMS XML Rechnungsexport V1 - 2025", 999999)]
	public class AmsExport : StandardExportBase, IPreExportFileProcessing
	{
		/// <summary>
		/// One logger shared by all instances; it receives the mandatory-field errors before they
		/// are thrown.
		/// </summary>
		private static readonly ILog _log = LogManager.GetLogger(typeof(AmsExport));
		/// <summary>
		/// Backing field for FormatProviderForExport, filled on first use.
		/// </summary>
		private IFormatProvider _formatProviderForExport;
		/// <summary>
		/// Created in Setup; WriteDocumentFile depends on it, so Setup must run before any XML is
		/// built.
		/// </summary>
		private DocumentFileExportHelper _documentFileExportHelper;


		/// <summary>
		/// Der Pfad des letzten geschriebenen Belegs
		/// </summary>
		public string DocumentFilePath { get; private set; }

		/// <summary>
		/// Der Pfad der Metadatei für jeden Beleg
		/// </summary>
		public string MetaFilePath { get; set; }

		/// <summary>
		/// IFormatProvider zur immer gleichen Verwendung bei Exporten mit Zahlenformatierung
		/// </summary>
		private IFormatProvider FormatProviderForExport => _formatProviderForExport ?? (_formatProviderForExport = CultureInfo.GetCultureInfo("de-DE"));



		/// <summary>
		/// Folder returned by PrepareOutputDirectory in Setup. It is also the default for the
		/// separate metafile folder setting.
		/// </summary>
		private string _directoryName;
		/// <summary>
		/// Set in Process and read later by InitMetaFilePath, AddTaxElements and
		/// CreatePositionsElement.
		/// </summary>
		private Profile _profile;
		/// <summary>
		/// With ThrowException, one empty mandatory field aborts the whole export with
		/// InvalidDataException, and no XML is saved.
		/// </summary>
		private const NonNullableHandling CurrentNonNullableHandling = NonNullableHandling.ThrowException; // Bei fehlenden Feldern in der XML einen Fehler werfen
		/// <summary>
		/// With DontAdd, an empty optional field produces no element at all, not an empty one.
		/// </summary>
		private const NullableHandling CurrentNullableHandling = NullableHandling.DontAdd; // Keine dieser Elemente im XML hinzufügen, wenn sie keine Daten haben

		/// <summary>
		/// Pflichtfelder (false) und optionale Felder (true) gemäss REBU_XML_01_CAPTURE_2.0.3.pdf, für REBUCHK, REBUCHP und DOC_STORE.
		/// 
		/// Felder, die nicht aufgeführt sind, gelten als optional.
		/// </summary>
		// ReSharper disable once InconsistentNaming
		private static readonly Dictionary<string, bool> FieldNullability = new Dictionary<string, bool>
		{
			{ "KLASSIFIKATION", false },
			{ "BESTELL_NR", true },
			{ "LIEFERANT", false },
			{ "PREIS", false },
			{ "WAEHRUNG", false },
			{ "RE_NR", false },
			{ "VORGANGDAT", false },
			{ "RE_DAT", false },
			{ "ZBD", true },
			{ "BRUTTO_RND", false },
			{ "MWS_BETR1", false },
			{ "MWS_SATZ1", false },
			{ "MWS_BETR2", true },
			{ "MWS_SATZ2", true },
			{ "MWS_BETR3", true },
			{ "MWS_SATZ3", true },
			{ "SCANCODE", true },
			{ "BEZEICH", true },
			{ "BUDATUM", true },
			{ "VESR_NR", true },
			{ "QR_REFEREN", true },
			{ "QR_IBAN", true },
			{ "QR_MITTEIL", true },
			{ "QR_REF_ART", true },
			{ "VALUTA_DAT", true },
			{ "ABSCH_POS", true },
			{ "FOREIGNID", true },
			{ "DMSBEZEICH", true },
			{ "URL_DETA", true },
			{ "URL_STAT", true },
			{ "REBUCHP.RE_POS", false },
			{ "REBUCHP.BEZEICH", false },
			{ "REBUCHP.MENGE", false },
			{ "REBUCHP.ME", false },
			{ "REBUCHP.MWS_SATZ", false },
			{ "REBUCHP.PREIS", false },
			{ "REBUCHP.BESTELL_NR", true },
			{ "REBUCHP.BESTELL_PO", true },
			{ "REBUCHP.KONTO", false },
			{ "REBUCHP.KOSTENART", true },
			{ "REBUCHP.AUFTRAG", true },
			{ "REBUCHP.AUFPOS", true },
			{ "REBUCHP.KOSTSTELLE", true },
			{ "REBUCHP.RK", true },
			{ "DOC_STORE.BEZEICH", false },
			{ "DOC_STORE.PFDOCTYP", false },
			{ "DOC_STORE.FILENAME_L", false },
			{ "DOC_STORE.FILEPATH_L", false },
			{ "DOC_STORE.FOREIGNID", true },
		};

		/// <summary>
		/// Führe den AMS-XML-Export durch
		/// </summary>
		/// <param name="directoryName"></param>
		/// <param name="profile"></param>
		/// <param name="documentContainer"></param>
		/// <param name="skipNormalExport"></param>
		/// <exception cref="ArgumentNullException"></exception>
		/// <exception cref="ArgumentException"></exception>
		public void Process(string directoryName, Profile profile, object documentContainer, out bool skipNormalExport)
		{
			// Checked before the type test so that null gets ArgumentNullException instead of the
			// ArgumentException below.
			if (documentContainer == null) throw new ArgumentNullException(nameof(documentContainer));
			// Set before any early return, so the standard export is skipped even for documents
			// this export declines.
			skipNormalExport = true; // Wir wollen den normalen Export überspringen
			InitializeNullabilityHandling(profile); // NullableHandling konfigurieren

			if (!(documentContainer is DocumentContainer container))
			{
				throw new ArgumentException("Parameter documentContainer is no DocumentContainer");
			}

			if (container.FieldCollection == null)
			{
				throw new ArgumentException("document.FieldCollection is null");
			}

			// Stored before Setup because the later steps read _profile, not the parameter.
			_profile = profile;
			// Runs before the document type checks, so folder and container preparation also
			// happen for documents that are then skipped. DocumentFilePath is only the planned
			// name here; nothing is written yet.
			Setup(directoryName, profile, container);

			// Known non-invoice types log a warning and leave without writing any file.
			if (DoctypeHelper.IsOfDoctype(container, new[] { "Zahlungsavis", "Lastschriftavis", "Mahnung", "Bestellung", "Auftragsbestätigung", "Lieferschein", "Beleganhang", "Sonstige" }))
			{
				_log.Warn($"Dokumenttyp passt nicht");
				return;
			}

			// Only the four invoice types get past this check; any other type also returns with a
			// warning.
			if (!IsOfDoctype(container, "Rechnung", "Teilrechnung", "Schlussrechnung", "Gutschrift"))
			{
				_log.Warn("Dokumenttyp ist nicht erwartet. Bitte prüfen!");
				return;
			}

			// Returns silently when the base check rejects the document.
			if (!IsDocumentDoctypeSupportedByThisExport(container))
			{
				return;
			}

			// Must come after Setup because the XML path is derived from DocumentFilePath.
			InitMetaFilePath(); // MetaFilePath

			WriteLog($"Starting AMS XML export to: {MetaFilePath}");
			// Runs before CreateXmlDocument so that every amount read while building is already
			// converted.
			CreditDebitColumnTableSetter.UpdateAmountsToPositive(container); // Kreditbetrag in etwas Positives umwandeln

			// Building also writes the document file near the end of CreateInvoiceElement. A
			// mandatory-field exception in the header or positions therefore leaves neither the
			// document nor the XML on disk.
			var xmlDoc = CreateXmlDocument(container);
			// Save the XML document
			xmlDoc.Save(MetaFilePath);
			// Reached only if building and saving both succeeded.
			WriteLog($"Document exported successfully to: {MetaFilePath}");
		}

		/// <summary>
		/// The XML file normally sits beside the document, e.g. "out/4711.pdf" gives
		/// "out/4711.xml".
		/// </summary>
		private void InitMetaFilePath()
		{
			MetaFilePath = Path.ChangeExtension(DocumentFilePath, "xml");

			// Sonderfall: mailInbox-Profil soll die AMS-XML separat exportieren
			//	Dies geht nur optional über das Setzen der ProfileCustomSetting AMS_EXPORT_METAFILE_DIRECTORY
			var exportMetafileDirectory = ProfileCustomSettingConstants.AMS_EXPORT_METAFILE_DIRECTORY;
			// The default is _directoryName, so when the setting is unset the condition below is
			// false and the path stays unchanged.
			var sonderfall = _profile.GetCustomSettingValue<string>(exportMetafileDirectory, _directoryName);
			// A different, non-blank folder moves only the XML; the document file stays in
			// _directoryName.
			if (_directoryName != sonderfall && !string.IsNullOrWhiteSpace(sonderfall))
			{
				// The folder is created on demand so that Save does not fail on a missing
				// directory.
				if (!Directory.Exists(sonderfall)) Directory.CreateDirectory(sonderfall);
				ExplorerController.OpenAndRememberExplorer(sonderfall);
				// Keeps the file name derived from the document and replaces only the folder.
				MetaFilePath = Path.Combine(sonderfall, Path.GetFileName(MetaFilePath));
				WriteLog($"Verwende {sonderfall} anstelle von {_directoryName} als Exportordner für die AMS-XML (profileKey)", "Debug");
			}
		}

		private void InitializeNullabilityHandling(Profile profile)
		{
			try
			{
			}
			catch (Exception ex)
			{
				WriteLog($"Using default nullability handling settings: {ex.Message}", "Warning");
			}
		}

		/// <summary>
		/// Adds an XML element with nullability handling
		/// </summary>
		/// <param name="parent">Parent XElement</param>
		/// <param name="elementName">Name of the element to add</param>
		/// <param name="value">Value to add</param>
		/// <param name="prefix">Optional prefix to prepend to element name for nullability check</param>
		private void AddElementWithNullabilityCheck(XElement parent, string elementName, string value,
			string prefix = "")
		{
			// Positions and DOC_STORE pass a prefix, so "PREIS" under "REBUCHP" is looked up as
			// "REBUCHP.PREIS". Header fields pass none and use the bare name.
			var fieldName = string.IsNullOrEmpty(prefix) ? elementName : $"{prefix}.{elementName}";

			// Check if this field is nullable using the dictionary
			// Default to true (nullable) if the field is not in the dictionary
			bool isNullable = true;
			// Names missing from the table count as optional, e.g. a "MWS_BETR4" would simply be
			// dropped when empty.
			if (FieldNullability.ContainsKey(fieldName))
			{
				isNullable = FieldNullability[fieldName];
			}

			// Check if the value is empty
			bool isEmpty = string.IsNullOrWhiteSpace(value);

			// Handle empty non-nullable fields
			if (!isNullable && isEmpty)
			{
				// ReSharper disable once ConditionIsAlwaysTrueOrFalse
				if (CurrentNonNullableHandling == NonNullableHandling.ThrowException)
				{
					// The same failure is logged twice, in English and in German. The German text
					// is also the exception message.
					var errorMessage = $"Field '{fieldName}' is non-nullable but has an empty value.";
					_log.ErrorFormatOrConsole(errorMessage);
					string message = $"Das Feld '{fieldName}' ein Pflichtfeld in AMS und muss vor dem Export befüllt werden";
					_log.ErrorFormatOrConsole(message);
					// Propagates out of Process; no handler in this class catches it.
					throw new InvalidDataException(message);
				}
			}

			// Check if element should be omitted based on nullability rules
			if (isNullable && isEmpty)
			{
				// ReSharper disable once ConditionIsAlwaysTrueOrFalse
				// ReSharper disable once RedundantLogicalConditionalExpressionOperand
				if (CurrentNullableHandling == NullableHandling.DontAdd)
				{
					// Empty optional fields end here. Every non-empty value, mandatory or
					// optional, takes the else branch and is added, with null written as an empty
					// element text.
					return;
				}
			}
			else
			{
				// Add the element
				parent.Add(new XElement(elementName, value ?? ""));
			}
		}

		/// <summary>
		/// Same four names that Process itself checks.
		/// </summary>
		protected override string[] ExportLimitedToDoctypes()
		{
			var supportedtypes = new string[]
			{
				"Rechnung", "Teilrechnung", "Schlussrechnung", "Gutschrift"
			};
			return supportedtypes;
		}

		/// <summary>
		/// Der AMS-Export liest keine Konfigurationsdateien.
		/// </summary>
		protected override ICollection<string> GetConfigFiles(Profile profile)
		{
			// An empty list means the base class has no configuration files to look for.
			return new List<string>();
		}

		/// <summary>
		/// Exportordner und Container vorbereiten; DocumentFilePath ist danach der Name, unter dem der Beleg geschrieben wird.
		/// </summary>
		private void Setup(string directoryName, Profile profile, DocumentContainer container)
		{
			// The base Setup runs first; the folder and container preparation after it depend on
			// that order.
			Setup(container);
			// The returned folder can differ from the argument and is the one used for all later
			// paths.
			_directoryName = PrepareOutputDirectory(directoryName, profile, container);
			PrepareContainer(container, profile);
			_documentFileExportHelper = new DocumentFileExportHelper(profile, container);
			// Only computes the target name; the file is written later by WriteDocumentFile.
			DocumentFilePath = _documentFileExportHelper.GetDocumentFileName(_directoryName);
		}

		/// <summary>
		/// Schreibt den Beleg in den Exportordner und gibt seinen Pfad zurück.
		/// </summary>
		private string WriteDocumentFile(DocumentContainer container)
		{
			// Writes the document and replaces the planned name with the path actually written.
			// WriteLog is passed as the helper's logging callback.
			DocumentFilePath = _documentFileExportHelper.WriteDocument(_directoryName, WriteLog);
			return DocumentFilePath;
		}

		/// <summary>
		/// DOC_STORE zum geschriebenen Beleg: Dateiname und Verzeichnis getrennt.
		/// </summary>
		private XElement CreateDocumentsElement(DocumentContainer container, out string documentFilePath)
		{
			// The document is written here, so DOC_STORE describes the file as it exists on disk.
			documentFilePath = WriteDocumentFile(container);
			var documents = new XElement("DOKUMENTE");
			var document = new XElement("DOC_STORE");
			// Index is always 0 because exactly one document is referenced.
			document.Add(new XAttribute("Index", 0));
			AddElementWithNullabilityCheck(document, "BEZEICH", Path.GetFileNameWithoutExtension(documentFilePath), "DOC_STORE");
			// Upper-case extension without the dot, e.g. "4711.pdf" gives "PDF".
			AddElementWithNullabilityCheck(document, "PFDOCTYP", Path.GetExtension(documentFilePath).TrimStart('.').ToUpperInvariant(), "DOC_STORE");
			AddElementWithNullabilityCheck(document, "FILENAME_L", Path.GetFileName(documentFilePath), "DOC_STORE");
			// The directory and the file name go into separate elements; together they rebuild the
			// full path.
			AddElementWithNullabilityCheck(document, "FILEPATH_L", Path.GetDirectoryName(documentFilePath), "DOC_STORE");
			// Uses the same ExternalArchiveKey source as FOREIGNID on REBUCHK.
			AddElementWithNullabilityCheck(document, "FOREIGNID", GetAsText(container, "ExternalArchiveKey", 255), "DOC_STORE");
			documents.Add(document);
			return documents;
		}


		/// <summary>
		/// Create the basic XML document structure according to AMS specification
		/// </summary>
		/// <param name="container">Document container in which the values are set</param>
		/// <returns>Formatted XML document</returns>
		private XElement CreateXmlDocument(DocumentContainer container)
		{
			// Create root element
			var xmlDoc = new XElement("RECHNUNGEN");

			// Add comment
			xmlDoc.AddFirst(new XComment("amsRunJob DocumentScanImport"));

			// Create and add invoice element
			var invoice = CreateInvoiceElement(container);
			// The root always holds exactly one REBUCHK.
			xmlDoc.Add(invoice);

			return xmlDoc;
		}

		/// <summary>
		/// Create the invoice element with all required fields
		/// </summary>
		/// <param name="container">Document container with all context and field values</param>
		/// <returns>Formatted XML invoice element</returns>
		private XElement CreateInvoiceElement(DocumentContainer container)
		{
			// Create invoice element with attribute
			var invoice = new XElement("REBUCHK");
			invoice.Add(new XAttribute("Index", 0));
			// Derived from the barcode's hash code, or from the current time's hash code when
			// there is no barcode. Math.Abs keeps the attribute non-negative.
			var id = Math.Abs((container.Barcode?.GetHashCode() ?? DateTime.Now.GetHashCode()));
			invoice.Add(new XAttribute("RechnungsId", id));

			// "== true" below treats a null answer from the mapper as no match.
			var internalNameDoctype = GetDoctypeInternalName(container);
			bool isRechnung = CaptureThis.Common.Recognition.InternalNameDoctypeMapper
				.IsDoctype("Rechnung", internalNameDoctype) == true;
			bool isGutschrift = CaptureThis.Common.Recognition.InternalNameDoctypeMapper
				.IsDoctype("Gutschrift", internalNameDoctype) == true;
			// Re-checks the type on the internal name, independently of the checks in Process.
			if (!isRechnung && !isGutschrift)
				throw new ArgumentException($"Invalid DocType for Document export: {internalNameDoctype}");
			// The export name becomes KLASSIFIKATION; a blank one throws here before the mandatory
			// check is reached.
			var internalNameDoctypeForExport = GetDoctypeNameForExport(container);
			if (string.IsNullOrWhiteSpace(internalNameDoctypeForExport))
				throw new ArgumentException($"Empty DocType for Document export: {internalNameDoctype}");
			AddElementWithNullabilityCheck(invoice, "KLASSIFIKATION", internalNameDoctypeForExport);

			// Required elements with various defaults
			AddElementWithNullabilityCheck(invoice, "BESTELL_NR", GetAsText(container, "OrderNo", 255) ?? "");

			// Supplier name:
			var supplierRefId = GetAsText(container, "PersonalAccount", 255);
			// Used as the key prefix in the value-list lookup below.
			var supplierRefType = GetAsText(container, "SenderType", 255);
			// The lookup runs only when a personal account is set.
			if (!string.IsNullOrWhiteSpace(supplierRefId))
			{
				// Lieferant namentlich in Datenbank nachschlagen
				try
				{
					var valueListService = Kernel.Instance.Get<IValueListService>();
					var valueList = valueListService.TryGetValueListByName("PersonalAccount");
					if (valueList != null)
					{
						var databaseCache = valueListService.CreateDatabaseSearchCache(valueList);
						// The key is type plus number, e.g. "L" and "4711" give "L4711". If
						// nothing is found, "K4711" is tried as a second key, and both lookups are
						// scoped to the document's client.
						var customerIdRow =
							databaseCache?.GetEntryByKey(supplierRefType + supplierRefId, container.Header.ClientId);
						if (customerIdRow == null)
						{
							customerIdRow =
								databaseCache?.GetEntryByKey("K" + supplierRefId, container.Header.ClientId);
						}
						if(customerIdRow != null)
						{
							// ExportValue replaces the account number; if it is blank, the
							// SupplierRefId fallback below applies.
							supplierRefId = customerIdRow?.ExportValue;
							WriteLog("Export to 'LIEFERANT'=" + supplierRefId + " by PersonalAccount.ExportValue", "Debug");
						}
						else
						{
							// No matching row: the raw PersonalAccount number is exported
							// unchanged.
							WriteLog("Export to 'LIEFERANT'=" + supplierRefId + " by PersonalAccount.Number (IValueRow is null)", "Warning");
						}
					}
				}
				catch (Exception ex)
				{
					// After HandleException the method continues with whatever supplierRefId holds
					// at that point.
					HandleException(ex);
				}
			}

			// Used when no account was set or the lookup produced a blank value.
			if (string.IsNullOrWhiteSpace(supplierRefId))
			{
				supplierRefId = GetAsText(container, "SupplierRefId", 255);
				WriteLog("Export to 'LIEFERANT'=" + supplierRefId + " by SenderNumber", "Warning");
			}


			// LIEFERANT is mandatory, so a still-empty supplier aborts the export.
			AddElementWithNullabilityCheck(invoice, "LIEFERANT", supplierRefId ?? "");

			// Preis: NetTotal
			var netTotal = GetInternalValueForFieldByRowOrDocument<decimal?>(container, "NetTotal");
			// A missing NetTotal formats to an empty string, and the mandatory PREIS check then
			// throws.
			AddElementWithNullabilityCheck(invoice, "PREIS", FormatDecimal(netTotal));

			// Currency
			var currency = GetAsText(container, "CurrencyUnit", 10);
			// A blank currency becomes EUR; a given one is cut to 10 characters.
			AddElementWithNullabilityCheck(invoice, "WAEHRUNG",
				string.IsNullOrWhiteSpace(currency) ? "EUR" : currency);

			// Invoice number
			AddElementWithNullabilityCheck(invoice, "RE_NR", GetAsText(container, "InvoiceNumber", 255) ?? "");

			// Dates
			AddElementWithNullabilityCheck(invoice, "VORGANGDAT", GetAsDateTime(container, "InvoiceDate"));
			// RE_DAT comes from CreationTime, not from the invoice date; both dates are mandatory.
			AddElementWithNullabilityCheck(invoice, "RE_DAT", GetAsDateTime(container, "CreationTime"));
			AddElementWithNullabilityCheck(invoice, "ZBD", GetAsText(container, "PaymentConditionDocument", 255) ?? "");

			// Gross amount
			var brutto = GetInternalValueForFieldByRowOrDocument<decimal?>(container, "Gross");
			// Formatted like PREIS, so a missing gross amount also throws.
			AddElementWithNullabilityCheck(invoice, "BRUTTO_RND", FormatDecimal(brutto));

			// Add VAT elements
			AddTaxElements(invoice, container);


			// Document reference and text information
			AddElementWithNullabilityCheck(invoice, "SCANCODE", "");
			AddElementWithNullabilityCheck(invoice, "BEZEICH", GetAsText(container, "PostingText", 255) ?? "");
			// All fields passed as a literal empty string are optional, so with DontAdd they never
			// appear in the output.
			AddElementWithNullabilityCheck(invoice, "BUDATUM", "");
			AddElementWithNullabilityCheck(invoice, "VESR_NR", "");
			AddElementWithNullabilityCheck(invoice, "QR_REFEREN", "");
			AddElementWithNullabilityCheck(invoice, "QR_IBAN", "");
			AddElementWithNullabilityCheck(invoice, "QR_MITTEIL", "");
			AddElementWithNullabilityCheck(invoice, "QR_REF_ART", "");


			var valutaDat = GetAsDateTime(container, "PaymentValueDate");
			// An empty string from GetAsDateTime means VALUTA_DAT is omitted.
			AddElementWithNullabilityCheck(invoice, "VALUTA_DAT", valutaDat);
			AddElementWithNullabilityCheck(invoice, "ABSCH_POS", "");

			AddElementWithNullabilityCheck(invoice, "FOREIGNID",
				GetAsText(container, "ExternalArchiveKey", 255) ?? "");
			AddElementWithNullabilityCheck(invoice, "DMSBEZEICH", "");

			// Add positions
			var positions = CreatePositionsElement(container);
			// Positions are built before the document reference, so any exception raised there
			// comes before the document file is written.
			invoice.Add(positions);

			// Unset means FILEPATH_L, the DOC_STORE variant.
			var file_reference_type = _profile.GetCustomSettingValue<string>(
				    ProfileCustomSettingConstants.AMS_EXPORT_FILE_REFERENCE_TYPE,
				    "FILEPATH_L");
			// DOC_STORE Hier muss es eins von beidem sein. Je nach Konfiguration Element rausnehmen
			if (file_reference_type == "FILEPATH_L")
			{

				// The path is not needed here because DOC_STORE already carries it.
				var documents = CreateDocumentsElement(container, out var _);
				invoice.Add(documents);
			}
			else if (file_reference_type == "URL_DETA")
			{
				// URL_DETA receives the local path of the written document.
				var fileToExport = WriteDocumentFile(container);
				if (!string.IsNullOrWhiteSpace(fileToExport))
				{
					// Added only when a path came back, so an empty result never reaches this
					// check.
					AddElementWithNullabilityCheck(invoice, "URL_DETA", fileToExport);
				}

				// Always empty, so it is omitted under DontAdd.
				AddElementWithNullabilityCheck(invoice, "URL_STAT", "");
			}
			else
			{
				// Any other setting value aborts the export before the document file is written.
				throw new NotSupportedException("AMS_EXPORT_FILE_REFERENCE_TYPE=" + file_reference_type);
			}

			return invoice;
		}

		/// <summary>
		/// Fills up to three MWS_BETR/MWS_SATZ pairs, numbered densely. For example, with no VAT
		/// but a VAT2 of 19, the second rate is written as MWS_BETR1/MWS_SATZ1. With no qualifying
		/// entries nothing is added, and the mandatory MWS_BETR1/MWS_SATZ1 are never checked.
		/// </summary>
		private void AddTaxElements(XElement invoiceElement, DocumentContainer container)
		{
			var vat1 = GetInternalValueForFieldByRowOrDocument<decimal?>(container, "VAT");
			var vat2 = GetInternalValueForFieldByRowOrDocument<decimal?>(container, "VAT2");
			var vat3 = GetInternalValueForFieldByRowOrDocument<decimal?>(container, "VAT3");

			var taxRate1 = GetInternalValueForFieldByRowOrDocument<decimal?>(container, "TaxRate1");
			var taxRate2 = GetInternalValueForFieldByRowOrDocument<decimal?>(container, "TaxRate2");
			var taxRate3 = GetInternalValueForFieldByRowOrDocument<decimal?>(container, "TaxRate3");

			var taxRateService = Kernel.Instance.Get<ITaxRateService>();
			var client = GetClient(container);
			var taxRateContainer = taxRateService.GetTaxRateContainer(_profile, client);
			var taxRateKeyField = Kernel.Instance.Get<IFieldService>().GetFieldByInternalName("TaxRateKey");
			var valueListService = Kernel.Instance.Get<IValueListService>();

			var vatEntries = new List<VatKeyPair>();
			// The first slot needs a non-null, non-zero amount and a rate.
			if (vat1 is not null and not 0 && taxRate1.HasValue)
			{
				// A blank key falls back to the value list's default key for the rate and the
				// client.
				var vatKeyPair1 = GetAsText(container, "TaxRateKey1", 10) ?? "";
				if (string.IsNullOrWhiteSpace(vatKeyPair1))
				{
					var taxRate = valueListService.GetDefaultTaxRateKey(_profile, taxRate1.Value, taxRateKeyField, client.Id);
					// Can stay null. Written into slot 1, that makes the mandatory MWS_SATZ1
					// throw; in a later slot it is simply omitted.
					vatKeyPair1 = taxRate?.ExportValue;
				}

				vatEntries.Add(new VatKeyPair(vat1, vatKeyPair1, taxRate1.Value));
			}

			if (vat2 is not null and not 0 && taxRate2.HasValue)
			{
				var vatKeyPair2 = GetAsText(container, "TaxRateKey2", 10) ?? "";
				if (string.IsNullOrWhiteSpace(vatKeyPair2))
				{
					var taxRate = valueListService.GetDefaultTaxRateKey(_profile, taxRate2.Value, taxRateKeyField, client.Id);
					vatKeyPair2 = taxRate?.ExportValue;
				}
				vatEntries.Add(new VatKeyPair(vat2, vatKeyPair2, taxRate2.Value));
			}

			// The third slot is taken whenever VAT3 and TaxRate3 both have values, zero included.
			if (vat3.HasValue && taxRate3.HasValue)
			{
				var vatKeyPair3 = GetAsText(container, "TaxRateKey3", 10) ?? "";
				if (string.IsNullOrWhiteSpace(vatKeyPair3))
				{
					var taxRate = valueListService.GetDefaultTaxRateKey(_profile, taxRate3.Value, taxRateKeyField, client.Id);
					vatKeyPair3 = taxRate?.ExportValue;
				}
				vatEntries.Add(new VatKeyPair(vat3, vatKeyPair3, taxRate3.Value));
			}

			// Slot numbers follow list order, not the source field number.
			var i = 1;
			foreach (var vatKeyPair in vatEntries)
			{
				var vatValueStr = vatKeyPair.VAT.HasValue ? FormatDecimal(vatKeyPair.VAT) : "";
				AddElementWithNullabilityCheck(invoiceElement, $"MWS_BETR{i}", vatValueStr);
				// Only MWS_BETR1 and MWS_SATZ1 are mandatory; later slots are optional.
				AddElementWithNullabilityCheck(invoiceElement, $"MWS_SATZ{i}", vatKeyPair.TaxRateKey);
				i++;
			}
		}

		/// <summary>
		/// Holds one VAT amount with its key and rate until the slots are numbered.
		/// </summary>
		private class VatKeyPair
		{
			public VatKeyPair(decimal? vat1, string taxRateKey1, decimal taxRate1)
			{
				VAT = vat1;
				TaxRateKey = taxRateKey1;
				TaxRate = taxRate1;
			}

			public decimal? VAT { get; set; }
			public string TaxRateKey { get; set; }
			public decimal TaxRate { get; set; }
		}

		/// <summary>
		/// Create the positions element with all underlying structure
		/// </summary>
		/// <param name="container">Container with all values, rows and the linked csv rows</param>
		/// <returns>Formatted XML element ready to be added to the bigger picture</returns>
		private XElement CreatePositionsElement(DocumentContainer container)
		{
			// Source order: the setting that disables positions wins, then "Invoice Line Items",
			// then "AccountingTable", then one position built from header values.
			var positions = new XElement("POSITIONEN");
			var table = container.GetTableByInternalName("Invoice Line Items");

			var isPositionsExportDeactivated = _profile.GetCustomSettingValue<bool>(
				ProfileCustomSettingConstants.AMS_EXPORT_DEACTIVATE_DOCUMENT_POSITIONS,
				false);

			// An empty POSITIONEN element is still returned and added to the invoice.
			if (isPositionsExportDeactivated)
			{
				table = null;
				return positions;
			}
			else if (table != null && table.Rows.Count > 0)
			{
				WriteLog($"Create {table.Rows.Count} PositionElements from {table}", "Debug");

				// index grows only for added elements, so Index attributes and fallback position
				// numbers stay contiguous.
				int index = 0;
				foreach (var row in table.Rows)
				{
					var posNr = CreatePositionElement(container, row, index);
					if (posNr == null)
					{
						continue;
					}

					positions.Add(posNr);
					index++;
				}
			}
			else if ((table = container.GetTableByInternalName("AccountingTable")) != null &&
			         table.Rows.Count > 0)
			{
				// Same loop as above, applied to the accounting table rows.
				WriteLog($"Create {table.Rows.Count} PositionElements from {table}", "Debug");

				int index = 0;
				foreach (var row in table.Rows)
				{
					var posNr = CreatePositionElement(container, row, index);
					if (posNr == null)
					{
						continue;
					}

					positions.Add(posNr);
					index++;
				}
			}
			else
			{
				// Add single position with document-level data
				WriteLog($"CreateSinglePositionFromDocument", "Debug");
				// Used when neither table has rows.
				var singlePosition = CreateSinglePositionFromDocument(container);
				if (singlePosition != null)
				{
					positions.Add(singlePosition);
				}
			}

			return positions;
		}

		private XElement CreatePositionElement(DocumentContainer container, LineItemDataRow row, int index)
		{
			var position = new XElement("REBUCHP");
			position.Add(new XAttribute("Index", index));
			var positionNumber = GetAsText(container, "PositionNumber", 50, row);
			if (string.IsNullOrWhiteSpace(positionNumber))
			{
				// Index 0 gives "1", the number also used in the fallback description.
				positionNumber = (index + 1).ToString(); // Fallback auf die laufende Nummer
			}

			AddElementWithNullabilityCheck(position, "RE_POS", positionNumber, "REBUCHP");

			var description = GetAsText(container, "Description", 255, row);
			if (string.IsNullOrWhiteSpace(description))
			{
				// von "Bezeichnung Position" (Description) auf "Buchungstext" (PostingTxt) ausweichen
				description = GetAsText(container, "PostingText", 255, row);
				// With Description and PostingText both blank the text becomes e.g. "N/A - #3".
				if (string.IsNullOrWhiteSpace(description))
				{
					// beide sind leer, wir machen eine Notlösung:
					description = "N/A - #" + positionNumber;
				}
			}

			AddElementWithNullabilityCheck(position, "BEZEICH", description, "REBUCHP");

			var quantity = GetInternalValueForFieldByRowOrDocument<decimal?>(container, "Quantity", row);
			// A missing quantity defaults to "1".
			AddElementWithNullabilityCheck(position, "MENGE", quantity.HasValue ? FormatDecimal(quantity) : "1",
				"REBUCHP");
			var unit = GetAsText(container, "Unit", 10, row);
			// A blank unit becomes "ST".
			AddElementWithNullabilityCheck(position, "ME", string.IsNullOrWhiteSpace(unit) ? "ST" : unit, "REBUCHP");
			// MWS_SATZ is mandatory for each row, so a blank row key aborts the export.
			AddElementWithNullabilityCheck(position, "MWS_SATZ", GetAsText(container, "TaxRateKey", 10, row) ?? "",
				"REBUCHP");
			// Aus DOC_REBU_3_0_3.pdf, Seite 21 zu PREIS: "Alternativ kann die Position auch über den 
			// tatsächlich zu buchenden Betrag ohne MwSt. in der Hauswährung beschrieben werden"
			var totalPrice = GetInternalValueForFieldByRowOrDocument<decimal?>(container, "TotalPrice", row);
			// A price that is null or zero falls back to PostingNet; if that is also null, the
			// mandatory PREIS throws.
			if (!totalPrice.HasValue || (totalPrice.HasValue && totalPrice.Value == 0.0m))
			{
				// wenn TotalPrice leer ist, weichen wir auf PostingNet aus
				totalPrice = GetInternalValueForFieldByRowOrDocument<decimal?>(container, "PostingNet", row);
			}

			AddElementWithNullabilityCheck(position, "PREIS", FormatDecimal(totalPrice), "REBUCHP");

			AddElementWithNullabilityCheck(position, "BESTELL_NR",
				GetAsText(container, "OrderNo", 255, row) ?? "", "REBUCHP");
			AddElementWithNullabilityCheck(position, "BESTELL_PO",
				GetAsText(container, "OrderPositionNumber", 50, row) ?? "", "REBUCHP");
			// Read as a raw string without truncation; KONTO is mandatory.
			var postingAccount = GetInternalValueForFieldByRowOrDocument<string>(container, "PostingAccount", row) ?? "";
			AddElementWithNullabilityCheck(position, "KONTO", postingAccount, "REBUCHP");
			AddElementWithNullabilityCheck(position, "KOSTENART",
				GetAsText(container, "CostType", 50, row) ?? "", "REBUCHP");
			AddElementWithNullabilityCheck(position, "AUFTRAG",
				GetAsText(container, "JobNumber", 255, row) ?? "", "REBUCHP");
			AddElementWithNullabilityCheck(position, "AUFPOS",
				GetAsText(container, "JobPositionId", 50, row) ?? "", "REBUCHP");
			AddElementWithNullabilityCheck(position, "KOSTSTELLE",
				GetAsText(container, "CostCentre", 50, row) ?? "", "REBUCHP");
			AddElementWithNullabilityCheck(position, "RK", "", "REBUCHP");

			return position;
		}


		/// <summary>
		/// Mirrors the header: quantity 1, unit ST, price NetTotal and the first non-blank of
		/// TaxRateKey1 to TaxRateKey3.
		/// </summary>
		private XElement CreateSinglePositionFromDocument(DocumentContainer container)
		{
			var position = new XElement("REBUCHP");
			position.Add(new XAttribute("Index", 0));

			AddElementWithNullabilityCheck(position, "RE_POS", "1", "REBUCHP");
			var description = GetAsText(container, "Description", 255);
			AddElementWithNullabilityCheck(position, "BEZEICH",
				string.IsNullOrWhiteSpace(description) ? "Gesamtposition" : description, "REBUCHP");
			AddElementWithNullabilityCheck(position, "MENGE", "1", "REBUCHP");
			AddElementWithNullabilityCheck(position, "ME", "ST", "REBUCHP");
			var taxRate1Key = GetAsText(container, "TaxRateKey1", 10) ?? "";
			// Falls through to the next key field only while the current one is blank.
			if (string.IsNullOrWhiteSpace(taxRate1Key)) taxRate1Key = GetAsText(container, "TaxRateKey2", 10) ?? "";
			if (string.IsNullOrWhiteSpace(taxRate1Key)) taxRate1Key = GetAsText(container, "TaxRateKey3", 10) ?? "";
			AddElementWithNullabilityCheck(position, "MWS_SATZ", taxRate1Key ?? "", "REBUCHP");
			var netTotal = GetInternalValueForFieldByRowOrDocument<decimal?>(container, "NetTotal");
			// Same NetTotal as the header PREIS, so both fail together when it is missing.
			AddElementWithNullabilityCheck(position, "PREIS", FormatDecimal(netTotal), "REBUCHP");
			AddElementWithNullabilityCheck(position, "BESTELL_NR",
				GetAsText(container, "OrderNo", 255) ?? "", "REBUCHP");
			AddElementWithNullabilityCheck(position, "BESTELL_PO", "", "REBUCHP");
			AddElementWithNullabilityCheck(position, "KONTO",
				GetInternalValueForFieldByRowOrDocument<string>(container, "PostingAccount") ?? "", "REBUCHP");
			AddElementWithNullabilityCheck(position, "KOSTENART",
				GetAsText(container, "CostType", 50) ?? "", "REBUCHP");
			AddElementWithNullabilityCheck(position, "AUFTRAG", "", "REBUCHP");
			AddElementWithNullabilityCheck(position, "AUFPOS", "", "REBUCHP");
			AddElementWithNullabilityCheck(position, "KOSTSTELLE",
				GetAsText(container, "CostCentre", 50) ?? "", "REBUCHP");
			AddElementWithNullabilityCheck(position, "RK", "", "REBUCHP");

			return position;
		}

		/// <summary>
		/// de-DE with "0.00" always gives two decimals and a comma, e.g. 1234.5 gives "1234,50"
		/// without a thousands separator. null gives "".
		/// </summary>
		private string FormatDecimal(decimal? value)
		{
			return value?.ToString("0.00", FormatProviderForExport) ?? "";
		}

		/// <summary>
		/// Returns "" for null or on any exception, so the callers' "?? \"\"" never takes effect.
		/// </summary>
		private string GetAsText(
			DocumentContainer documentContainer,
			string internalName, int maxLength,
			LineItemDataRow lineItemDataRow = null)
		{
			try
			{
				var text =
					GetInternalValueForFieldByRowOrDocument<string>(documentContainer, internalName, lineItemDataRow) ??
					"";
				if (text.Length > maxLength)
				{
					// Cuts to maxLength, e.g. 10 turns "ABCDEFGHIJKL" into "ABCDEFGHIJ".
					text = text.Substring(0, maxLength);
				}

				return text;
			}
			catch (Exception e)
			{
				// The error is handed to HandleException, and the empty result lets the export
				// continue unless the field is mandatory.
				HandleException(e);
			}

			return "";
		}

		private string GetAsDateTime(
			DocumentContainer documentContainer,
			string internalName,
			LineItemDataRow lineItemDataRow = null)
		{
			try
			{
				var dateTime =
					GetInternalValueForFieldByRowOrDocument<DateTime?>(documentContainer, internalName,
						lineItemDataRow);
				if (dateTime.HasValue)
				{
					// Day, month and four-digit year separated by dots.
					return dateTime.Value.ToString("dd.MM.yyyy");
				}
			}
			catch (Exception e)
			{
				HandleException(e);
			}

			// Missing or failing dates give "", which throws for the mandatory VORGANGDAT and
			// RE_DAT.
			return "";
		}
	}
}
