/*
 * Writes a value-list description to an XML file as nested CaptureThisConfig, ValueLists and
 * ValueListDescription elements, tab-indented and UTF-16 encoded with no XML declaration.
 */
using System;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using System.Xml;
using System.Text;

namespace valreza.CompletionV2.WinForm.Controls
{
    public class ValueListDescriptionXMLConverter
    {
        public void WriteToXmlFile(string fileName, ValueListDescription valueListDescription)
        {
            // A null description is rejected before the file is created, so no empty file is left
            // behind.
            if (valueListDescription == null)
                throw new ArgumentNullException(nameof(valueListDescription));

            XmlWriterSettings XmlSettings = new XmlWriterSettings();
            XmlSettings.Indent = true;
            XmlSettings.IndentChars = "\t";
            // With the declaration omitted, the later WriteStartDocument call writes no XML
            // declaration header, and Encoding.Unicode makes the file UTF-16.
            XmlSettings.OmitXmlDeclaration = true;
            XmlSettings.Encoding = Encoding.Unicode;
            // Disposing the writer at the end of the using block closes any still-open elements
            // and flushes the file.
            using ( XmlWriter writer = XmlWriter.Create(fileName, XmlSettings))
            {
                writer.WriteStartDocument();
                writer.WriteComment(@"XML Wertelisten Konfiguration!");
                writer.WriteStartElement("CaptureThisConfig");
                writer.WriteStartElement("ValueLists");
                writer.WriteStartElement("ValueListDescription");
            }            
        }

        public string WriteToXml(ValueListDescription valueListDescription)
        {
            return null;
        }

        public void FillFromXmlFile(string fileName, ValueListDescription valueListDescription)
        {
            XmlReader xmlReader = XmlReader.Create(fileName);
        }

        public void FillFromXml(string xml, ValueListDescription valueListDescription)
        {
        }
    }
}
