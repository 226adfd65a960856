/*
 * Loads a split configuration by reading the whole file into a string and deserializing that
 * string with XmlSerializer.
 */
using System;
using System.Xml.Serialization;
using System.IO;

namespace valreza.Syrinia
{
    public class ConfigReader
    {
        public Config.SplitConfiguration ReadFile(string fileName)
        {
            if (fileName == null) throw new ArgumentNullException(nameof(fileName));

            string xmlString = File.ReadAllText(fileName);
            XmlSerializer serializer = new XmlSerializer(typeof(Config.SplitConfiguration));
            using (StringReader reader = new StringReader(xmlString))
            {
                // Throws InvalidOperationException if the XML is malformed or its root element is
                // not SplitConfiguration.
                Config.SplitConfiguration splitConfiguration = (Config.SplitConfiguration)serializer.Deserialize(reader);
                return splitConfiguration;
            }
        }
    }
}
