/*
 * Runs Schematron business-rule checks on an XML document by applying an XSLT stylesheet from disk
 * with Saxon and reading the SVRL report it produces. ValidateSchematron picks the stylesheet path
 * for the format version, and TransformXml compiles and runs it against the in-memory document.
 * EvaluateSchematronResult then turns each failed assert into a rule warning or error on the
 * shared ValidationResult. Formats without a stylesheet return the result untouched, while unknown
 * versions get a warning and are marked valid.
 */
using System;
using System.IO;
using System.Xml;
using valreza.CaptureThis.Common.Enums;
using Saxon.Api;

namespace valreza.ElectronicDataInterchange.Validation;

public class SchematronValidator : ISchematronValidator
{
    private readonly ValidationResult _validationResult;

    public SchematronValidator(ValidationResult validationResult)
    {
        _validationResult = validationResult;
    }

    /// <summary>
    /// Backslashes are converted to the platform separator so the paths work on non-Windows
    /// systems. The paths stay relative, so FileStream resolves them against the process working
    /// directory.
    /// </summary>
    public ValidationResult ValidateSchematron(XmlDocument xmlDocument, Uri xmlFileUri, FileTypeVersion fileTypeVersion)
    {
        var schematronFilePath = GetXsltFile(fileTypeVersion).Replace('\\', Path.DirectorySeparatorChar);
        // Empty means no stylesheet applies. KSeF and ebInterface leave the result as is, while
        // the default branch of GetXsltFile has already added a warning.
        if (string.IsNullOrEmpty(schematronFilePath))
        {
            return _validationResult;
        }

        var resultDocument = TransformXml(xmlDocument, xmlFileUri, schematronFilePath);
        return EvaluateSchematronResult(resultDocument);
    }
    
    /// <summary>
    /// Builds a fresh Saxon Processor and compiles the stylesheet on each call. Nothing is cached
    /// between validations.
    /// </summary>
    private XmlDocument TransformXml(XmlDocument sourceXmlDocument, Uri xmlFileUri, string xslFilePath)
    {
        var resultDocument = new XmlDocument();

        var processor = new Processor();

        var xsltCompiler = processor.NewXsltCompiler();
    
        XsltExecutable xsltExecutable;
        using (var xslFile = new FileStream(xslFilePath, FileMode.Open, FileAccess.Read))
        {
            xsltExecutable = xsltCompiler.Compile(xslFile);
        }
    
        var xsltTransformer = xsltExecutable.Load();
        
        // Files the stylesheet loads at run time are resolved against the stylesheet's own folder.
        // For example, Validation/Resources/xRechnung/2_2/x.xsl gives a full base ending in
        // xRechnung/2_2/. The trailing separator matters: without it, Uri resolution would drop
        // the 2_2 segment.
        var baseUri = new Uri(Path.GetFullPath(Path.GetDirectoryName(xslFilePath) ?? string.Empty) + Path.DirectorySeparatorChar);
        var customResolver = new XmlUrlResolverWithBase(baseUri);
        xsltTransformer.InputXmlResolver = customResolver;

        XdmNode documentNode;
        // The DOM is re-read through an XmlNodeReader into a Saxon XdmNode, because Saxon
        // transforms its own tree model, not XmlDocument.
        using (var sourceReader = new XmlNodeReader(sourceXmlDocument))
        {
            var saxonDocumentBuilder = processor.NewDocumentBuilder();
            documentNode = saxonDocumentBuilder.Build(sourceReader);
        }
        
        xsltTransformer.InitialContextNode = documentNode;

        // The report is serialized into memory and reparsed into an XmlDocument so it can be
        // queried with XPath. Position is reset to 0 first, or Load would start at the end of the
        // stream.
        using (var memoryStream = new MemoryStream())
        {
            var serializer = processor.NewSerializer();
            serializer.SetOutputStream(memoryStream);
        
            xsltTransformer.Run(serializer);

            memoryStream.Position = 0;
            resultDocument.Load(memoryStream);
        }

        return resultDocument;
    }
    
    /// <summary>
    /// Most paths serve two enum values; for example, UBL_Invoice_2_2 and UBL_CreditNote_2_3 both
    /// use the xRechnung 2_2 UBL stylesheet. The default branch writes to the shared result, so
    /// each call with an unlisted version adds another warning.
    /// </summary>
    private string GetXsltFile(FileTypeVersion fileTypeVersion)
    {
        switch (fileTypeVersion)
        {
            case FileTypeVersion.UBL_Invoice_1_2:
                return "Validation\\Resources\\xRechnung\\1_2\\XRechnung-UBL-validation-Invoice.xsl";
            case FileTypeVersion.UBL_CreditNote_2_0:
            case FileTypeVersion.UBL_CreditNote_2_1:
                return "Validation\\Resources\\xRechnung\\2_0\\XRechnung-UBL-validation-Invoice.xsl";
            case FileTypeVersion.UBL_Invoice_2_1:
            case FileTypeVersion.UBL_CreditNote_2_2:
                return "Validation\\Resources\\xRechnung\\2_1\\XRechnung-UBL-validation-Invoice.xsl";
            case FileTypeVersion.UBL_Invoice_2_2:
            case FileTypeVersion.UBL_CreditNote_2_3:
                return "Validation\\Resources\\xRechnung\\2_2\\XRechnung-UBL-validation-Invoice.xsl";
            case FileTypeVersion.UBL_Invoice_2_3:
            case FileTypeVersion.UBL_CreditNote_3_0:
                return "Validation\\Resources\\xRechnung\\2_3\\XRechnung-UBL-validation-Invoice.xsl";
            case FileTypeVersion.UBL_Invoice_3_0:
            case FileTypeVersion.UBL_CreditNote_3_1:
                return "Validation\\Resources\\xRechnung\\3_0\\XRechnung-UBL-validation.xsl";
            
            case FileTypeVersion.CII_Invoice_1_2:
                return "Validation\\Resources\\xRechnung\\1_2\\XRechnung-CII-validation.xsl";
            case FileTypeVersion.CII_InvoiceCreditNote_2_0:
            case FileTypeVersion.CII_InvoiceCreditNote_2_1:
                return "Validation\\Resources\\xRechnung\\2_0\\XRechnung-CII-validation.xsl";
            case FileTypeVersion.CII_Invoice_2_1:
            case FileTypeVersion.CII_InvoiceCreditNote_2_2:
                return "Validation\\Resources\\xRechnung\\2_1\\XRechnung-CII-validation.xsl";
            case FileTypeVersion.CII_Invoice_2_2:
            case FileTypeVersion.CII_InvoiceCreditNote_2_3:
                return "Validation\\Resources\\xRechnung\\2_2\\XRechnung-CII-validation.xsl";
            case FileTypeVersion.CII_Invoice_2_3:
            case FileTypeVersion.CII_InvoiceCreditNote_3_0:
                return "Validation\\Resources\\xRechnung\\2_3\\XRechnung-CII-validation.xsl";
            case FileTypeVersion.CII_Invoice_3_0:
            case FileTypeVersion.CII_InvoiceCreditNote_3_1:
                return "Validation\\Resources\\xRechnung\\3_0\\XRechnung-CII-validation.xsl";
            
            case FileTypeVersion.Zugferd_2_0_Minimum:
            case FileTypeVersion.Zugferd_2_0_Basic_WL:
                return "Validation\\Resources\\ZUGFeRD_2_0\\BASICWL\\zugferd2p0_basicwl.xsl";
            case FileTypeVersion.Zugferd_2_0_EN16931:
            case FileTypeVersion.ZUGFeRD_2_0_ComfortExtended:
                return "Validation\\Resources\\ZUGFeRD_2_0\\EN16931\\zugferd2p0_en16931.xsl";
            case FileTypeVersion.Zugferd_2_0_Extended:
                return "Validation\\Resources\\ZUGFeRD_2_0\\EXTENDED\\zugferd2p0_extended.xsl";
            case FileTypeVersion.Zugferd_2_1_Minimum:
                return "Validation\\Resources\\ZUGFeRD_2_1\\MINIMUM\\Schematron\\FACTUR-X_MINIMUM.xsl";
            case FileTypeVersion.Zugferd_2_1_Basic_WL:
                return "Validation\\Resources\\ZUGFeRD_2_1\\BASIC-WL\\Schematron\\FACTUR-X_BASIC-WL.xsl";
            case FileTypeVersion.Zugferd_2_1_Basic:
                return "Validation\\Resources\\ZUGFeRD_2_1\\BASIC\\Schematron\\FACTUR-X_BASIC.xsl";
            case FileTypeVersion.Zugferd_2_1_EN16931:
                return "Validation\\Resources\\ZUGFeRD_2_1\\EN16931\\Schematron\\FACTUR-X_EN16931.xsl";
            case FileTypeVersion.Zugferd_2_1_Extended:
                return "Validation\\Resources\\ZUGFeRD_2_1\\EXTENDED\\Schematron\\FACTUR-X_EXTENDED.xsl";
            case FileTypeVersion.Zugferd_2_2_Minimum:
                return "Validation\\Resources\\ZUGFeRD_2_2\\MINIMUM\\Schematron\\FACTUR-X_MINIMUM.xsl";
            case FileTypeVersion.Zugferd_2_2_Basic_WL:
                return "Validation\\Resources\\ZUGFeRD_2_2\\BASIC_WL\\Schematron\\FACTUR-X_BASIC-WL.xsl";
            case FileTypeVersion.Zugferd_2_2_Basic:
                return "Validation\\Resources\\ZUGFeRD_2_2\\BASIC\\Schematron\\FACTUR-X_BASIC.xsl";
            case FileTypeVersion.Zugferd_2_2_EN16931:
                return "Validation\\Resources\\ZUGFeRD_2_2\\EN16931\\Schematron\\FACTUR-X_EN16931.xsl";
            case FileTypeVersion.Zugferd_2_2_Extended:
                return "Validation\\Resources\\ZUGFeRD_2_2\\EXTENDED\\Schematron\\FACTUR-X_EXTENDED.xsl";
            
            // KSeF Versions have no Schematron files.
            case FileTypeVersion.KSeF_FA_2:
            case FileTypeVersion.KSeF_FA_3:
            // ebInterface Versions have no Schematron files.
            case FileTypeVersion.EbInterface_5_0:
            case FileTypeVersion.EbInterface_6_0:
            case FileTypeVersion.EbInterface_6_1:
                return string.Empty;
            
            // Reached by every unlisted value, including the three ZUGFeRD 1.0 versions that
            // SchemaValidator does check against XSD. RulesAreValid is set true so these files are
            // not reported as rule failures.
            default:
                _validationResult.RulesAreValid = true;
                _validationResult.AddRulesWarning(
                    $"Die XML-Datei mit dem Typen/Version: '{fileTypeVersion}' kann nicht validiert werden, da sie noch nicht unterstützt wird.");
                return string.Empty;
        }
    }
    
    /// <summary>
    /// Only svrl:failed-assert elements count. A failed assert whose flag equals warning, in any
    /// letter case, becomes a rule warning. One without a flag, or with any other flag, becomes an
    /// error and sets RulesAreValid to false. For example, asserts flagged fatal and warning give
    /// one error, one warning and RulesAreValid false.
    /// </summary>
    private ValidationResult EvaluateSchematronResult(XmlDocument resultXml)
    {
        var failedAsserts = resultXml.SelectNodes("//svrl:failed-assert", GetNamespaceManager(resultXml));

        // Overwrites any earlier value on the shared result, so the flag reflects only this run's
        // failed asserts.
        _validationResult.RulesAreValid = true;
        if (failedAsserts is not null && failedAsserts.Count > 0)
        {
            foreach (XmlNode failedAssert in failedAsserts)
            {
                var flagAttribute = failedAssert.Attributes?["flag"];
                if (flagAttribute is not null && flagAttribute.Value.Equals("warning", StringComparison.OrdinalIgnoreCase))
                {
                    _validationResult.AddRulesWarning(failedAssert.InnerText);
                    continue;
                }

                _validationResult.AddRulesError(failedAssert.InnerText);
                _validationResult.RulesAreValid = false;
            }

            return _validationResult;
        }

        return _validationResult;
    }
    
    /// <summary>
    /// The svrl prefix used in the XPath must be bound here, because XPath prefixes are resolved
    /// through this manager, not the report's own declarations.
    /// </summary>
    private static XmlNamespaceManager GetNamespaceManager(XmlDocument document)
    {
        var nsmgr = new XmlNamespaceManager(document.NameTable);
        nsmgr.AddNamespace("svrl", "http://purl.oclc.org/dsdl/svrl");
        return nsmgr;
    }
}
