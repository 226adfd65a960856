using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using valreza.CaptureThis.Common.Profiles;
using valreza.ImportExport.DocumentContainerExport.StandardExport;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;

namespace valreza.ELO
{
    public partial class XmlExportToXmlImporter
    {
        /// <summary>
        /// Writes the update list for the document that ELO already holds (ELO_Export_Path_for_XML_Importer_Files,
        /// else the export directory) and, when ELO_Export_Path_for_OCR_Fulltext_Files is set, its OCR full text;
        /// the document file itself is not exported again.
        /// </summary>
        public void Process(string directoryName, Profile profile, object documentContainer, out bool skipNormalExport)
        {
            var container = documentContainer as DocumentContainer ?? throw new ArgumentException("Parameter documentContainer is no DocumentContainer");
            _profile = profile;
            skipNormalExport = true;
            LoadMappingByConfigFile();
            Setup(container, "ELO XML-Importer Export");

            string xmlDirectory = profile.GetCustomSettingValue(ProfileCustomSettingConstants.ELO_Export_Path_for_XML_Importer_Files, "");
            if (string.IsNullOrWhiteSpace(xmlDirectory))
                xmlDirectory = directoryName;
            Directory.CreateDirectory(xmlDirectory);
            MetaFilePath = Path.Combine(xmlDirectory, container.ArchiveId + ".xml");
            ClearOldFiles(MetaFilePath);
            XElement root = CreateXmlDocument(container);
            root.Save(MetaFilePath);
            WriteCopyToLogPath(root);
            WriteLog("Dokument wurde exportiert nach: " + MetaFilePath, "Info");

            string ocrDirectory = profile.GetCustomSettingValue(ProfileCustomSettingConstants.ELO_Export_Path_for_OCR_Fulltext_Files, "");
            if (!string.IsNullOrWhiteSpace(ocrDirectory))
            {
                Directory.CreateDirectory(ocrDirectory);
                new DocumentFileExportHelper(profile, container).WriteOcrFile(Path.Combine(ocrDirectory, container.ArchiveId + ".pdf"), WriteLog, true);
            }
        }

        /// <summary>
        /// The XML is built from the mapping file; no configuration files go to the base export.
        /// </summary>
        protected override ICollection<string> GetConfigFiles(Profile profile)
        {
            return new List<string>();
        }
    }
}
