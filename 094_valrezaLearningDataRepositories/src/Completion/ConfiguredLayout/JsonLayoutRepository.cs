/*
 * Reads and writes a ConfiguredLayoutContainer as a JSON file with Newtonsoft.Json. Reading and
 * writing share the serializer settings from CreateJsonSerializer, so dates use the same converter
 * both ways and null properties are left out of the file. Before writing, SaveToFile stamps the
 * container through PreSave from LayoutRepositoryBase.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.IO;

namespace valreza.Learning.Data.Repositories.Completion.ConfiguredLayout
{
    public class JsonLayoutRepository : LayoutRepositoryBase,
        IRepositories.Completion.ConfiguredLayout.ILayoutRepository
    {
        public CompletionV2.Common.ConfiguredLayout.ConfiguredLayoutContainer ReadFromFile(string fileName)
        {
            CompletionV2.Common.ConfiguredLayout.ConfiguredLayoutContainer returnValue;

            JsonSerializer serializer = CreateJsonSerializer();
            using (StreamReader sr = new StreamReader(fileName))
            using (JsonTextReader reader = new JsonTextReader(sr))
            {
                returnValue = serializer.Deserialize<CompletionV2.Common.ConfiguredLayout.ConfiguredLayoutContainer>(reader);
            }

            return returnValue;
        }

        public void SaveToFile(
            CompletionV2.Common.ConfiguredLayout.ConfiguredLayoutContainer configuredLayoutContainer, string fileName)
        {
            // PreSave changes the caller's object before the file is opened, so a failed write
            // still leaves the incremented revision and new timestamp in memory.
            PreSave(configuredLayoutContainer);

            JsonSerializer serializer = CreateJsonSerializer();
            // Passing false overwrites an existing file instead of appending to it.
            using (StreamWriter sw = new StreamWriter(fileName, false))
            using (JsonTextWriter writer = new JsonTextWriter(sw))
            {
                serializer.Serialize(writer, configuredLayoutContainer);
            }
        }

        private static JsonSerializer CreateJsonSerializer()
        {
            JsonSerializer jsonSerializer = new JsonSerializer();

            // JavaScriptDateTimeConverter writes dates as new Date(milliseconds) constructors,
            // which a reader without this converter cannot parse; read and write therefore share
            // it.
            jsonSerializer.Converters.Add(new JavaScriptDateTimeConverter());

            // Null properties are not written, so they come back as the type's defaults when the
            // file is read.
            jsonSerializer.NullValueHandling = NullValueHandling.Ignore;


            return jsonSerializer;
        }
    }
}
