/*
 * Validates an XML document against XSD files embedded in this assembly for a given invoice format
 * version and records the outcome in a shared ValidationResult. ValidateSchema maps the version to
 * manifest resource names and loads each into one XmlSchemaSet. It then attaches the set to the
 * document and lets XmlDocument.Validate report problems through ValidationEventHandler. The
 * result object comes from the constructor and is mutated and returned rather than created per
 * call, so issues from repeated calls accumulate in it. Versions with no known schema pass as
 * valid with a warning instead of failing.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;
using valreza.CaptureThis.Common.Enums;

namespace valreza.ElectronicDataInterchange.Validation;

public class SchemaValidator : ISchemaValidator
{
    /// <summary>
    /// Shared with the caller. Every call writes into this same instance, so SchemaIssues keeps
    /// growing across calls on one validator.
    /// </summary>
    private readonly ValidationResult _validationResult;

    public SchemaValidator(ValidationResult validationResult)
    {
        _validationResult = validationResult;
    }

    public ValidationResult ValidateSchema(XmlDocument xmlDocument, FileTypeVersion fileTypeVersion)
    {
        var schemeResourcePath = GetXsdFilePath(fileTypeVersion);

        // An unmapped version yields an empty array from the default branch. A mapped array
        // holding any empty name is treated the same way, so no partial validation runs.
        if (schemeResourcePath.Length == 0 || schemeResourcePath.Any(string.IsNullOrEmpty))
        {
            _validationResult.SchemaIsValid = true;
            _validationResult.AddSchemaWarning("Die Datei kann nicht gegen das Schema validiert werden, da sie noch nicht unterstützt wird.");
            return _validationResult;
        }

        ValidateSchema(xmlDocument, schemeResourcePath);
        return _validationResult;
    }

    /// <summary>
    /// Maps a version to embedded resource names, and several versions share one schema set. For
    /// example, all eleven UBL cases return Ubl_Invoice_2_1, and all eleven CII cases return the
    /// same CII set. Unlisted values return an empty array.
    /// </summary>
    private string[] GetXsdFilePath(FileTypeVersion fileTypeVersion)
    {
        switch (fileTypeVersion)
        {
            case FileTypeVersion.Zugferd_1_0_Basic:
            case FileTypeVersion.Zugferd_1_0_Comfort:
            case FileTypeVersion.Zugferd_1_0_Extended:
                return ElectronicDataInterchangeSchemes.Zugferd_1_0;

            case FileTypeVersion.Zugferd_2_0_Minimum:
            case FileTypeVersion.Zugferd_2_0_Basic_WL:
                return ElectronicDataInterchangeSchemes.Zugferd_2_0_Minimum_BasicWl;
            case FileTypeVersion.Zugferd_2_0_EN16931:
            case FileTypeVersion.ZUGFeRD_2_0_ComfortExtended:
                return ElectronicDataInterchangeSchemes.Zugferd_2_0_Basic_EN16931;
            case FileTypeVersion.Zugferd_2_0_Extended:
                return ElectronicDataInterchangeSchemes.Zugferd_2_0_Extended;

            case FileTypeVersion.Zugferd_2_1_Basic:
                return ElectronicDataInterchangeSchemes.Zugferd_2_1_Basic;
            case FileTypeVersion.Zugferd_2_1_Basic_WL:
                return ElectronicDataInterchangeSchemes.Zugferd_2_1_BasicWl;
            case FileTypeVersion.Zugferd_2_1_Minimum:
                return ElectronicDataInterchangeSchemes.Zugferd_2_1_Minimum;
            case FileTypeVersion.Zugferd_2_1_EN16931:
                return ElectronicDataInterchangeSchemes.Zugferd_2_1_EN16931;
            case FileTypeVersion.Zugferd_2_1_Extended:
                return ElectronicDataInterchangeSchemes.Zugferd_2_1_Extended;

            case FileTypeVersion.Zugferd_2_2_Basic:
                return ElectronicDataInterchangeSchemes.Zugferd_2_2_Basic;
            case FileTypeVersion.Zugferd_2_2_Basic_WL:
                return ElectronicDataInterchangeSchemes.Zugferd_2_2_BasicWl;
            case FileTypeVersion.Zugferd_2_2_Minimum:
                return ElectronicDataInterchangeSchemes.Zugferd_2_2_Minimum;
            case FileTypeVersion.Zugferd_2_2_EN16931:
                return ElectronicDataInterchangeSchemes.Zugferd_2_2_EN16931;
            case FileTypeVersion.Zugferd_2_2_Extended:
                return ElectronicDataInterchangeSchemes.Zugferd_2_2_Extended;

            case FileTypeVersion.UBL_Invoice_1_2:
            case FileTypeVersion.UBL_CreditNote_2_0:
            case FileTypeVersion.UBL_CreditNote_2_1:
            case FileTypeVersion.UBL_Invoice_2_1:
            case FileTypeVersion.UBL_CreditNote_2_2:
            case FileTypeVersion.UBL_Invoice_2_2:
            case FileTypeVersion.UBL_CreditNote_2_3:
            case FileTypeVersion.UBL_Invoice_2_3:
            case FileTypeVersion.UBL_CreditNote_3_0:
            case FileTypeVersion.UBL_Invoice_3_0:
            case FileTypeVersion.UBL_CreditNote_3_1:
                return ElectronicDataInterchangeSchemes.Ubl_Invoice_2_1;
            
            case FileTypeVersion.CII_Invoice_1_2:
            case FileTypeVersion.CII_InvoiceCreditNote_2_0:
            case FileTypeVersion.CII_InvoiceCreditNote_2_1:
            case FileTypeVersion.CII_Invoice_2_1:
            case FileTypeVersion.CII_InvoiceCreditNote_2_2:
            case FileTypeVersion.CII_Invoice_2_2:
            case FileTypeVersion.CII_InvoiceCreditNote_2_3:
            case FileTypeVersion.CII_Invoice_2_3:
            case FileTypeVersion.CII_InvoiceCreditNote_3_0:
            case FileTypeVersion.CII_Invoice_3_0:
            case FileTypeVersion.CII_InvoiceCreditNote_3_1:
                return ElectronicDataInterchangeSchemes.Cii_100pD16B_XsdFile;

            case FileTypeVersion.KSeF_FA_2:
                return ElectronicDataInterchangeSchemes.KSeF_FA_2;
            
            case FileTypeVersion.KSeF_FA_3:
                return ElectronicDataInterchangeSchemes.KSeF_FA_3;
            
            case FileTypeVersion.EbInterface_5_0:
                return ElectronicDataInterchangeSchemes.EbInterface_5_0;

            case FileTypeVersion.EbInterface_6_0:
                return ElectronicDataInterchangeSchemes.EbInterface_6_0;

            case FileTypeVersion.EbInterface_6_1:
                return ElectronicDataInterchangeSchemes.EbInterface_6_1;
            
            default:
                return Array.Empty<string>();
        }
    }

    /// <summary>
    /// Every listed resource must exist, or a FileNotFoundException stops validation before the
    /// document is touched. All files go into one set, which the document is validated against as a
    /// whole.
    /// </summary>
    private void ValidateSchema(XmlDocument xmlDocument, string[] embeddedXsdFiles)
    {
        var schemaSet = new XmlSchemaSet();
        var assembly = Assembly.GetExecutingAssembly();

        foreach (var embeddedXsdFile in embeddedXsdFiles)
        {
            // GetManifestResourceStream returns null when no embedded resource has exactly this
            // name.
            using var resourceStream = assembly.GetManifestResourceStream(embeddedXsdFile);
            if (resourceStream == null)
            {
                throw new FileNotFoundException($"Die XSD-Datei {embeddedXsdFile} wurde nicht gefunden!");
            }

            using var reader = XmlReader.Create(resourceStream);
            schemaSet.Add(null, reader);
        }

        // Set to true before validating, so the result reads valid unless the handler reports at
        // least one error.
        _validationResult.SchemaIsValid = true;
        xmlDocument.Schemas.Add(schemaSet);
        // Because a handler is supplied, schema errors do not throw here. Each problem is passed
        // to ValidationEventHandler instead.
        xmlDocument.Validate(ValidationEventHandler);
    }
    
    /// <summary>
    /// Only XmlSeverityType.Warning stays a warning. Any other severity is stored as a schema error
    /// and flips SchemaIsValid to false.
    /// </summary>
    private void ValidationEventHandler(object sender, ValidationEventArgs e)
    {
        var severity = e.Severity == XmlSeverityType.Warning
            ? ValidationResultItemSeverity.Warning
            : ValidationResultItemSeverity.Error;

        if (severity == ValidationResultItemSeverity.Error)
        {
            _validationResult.SchemaIsValid = false;
            _validationResult.AddSchemaError(e.Message);
            return;
        }

        _validationResult.AddSchemaWarning(e.Message);
    }
}
