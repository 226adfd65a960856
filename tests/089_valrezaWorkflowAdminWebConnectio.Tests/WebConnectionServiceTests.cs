using System.ServiceModel;
using valreza.CaptureThis.Common;
using valreza.Learning.Data.IRepositories;
using valreza.Workflow.Admin.WebConnection;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Util;
using valreza.Workflow.Stations;
using Xunit;

namespace valreza.Workflow.Admin.WebConnection.Tests
{
    public class WebConnectionServiceTests
    {
        [Fact]
        public void TheHostedServiceAnswersTheWebConnectionProxy()
        {
            var host = new ServiceHost(typeof(WebConnectionServiceImpl), ServicePortHelper.CreateUri("WebConnectionService", "127.0.0.1", "18791", false));
            host.AddServiceEndpoint(typeof(IWebConnectionService), ServicePortHelper.CreateDefaultBinding(), "");
            host.Open();
            try
            {
                IWebConnection proxy = new WebConnectionProxyImpl(new LearningArgumentParser(new[] { "/Workflow=127.0.0.1", "/Port=18791" }));
                Assert.True(proxy.CheckConnection());
            }
            finally
            {
                host.Close();
            }
        }
    }
}
