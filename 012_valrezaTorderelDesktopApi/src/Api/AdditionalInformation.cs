/*
 * Pairs a type label with its content, serialized by Newtonsoft.Json under snake_case names.
 */
using Newtonsoft.Json;

namespace valreza.TorderelDesktopApi.Api
{
    public class AdditionalInformation
    {
        [JsonProperty("additional_information_type")]
        public string AdditionalInformationType { get; set; }

        [JsonProperty("additional_information_content")]
        public string AdditionalInformationContent { get; set; }
    }
}
