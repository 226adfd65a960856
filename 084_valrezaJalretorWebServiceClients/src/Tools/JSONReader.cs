using System;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

namespace valreza.Jalretor.WebServiceClients.Tools
{
    public static class JSONReader
    {
        /// <summary>
        /// Reads a JSON text into an object of the given data-contract type; text that is not such
        /// JSON throws.
        /// </summary>
        public static object ReadJSON(string json, Type type)
        {
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(json ?? "")))
            {
                return new DataContractJsonSerializer(type).ReadObject(stream);
            }
        }
    }
}
