/*
 * Exports invoice-type documents as CYVATOR XML. Process checks the container, sorts it by doctype
 * and, for supported invoices, calls Setup to write the document file. It then takes the XML path
 * from that file and hands off to the subclass's WriteXMLDocument. The protected helpers let
 * subclasses build tax entries, pick a posting key, read field text, split long text into rows and
 * rewrite serialized XML into the prefixed cyvator form. Process sets _profile, DocumentFilePath
 * and MetaFilePath, and UpdateXmlForExport reads _profile, so it only works after Process has run.
 */
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.ImportExport;
using valreza.ImportExport.DocumentContainerExport.StandardExport;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Core.Services.Booking;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using valreza.AF.Common;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using Ninject;

namespace valreza.cyvator
{
  public abstract class YAMBSXMLExportBase : StandardExportBase
  {
    /// <summary>
    /// Set on every Process call before any doctype check; UpdateXmlForExport reads CYVATOR
    /// settings from it.
    /// </summary>
    protected Profile _profile;
    private static readonly ILog _log = LogManager.GetLogger(typeof(YAMBSXMLExport));
    /// <summary>
    /// Path of the written document file, set in Setup; the XML path is derived from it by changing
    /// the extension.
    /// </summary>
    public string DocumentFilePath { get; private set; }

    public string MetaFilePath { get; set; }


    /// <summary>
    /// Called from Process once per supported invoice document, with the XML path already resolved
    /// from the profile's extension setting.
    /// </summary>
    protected abstract void WriteXMLDocument(DocumentContainer container, string exportFile);

    /// <summary>
    /// Writes the document file into the profile's export directory; the XML goes next to it.
    /// </summary>
    private void Setup(string directoryName, Profile profile, DocumentContainer container)
    {
      // The order matters: the output directory is prepared first, then the container, then the
      // document is written, and the container's file name is taken from the path that was
      // actually written.
      Setup(container, "CYVATOR XML Export");
      directoryName = PrepareOutputDirectory(directoryName, profile, container);
      PrepareContainer(container, profile);
      DocumentFilePath = new DocumentFileExportHelper(profile, container).WriteDocument(directoryName, WriteLog);
      SetFileName(container, DocumentFilePath);
    }

    /// <summary>
    /// The XML is built in code or from the profile's own configuration file; no configuration
    /// files go to the base export.
    /// </summary>
    protected override ICollection<string> GetConfigFiles(Profile profile)
    {
      return new List<string>();
    }

    /// <summary>
    /// skipNormalExport is set to true before any argument check, so callers skip the base export
    /// even when this method throws or returns early.
    /// </summary>
    public void Process(string directoryName, Profile profile, object documentContainer, out bool skipNormalExport)
    {
      skipNormalExport = true;

      if (documentContainer == null)
        throw new ArgumentNullException("documentContainer");

      // Important asignment, Process(...) it is calles by all derived CyvatorXmlExports...!
      _profile = profile;
       
      skipNormalExport = true;

      var container = documentContainer as DocumentContainer;

      if (container == null)
        throw new ArgumentException("Parameter documentContainer is no DocumentContainer");

      if (container.FieldCollection == null)
        throw new ArgumentException("document.FieldCollection is null");

      // A doctype id of zero or less cancels the whole export instead of only logging it.
      var doctypeId = container.GetDoctypeId();

      if (doctypeId <= 0)
        throw new OperationCanceledException("DoctypeId is not set in DocumentContainer");


      // Known non-invoice doctypes are passed over without output or log; any doctype outside both
      // lists only produces a warning, and no file is written.
      if (DoctypeHelper.IsOfDoctype(container, "Zahlungsavis", "Lastschriftavis", "Mahnung", "Bestellung", "Auftragsbestätigung", "Lieferschein", "Beleganhang", "Sonstige"))
      {
        //DoNothing
      }
      else if (!IsOfDoctype(container, "Rechnung", "Teilrechnung", "Schlussrechnung", "Gutschrift"))
      {
        _log.Warn("Dokumenttyp ist nicht erwartet. Bitte prüfen!");
      }
      else
      {
        // Subclasses can narrow the invoice doctypes further; an unsupported one returns before
        // any file is written.
        if (!IsDocumentDoctypeSupportedByThisExport(container))
          return;

        Setup(directoryName, profile, container);
        var xmlExtension = profile.GetCustomSettingValue(ProfileCustomSettingConstants.CYVATOR_XML_EXTENSION, "xml");

        // Both a missing and a blank setting fall back to "xml", so "C:\out\a.pdf" becomes
        // "C:\out\a.xml".
        if (string.IsNullOrWhiteSpace(xmlExtension))
          xmlExtension = "xml";

        MetaFilePath = Path.ChangeExtension(DocumentFilePath, xmlExtension);
        var exportFile = MetaFilePath;

        WriteLog($"Starte Export nach: '{exportFile}'", "Info");
        WriteXMLDocument(container, exportFile);
        WriteLog($"Dokument wurde exportiert nach: {exportFile}", "Info");
      }
    }

    protected override string[] ExportLimitedToDoctypes()
    {
         // Lists the same four invoice doctypes that Process sends down the export branch.
         string[] obj = "Rechnung,Teilrechnung,Schlussrechnung,Gutschrift".Split(','); return obj;
    }

    protected void InvertAmountsIfNegative(DocumentContainer container)
    {
      var grossField = container.GetFieldByInternalName("Gross");
      // Only a decimal Gross below zero counts as negative; a missing field or a non-decimal value
      // takes the table-only path.
      if (grossField?.InternalValue is decimal grossValue && grossValue < 0)
      {
        CreditDebitColumnTableSetter.InvertAllAmounts(container, true, true);
      }
      else
      {
        CreditDebitColumnTableSetter.InvertTablesIfRequired(container, true, true);
      }
    }

    protected void AddTaxValues(DocumentContainer container, List<tySteuer> steuern, string netField, string vatField, string taxField, string grossField)
    {
      var steuer = new tySteuer();
      // Each amount is read as a nullable decimal, so a missing field or a value of another type
      // is treated as absent.
      var net1 = container.GetFieldByInternalName(netField)?.InternalValue as decimal?;

      if (net1.HasValue)
      {
        steuer.netto = DecimalSerializationHelper.WithTwoDecimals(net1.Value);
      }

      var tax1 = container.GetFieldByInternalName(taxField)?.InternalValue as decimal?;

      if (tax1.HasValue)
      {
        steuer.stsatz = DecimalSerializationHelper.WithTwoDecimals(tax1.Value);
        steuer.stsatzSpecified = true;
      }


      var vat1 = container.GetFieldByInternalName(vatField)?.InternalValue as decimal?;
      if (vat1.HasValue)
      {
        steuer.stbet = DecimalSerializationHelper.WithTwoDecimals(vat1.Value);
      }

      var gross1 = container.GetFieldByInternalName(grossField)?.InternalValue as decimal?;
      if (!gross1.HasValue)
      {
        // Nullable addition: if either net or VAT is missing, gross stays null and no entry is
        // added. For example, net 100 and VAT 19 give gross 119.
        gross1 = net1 + vat1;
      }

      if (gross1.HasValue)
      {
        // The found or computed gross is also written back into the container, so later reads of
        // that field see the derived sum.
        container.GetOrCreateDocumentField(grossField, null, -1).Set(gross1);
        steuer.brutto = DecimalSerializationHelper.WithTwoDecimals(gross1.Value);
        steuer.bruttoSpecified = true;
      }

      // The tax type follows the net field's name: "Net" is full rate, "Net2" is reduced, and any
      // other name maps to null.
      switch (netField) 
      {
        case "Net":
          steuer.sttyp = tySteuerTyp.voll;
          break;
        case "Net2":
          steuer.sttyp = tySteuerTyp.erm;
          break;
        default:
          steuer.sttyp = tySteuerTyp.@null;
          break;
      }

      // An entry without a gross amount is dropped even if net, rate or VAT were filled.
      if (steuer.bruttoSpecified)
        steuern.Add(steuer);
    }

    protected string GetKtbsl(string sollHaben, bool isNegative, bool isCreditNote)
    {
      string retVal = string.Empty;

      // An explicit debit/credit marker takes priority over the sign and credit-note flags; any
      // marker other than "S" gives "40".
      if (!string.IsNullOrWhiteSpace(sollHaben))
      {
        switch (sollHaben)
        {
          case "S":
            //der Debit-Betrag wird direkt erfasst 
            //        und mit Instruktionsart UEZS[70] gekennzeichnet.
            retVal = "50";
            break;
          case "H":
            //der Credit-Betrag wird direkt erfasst 
            //      und mit Instruktionsart UEZH[20] gekennzeichnet. 
            retVal = "40";
            break;
          default:
            retVal = "40";
            break;
        }
      }
      else
      {
        // Without a marker, "50" is used for negative amounts or credit notes and "40" for
        // everything else.
        if (isNegative)
        {
          retVal = "50";
        }
        else
        {
          if(isCreditNote)
          {
            retVal = "50";
          }
          else
          {
            retVal = "40";
          }
        }
      }

      return retVal;
    }

    protected string GetAsText(DocumentContainer documentContainer, string internalName, int? maxLength = null, int? maxDecimal = null, LineItemDataRow lineItemDataRow = null, string format = null, Type type = null)
    {
      try
      {
        // A comma list is a fallback chain that returns the first part with non-blank text. If
        // every part is blank, processing continues with the whole comma string as a single name.
        if (internalName.Contains(","))
        {
          string[] internalNameParts = internalName.Split(',');

          foreach (string internalNamePart in internalNameParts)
          {
            string value = GetAsText(documentContainer, internalNamePart, maxLength, maxDecimal, lineItemDataRow, format, type);

            if (!string.IsNullOrWhiteSpace(value))
              return value;
          }
        }

        string retVal = string.Empty;

        if (!string.IsNullOrWhiteSpace(format))
        {
          var obj = GetInternalValueForFieldByRowOrDocument(documentContainer, internalName, type, lineItemDataRow);
          // The format string goes straight into a composite format. For example, "dd.MM.yyyy" on
          // a date gives "24.12.2020". The current culture applies here, and maxDecimal is
          // ignored.
          retVal = string.Format("{0:" + format + "}", obj);
        }
        else
        {
          var obj = GetInternalValueForFieldByRowOrDocument(documentContainer, internalName, type, lineItemDataRow);
          // Rounding to maxDecimal applies only to decimal values; other types use their own
          // ToString.
          if (obj is decimal decimalValue && maxDecimal.HasValue)
          {
            retVal = DecimalSerializationHelper.WithNDecimals(decimalValue, maxDecimal.Value).ToString(CultureInfo.InvariantCulture);  //using: . in amounts - cyvator requires this
          }
          else
          {
            retVal = obj?.ToString() ?? "";
          }

        }

        // Text that contains "{" is treated as holding placeholders, which are resolved against
        // this container's fields through the kernel's log service.
        if (retVal.Contains("{"))
        {
          retVal = retVal.ReplacePlaceholders();
          FieldTextBuilder fieldTextBuilder = new FieldTextBuilder();
          IGetFieldText documentContainerFieldTextAdapter = new DocumentContainerGetFieldTextAdapter(documentContainer);
          ILogService service = Kernel.Instance.Get<ILogService>();
          retVal = fieldTextBuilder.SolveTextForPlaceholders(retVal, documentContainerFieldTextAdapter, service);
        }

        // A maxLength of zero or less means no limit. With maxLength 4, "ABCDEFG" becomes "ABCD".
        if (maxLength.HasValue && retVal.Length > maxLength.Value && maxLength.Value > 0)
        {
          retVal = retVal.Substring(0, maxLength.Value);
        }

        return retVal;
      }
      catch (Exception ex)
      {
        // Any failure is logged and yields an empty string, so callers cannot tell an error from
        // an empty field.
        _log.Error(ex);
      }

      return string.Empty;
    }

    public static string[] SplitToSingleRows(string input, int blockSize, int maxCharsTotal, int blockCount)
    {
      try
      {
        // Initialize all entries with empty strings
        string[] result = new string[blockCount];
        for (int i = 0; i < result.Length; i++)
        {
          result[i] = string.Empty;
        }

        // Determine how many blocks of data to store
        for (int i = 0; i < blockCount; i++)
        {
          // Block i covers characters i*blockSize up to blockSize long. For example, "ABCDEFGHIJ"
          // with blockSize 4 and blockCount 2 gives "ABCD" and "EFGH", and "IJ" is dropped.
          int start = i * blockSize;
          if (start < input.Length)
          {
            int length = Math.Min(blockSize, input.Length - start);
            result[i] = input.Substring(start, length);
          }
        }

        // Blank and whitespace-only blocks are removed, so the array can be shorter than
        // blockCount or empty.
        return result.Where(x => !string.IsNullOrWhiteSpace(x)).ToArray();
      }
      catch (Exception ex)
      {
        _log.Error(ex);
      }

      // A null input or a negative blockCount ends up here and returns a single "-" row.
      return new[] { "-" };
    }


    private static string NormalizeText(string normalisation, string text)
    {
      var n = new NormalizationForTextByConfigurationString();
      var retVal = n.Normalize(text, normalisation);
      return retVal;
    }

    protected void UpdateXmlForExport(string exportFile, string content)
    {
      // The XML is rewritten as plain text, not parsed, so each replacement sees the output of the
      // ones before it and their order matters. The declaration is switched to utf-8 to match the
      // encoding used when writing.
      content = content.Replace("utf-16", "utf-8");
      content = content.Replace("cyvator>", "s4p:cyvator>");
      content = content.Replace("<cyvator", "<s4p:cyvator");
      content = content.Replace("xmlns:xsd", "xmlns:s4p");
      content = content.Replace("xmlns:schemaLocation=", "xsi:schemaLocation=");
      content = content.Replace("xsi:schemaLocation=", "xmlns=");
      content = content.Replace("<invo xmlns=\"\">", "<invo>");
      content = content.Replace(" xmlns=\"\"", "");  //In Outputstream löschen


      //Set CYVATOR schema location by Profile-Setting
      var cyvatorXSDFilePath = _profile.GetCustomSettingValue(ProfileCustomSettingConstants.CYVATOR_XSD_FILE_PATH, "C:\\CYVATOR\\Input\\cyvator.xsd");
      if (!File.Exists(cyvatorXSDFilePath))
      {
        _log.Error($"File {cyvatorXSDFilePath} does not exist. Create it or change Profile-Setting: CYVATOR_XSD_FILE_PATH=C:\\CYVATOR\\Input\\cyvator.xsd");
      }
      // Turns the default cyvator namespace back into a schemaLocation pair made of the namespace
      // and the configured XSD path; a missing file is only logged, the path is written anyway.
      content = content.Replace("xmlns=\"http://cyvator.eu/xsd/cyvator\"", "xmlns:schemaLocation=\"http://cyvator.eu/xsd/cyvator " + cyvatorXSDFilePath + "\"");

      if (_profile.GetCustomSettingValue(ProfileCustomSettingConstants.CYVATOR_WRITE_ONLY_SIMPLE_ROOT_ELEMENT, true))
      {

        // The search starts at index 5 to skip the leading "<?xml" of the declaration, so the
        // first '<' found after it opens the root element, up to its first '>'.
        int begin = content.IndexOf('<', 5);  //replace RootElement
        int end = content.IndexOf('>', begin) + 1;
        int count = end - begin;
        string rootElementXml = content.Substring(begin, count);

        // Replace swaps every occurrence of the old root start tag's exact text for a fixed
        // prefixed root with version 1.00.
        content = content.Replace(rootElementXml, "<s4p:cyvator xmlns:s4p=\"http://cyvator.eu/xsd/cyvator\" version=\"1.00\">");
      }


      // UTF8Encoding(false) writes no byte-order mark.
      File.WriteAllText(exportFile, content, new UTF8Encoding(false));
    }



  }
}
