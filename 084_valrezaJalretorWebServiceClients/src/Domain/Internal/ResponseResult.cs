using System.Runtime.Serialization;

namespace valreza.Jalretor.WebServiceClients.Domain.Internal
{
    /// <summary>
    /// The JSON body that the archive's REST service returns with a failed upload; FileUploader
    /// reads it only to log a body that is not JSON.
    /// </summary>
    [DataContract]
    public class ResponseResult
    {
    }
}
