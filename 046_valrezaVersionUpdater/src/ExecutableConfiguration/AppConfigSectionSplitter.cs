/*
 * Moves selected sections of an executable's main XML config file into separate files and leaves a
 * configSource reference in each section's place. Split loads the main file once and hands the
 * same in-memory XDocument to ExtractElementToConfigSource for each target-file/XPath pair of the
 * configuration. Along the way it notes whether any pair changed the document. Only when something
 * changed is the old file copied to a timestamped backup, after which the document is written back
 * over the main file.
 */
using System;
using System.IO;
using System.Xml.Linq;
using System.Xml.XPath;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common;
using valreza.VersionUpdater.ExecutableConfiguration.ConfigConfigurations;

namespace valreza.VersionUpdater.ExecutableConfiguration
{
    public class AppConfigSectionSplitter
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(AppConfigSectionSplitter));

        /// <summary>
        /// Any exception is caught and written to the console, so when the Manager loops over
        /// several configurations, one failing configuration does not stop the others.
        /// </summary>
        public static void Split(BaseConfigConfiguration configConfiguration)
        {
            try
            {
                bool anythingHasChanged = false;

                var mainConfigFile = configConfiguration.GetFullMainConfigFileName();
                if (!File.Exists(mainConfigFile))
                {
                    _log.Warn("Konfigurationsdatei nicht gefunden: " + mainConfigFile);
                    return;
                }

                XDocument doc = XDocument.Load(mainConfigFile);

                // Key is the target file name and Value the XPath. A pair leaves changed false
                // when its section is not found, already carries configSource, or sits directly
                // under configSections.
                foreach (var configSectionToSplit in configConfiguration.ConfigSectionsToSplit)
                {
                    ExtractElementToConfigSource(
                        sourceXmlDocument: doc,
                        xpath: configSectionToSplit.Value,
                        targetFileName: configSectionToSplit.Key,
                        targetDirectory: configConfiguration.BaseDirectory,
                        out bool changed);

                    if (changed)
                    {
                        anythingHasChanged = true;
                    }
                }

                if (anythingHasChanged)
                {
                    // Backup bestehende Datei
                    string timestamp = DateTime.Now.ToString("yyyyMMddHHmmssfff");
                    // The timestamp has millisecond precision (17 digits), so repeated runs give
                    // distinct backup names. The copy overwrites a file of the same name.
                    string backupFile = mainConfigFile + "." + timestamp + ".bak";
                    File.Copy(mainConfigFile, backupFile, true);
                }

                // Hauptkonfiguration ersetzen
                doc.Save(mainConfigFile);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }


        /// <summary>
        /// Writes the selected element as the root of its own file in targetDirectory, replacing
        /// any file of that name. It then swaps the element in the document for an empty element
        /// with the same name whose configSource holds just the file name, which lies in the same
        /// folder as the main config.
        /// </summary>
        private static void ExtractElementToConfigSource(
            XDocument sourceXmlDocument,
            string xpath,
            string targetFileName,
            string targetDirectory,
            out bool changed)
        {
            changed = false;

            var element = sourceXmlDocument.XPathSelectElement(xpath);
            if (element == null)
            {
                Console.WriteLine("XPath nicht gefunden: " + xpath);
                return;
            }

            // A section that already carries configSource is left alone, so running Split again
            // does not rewrite the external file.
            if (element.Attribute("configSource") != null)
            {
                Console.WriteLine("configSource bereits vorhanden ? keine Extraktion notwendig.");
                return;
            }

            // configSections: NIE extrahieren
            if (element.Parent?.Name == "configSections")
            {
                Console.WriteLine($"Extraktion für <{element.Name}> innerhalb von <configSections> übersprungen (XPath: {xpath})");
                return;
            }

            string targetFile = Path.Combine(targetDirectory, targetFileName);

            // Vorhandene Datei löschen
            if (File.Exists(targetFile))
            {
                File.Delete(targetFile);
            }

            // Extrahiertes Element sicher mit Root-Toplevel-Element speichern
            var extractedDoc = new XDocument(new XElement(element.Name, element.Attributes(), element.Elements()));
            // The new root copies the element's name, attributes and child elements. The file is
            // saved before the in-memory document is changed, so the reference only points to a
            // file that was written.
            extractedDoc.Save(targetFile);

            Console.WriteLine("Extrahiert: " + xpath + " ? " + targetFileName);

            // In der Hauptkonfig durch <elementName configSource="..."/> ersetzen
            var replacement = new XElement(element.Name,
                new XAttribute("configSource", targetFileName)
            );
            // The replacement has only configSource; the element's other attributes now stand in
            // the extracted file.
            element.ReplaceWith(replacement);

            // If any step above throws, the exception reaches Split's catch, and the main file is
            // neither backed up nor saved. Target files written for earlier pairs stay on disk.
            changed = true;
        }
    }
}
