/*
 * Reads and writes a ConfiguredLayoutContainer as an XML file with XmlSerializer, following the
 * same contract as the JSON repository. SaveToFile runs PreSave on the caller's object before
 * serializing it. Each call builds its own serializer for the container type.
 */
using System.IO;
using System.Xml.Serialization;


namespace valreza.Learning.Data.Repositories.Completion.ConfiguredLayout
{
    public class XmlLayoutRepository : LayoutRepositoryBase,
        IRepositories.Completion.ConfiguredLayout.ILayoutRepository
    {
        public CompletionV2.Common.ConfiguredLayout.ConfiguredLayoutContainer ReadFromFile(string fileName)
        {
            CompletionV2.Common.ConfiguredLayout.ConfiguredLayoutContainer returnValue;

            XmlSerializer serializer = new XmlSerializer(
                typeof(CompletionV2.Common.ConfiguredLayout.ConfiguredLayoutContainer));
            using (StreamReader sr = new StreamReader(fileName))
            {
                // The as cast yields null instead of throwing if the deserialized object is not a
                // ConfiguredLayoutContainer, so callers must handle a null result.
                returnValue = serializer.Deserialize(sr)
                    as CompletionV2.Common.ConfiguredLayout.ConfiguredLayoutContainer;
            }

            return returnValue;
        }

        public void SaveToFile(
            CompletionV2.Common.ConfiguredLayout.ConfiguredLayoutContainer configuredLayoutContainer, string fileName)
        {
            PreSave(configuredLayoutContainer);

            XmlSerializer serializer = new XmlSerializer(
                typeof(CompletionV2.Common.ConfiguredLayout.ConfiguredLayoutContainer));
            // Passing false overwrites an existing file instead of appending to it.
            using (StreamWriter sw = new StreamWriter(fileName, false))
            {
                serializer.Serialize(sw, configuredLayoutContainer);
            }
        }
    }
}
