/*
 * Checks that initializing the workflow singleton registers it in the kernel as the
 * IWorkflowSession, creates an observation proxy and a supervisor proxy, and marks the workflow
 * local, and that the supervisor proxy's connection check then times out because nothing answers.
 */
using System;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.Learning.Core.IServices;
using valreza.Workflow.Admin;
using valreza.Workflow.Stations;
using Xunit;

namespace valreza.Recognition.Tests
{
    [Collection("Kernel")]
    public class WorkflowSessionTests
    {
        [Fact]
        public void InitializeWorkflowOpensBothProxiesAndIsTheKernelsSession()
        {
            var session = WorkflowSession.Instance;

            session.InitializeWorkflow("127.0.0.1", "1", false);

            // Reference equality is asserted, not only the type, so the kernel must hand out this
            // very singleton.
            Assert.Same(session, Kernel.Instance.Get<IWorkflowSession>());
            Assert.IsType<ObservationProxyImpl>(session.WorkflowMonitor);
            var documentManager = Assert.IsType<SupervisorProxyImpl>(session.WorkflowDocumentManager);
            Assert.True(session.IsWorkflowLocal);
            // Nothing listens on the port: the proxy gives up after its timeout.
            Assert.Throws<TimeoutException>(() => documentManager.CheckConnection(1));
        }
    }
}
