/*
 * Declares a web contract that serves two cross-domain policy documents as raw streams at fixed
 * root URLs.
 */
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace valreza.Workflow.TransportLayer
{
  [ServiceContract]
  public interface IPolicyRetriever
  {
    [OperationContract]
    [WebGet(UriTemplate = "/clientaccesspolicy.xml")]
    Stream GetSilverlightPolicy();

    [OperationContract]
    [WebGet(UriTemplate = "/crossdomain.xml")]
    Stream GetFlashPolicy();
  }
}
