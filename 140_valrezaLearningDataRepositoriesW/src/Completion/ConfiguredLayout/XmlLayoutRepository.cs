/*
 * Reads and writes a ConfiguredLayoutContainer as XML using XmlSerializer, and shares the PreSave
 * stamp with the JSON variant. A file written in one format cannot be read by the other
 * repository.
 */
using System.IO;
using System.Xml.Serialization;
using valreza.Learning.Data.IRepositories.Completion.ConfiguredLayout;

namespace valreza.Learning.Data.Repositories.Web.Completion.ConfiguredLayout
{
    public class XmlLayoutRepository : LayoutRepositoryBase, ILayoutRepository
    {
        /// <summary>
        /// A new serializer for the container type is built on each call. Malformed XML makes
        /// Deserialize throw InvalidOperationException.
        /// </summary>
        public CompletionV2.Common.ConfiguredLayout.ConfiguredLayoutContainer ReadFromFile(string fileName)
        {
            var ser = new XmlSerializer(typeof(CompletionV2.Common.ConfiguredLayout.ConfiguredLayoutContainer));

            using (var reader = new StreamReader(fileName))
            {
                return ser.Deserialize(reader) as CompletionV2.Common.ConfiguredLayout.ConfiguredLayoutContainer;
            }
        }

        public void SaveToFile(CompletionV2.Common.ConfiguredLayout.ConfiguredLayoutContainer configuredLayoutContainer, string fileName)
        {
            PreSave(configuredLayoutContainer);

            var ser = new XmlSerializer(typeof(CompletionV2.Common.ConfiguredLayout.ConfiguredLayoutContainer));

            // The false argument overwrites any existing file. By this point PreSave has already
            // changed the container.
            using (var writer = new StreamWriter(fileName, false))
            {
                ser.Serialize(writer, configuredLayoutContainer);
            }
        }
    }
}
