/*
 * Turns an electronic invoice XML file into recognition results and, on request, a readable PDF
 * copy. ProcessXmlFile fixes the order of the steps. The bytes are parsed, earlier validation
 * fields are cleared and the file is validated. A schema mapper's values are then stored in
 * XmlDefaultMappingData as head, sender, receiver and line-item results. Service dates, the
 * doctype and the addressee data are derived from what that mapping stored. In server recognition
 * mode, when a profile setting allows it, the mapped values are rendered to HTML, converted to PDF
 * and returned as a child file. Three name lists, filled once in the constructor, decide where
 * each mapped field is stored.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

using Ninject;

using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Enums;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.ElectronicDataInterchange;
using valreza.ElectronicDataInterchange.Validation;
using valreza.HumanReadableRepresentation;
using valreza.HumanReadableRepresentation.Conversion;
using valreza.HumanReadableRepresentation.HTML;
using valreza.HumanReadableRepresentation.Model;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Recognition;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Translation;
using valreza.Translation.Service;
using valreza.Workflow.Core.Document;

using ElectronicDataInterchangeSchemaMapper = valreza.ElectronicDataInterchange.SchemaMapper;

namespace valreza.Recognition.XmlRecognition;

/// <summary>
/// Holds no per-document state: everything about one file travels in the RecognitionDocument passed
/// to each method, while the instance keeps only services, the profile and the routing lists.
/// </summary>
public class XmlRecognitionManager : XmlRecognitionManagerBase, IXmlRecognitionManager
{
    private static readonly ILog Log = LogManager.GetLogger(typeof(XmlRecognitionManager));
    /// <summary>
    /// Resolved from the global kernel when the instance is constructed rather than passed in, so
    /// these services come from whatever is bound in the kernel at that moment.
    /// </summary>
    private readonly ILogService _logService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<ILogService>();
    private readonly IFullTextRecognitionService _fullTextRecognitionService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IFullTextRecognitionService>();
    /// <summary>
    /// Supplies the custom settings that switch line-item mapping off, enable PDF generation and
    /// choose the language for the generated representation.
    /// </summary>
    private readonly valreza.Learning.Domain.Entities.Profiles.Profile _profile;
    /// <summary>
    /// Routing lists for RunDefaultMapping: a mapped internal name found here goes to SenderData,
    /// one in the receiver list to ReceiverData, one in the head list to HeadData. A name found in
    /// none of them is not stored anywhere.
    /// </summary>
    private readonly List<string> _fieldInternalNamesForSender = new List<string>();
    private readonly List<string> _fieldInternalNamesForReceiver = new List<string>();
    private readonly List<string> _fieldInternalNamesForHeadData = new List<string>();

    /// <summary>
    /// The sender list receives the names for both the document sender and the goods sender, and
    /// the receiver list those for both the document receiver and the goods receiver. Because
    /// RunDefaultMapping checks sender, then receiver, then head, a name that lands in more than
    /// one list is routed by the first list that contains it.
    /// </summary>
    public XmlRecognitionManager(valreza.Learning.Core.IServices.IFieldService fieldService, ElectronicDataInterchangeSchemaMapper.IXmlFreeformRecognition xmlFreeformRecognition, valreza.Learning.Domain.Entities.Profiles.Profile profile, ITranslationService translationService)
        : base(fieldService, xmlFreeformRecognition, translationService)
    {
        _profile = profile;

        InternalNameFieldMapper.FillWithFieldInternalNamesFor_AdressdatenermittlungDokumentenabsender(_fieldInternalNamesForSender);
        InternalNameFieldMapper.FillWithFieldInternalNamesFor_AdressdatenermittlungWarenabsender(_fieldInternalNamesForSender);
        InternalNameFieldMapper.FillWithFieldInternalNamesFor_AdressdatenermittlungDokumentenempfaenger(_fieldInternalNamesForReceiver);
        InternalNameFieldMapper.FillWithFieldInternalNamesFor_AdressdatenermittlungWarenempfaenger(_fieldInternalNamesForReceiver);
        InternalNameFieldMapper.FillWithFieldInternalNamesFor_KopfDaten(_fieldInternalNamesForHeadData);
    }

    /// <summary>
    /// Entry point for one XML file. The recognition document is filled in place, and at most one
    /// generated PDF is appended to the list. Every exception, including a malformed XML file or a
    /// null recognition document, is caught and only logged. The caller then gets a partly filled
    /// document, and none of the steps after the failing one run.
    /// </summary>
    public void ProcessXmlFile(RecognitionContainer recognitionContainer, DocumentContainerFile documentContainerFile, ref RecognitionDocument recognitionDocument, ref List<DocumentContainerFile> humanReadableRepresentationDocumentContainerFiles)
    {
        try
        {
            var stopwatch = Stopwatch.StartNew();
            _logService.WriteLog(recognitionDocument, "Start ProcessXmlFile", "Debug");

            // Parsing throws for malformed XML or a DTD; the outer catch then ends the whole run
            // before any field is written.
            var xmlDocument = GetXmlDocument(documentContainerFile);
            var fileTypeVersion = documentContainerFile.GetFileTypeVersion();
            // Runs before mapping because it first removes any earlier validation status and text
            // results from HeadData. Those results are cleared even for file versions that are not
            // validated.
            RunValidationElectronicDataInterchange(recognitionDocument, documentContainerFile.FileName, xmlDocument, fileTypeVersion);

            CreateFullText(recognitionDocument, xmlDocument);

            // All raw XML values are kept whether or not the file version is supported, unlike the
            // default mapping below.
            recognitionDocument.XmlValues = XmlFreeformRecognition.GetAllXmlValues(xmlDocument);
            // The returned container is reused by the service-date step and the PDF generation.
            // For an unknown file version it is empty, which makes both of those steps no-ops.
            var schemaMapperResultsPerFieldInternalNames = RunDefaultMapping(recognitionDocument, xmlDocument, fileTypeVersion);
            // Has to follow the default mapping, which skips service-date fields so that only this
            // step sets them.
            RunServiceDateMapping(recognitionDocument, fileTypeVersion, schemaMapperResultsPerFieldInternalNames);
            // Reads the doctype result that the training data or the default mapping stored in
            // HeadData, so it must come after RunDefaultMapping.
            SetDoctype(recognitionDocument);
            // Reads SenderData and ReceiverData written by the default mapping and feeds the
            // document value lists.
            RecognizeAddressees(recognitionDocument);
            _fullTextRecognitionService.RecognizeForXmlFile(recognitionContainer);

            // Only server recognition produces the PDF child file; other modes stop after
            // recognition.
            if (recognitionDocument.Mode == ManagerMode.ServerRecognition)
            {
                var data = GenerateHumanReadableRepresentation(schemaMapperResultsPerFieldInternalNames, documentContainerFile.GetFileType(), recognitionDocument);

                // An empty array means generation was switched off or failed, and in either case
                // no child file is added.
                if (data.Length > 0)
                {
                    var outputFileName = BuildOutputFileName(documentContainerFile.FileName);

                    // The child gets a fresh Guid. OriginHint and ParentRowId tie it back to the
                    // source XML file.
                    var documentContainerFileSubDucument = new DocumentContainerFile(outputFileName, data, Guid.NewGuid())
                    {
                        OriginHint = documentContainerFile.FileName,
                        ParentRowId = documentContainerFile.RowId
                    };

                    // Marking the child with version CenterIDServiceToServer matters downstream:
                    // RunValidationElectronicDataInterchange returns early for that version, so
                    // the PDF is never schema-validated.
                    documentContainerFileSubDucument.WriteFileType(FileType.Pdf);
                    documentContainerFileSubDucument.WriteFileTypeVersion(FileTypeVersion.CenterIDServiceToServer);

                    humanReadableRepresentationDocumentContainerFiles.Add(documentContainerFileSubDucument);
                }
            }

            stopwatch.Stop();
            // The elapsed-time entry is written only when every step finished without an
            // exception.
            _logService.WriteLog(recognitionDocument, "Finished ProcessXmlFile in " + HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(stopwatch.Elapsed), "Debug");
        }
        catch (Exception exception)
        {
            Log.Error(exception);
        }
    }

    /// <summary>
    /// Setzt das kleinste ServiceDate als ServiceDate und das größte ServiceDate als ServiceDateEnd in die Kopfdaten
    /// </summary>
    /// <param name="recognitionDocument"></param>
    /// <param name="fileTypeVersion"></param>
    /// <param name="schemaMapperResultsPerFieldInternalNames"></param>
    private void RunServiceDateMapping(RecognitionDocument recognitionDocument, FileTypeVersion fileTypeVersion, ElectronicDataInterchangeSchemaMapper.SchemaMapperResultsPerFieldInternalName schemaMapperResultsPerFieldInternalNames)
    {
        // An unknown version is only logged and processing goes on. The results passed in are then
        // the empty container from RunDefaultMapping, so no service date gets set.
        if (fileTypeVersion == FileTypeVersion.Unknown)
        {
            _logService.WriteLog(recognitionDocument, "RunServiceDateMapping - XML-FileType is not supported in DefaultMapping", "Debug");
        }

        var fieldFormatParser = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.IFieldFormatParser>();

        var serviceDateField = _fieldService.GetFieldByInternalName(InternalNameFieldMapper.ServiceDate);
        var serviceDateEndField = _fieldService.GetFieldByInternalName(InternalNameFieldMapper.ServiceDateEnd);

        // Ascending order puts the earliest date first, so ServiceDate becomes the minimum of all
        // valid ServiceDate values. Of three dates, for example, the earliest one wins.
        var serviceDatesResults = GetValidDateResults(schemaMapperResultsPerFieldInternalNames, InternalNameFieldMapper.ServiceDate).OrderBy(x => x.Value).ToList();
        // Descending order puts the latest date first, so ServiceDateEnd becomes the maximum of
        // the ServiceDateEnd values. The two fields are read from separate keys and are not
        // cross-checked.
        var serviceDateEndResults = GetValidDateResults(schemaMapperResultsPerFieldInternalNames, InternalNameFieldMapper.ServiceDateEnd).OrderByDescending(x => x.Value).ToList();

        if (serviceDatesResults.Count > 0)
        {
            SetRecognitionResult(recognitionDocument, recognitionDocument.XmlDefaultMappingData.HeadData, serviceDateField, serviceDatesResults.First(), fieldFormatParser);
        }
        if (serviceDateEndResults.Count > 0)
        {
            SetRecognitionResult(recognitionDocument, recognitionDocument.XmlDefaultMappingData.HeadData, serviceDateEndField, serviceDateEndResults.First(), fieldFormatParser);
        }
    }

    /// <summary>
    /// Keeps only values that the mapper already typed as DateTime, so a date left as text is
    /// ignored. A missing key or a null list yields an empty sequence instead of an exception.
    /// </summary>
    private static IEnumerable<ElectronicDataInterchangeSchemaMapper.SchemaMapperResult> GetValidDateResults(ElectronicDataInterchangeSchemaMapper.SchemaMapperResultsPerFieldInternalName results, string internalName)
    {
        if (results.TryGetValue(internalName, out var serviceDateList) && serviceDateList != null)
        {
            return serviceDateList.Where(r => r.Value is DateTime);
        }
        return Enumerable.Empty<ElectronicDataInterchangeSchemaMapper.SchemaMapperResult>();
    }
    /// <summary>
    /// The result is created in the given collection and marked Electronic and Safe, with its
    /// XPath, before the value is checked. Those properties are therefore set even when
    /// CheckFormatAndSetValueIfMatch rejects the value.
    /// </summary>
    private void SetRecognitionResult(RecognitionDocument recognitionDocument, RecognitionResultsPerFieldId resultsPerFieldId, Field field, ElectronicDataInterchangeSchemaMapper.SchemaMapperResult mapperResult, IFieldFormatParser fieldFormatParser)
    {
        var result = resultsPerFieldId.CreateRecognitionResult(field);
        result.RecognitionSource = RecognitionSource.Electronic;
        result.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Ocr, MatchingValidity.OCR);
        result.XPath = mapperResult.XPath;
        CheckFormatAndSetValueIfMatch(recognitionDocument, field, mapperResult, fieldFormatParser, result);

        Log.Info($"Für das Feld '{mapperResult.InternalFieldName}' wurde der Wert '{mapperResult.Value}' ausgelesen.");

        // The debug entry is written only when the result carries non-blank text after the format
        // check.
        if (!string.IsNullOrWhiteSpace(result.Text))
        {
            _logService.WriteLog(recognitionDocument, "Found " + result.InternalFieldName + ": " + result.Text + " in XML", "Debug");
        }

    }

    /// <summary>
    /// Returns PDF bytes, or an empty array when the profile setting
    /// Enable_CompactRepresentation_Generation is off (it defaults to false) or when any step below
    /// throws.
    /// </summary>
    private byte[] GenerateHumanReadableRepresentation(ElectronicDataInterchangeSchemaMapper.SchemaMapperResultsPerFieldInternalName schemaMapperResultsPerFieldInternalNames, FileType fileType, RecognitionDocument recognitionDocument)
    {
        if (!_profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.Enable_CompactRepresentation_Generation, false))
            return Array.Empty<byte>();

        Log.Debug("Start human readable representation generation");

        try
        {
            // A key counts as head data only if none of its results is a line-item field. A key
            // with even one line-item result is left out here, whereas
            // CreateAndFillLineItemDataTable keeps any key that has at least one non-line-item
            // result.
            var headDataDictionary = schemaMapperResultsPerFieldInternalNames
                .Where(result => result.Value.All(x => !x.IsLineItemField))
                .ToDictionary(x => x.Key, x => x.Value);
            // Flattens the results of every line item and groups them by LinePositionNo, so each
            // group becomes one InvoiceItem. Results sharing a position number are merged into the
            // same item even when they come from different LineItems entries.
            var lineItemsDictionary = schemaMapperResultsPerFieldInternalNames.LineItems
                .SelectMany(items => items.Value).SelectMany(x => x.Value).Where(x =>  x.IsLineItemField)
                .GroupBy(x => x.LinePositionNo);

            // Unmapped values go to the appendix under translated keys. They are sorted by numeric
            // position, where a position that does not parse counts as 0, then by the position
            // text, then by key. For positions "10", "2" and none, the order is none, "2", "10"
            // instead of plain string order.
            var appendixValues = schemaMapperResultsPerFieldInternalNames.UnmappedValues?
                .SelectMany(
                    x => x.Value?.Select(
                        y => new UnmappedField { Key = _translationService.Translate(x.Key), Value = y.Value, PositionNumber = y.LinePositionNo }))
                .OrderBy(x => int.TryParse(x.PositionNumber, out var index) ? index : 0)
                .ThenBy(x => x.PositionNumber)
                .ThenBy(x => x.Key)
                .ToList();

            // The same head-data dictionary is passed to the document, sender and receiver
            // objects.
            var documentData = InvoiceReader.FillProperties(new DocumentData(), headDataDictionary);
            var senderData = InvoiceReader.FillProperties(new SenderData(), headDataDictionary);
            var receiverData = InvoiceReader.FillProperties(new ReceiverData(), headDataDictionary);
            // Positions with no description, zero quantity and zero total price are dropped from
            // the rendered item list.
            var invoiceItems = lineItemsDictionary.Select(x => InvoiceReader.FillProperties(new InvoiceItem(), x.ToList())).Where(x => x.Description != null || x.Quantity != 0 || x.TotalPrice != 0);
            // Tax groups are taken from the mapper differently for each file type; see
            // GetHeadDataAmountValues.
            var amountValues = GetHeadDataAmountValues(headDataDictionary, fileType);

            var config = new HumanReadableRepresentationConfiguration();
            // The language id comes from the profile, and -1 is passed when the setting is absent.
            config.Add(ProfileCustomSettingConstants.TRANSLATION_HUMAN_READABLE_REPRESENTATION_LCID, _profile.GetCustomSettingValue<int>(ProfileCustomSettingConstants.TRANSLATION_HUMAN_READABLE_REPRESENTATION_LCID, -1));
            var generator = new InvoiceHtmlGenerator(config);
            generator.LoadLineItemLevelObjects(invoiceItems);
            generator.LoadDocumentLevelObject(documentData);
            generator.LoadDocumentLevelObject(senderData);
            generator.LoadDocumentLevelObject(receiverData);
            generator.LoadDocumentLevelObject(amountValues);
            generator.CreateAppendix(appendixValues);
            // The generator assembles the HTML only after all document-level objects, items and
            // the appendix are loaded.
            var html = generator.CreateInvoice();

            // A null HTML string becomes an empty byte array before conversion instead of failing
            // here.
            var invoiceMemoryStream = Encoding.UTF8.GetBytes(html ?? string.Empty);
            var pdfBytes = new HtmlToPdfConverter().ConvertHtmlToPdf(invoiceMemoryStream);

            return pdfBytes;
        }
        catch (Exception ex)
        {
            // Written to the document log and swallowed, so ProcessXmlFile just sees an empty
            // array and attaches nothing.
            _logService.WriteLog(recognitionDocument, $"Cannot generate valreza human readable representation: {ex}", "Error");
            return Array.Empty<byte>();
        }
    }

    /// <summary>
    /// Replaces each character that is not valid in a file name on the current platform with an
    /// underscore and appends a fixed suffix, keeping the original extension. On Windows
    /// "in:01.xml" becomes "in_01.xml_Ersatzdarstellung.pdf".
    /// </summary>
    private static string BuildOutputFileName(string baseName)
    {
        foreach (var c in Path.GetInvalidFileNameChars())
        {
            baseName = baseName.Replace(c, '_');
        }

        return baseName + "_Ersatzdarstellung.pdf";
    }

    /// <summary>
    /// Outside the KSeF case, the i-th entries of TaxRate1, Net and VAT are taken as one tax group,
    /// and the group is placed by its rate: 19 goes to slot 1, 7 to slot 2 and 0 to slot 3. For
    /// example, TaxRate1 [7, 19], Net [100, 200] and VAT [7, 38] give slot 1 = 19/200/38 and slot 2
    /// = 7/100/7. Other rates are ignored, a repeated rate is overwritten by the later index, and
    /// Gross is not set.
    /// </summary>
    private AmountValues GetHeadDataAmountValues(Dictionary<string, List<ElectronicDataInterchangeSchemaMapper.SchemaMapperResult>> valuesFromXml, FileType fileType)
    {
        var amountValues = new AmountValues();

        // Sonderfall KSeF-Rechnungen: KSeF XML kann bis zu 3 Steuergruppen enthalten, jeweils mit eigenem Nettobetrag, Steuerbetrag und Steuersatz.
        // Das allgemeine Mapping kann das nicht korrekt abbilden, daher wird hier das spezielle Mapping für KSeF verwendet.
        if (fileType == FileType.InvoiceKsefXml)
        {
            return GetHeadDataAmountValuesForKsef(valuesFromXml);
        }

        // Without all three keys, an AmountValues with default fields is returned.
        if (!valuesFromXml.ContainsKey("TaxRate1") || !valuesFromXml.ContainsKey("Net") || !valuesFromXml.ContainsKey("VAT"))
        {
            return amountValues;
        }

        var taxRateValues = valuesFromXml["TaxRate1"].ToList();
        var netValues = valuesFromXml["Net"].ToList();
        var vatValues = valuesFromXml["VAT"].ToList();

        // Lists of unequal length cannot be paired by index, so nothing is filled rather than
        // mixing groups.
        if (taxRateValues.Count != vatValues.Count || taxRateValues.Count != netValues.Count)
        {
            return amountValues;
        }

        for (int i = 0; i < taxRateValues.Count; i++)
        {
            // Only rates typed as decimal can match; a rate stored as text fills no slot. A net or
            // VAT value that is not a decimal becomes zero.
            if (taxRateValues[i].Value is decimal decimal1 && decimal1 == 19)
            {
                amountValues.TaxRate1 = decimal1;
                amountValues.Vat1 = vatValues[i].Value is decimal ? (decimal)vatValues[i].Value : decimal.Zero;
                amountValues.Net1 = netValues[i].Value is decimal ? (decimal)netValues[i].Value : decimal.Zero;
            }

            if (taxRateValues[i].Value is decimal decimal2 && decimal2 == 7)
            {
                amountValues.TaxRate2 = decimal2;
                amountValues.Vat2 = vatValues[i].Value is decimal ? (decimal)vatValues[i].Value : decimal.Zero;
                amountValues.Net2 = netValues[i].Value is decimal ? (decimal)netValues[i].Value : decimal.Zero;
            }

            if (taxRateValues[i].Value is decimal decimal3 && decimal3 == 0)
            {
                amountValues.TaxRate3 = decimal3;
                amountValues.Vat3 = vatValues[i].Value is decimal ? (decimal)vatValues[i].Value : decimal.Zero;
                amountValues.Net3 = netValues[i].Value is decimal ? (decimal)netValues[i].Value : decimal.Zero;
            }
        }

        return amountValues;
    }

    /// <summary>
    /// Each amount is read on its own from its own key, with no pairing by index. The first slot
    /// uses the keys "Net" and "VAT" rather than numbered ones. Any amount that is missing stays
    /// null instead of zero.
    /// </summary>
    private AmountValues GetHeadDataAmountValuesForKsef(Dictionary<string, List<ElectronicDataInterchangeSchemaMapper.SchemaMapperResult>> valuesFromXml)
    {
        var values = new AmountValues
        {
            TaxRate1 = GetAmoundValue(valuesFromXml, "TaxRate1"),
            Net1 = GetAmoundValue(valuesFromXml, "Net"),
            Vat1 = GetAmoundValue(valuesFromXml, "VAT"),
            Gross1 = GetAmoundValue(valuesFromXml, "Gross1"),

            TaxRate2 = GetAmoundValue(valuesFromXml, "TaxRate2"),
            Net2 = GetAmoundValue(valuesFromXml, "Net2"),
            Vat2 = GetAmoundValue(valuesFromXml, "VAT2"),
            Gross2 = GetAmoundValue(valuesFromXml, "Gross2"),

            TaxRate3 = GetAmoundValue(valuesFromXml, "TaxRate3"),
            Net3 = GetAmoundValue(valuesFromXml, "Net3"),
            Vat3 = GetAmoundValue(valuesFromXml, "VAT3"),
            Gross3 = GetAmoundValue(valuesFromXml, "Gross3"),

            NetTotal = GetAmoundValue(valuesFromXml, "NetTotal"),
            VatTotal = GetAmoundValue(valuesFromXml, "VatTotal"),
            Gross = GetAmoundValue(valuesFromXml, InternalNameFieldMapper.Gross)
        };

        return values;
    }

    /// <summary>
    /// Returns the first decimal in the key's list, skipping entries of other types. It returns
    /// null when the key is missing or the list holds no decimal.
    /// </summary>
    private static decimal? GetAmoundValue(Dictionary<string, List<ElectronicDataInterchangeSchemaMapper.SchemaMapperResult>> valuesFromXml, string internalNameField)
    {

        if (valuesFromXml.TryGetValue(internalNameField, out var result))
        {
            foreach (var value in result)
            {
                if (value.Value is decimal amount)
                {
                    return amount;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// A doctype result from the training data takes precedence over the one from the default
    /// mapping. The chosen result's InternalValue is matched as a case-sensitive string code
    /// against fixed groups, each group naming one doctype. The result object is then rewritten in
    /// place, so its original code is replaced by the doctype id. Exceptions are logged and not
    /// passed on.
    /// </summary>
    private void SetDoctype(RecognitionDocument recognitionDocument)
    {
        try
        {
            var doctypeResult = recognitionDocument.XmlTrainingData.HeadData.GetFirstOrDefaultRecognitionResultByInternalName("Doctype")
                                ?? recognitionDocument.XmlDefaultMappingData.HeadData.GetFirstOrDefaultRecognitionResultByInternalName("Doctype");

            if (doctypeResult != null)
            {
                var doctypeService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.IDoctypeService>();
                Doctype doctype = null;

                var typeCode = doctypeResult.InternalValue;

                // Each group resolves a doctype by its name. If the lookup or the switch yields no
                // doctype, the else branch below clears the result.
                switch (typeCode)
                {
                    case "71":
                    case "80":
                    case "82":
                    case "84":
                    case "204":
                    case "295":
                    case "325":
                    case "331":
                    case "380":
                    case "383":
                    case "384":
                    case "385":
                    case "387":
                    case "388":
                    case "389":
                    case "390":
                    case "393":
                    case "394":
                    case "395":
                    case "456":
                    case "457":
                    case "575":
                    case "623":
                    case "633":
                    case "780":
                    case "817":
                    case "870":
                    case "935":
                        doctype = doctypeService.GetDoctypeByName("Rechnung");
                        break;
                    case "202":
                    case "211":
                    case "219":
                    case "326":
                    case "386":
                    case "751":
                    case "875":
                    case "876":
                        doctype = doctypeService.GetDoctypeByName("Teilrechnung");
                        break;
                    case "218":
                    case "877":
                        doctype = doctypeService.GetDoctypeByName("Schlussrechnung");
                        break;
                    case "81":
                    case "83":
                    case "261":
                    case "262":
                    case "296":
                    case "308":
                    case "396":
                    case "420":
                    case "458":
                    case "527":
                    case "532":
                    case "381":
                        doctype = doctypeService.GetDoctypeByName("Gutschrift");
                        break;
                    // These codes are accepted but also write two warnings to the document log,
                    // asking for a manual check of the chosen doctype.
                    case "102":
                    case "130":
                    case "382":
                    case "553":
                        _logService.WriteLog(recognitionDocument, $"Es wurde der Dokumenttyp {"Beleganhang"} (Dokumenttyp aus der XML: {doctypeResult.InternalValue}) erkannt. Bitte prüfen, ob dieser korrekt ermittelt wurde.", "Warning");
                        doctype = doctypeService.GetDoctypeByName("Beleganhang");
                        _logService.WriteLog(recognitionDocument, $"Set Doctype by TypeCode '{doctypeResult.InternalValue}' to '{"Beleganhang"}'", "Warning");
                        break;
                    case "203":
                        doctype = doctypeService.GetDoctypeByName("Sonstige");
                        _logService.WriteLog(recognitionDocument, $"Set Doctype by TypeCode '{doctypeResult.InternalValue}' to '{"Sonstige"}'", "Warning");
                        break;

                    // Short letter codes and word codes from other formats map onto the same
                    // doctype names as the numeric codes.
                    case "VAT":
                    case "ZAL":
                    case "ROZ":
                        doctype = doctypeService.GetDoctypeByName("Rechnung");
                        break;

                    case "KOR":
                    case "KOR_ZAL":
                    case "KOR_ROZ":
                        doctype = doctypeService.GetDoctypeByName("Gutschrift");
                        break;

                    case "UPR":
                        doctype = doctypeService.GetDoctypeByName("Sonstige");
                        break;

                    case "CreditMemo":
                        doctype = doctypeService.GetDoctypeByName("Gutschrift");
                        break;
                    case "FinalSettlement":
                        doctype = doctypeService.GetDoctypeByName("Schlussrechnung");
                        break;
                    case "Invoice":
                    case "InvoiceForAdvancePayment":
                    case "SelfBilling":
                    case "SubsequentCredit":
                    case "SubsequentDebit":
                        doctype = doctypeService.GetDoctypeByName("Rechnung");
                        break;
                    case "InvoiceForPartialDelivery":
                        doctype = doctypeService.GetDoctypeByName("Teilrechnung");
                        break;
                }

                if (doctype != null)
                {
                    // The field that belongs to the chosen doctype. The assert only runs in debug
                    // builds and checks that the field's DoctypeId matches.
                    var doctypeField = _fieldService.GetDoctypeField(doctype.Id);
                    System.Diagnostics.Debug.Assert(doctypeField.DoctypeId == doctype.Id);

                    doctypeResult.Text = doctype.Name;
                    doctypeResult.InternalValue = doctype.Id;
                    doctypeResult.FieldId = doctypeField.Id;
                    doctypeResult.FieldName = "Dokumenttyp";
                    doctypeResult.InternalFieldName = "Doctype";
                    doctypeResult.DoctypeId = doctype.Id;
                    doctypeResult.RecognitionSource = doctypeResult.RecognitionSource;

                    doctypeResult.Validity = ValidityContainer.SafeByRecognition;

                    _logService.WriteLog(recognitionDocument, "Found Doctype: " + doctype.Name + " in XML", "Debug");

                    // Only a result that resolved to a doctype is promoted to a final result.
                    recognitionDocument.AddFinalResult(doctypeResult);
                }
                else
                {
                    // An unmatched code is cleared from the result so that the raw code does not
                    // remain as a doctype value.
                    doctypeResult.ClearData();
                    Log.Error($"Doctype {doctypeResult.InternalValue} not found!");
                }
            }
            else
            {
                Log.Error("Doctype not found in XML Data");
            }
        }
        catch (Exception exception)
        {
            Log.Error(exception);
        }
    }

    /// <summary>
    /// Ziel ist es, den Namen und die Adresse des Rechnungsempfängers ausfindig zu machen.
    /// </summary>
    /// <param name="document"></param>
    private void RecognizeAddressees(RecognitionDocument document)
    {
        CreateReceiverRegion(document);

        SetSenderDocumentValues(document);
    }
    /// <summary>
    /// Each call appends to a different DocumentValues list. Running this twice for the same
    /// document adds the same items again.
    /// </summary>
    private void SetSenderDocumentValues(RecognitionDocument document)
    {
        AddSenderDocumentValues(document, InternalNameFieldMapper.SenderTaxNoDocument, document.DocumentValues.TaxNumbers);
        AddSenderDocumentValues(document, InternalNameFieldMapper.SenderNameDocument, document.DocumentValues.Companies);
        AddSenderDocumentValues(document, InternalNameFieldMapper.SenderIban, document.DocumentValues.Ibans);
        AddSenderDocumentValues(document, InternalNameFieldMapper.SenderZipDocument, document.DocumentValues.ZipCodes);
        AddSenderDocumentValues(document, InternalNameFieldMapper.SenderStreetDocument, document.DocumentValues.Streets);
        AddSenderDocumentValues(document, InternalNameFieldMapper.SenderVatIdDocument, document.DocumentValues.VatIds);
    }

    /// <summary>
    /// Takes every SenderData result whose internal name starts with the given name, ignoring case,
    /// so longer names that share the prefix are included. Each result gets a linked OCR item
    /// created and marked Electronic, and that item is appended to the list.
    /// </summary>
    private static void AddSenderDocumentValues(RecognitionDocument document, string internalFieldName, List<OcrItem> documentValues)
    {
        var results = document.XmlDefaultMappingData.SenderData
            .SelectMany(data => data.Value)
            .Where(data => data.InternalFieldName.StartsWith(internalFieldName, StringComparison.OrdinalIgnoreCase)).ToList();

        foreach (var result in results)
        {
            result.CreateLinkedOcrItem();
            result.RecognitionSource = RecognitionSource.Electronic;
            var ocrItem = result.LinkedOcrItem;
            documentValues.Add(ocrItem);
        }
    }

    /// <summary>
    /// Joins the first non-blank value of company, description, street, zip and city, one per line
    /// in that order. With company "Company", street "Street 1", no zip and city "City", the text
    /// is "Company", "Street 1" and "City" each followed by a line break, the last one included.
    /// </summary>
    private void CreateReceiverRegion(RecognitionDocument document)
    {
        var receiverRegionField = _fieldService.GetFieldByInternalName(InternalNameFieldMapper.ReceiverRegion);
        var receiverRegionResult = document.XmlDefaultMappingData.ReceiverData.CreateRecognitionResult(receiverRegionField);

        var receiverRegionTextBuilder = new StringBuilder();

        AddFieldValueToRegion(InternalNameFieldMapper.ReceiverCompany, document, receiverRegionTextBuilder);
        AddFieldValueToRegion(InternalNameFieldMapper.ReceiverDescription, document, receiverRegionTextBuilder);
        AddFieldValueToRegion(InternalNameFieldMapper.ReceiverStreet, document, receiverRegionTextBuilder);
        AddFieldValueToRegion(InternalNameFieldMapper.ReceiverZip, document, receiverRegionTextBuilder);
        AddFieldValueToRegion(InternalNameFieldMapper.ReceiverCity, document, receiverRegionTextBuilder);

        // A fresh OCR item carrying only text; it has no page position.
        receiverRegionResult.LinkedOcrItem = new OcrItem()
        {
            Text = receiverRegionTextBuilder.ToString()
        };

        if (!receiverRegionResult.LinkedOcrItem.IsFromDocument())
        {
            DebugTools.BreakIfDebuggerIsAttached("IsFromDocument darf nicht true sein!");
        }

        receiverRegionResult.RecognitionSource = RecognitionSource.Electronic;
        receiverRegionResult.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Ocr, MatchingValidity.OCR);
        // The region result's value is the same joined text that the linked OCR item holds.
        receiverRegionResult.Set(receiverRegionTextBuilder.ToString());
    }

    /// <summary>
    /// ReceiverData is keyed by field id, so the internal name is first resolved to its field. Only
    /// the first result is used, and a blank or missing value adds nothing.
    /// </summary>
    private void AddFieldValueToRegion(string internalFieldName, RecognitionDocument document, StringBuilder receiverRegion)
    {
        var field = _fieldService.GetFieldByInternalName(internalFieldName);

        if (document.XmlDefaultMappingData.ReceiverData.TryGetValue(field.Id, out var results))
        {
            var firstResult = results?.FirstOrDefault();

            if (!string.IsNullOrWhiteSpace(firstResult?.Text))
            {
                receiverRegion.AppendLine(firstResult.Text);
            }
        }
    }

    /// <summary>
    /// Returns an empty container with a warning for unknown versions. Otherwise it maps the XML
    /// with the profile's line-item switch, stores each key's values as recognition results routed
    /// by the three lists, and builds the line-item table unless that switch is on. An exception is
    /// logged, and whatever the mapper already returned is passed back even if it was not fully
    /// stored.
    /// </summary>
    private ElectronicDataInterchangeSchemaMapper.SchemaMapperResultsPerFieldInternalName RunDefaultMapping(RecognitionDocument recognitionDocument, XmlDocument xmlDocument, FileTypeVersion fileTypeVersion)
    {
        var schemaMapperResultsPerFieldInternalNames = new ElectronicDataInterchangeSchemaMapper.SchemaMapperResultsPerFieldInternalName();

        if (fileTypeVersion == FileTypeVersion.Unknown)
        {
            _logService.WriteLog(recognitionDocument, "XML-FileType is not supported in DefaultMapping", "Warning");
            
            return schemaMapperResultsPerFieldInternalNames;
        }

        try
        {
            var _disableEInvoiceLineItem_FF = _profile.GetCustomSettingValue(ProfileCustomSettingConstants.REC_Disable_eInvoice_LineItem_FF, false);
            schemaMapperResultsPerFieldInternalNames = XmlFreeformRecognition.GetValuesFromXmlFile(xmlDocument, fileTypeVersion, _disableEInvoiceLineItem_FF);

            // An empty mapping result ends here, so no line-item table is built.
            if (!schemaMapperResultsPerFieldInternalNames.Any())
            {
                return schemaMapperResultsPerFieldInternalNames;
            }

            var fieldFormatParser = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.IFieldFormatParser>();

            foreach (var resultPerFieldInternalName in schemaMapperResultsPerFieldInternalNames)
            {
                var field = _fieldService.GetFieldByInternalName(resultPerFieldInternalName.Key);

                // Service-date fields are skipped here because RunServiceDateMapping sets them
                // from the earliest and latest value instead of storing every value.
                if (SkipFieldInDefaultMapping(field))
                {
                }
                else if (field == null)
                {
                    // A key without a matching field is reported in both the component log and the
                    // document's log, then skipped.
                    Log.Warn("Das im Standardmapping angegebene Feld '" + resultPerFieldInternalName.Key + "' existiert nicht!");

                    var informationOrDevelopmentLogStation = valreza.Learning.Core.IServices.Log.LogServiceStationNames.GetStationNameByManagerMode(recognitionDocument.Mode);
                    _logService.Insert(recognitionDocument.ArchiveId, "Das im Standardmapping angegebene Feld '" + resultPerFieldInternalName.Key + "' existiert nicht!", string.Empty, LogStates.Warning, Environment.UserName, informationOrDevelopmentLogStation);
                }
                else
                {
                    foreach (var schemaMapperResults in resultPerFieldInternalName.Value)
                    {
                        Log.Info($"Für das Feld '{resultPerFieldInternalName.Key}' wurde der Wert '{schemaMapperResults.Value}' ausgelesen.");
                    }
                    // Each value of a key becomes its own result, so a key with three values adds
                    // three results to the target collection.
                    if (_fieldInternalNamesForSender.Contains(resultPerFieldInternalName.Key))
                    {
                        foreach (var schemaMapperResults in resultPerFieldInternalName.Value)
                        {
                            SetRecognitionResult(recognitionDocument, recognitionDocument.XmlDefaultMappingData.SenderData, field, schemaMapperResults, fieldFormatParser);
                        }
                    }
                    else if (_fieldInternalNamesForReceiver.Contains(resultPerFieldInternalName.Key))
                    {
                        foreach (var schemaMapperResults in resultPerFieldInternalName.Value)
                        {
                            SetRecognitionResult(recognitionDocument, recognitionDocument.XmlDefaultMappingData.ReceiverData, field, schemaMapperResults, fieldFormatParser);
                        }
                    }
                    else if (_fieldInternalNamesForHeadData.Contains(resultPerFieldInternalName.Key))
                    {
                        foreach (var schemaMapperResults in resultPerFieldInternalName.Value)
                        {
                            SetRecognitionResult(recognitionDocument, recognitionDocument.XmlDefaultMappingData.HeadData, field, schemaMapperResults, fieldFormatParser);
                        }
                    }
                }
            }

            // Line items are built after the head fields are stored and only when the profile does
            // not disable them.
            if (!_disableEInvoiceLineItem_FF)
            {
                CreateAndFillLineItemDataTables(recognitionDocument, schemaMapperResultsPerFieldInternalNames);
            }
        }
        catch (Exception exception)
        {
            Log.Error(exception);
        }

        return schemaMapperResultsPerFieldInternalNames;
    }

    /// <summary>
    /// A null field is never skipped, so it still reaches the missing-field warning in
    /// RunDefaultMapping.
    /// </summary>
    private bool SkipFieldInDefaultMapping(Field field)
    {
        return field != null && InternalNameFieldMapper.IsServiceDate(field.InternalName);
    }

    /// <summary>
    /// The value is turned into text, with "" for null, only for the parser check. On a match the
    /// original object is stored, not the parsed value. On a mismatch the result keeps no value,
    /// and a translated warning and a component log entry record the value, the field and the
    /// parser message.
    /// </summary>
    private void CheckFormatAndSetValueIfMatch(RecognitionDocument recognitionDocument, Field field, ElectronicDataInterchangeSchemaMapper.SchemaMapperResult schemaMapperResult, IFieldFormatParser fieldFormatParser, RecognitionResult recognitionResult)
    {
        var valueToCheck = schemaMapperResult.Value?.ToString() ?? "";
        var parseResult = fieldFormatParser.Parse(field, valueToCheck, recognitionDocument.ClientId);

        if (parseResult.Matched)
        {
            recognitionResult.Set(schemaMapperResult.Value);
        }
        else
        {
            // The fallback format receives the value as {0}, the field display name as {1} and the
            // parser message as {2}.
            var warnText = _translationService.Translate(TranslationKeys.FormatfehlerWert_p0_fuerFeld_p1_Fehler_p2, "Formatfehler. Wert '{0}' für Feld '{1}'. Fehler: {2}");
            var logText = string.Format(warnText, valueToCheck, field.DisplayName, parseResult.Message);
            _logService.WriteLog(recognitionDocument, logText, "Warning");
            Log.Warn("Value " + valueToCheck + " is not valid for " + field.DisplayName + " (" + field.InternalName + "), FieldFormatparser: " + parseResult.Message);
        }
    }

    /// <summary>
    /// The table is stored only when it exists and has at least one row, under its own TableId.
    /// </summary>
    private void CreateAndFillLineItemDataTables(RecognitionDocument recognitionDocument, ElectronicDataInterchangeSchemaMapper.SchemaMapperResultsPerFieldInternalName schemaMapperResultsPerFieldInternalNames)
    {
        var lineItemDataTable = CreateAndFillLineItemDataTable(recognitionDocument, schemaMapperResultsPerFieldInternalNames);

        if (lineItemDataTable != null && lineItemDataTable.Rows.Count > 0)
        {
            recognitionDocument.XmlDefaultMappingData.DataTableData.Add(lineItemDataTable.TableId, new List<LineItemDataTable> { lineItemDataTable });
        }
    }

    /// <summary>
    /// Returns null when there are no line items. Otherwise there is one row per LineItems entry,
    /// added even if all of its cells stay empty. A cell gets the first result whose key equals the
    /// column's field internal name exactly. If an exception occurs, the rows built so far are
    /// still returned and may be stored.
    /// </summary>
    private LineItemDataTable CreateAndFillLineItemDataTable(RecognitionDocument recognitionDocument, ElectronicDataInterchangeSchemaMapper.SchemaMapperResultsPerFieldInternalName schemaMapperResultsPerFieldInternalNames)
    {
        if (!schemaMapperResultsPerFieldInternalNames.LineItems.Any())
        {
            return null;
        }

        LineItemDataTable lineItemDataTable = null;

        try
        {
            lineItemDataTable = InitializeLineItemDataTable();

            //Sammeln alle Felder die Informationen für das Kopfdatenbereich enthalten (außer Halder's, Empfänger's und sonstige Positionsfelder).
            //Diese Informationen nehmen wir für die Posititonsfelder, die nicht im Positiontabelle vorhanden.
            var headDataResultsPerFieldInternalName = schemaMapperResultsPerFieldInternalNames.Where(result => result.Value.Any(r => !r.IsLineItemField))
                .ToDictionary(result => result.Key, result => result.Value);

            var fieldFormatParser = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.IFieldFormatParser>();

            foreach (var lineItem in schemaMapperResultsPerFieldInternalNames.LineItems)
            {
                var lineItemDataRow = new LineItemDataRow();
                // The row is added before its cells, so an exception while filling it leaves a
                // partly filled row in the table.
                lineItemDataTable.Rows.Add(lineItemDataRow);

                foreach (var lineItemDataColumn in lineItemDataTable.Columns)
                {
                    // When no key matches, FirstOrDefault returns a default pair whose Value is
                    // null, which the next line turns into a null result.
                    var fieldResults = lineItem.Value.FirstOrDefault(valuePair => valuePair.Key.Equals(lineItemDataColumn.InternalNameOfField)).Value;
                    var fieldResult = fieldResults?.FirstOrDefault();
                    if (fieldResult == null)
                    {
                        // skip, field is not filled
                        continue;
                    }


                    var field = _fieldService.GetFieldByInternalName(lineItemDataColumn.InternalNameOfField);

                    // A value-list value the parser rejects leaves the cell empty. It can be
                    // filled from head data later only if the whole column stays empty.
                    if (!TryGetTextAndInternalValueForResult(recognitionDocument, fieldResult, field, fieldFormatParser, out var text, out var internalValue))
                    {
                        continue;
                    }

                    lineItemDataRow.AddDataCell(lineItemDataColumn.ColumnName, text, internalValue);
                }

                _logService.WriteLog(recognitionDocument, $"Found Row #{lineItem.Key}: {lineItemDataRow.ToLongText()} in XML", "Debug");
            }

            FillEmptyLineItemColumnsWithHeadData(recognitionDocument, lineItemDataTable, headDataResultsPerFieldInternalName, fieldFormatParser);
        }
        catch (Exception exception)
        {
            Log.Error(exception);
        }

        return lineItemDataTable;
    }

    /// <summary>
    /// Columns come from the line-item table definition looked up by the name "Invoice Line Items".
    /// </summary>
    private static LineItemDataTable InitializeLineItemDataTable()
    {
        var lineItemService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.ILineItemService>();
        var lineItemTable = lineItemService.GetLineItemTable("Invoice Line Items");

        var dataTableFactory = new LineItemDataTableFactory();
        var lineItemDataTable = dataTableFactory.CreateTable(lineItemTable);

        lineItemDataTable.RecognitionSource = RecognitionSource.Electronic;

        return lineItemDataTable;
    }

    /// <summary>
    /// Ermittelt die fehlenden Feldern in der Positionstabelle und füllt sie aus dem Kopfdatenbereich.
    /// </summary>
    /// <param name="recognitionDocument"></param>
    /// <param name="lineItemDataTable"></param>
    /// <param name="headDataResultsPerFieldInternalName"></param>
    /// <param name="fieldFormatParser"></param>
    private void FillEmptyLineItemColumnsWithHeadData(RecognitionDocument recognitionDocument, LineItemDataTable lineItemDataTable, Dictionary<string, List<ElectronicDataInterchangeSchemaMapper.SchemaMapperResult>> headDataResultsPerFieldInternalName, IFieldFormatParser fieldFormatParser)
    {
        foreach (var lineItemDataColumn in lineItemDataTable.Columns)
        {
            var columnName = lineItemDataColumn.ColumnName;

            // A missing cell counts the same as an empty one.
            var atLeastOneCellIsFilled = lineItemDataTable.Rows.Any(row => row.GetCellByColumnName(columnName)?.InternalValue != null);

            if (atLeastOneCellIsFilled)
            {
                continue;
            }

            if (headDataResultsPerFieldInternalName.TryGetValue(columnName, out var headFieldResult) == false)
            {
                continue;
            }

            var result = headFieldResult.FirstOrDefault();
            if (result?.Value == null)
            {
                continue;
            }

            var field = _fieldService.GetFieldByInternalName(columnName);

            foreach (var lineItemDataRow in lineItemDataTable.Rows)
            {
                // Every row parses the same value, so a rejected value leaves every row of the
                // column empty.
                if (!TryGetTextAndInternalValueForResult(recognitionDocument, result, field, fieldFormatParser, out var text, out var internalValue))
                {
                    continue;
                }

                lineItemDataRow.AddDataCell(columnName, text, internalValue);
            }
        }
    }

    /// <summary>
    /// By default the text is the value in its default format and the internal value is the raw
    /// object. Only value-list fields are checked. For those the parsed text and value replace the
    /// defaults, or false is returned when the parser does not match. Any other field is accepted
    /// without a format check.
    /// </summary>
    private static bool TryGetTextAndInternalValueForResult(RecognitionDocument recognitionDocument, ElectronicDataInterchangeSchemaMapper.SchemaMapperResult schemaMapperResult, Field field, IFieldFormatParser fieldFormatParser, out string text, out object internalValue)
    {
        text = schemaMapperResult.Value.ToStringByDefaultFormat();
        internalValue = schemaMapperResult.Value;

        if (field.IsValueList)
        {
            var valueToCheck = schemaMapperResult.Value?.ToString() ?? "";
            var parseResult = fieldFormatParser.Parse(field, valueToCheck, recognitionDocument.ClientId);
            if (parseResult.Matched)
            {
                text = parseResult.ParsedText;
                internalValue = parseResult.ParsedValue;
            }
            else
            {
                Log.Warn("Value " + valueToCheck + " is not valid for " + field.DisplayName + " (" + field.InternalName + ")");
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Nothing is stored when the mapper finds no full text. Otherwise a single Safe FullText
    /// result is added to HeadData.
    /// </summary>
    private void CreateFullText(RecognitionDocument recognitionDocument, XmlDocument xmlDocument)
    {
        var fulltext = XmlFreeformRecognition.GetFulltext(xmlDocument);

        if (string.IsNullOrEmpty(fulltext))
        {
            return;
        }

        var field = _fieldService.GetFieldByInternalName(InternalNameFieldMapper.FullText);
        var result = recognitionDocument.XmlDefaultMappingData.HeadData.CreateRecognitionResult(field);
        result.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Ocr, MatchingValidity.OCR);
        result.Set(fulltext);
    }

    /// <summary>
    /// Parsed from the file's bytes in memory. DTD processing is prohibited and no resolver is set,
    /// so a document that contains a DTD throws instead of loading and no external resource is
    /// fetched.
    /// </summary>
    private static XmlDocument GetXmlDocument(DocumentContainerFile documentContainerFile)
    {
        var xmlDocument = new XmlDocument();
        using (var xmlStream = new MemoryStream(documentContainerFile.FileContent))
        {
            var xmlReaderSettings = new XmlReaderSettings
            {
                DtdProcessing = DtdProcessing.Prohibit,
                XmlResolver = null
            };
            using (var xmlReader = XmlReader.Create(xmlStream, xmlReaderSettings))
            {
                xmlDocument.Load(xmlReader);
            }
        }

        return xmlDocument;
    }

    /// <summary>
    /// Throws for a null document. Earlier status and text results are always cleared first, then
    /// versions CenterIDServiceToServer and Unknown return without validating. Schema issues and
    /// rule issues are written to separate text and status fields with their own log texts. The
    /// console banners appear only in interactive sessions on developer machines, and the finally
    /// block prints the closing one even after an early return or an exception.
    /// </summary>
    private void RunValidationElectronicDataInterchange(RecognitionDocument recognitionDocument, string fileName, XmlDocument xmlDocument, FileTypeVersion fileTypeVersion)
    {
        if (recognitionDocument == null)
        {
            throw new ArgumentException("RecognitionDocument must not be NULL", nameof(recognitionDocument));
        }

        if (Environment.UserInteractive && DebugTools.IsDeveloperPC())
        {
            Console.WriteLine("########## Starte Validerung Electronic Data Interchange ##########");
        }

        try
        {
            ClearElectronicDataInterchangeIssues(recognitionDocument);

            if (fileTypeVersion == FileTypeVersion.CenterIDServiceToServer || fileTypeVersion == FileTypeVersion.Unknown) //ist reiner Übergabe-Workflow
            {
                return;
            }

            var schemaValidation = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IElectronicDataInterchangeValidator>();
            // GetFullPath resolves the file name against the current working directory, and the
            // resulting path is handed to the validator as the document's URI.
            var uri = new Uri(Path.GetFullPath(fileName));
            var validationResult = schemaValidation.Validate(xmlDocument, uri, fileTypeVersion);

            WriteElectronicDataInterchangeIssues(validationResult.SchemaIssues, recognitionDocument, fileName, InternalNameFieldMapper.ElectronicDataInterchangeSchemaValidationResultText, InternalNameFieldMapper.ElectronicDataInterchangeSchemaValidationResultStatus, TranslationKeys.FehlerImAufbauDerDatei_p0);
            WriteElectronicDataInterchangeIssues(validationResult.RuleIssues, recognitionDocument, fileName, InternalNameFieldMapper.ElectronicDataInterchangeLogicalValidationResultText, InternalNameFieldMapper.ElectronicDataInterchangeLogicalValidationResultStatus, TranslationKeys.FehlerImInhaltDerDatei_p0);
        }
        finally
        {
            if (Environment.UserInteractive && DebugTools.IsDeveloperPC())
            {
                Console.WriteLine("########## Ende Validerung Electronic Data Interchange ##########");
            }
        }
    }

    /// <summary>
    /// Removes all four validation fields so a repeated run does not keep the previous outcome when
    /// validation is skipped or fails.
    /// </summary>
    private void ClearElectronicDataInterchangeIssues( RecognitionDocument recognitionDocument)
    {
        var field = _fieldService.GetFieldByInternalName(InternalNameFieldMapper.ElectronicDataInterchangeLogicalValidationResultStatus);
        recognitionDocument.XmlDefaultMappingData.HeadData.RemoveDataForField(field);

        field = _fieldService.GetFieldByInternalName(InternalNameFieldMapper.ElectronicDataInterchangeLogicalValidationResultText);
        recognitionDocument.XmlDefaultMappingData.HeadData.RemoveDataForField(field);

        field = _fieldService.GetFieldByInternalName(InternalNameFieldMapper.ElectronicDataInterchangeSchemaValidationResultStatus);
        recognitionDocument.XmlDefaultMappingData.HeadData.RemoveDataForField(field);

        field = _fieldService.GetFieldByInternalName(InternalNameFieldMapper.ElectronicDataInterchangeSchemaValidationResultText);
        recognitionDocument.XmlDefaultMappingData.HeadData.RemoveDataForField(field);
    }

    /// <summary>
    /// Creates Safe, Electronic text and status results, logs each issue, and sets the status. On
    /// OK it stops and the text result stays empty. On NOK it writes all messages to the text
    /// result and records a document issue carrying the file name.
    /// </summary>
    private void WriteElectronicDataInterchangeIssues(IList<ValidationResultIssue> validationResultIssues, RecognitionDocument recognitionDocument, string fileName, string textFieldName, string statusFieldname, string logText)
    {
        var textField = _fieldService.GetFieldByInternalName(textFieldName);
        var statusField = _fieldService.GetFieldByInternalName(statusFieldname);

        var textFieldResult = recognitionDocument.XmlDefaultMappingData.HeadData.CreateRecognitionResult(textField);
        textFieldResult.RecognitionSource = RecognitionSource.Electronic;
        textFieldResult.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Ocr, MatchingValidity.OCR);

        var statusFieldResult = recognitionDocument.XmlDefaultMappingData.HeadData.CreateRecognitionResult(statusField);
        statusFieldResult.RecognitionSource = RecognitionSource.Electronic;
        statusFieldResult.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Ocr, MatchingValidity.OCR);

        LogValidationResultIssues(validationResultIssues, recognitionDocument);

        if (SetStatusFieldInternalValueToNokOrOkValueRowByValidationResults(validationResultIssues, statusField, statusFieldResult))
            return;

        LogDocumentIssue(recognitionDocument, validationResultIssues, fileName, logText, textFieldResult);
    }

    /// <summary>
    /// Returns true and sets the "OK" entry when there are no issues or every issue is a warning.
    /// Otherwise it sets "NOK" and returns false. For example, two warnings give OK, while one
    /// warning plus one error gives NOK. Both entries come from the first value list of the status
    /// field.
    /// </summary>
    private static bool SetStatusFieldInternalValueToNokOrOkValueRowByValidationResults(IList<ValidationResultIssue> validationResultIssues, Field statusField, RecognitionResult statusFieldResult)
    {
        var valueListService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.IValueListService>();
        var databaseSearchCache = valueListService.CreateDatabaseSearchCache(statusField.ValueLists[0]);

        if (validationResultIssues == null || validationResultIssues.Count == 0 || validationResultIssues.All(validationResultIssue => validationResultIssue.Severity == ValidationResultItemSeverity.Warning))
        {
            var okValueRow = databaseSearchCache.GetEntryByKey("OK");
            statusFieldResult.Set(okValueRow);
            return true;
        }

        var nokValueRow = databaseSearchCache.GetEntryByKey("NOK");
        statusFieldResult.Set(nokValueRow);
        return false;
    }

    /// <summary>
    /// Every issue message, warnings included, goes on its own line of the text result. The
    /// document issue is logged as an Error with the file name as its message parameter.
    /// </summary>
    private void LogDocumentIssue(RecognitionDocument recognitionDocument, IList<ValidationResultIssue> validationResultIssues, string fileName, string logText, RecognitionResult textFieldResult)
    {
        var stringBuilder = new StringBuilder();

        foreach (var validationResultIssue in validationResultIssues)
        {
            stringBuilder.AppendLine(validationResultIssue.Message);
        }

        textFieldResult.Set(stringBuilder.ToString());
        WriteDocumentIssue(logText, new[] { fileName }, recognitionDocument, logtype: "Error");
    }

    /// <summary>
    /// Each issue becomes a separate document log entry whose type follows its severity.
    /// </summary>
    private void LogValidationResultIssues(IList<ValidationResultIssue> validationResultIssues, RecognitionDocument recognitionDocument)
    {
        foreach (var validationResultIssue in validationResultIssues)
        {
            var logType = MapValidationResultIssueSeverityToLogEntryType(validationResultIssue);
            WriteLog(validationResultIssue.Message, messageParam: null, recognitionDocument, logtype: logType);
        }
    }

    /// <summary>
    /// Error and Warning map to the matching log states, and every other severity maps to the
    /// literal "Info".
    /// </summary>
    private static string MapValidationResultIssueSeverityToLogEntryType(ValidationResultIssue validationResultIssue)
    {
        switch (validationResultIssue.Severity)
        {
            case ValidationResultItemSeverity.Error:
                return LogStates.Error;

            case ValidationResultItemSeverity.Warning:
                return LogStates.Warning;

            default:
                return "Info";
        }
    }

    /// <summary>
    /// Does nothing for a null document. Otherwise it logs with the document's archive id, barcode,
    /// user name and a station chosen by the document's mode.
    /// </summary>
    private void WriteLog(string message, string[] messageParam, RecognitionDocument recognitionDocument, string logtype = "Info")
    {
        if (recognitionDocument != null)
        {
            var barcode = recognitionDocument.GetBarcode();
            var informationOrDevelopmentLogStation = valreza.Learning.Core.IServices.Log.LogServiceStationNames.GetStationNameByManagerMode(recognitionDocument.Mode);
            _logService.Insert(recognitionDocument.ArchiveId, message, barcode, logtype, EnvironmentTools.UserName, informationOrDevelopmentLogStation, messageParam);
        }
    }

    /// <summary>
    /// Same as WriteLog, but it also tags the entry with the fault-reporting description "EDI" and
    /// empty issue parameters.
    /// </summary>
    private void WriteDocumentIssue(string message, string[] messageParam, RecognitionDocument recognitionDocument, string logtype = "Info")
    {
        if (recognitionDocument != null)
        {
            var barcode = recognitionDocument.GetBarcode();
            var informationOrDevelopmentLogStation = valreza.Learning.Core.IServices.Log.LogServiceStationNames.GetStationNameByManagerMode(recognitionDocument.Mode);
            const string Faultreporting_Description = "EDI";
            const string Issueparamter = "";
            _logService.Insert(recognitionDocument.ArchiveId, message, barcode, logtype, EnvironmentTools.UserName, informationOrDevelopmentLogStation, messageParam, Issueparamter, Faultreporting_Description, Issueparamter);
        }
    }
}
