/*
 * Error body that AmadeusApi reads from failed responses; the parameterless constructor lets the
 * JSON formatter create it and fill the properties. LogError writes all four fields.
 */
namespace valreza.DatexAmadeus.Shared
{
    public class ErrorDetail
    {
        public ErrorDetail()
        {
        }

        public ErrorDetail(string traceId, string message, int statusCode, string errorCode = null)
        {
            TraceId = traceId;
            Message = message;
            StatusCode = statusCode;
            ErrorCode = errorCode;
        }

        public string TraceId { get; set; }
        public int StatusCode { get; set; }
        public string Message { get; set; }
        public string ErrorCode { get; set; }
    }
}
