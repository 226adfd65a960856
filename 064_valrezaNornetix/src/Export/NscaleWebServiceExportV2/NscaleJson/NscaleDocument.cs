using System.Collections.Generic;
using Newtonsoft.Json;

namespace valreza.Nornetix.Export.NscaleWebServiceExportV2.NscaleJson
{
    /// <summary>
    /// The request body of the nscale REST service: the metadata fields and the media files as
    /// base64 by file name, the same shape as the V18 export's JSON.
    /// </summary>
    public class NscaleDocument
    {
        [JsonProperty("documentArea", NullValueHandling = NullValueHandling.Ignore)]
        public string DocumentArea { get; set; }

        [JsonProperty("folder", NullValueHandling = NullValueHandling.Ignore)]
        public string Folder { get; set; }

        [JsonProperty("instance", NullValueHandling = NullValueHandling.Ignore)]
        public string Instance { get; set; }

        [JsonProperty("fields")]
        public Dictionary<string, object> Fields { get; set; } = new Dictionary<string, object>();

        [JsonProperty("media")]
        public Dictionary<string, string> Media { get; set; } = new Dictionary<string, string>();
    }
}
