/*
 * Models the error body that the accounting service returns. AppendResponseToStringBuilder
 * deserializes a response into Response and reads its error code and description, plus each
 * ResponseMessage's severity and description.
 */
using Newtonsoft.Json;

namespace valreza.TorderelDesktopApi.Api
{
	/// <summary>
	/// One element of the additional_messages array in an error body.
	/// </summary>
	public class ResponseMessage
	{
		[JsonProperty("id")]
		public string Id { get; set; }
		[JsonProperty("description")]
		public string Description { get; set; }
		[JsonProperty("severity")]
		public string Severity { get; set; }
	}

	/// <summary>
	/// Modelklasse beschreibt den Rückgabeparameter der Torderel API Fehler
	/// default-response.
	/// </summary>
	public class Response
	{
		[JsonProperty("error")]
		public string ErrorCode { get; set; }
		[JsonProperty("error_description")]
		public string ErrorDescription { get; set; }
		[JsonProperty("request_id")]
		public string RequestId { get; set; }

		[JsonProperty("additional_messages")]
		public ResponseMessage[] AdditionalMessages { get; set; }
	}
}
