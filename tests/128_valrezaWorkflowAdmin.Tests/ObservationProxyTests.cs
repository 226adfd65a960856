/*
 * Hosts an in-process WCF service that speaks the workflow observation contract on a local port,
 * and drives the ObservationProxyImpl client against it. The host interface copies the contract
 * name, namespace and fault contract the client expects, so the client accepts its messages and
 * faults. The host records the last status change so the test can see what arrived. A second test
 * points the proxy at a port with no listener and checks that each call reports failure through
 * null or false instead of throwing.
 */
using System.Collections.Generic;
using System.Reactive.Linq;
using System.ServiceModel;
using valreza.Workflow.Admin;
using valreza.Workflow.Admin.ObservationProxy;
using valreza.Workflow.Core;
using Xunit;

namespace valreza.Workflow.Admin.Tests
{
    /// <summary>
    /// Server side of the observation contract as the test hosts it: the same actions and data contracts.
    /// </summary>
    [ServiceContract(Name = "IWorkflowObservationService", Namespace = "http://tempuri.org/")]
    public interface IObservationHost
    {
        /// <summary>
        /// The contract name and namespace above make up the SOAP actions, so each operation name
        /// here must match the client's.
        /// </summary>
        [OperationContract] bool CheckConnection();
        [OperationContract] List<WorkflowShortConfigData> GetWorkflows();
        [OperationContract] List<DocumentViewDataRowSource> GetDocumentsWithPaging(string wfid, int pagestart, int pageend);
        /// <summary>
        /// The fault's name and namespace equal those of the client's ObserverConnectionFault data
        /// contract, so the client can read the detail as that fault.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ObserverConnectionFault), Name = "ObserverConnectionFault", Namespace = "http://schemas.datacontract.org/2004/07/valreza.Workflow.Admin.ObservationLayer")]
        WorkflowAdminActionResult DocumentActionChangeStatus(List<string> doclist, string newstatus);
    }

    /// <summary>
    /// ServiceHost is given a ready instance below, which WCF only accepts in single-instance mode;
    /// that same object is the one whose LastStatus the test reads.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class ObservationHost : IObservationHost
    {
        /// <summary>
        /// Holds the joined document ids and the status of the last successful change, for example
        /// "D1,D2=4".
        /// </summary>
        public string LastStatus;
        public bool CheckConnection() => true;
        public List<WorkflowShortConfigData> GetWorkflows() =>
            new List<WorkflowShortConfigData> { new WorkflowShortConfigData { Id = "WF1", Name = "Eingang", Status = "1" } };
        public List<DocumentViewDataRowSource> GetDocumentsWithPaging(string wfid, int pagestart, int pageend)
        {
            var result = new List<DocumentViewDataRowSource>();
            // Both bounds are inclusive: start 3 and end 4 give WF1-3 and WF1-4, and start 1 and
            // end 3 give three rows.
            for (int i = pagestart; i <= pageend; i++) result.Add(new DocumentViewDataRowSource { DocumentId = wfid + "-" + i, ProcessingStep = i });
            return result;
        }
        public WorkflowAdminActionResult DocumentActionChangeStatus(List<string> doclist, string newstatus)
        {
            // An empty list is answered with the declared fault, which the proxy turns into a
            // failed result carrying this message.
            if (doclist.Count == 0) throw new FaultException<ObserverConnectionFault>(new ObserverConnectionFault { Message = "keine Dokumente" }, "keine Dokumente");
            LastStatus = string.Join(",", doclist) + "=" + newstatus;
            return new WorkflowAdminActionResult { BoolValue = true, StringValue = "ok" };
        }
    }

    public class ObservationProxyTests
    {
        [Fact]
        public void ProxyCallsTheObservationServiceSyncAndAsync()
        {
            var service = new ObservationHost();
            // The fixed local port must be free; the proxy below is built with the same address,
            // port and flag.
            var host = new ServiceHost(service, ServicePortHelper.CreateUri("WorkflowObservationService", "127.0.0.1", "18761", false));
            host.AddServiceEndpoint(typeof(IObservationHost), ServicePortHelper.CreateDefaultBinding(), "");
            host.Open();
            var proxy = new ObservationProxyImpl("127.0.0.1", "18761", false);
            try
            {
                Assert.True(proxy.IsConnected());
                Assert.Equal("Eingang", Assert.Single(proxy.GetWorkflows()).Name);
                // Wait blocks until the observable completes and returns its last element, here
                // the single list of workflows.
                Assert.Equal("WF1", Assert.Single(proxy.GetWorkflowsAsync().Wait()).Id);

                // The blocking call takes a start and an end row, the async one the same pair for the service.
                Assert.Equal(new[] { "WF1-3", "WF1-4" }, proxy.GetDocuments("WF1", 3, 4).ConvertAll(d => d.DocumentId));
                Assert.Equal(3, proxy.GetDocumentsAsyncWithPaging("WF1", 1, 3).Wait().Count);

                var done = proxy.DocumentActionChangeStatus(new List<string> { "D1", "D2" }, "4");
                Assert.True(done.BoolValue);
                Assert.Equal("D1,D2=4", service.LastStatus);

                // A fault of the service becomes a failed result carrying its message.
                var failed = proxy.DocumentActionChangeStatus(new List<string>(), "4");
                Assert.False(failed.BoolValue);
                Assert.Equal("keine Dokumente", failed.StringValue);
                // Close reports success through the same result type as the document actions.
                Assert.True(proxy.Close().BoolValue);
            }
            finally
            {
                // Closing in finally frees the port even when an assertion fails.
                host.Close();
            }
        }

        [Fact]
        public void UnreachableServiceGivesNullAndFalseInsteadOfErrors()
        {
            var proxy = new ObservationProxyImpl("127.0.0.1", "18762", false);
            // Nothing listens on this port, so every call fails at the transport, and the proxy
            // reports that as false, null or a failed result.
            Assert.False(proxy.IsConnected());
            Assert.Null(proxy.GetWorkflows());
            Assert.False(proxy.IsConnectedAsync().Wait());
            Assert.Null(proxy.GetWorkflowsAsync().Wait());
            Assert.False(proxy.DocumentActionRecoverErrorDocs("WF1").BoolValue);
        }
    }
}
