/*
 * Writes an XML description file for one exported document and decides whether the standard
 * document export should still run. Process first validates the container and stores it in a field
 * that the path, doctype, mapping and composition steps all read, so PreCheck must run before any
 * of them. It then derives the output file name and loads field-mapping settings from CSV files:
 * those whose name matches the document's doctype first, then one general file. It maps each
 * configured field to a child element under a DMS node, wraps that node in an AmsDocInfo root and
 * saves the result. The standard export is skipped only if the save succeeds.
 */
using valreza.AF.Common.CSVImportExport;
using valreza.AF.Common.Helpers;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Assemblies;
using valreza.ImportExport.DocumentContainerExport.StandardExport;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Util;
using Ninject;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;

namespace valreza.AMS.ERP
{

    [Programmability("AMS ERP - XML-Export - 2020", 999999)]
    public class AmsErpExport : StandardExportBase, IPreExportFileProcessing
    {
        /// <summary>
        /// Replaced by PreCheck at the start of every Process call, so the instance works on one
        /// container at a time.
        /// </summary>
        private DocumentContainer _documentContainer;
        private static readonly valreza.AF.Common.Logging.ILog Log = valreza.AF.Common.Logging.LogManager.GetLogger(typeof (AmsErpExport));

        /// <summary>
        /// Holds the path actually written, ending in ".pdf.amsDocInfo" rather than ".xml". It is
        /// null before the first export and after a failed save.
        /// </summary>
        private string _lastProcessedFilename;
        private string _barcode;
        private string _archiveId;
        private Client _client;

        /// <summary>
        /// The file name of the XML-Export-File on the last export.
        /// </summary>
        public string LastProcessedFilename
        {
            get { return _lastProcessedFilename; }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="directoryName"></param>
        /// <param name="profile"></param>
        /// <param name="documentContainer"></param>
        /// <param name="skipNormalExport"></param>
        public void Process(string directoryName, Profile profile, object documentContainer, out bool skipNormalExport)
        {
            // Must come first, because it assigns _documentContainer, which the calls below read.
            PreCheck(profile, documentContainer, out skipNormalExport);

            Setup(_documentContainer, "Standard XML Export");
            var xmlFileNamePath = FilePathHandling(directoryName, profile);

            // Used only as the name of the content element that holds the mapped fields.
            String externalDocTypeKey = "DMS";
            var csvImportExportSettingsList = GetCsvImportExportSettings();

            XElement contentRoot = MapFieldsToDmsContentNode(csvImportExportSettingsList, externalDocTypeKey);

            //die Bennenung sollten so ablaufen:
            //denn jeweiligen Doctype suchen,
            //dann in der Extra-Datei nach der entsprechende Struktur suchen.

            //der kompletten XML ist eine Zusammensetzung aus mehrere Structuren

            var completeXmlContent = ComposeXml(contentRoot);
            SaveXml(completeXmlContent, xmlFileNamePath);
            // After a failed save SaveXml has cleared the name, so this yields false and the
            // standard export runs after all.
            skipNormalExport = _lastProcessedFilename != null;
        }

        /// <summary>
        /// The XML lies in the profile's export directory under the name of the exported document
        /// (the standard document export's naming rule), with the extension ".xml" for now.
        /// </summary>
        private string FilePathHandling(string directoryName, Profile profile)
        {
            directoryName = PrepareOutputDirectory(directoryName, profile, _documentContainer);
            return new DocumentFileExportHelper(profile, _documentContainer).CreateFileName(directoryName, "xml");
        }

        /// <summary>
        /// Path.ChangeExtension replaces only the text after the last dot, so a name such as
        /// "Beleg.xml" becomes "Beleg.pdf.amsDocInfo" in the same directory.
        /// </summary>
        private void SaveXml(XElement completeXml, string xmlFileNamePath)
        {
            //amsDocInfo muss vor pdf gesetzt werden, never change this                                        
            xmlFileNamePath = Path.ChangeExtension(xmlFileNamePath, ".pdf.amsDocInfo");
            // The name is recorded only after a successful save; on failure it is cleared and an
            // error is logged.
            try
            {
                completeXml.Save(xmlFileNamePath);
                _lastProcessedFilename = xmlFileNamePath;
            }
            catch (Exception e)
            {
                _lastProcessedFilename = null;
                Log.Error("Probleme beim speichern der Datei " + xmlFileNamePath);
                Log.Error(e);
            }
        }

        /// <summary>
        /// Resolves the service through the IoC kernel on each call. A doctype id of zero or less,
        /// or any exception, yields null; the exception is only logged.
        /// </summary>
        private Doctype GetDocType()
        {
            Doctype doctype = null;
            try
            {
                var doctypeService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();
                int doctypeId = _documentContainer.GetDoctypeId();
                doctype = doctypeId > 0 ? doctypeService.GetDoctype(doctypeId) : null;
            }
            catch (Exception e)
            {
                Log.Error(e);
            }

            return doctype;
        }


        /// <summary>
        /// Returns the doctype-specific settings first and the general file's settings last. The
        /// mapping keeps the first element written for each node name, so doctype-specific entries
        /// take precedence over the general file. Each failing step is only logged, so the list can
        /// come back empty.
        /// </summary>
        private List<CSVImportExportSettings> GetCsvImportExportSettings()
        {

            string fileNamePrefix = "ExportAMS";
            string fileExtension = ".csv";

            string csvSettingLocation = "ExportConfigurationFiles";
            var csvSettingDir = Path.Combine(Directory.GetCurrentDirectory(), csvSettingLocation);
            var csvImportExportSettingsList = new List<CSVImportExportSettings>();
            string fileNameBase = fileNamePrefix + fileExtension;

            CsvImportExportSettingsCreator settingsCreator = new CsvImportExportSettingsCreator();

            //1.
            try
            {
                // The search is recursive, so files in subfolders count too. A missing folder
                // throws here; the exception is logged and step 2 still runs.
                var availableSettingFiles = Directory.EnumerateFiles(csvSettingDir, "*.*", SearchOption.AllDirectories);
                // The "ExportAMS_" prefix test is case-sensitive. The extension test lowercases
                // the whole path, so ".CSV" also passes.
                availableSettingFiles = availableSettingFiles.Where(s => System.IO.Path.GetFileName(s).StartsWith(fileNamePrefix + "_") && s.ToLower().EndsWith(fileExtension));

                if (availableSettingFiles.Any())
                {
                    foreach(var settingFile in availableSettingFiles)
                    {
                        // For "ExportAMS_Eingang_Rechnung.csv" this and the next line leave
                        // "Eingang_Rechnung", which is then compared with the doctype's export
                        // value.
                        var docTypePartOfFileName = Path.GetFileName(settingFile).Replace(fileNamePrefix + "_", "");
                        docTypePartOfFileName = Regex.Replace(docTypePartOfFileName, ".csv", "", RegexOptions.IgnoreCase);
                        // A file named exactly "ExportAMS_.csv" leaves nothing to compare, so it
                        // is reported and skipped.
                        if (string.IsNullOrWhiteSpace(docTypePartOfFileName))
                        {
                            Log.Error($"Die Datei {Path.GetFileName(settingFile)} hat nicht das richtige Format. Erwartet: {fileNamePrefix}_ExternerDokumenttyp{fileExtension}");
                            continue;
                        }

                        // The doctype is resolved again for every candidate file. If it cannot be
                        // resolved, the per-doctype files are skipped and only the general
                        // settings file is read.
                        var docType = GetDocType();
                        if (docType == null)
                        {
                            Log.Error($"Keine DocType-Zuweisung möglich");
                            break;
                        }

                        // The comparison is case-sensitive. An export value "Eingang/Rechnung"
                        // normalizes to "Eingang_Rechnung" and matches the file above. Several
                        // matching files in different subfolders are all added, in enumeration
                        // order.
                        if (NormalizeDoctypeForMappingFile(docType.ExportValue) == docTypePartOfFileName)
                        {
                            var settings = settingsCreator.CreateFromConfigurationFile(settingFile);
                            csvImportExportSettingsList.Add(settings);
                        }
                    }
                }
                else
                {
                    Log.Warn("Keine passenden Datein für Dokumenttypen gefunden.");
                }

            }
            catch (System.Exception e)
            {
                Log.Error(e);
            }

            //2.
            try
            {
                //alternativ:
                //alle Feldereinstellungen in eine gemeinsame Einstellungsdatei zu spezifizieren,
                //so muss man bei Dokumenttyp oder Dokumentenfeldänderungen die Feldereinstellung
                //einmalig anpassen

                string fileName = Path.Combine(csvSettingLocation, fileNameBase);
                // The relative path resolves against the current directory, so this is the same
                // folder step 1 searched, but only its top level.
                bool exist = File.Exists(fileName);

                if (exist)
                {
                    var settings = settingsCreator.CreateFromConfigurationFile(fileName);
                    csvImportExportSettingsList.Add(settings);
                }
                else
                {
                    // A missing general file is only logged; the export continues with whatever
                    // step 1 found.
                    Log.Error($"Die Hauptsettings Datei {fileNameBase} fehlt");
                }

            }
            catch (Exception e)
            {
                Log.Error(e);
            }

            return csvImportExportSettingsList;
        }

        private static string NormalizeDoctypeForMappingFile(string exportValue)
        {
            // Both separators become underscores, because neither can appear in a file name.
            return exportValue.Replace("\\", "_").Replace("/", "_");
        }


        /// <summary>
        /// Dieser wichtige Method füllt den XML-Teil, der Inhaltsfelder erfasst.
        /// Die Strucktur orientiert sich an der vorgegeben Siehe Datei DMS.xml
        /// Alle erforderliche Namenskonvention erfolgen über Datei export.csv
        /// </summary>
        /// <param name="csvImportExportSettingsList"></param>
        /// <param name="nodeName">Name des Inhaltsknotens</param>
        private XElement MapFieldsToDmsContentNode(List<CSVImportExportSettings> csvImportExportSettingsList, string nodeName)
        {
            XElement xElementContent = new XElement(nodeName);

            //Sonderzeichen
            List<string> replaceCharsOnXmlSegment = new List<string>
            {
                " ", "(", ")", "!"
            };

            // With null returned here, ComposeXml's Add call is given null and adds nothing, so
            // the saved file has no DMS element.
            if (csvImportExportSettingsList == null || !csvImportExportSettingsList.Any())
            {
                Log.Error($"Keine Inhalt aus ExportSettings vorhanden");
                return null;
            }

            foreach (var csvImportExportSettings in csvImportExportSettingsList)
            {
                // An empty field list is only logged; the loop below then adds nothing for these
                // settings.
                if (!csvImportExportSettings.FieldSettings.Fields.Any())
                {
                    Log.Error($"Keine Felder auf dem Dokument gefunden");
                }

                foreach (var field in csvImportExportSettings.FieldSettings.Fields)
                {
                    var xmlNodeName = "";
                    object controlValue = null;
                    try
                    {
                        //source ist das gesuchte Feld. Destination ist das erwartete Zielfeldname im Export

                        var xmlFeldschlussel = field.SourceFieldname;

                        xmlNodeName = field.DestinationFieldname;

                        //bei fehlender Zielname funktioniert nichts
                        if (string.IsNullOrWhiteSpace(xmlNodeName))
                        {
                            continue;
                        }

                        // This check comes before the default value, so these names never produce
                        // an element, even when a default is configured.
                        if (IsSpecialField(xmlNodeName))
                        {
                            continue;
                        }

                        // A non-blank default value wins over any value on the document, and the
                        // source field name is then ignored.
                        if (!string.IsNullOrWhiteSpace(field.DefaultValue))
                        {
                            controlValue = field.DefaultValue;
                        }
                        else
                        {
                            if (string.IsNullOrWhiteSpace(xmlFeldschlussel))
                            {
                                Log.Error($"Der XML-Node {xmlNodeName} konnte kein entsprechender interner Feldname zugewiesen werden. Bitte CSV korregieren");
                                continue;
                            }

                            //es wird auch strings mit Komma gesucht

                            string[] fields = xmlFeldschlussel.Split(',');
                            foreach (var key in fields)
                            {
                                //Suche passendes Feld im Workflow+
                                controlValue = DocumentContainerUtils.GetTextOfFieldByInternalName(_documentContainer, key);
                                if (!string.IsNullOrWhiteSpace(controlValue?.ToString() ?? ""))
                                {
                                    break;
                                }
                            }
                        }


                    }
                    catch (Exception e)
                    {
                        Log.Error(e);
                    }

                    try
                    {
                        string controlValueAsString = controlValue?.ToString() ?? "";
                        // A blank value writes no element at all, not an empty one.
                        if (!string.IsNullOrWhiteSpace(controlValueAsString))
                        {
                            foreach (var s in replaceCharsOnXmlSegment)
                            {
                                // For example, "Rechnungs Nr (intern)!" becomes
                                // "RechnungsNrintern". Other characters, such as "/" or a leading
                                // digit, survive this and the next step. They then make XName
                                // construction throw; the handler at the end logs the error and
                                // drops the field.
                                xmlNodeName = xmlNodeName.Replace(s, "");
                            }

                            //alle XML-unzulässigen Zeichen werden entfernt

                            xmlNodeName = RemoveInvalidXmlChars(xmlNodeName);

                            // The first element written for a name wins. Later fields with the
                            // same cleaned name, including entries from the general file, are not
                            // written.
                            if (!xElementContent.Elements(xmlNodeName).Any())
                            {
                                try
                                {
                                    // The text is parsed with the current culture. The output uses
                                    // the field's Format if one is set, otherwise eight digits in
                                    // year, month, day order.
                                    if (field.FieldType == typeof(DateTime) && !(controlValue is DateTime))
                                    {
                                        var delivery_Date = Convert.ToDateTime(controlValue?.ToString() ?? "");
                                        var dateformat = "yyyyMMdd";
                                        controlValue = delivery_Date.ToString(string.IsNullOrWhiteSpace(field.Format) ? dateformat : field.Format);
                                    }
                                    else if (field.FieldType == typeof(decimal) && !(controlValue is decimal))
                                    {
                                        // Only commas are replaced: "1234,56" becomes "1234.56",
                                        // and "1.234,56" becomes "1.234.56".
                                        controlValue = (controlValue?.ToString() ?? "").Replace(",", ".");
                                    }
                                }
                                catch (Exception e)
                                {
                                    // After a failed conversion, controlValue still holds the
                                    // unconverted text, and the element below is added with it.
                                    Log.Error($"Probleme beim Parsen von {controlValue} als {field.FieldType}");
                                    Log.Error(e);
                                }

                                xElementContent.Add(new XElement(xmlNodeName, controlValue));
                            }
                            else
                            {
                                // The element already present keeps its value; only a warning is
                                // logged.
                                Log.Warn($"XML Node {xmlNodeName} mit dem Wert {controlValue} existiert bereits und wird nicht überschrieben. Neuer Wert {xElementContent.Element(xmlNodeName).Value}");
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Log.Error($"ERROR at {xmlNodeName}: {e}");
                    }

                }
            }

            return xElementContent;
        }

        //Parsefehler sehr hier
        //https://stackoverflow.com/questions/14375104/how-can-i-remove-invalid-chars-from-xml-string

        private static string RemoveInvalidXmlChars(string text)
        {
            // XmlConvert.IsXmlChar is false for each surrogate half, so characters outside the
            // Basic Multilingual Plane are removed entirely.
            var validXmlChars = text.Where(ch => XmlConvert.IsXmlChar(ch)).ToArray();
            return new string(validXmlChars);
        }

        private static bool IsValidXmlString(string text)
        {
            try
            {
                XmlConvert.VerifyXmlChars(text);
                return true;
            }
            catch
            {
                return false;
            }
        }



        /// <summary>
        /// The match is exact and case-sensitive, so "zeilentyp" would still be exported.
        /// </summary>
        private bool IsSpecialField(string xmlNodeName)
        {
            //Version, Ref, ZeilenTyp
            List<string> specialFields = new List<string>();
            specialFields.Add("Schnittstellenversion");
            specialFields.Add("ReferenzTabellenname");
            specialFields.Add("Zeilentyp");

            return specialFields.Any(s => s == xmlNodeName);
        }


        /// <summary>
        /// Dieser Method fügt alle XML Segemente zusammen, nach den Vorgaben vom Kunden
        /// Siehe Datein DMS.xml und export.csv
        /// </summary>
        /// <param name="contentRoot"></param>
        /// <returns></returns>
        private XElement ComposeXml(XElement contentRoot)
        {
            // The saved shape is AmsDocInfo containing Description, DocumentType, DocumentTypeLang
            // and the DMS content node, in that order.
            XElement root = new XElement("AmsDocInfo");

            // Resolved again here, independently of the settings lookup. A null doctype still lets
            // the file be written.
            var docType = GetDocType();



            try
            {
                // All four children are added only after all of them are built. If this line
                // throws, nothing is added and an empty AmsDocInfo root is saved.
                XElement xDescription = new XElement("Description", _documentContainer.GetFirstDocumentFile().FileName);
                // With no doctype, the element is written empty.
                XElement xDocumentType = new XElement("DocumentType", docType?.ExportValue);
                // The language value is fixed and does not depend on the document or the profile.
                var sysLang = "de";
                XElement xDocumentTypeLang = new XElement("DocumentTypeLang", sysLang);

                root.Add(xDescription);
                root.Add(xDocumentType);
                root.Add(xDocumentTypeLang);
                root.Add(contentRoot);

            }
            catch (Exception e)
            {
                Log.Error(e);
            }

            return root;
        }

        /// <summary>
        /// ALTERNTIVE
        /// </summary>
        /// <param name="settings"></param>
        /// <returns></returns>
        private XElement GetDocumentValues(CSVImportExportSettings settings)
        {
            //diese Funktion geht davon aus das alle relevante Feldwerte
            //in Datei export.csm im Feld SourceFieldname eingetragen sind.

            // Der Quelldaten sind alle Felder, die bereits im Content enthalten sind
            // Die alle relevanten Source-Felder müssen in der jeweiligen DokumentTyp-Zuweisung csv definiert sein.

            XElement retVal = new XElement("DMS");

            foreach (var field in settings.FieldSettings.Fields)
            {
                var content = DocumentContainerUtils.GetTextOfFieldByInternalName(_documentContainer, field.DestinationFieldname);

                if (string.IsNullOrWhiteSpace(content))
                {
                    Log.Error($"Für den Key {field.DestinationFieldname} konnte auf dem Dokument kein entsprechnder Wert gefunden werden. " +
                              $"");
                    continue;
                }

                retVal.Add(new XElement(field.SourceFieldname, content));

            }

            return retVal;
        }

        /// <summary>
        /// The export reads its own ExportAMS*.csv files (GetCsvImportExportSettings); none go to the base export.
        /// </summary>
        protected override ICollection<string> GetConfigFiles(Profile profile)
        {
            return new List<string>();
        }

        /// <summary>
        /// PreCheck sets skipNormalExport to true before any validation of the container's type, so
        /// the standard export is suppressed whenever a non-null container arrives, unless Process
        /// then fails to save the file.
        /// </summary>
        private void PreCheck(Profile profile, object documentContainer, out bool skipNormalExport)
        {
            // Throwing here leaves skipNormalExport unassigned, and the exception leaves Process,
            // so nothing is written.
            if (documentContainer == null) throw new ArgumentNullException("documentContainer");
            skipNormalExport = true;
            _documentContainer = documentContainer as DocumentContainer;
            if (_documentContainer == null)
                throw new ArgumentException("Parameter documentContainer is no DocumentContainer");
            // The check is needed because the mapping reads field values from the container
            // through DocumentContainerUtils.
            if (_documentContainer.FieldCollection == null)
                throw new ArgumentException("document.FieldCollection is null");
        }
    }
}
