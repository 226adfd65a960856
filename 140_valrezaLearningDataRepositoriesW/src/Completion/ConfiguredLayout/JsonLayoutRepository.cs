/*
 * Reads and writes a ConfiguredLayoutContainer as a JSON file using Newtonsoft.Json. Both
 * directions use one serializer setup, so saved files load back under the same date and null
 * rules. SaveToFile first runs the shared PreSave stamp from LayoutRepositoryBase and then
 * overwrites the target file.
 */
using valreza.Learning.Data.IRepositories.Completion.ConfiguredLayout;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace valreza.Learning.Data.Repositories.Web.Completion.ConfiguredLayout
{
    public class JsonLayoutRepository : LayoutRepositoryBase, ILayoutRepository
    {

        /// <summary>
        /// A missing file makes StreamReader throw FileNotFoundException before any parsing starts.
        /// A file holding the JSON literal null yields a null container.
        /// </summary>
        public CompletionV2.Common.ConfiguredLayout.ConfiguredLayoutContainer ReadFromFile(string fileName)
        {
            var jsonSerializer = CreateJsonSerializer();

            using (var streamReader = new System.IO.StreamReader(fileName))
            {
                using (var jsonReader = new JsonTextReader(streamReader))
                {
                    return jsonSerializer.Deserialize<CompletionV2.Common.ConfiguredLayout.ConfiguredLayoutContainer>(jsonReader);
                }
            }
        }

        /// <summary>
        /// PreSave changes the caller's object before the file is opened. If opening or writing
        /// then fails, the container already carries the new revision and timestamp.
        /// </summary>
        public void SaveToFile(CompletionV2.Common.ConfiguredLayout.ConfiguredLayoutContainer configuredLayoutContainer, string fileName)
        {
            PreSave(configuredLayoutContainer);

            var jsonSerializer = CreateJsonSerializer();

            // The false argument truncates an existing file instead of appending to it. Disposing
            // the JSON writer first flushes its buffered output into the stream.
            using (var streamWriter = new System.IO.StreamWriter(fileName, false))
            {
                using (var jsonWriter = new JsonTextWriter(streamWriter))
                {
                    jsonSerializer.Serialize(jsonWriter, configuredLayoutContainer);
                }
            }
        }

        private static JsonSerializer CreateJsonSerializer()
        {
            var jsonSerializer = new JsonSerializer();
            // JavaScriptDateTimeConverter writes dates as a JavaScript new Date(...) constructor
            // rather than an ISO string, so these files have to be read with this same converter.
            jsonSerializer.Converters.Add(new JavaScriptDateTimeConverter());
            // Null properties are left out of the output. On reading, members absent from the file
            // keep the container's default values.
            jsonSerializer.NullValueHandling = NullValueHandling.Ignore;

            return jsonSerializer;
        }
    }
}
