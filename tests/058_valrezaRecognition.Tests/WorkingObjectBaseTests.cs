/*
 * Verifies the user session base class. A mocked profile service is bound in the kernel, the
 * chosen profile id resolves to a profile through that service, and clearing login data drops both
 * the login and the resolved profile while the selected client ids stay as they were.
 */
using System.Collections.Generic;
using Moq;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Profiles;
using Xunit;

namespace valreza.Recognition.Tests
{
    [Collection("Kernel")]
    public class WorkingObjectBaseTests
    {
        // The desktop tools derive their user session from the abstract base.
        private class ToolSession : WorkingObjectBase
        {
        }

        [Fact]
        public void TheUserSessionLoadsTheChosenProfileAndForgetsItAtLogout()
        {
            var profiles = new Mock<IProfileService>();
            profiles.Setup(p => p.GetById(4)).Returns(new Profile { Id = 4, Name = "Eingang" });
            // Rebind replaces any earlier binding in the shared kernel, which is why the class
            // joins the Kernel collection: xUnit does not run tests of one collection in parallel.
            Kernel.Instance.Rebind<IProfileService>().ToConstant(profiles.Object);
            IUserSession session = new ToolSession { Login = new Login(new User()), ChosenProfileId = 4, SelectedClientIds = new List<int> { 2 } };
            var toolSession = (ToolSession)session;

            Assert.Equal("Eingang", toolSession.ChosenProfile.Name);
            toolSession.ClearLoginRelatedData();

            // The login is cast back through IUserSession here, so the interface sees the cleared
            // value too.
            Assert.Null(session.Login);
            Assert.Null(toolSession.ChosenProfile);
            Assert.Equal(new List<int> { 2 }, toolSession.SelectedClientIds);
        }
    }
}
