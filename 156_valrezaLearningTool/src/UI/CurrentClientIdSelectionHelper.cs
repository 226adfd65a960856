using System.Linq;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Login;
using valreza.Learning.Domain.Entities.Login;
using Ninject;

namespace valreza.LearningTool.UI
{
    /// <summary>
    /// The client filter of the learning tool: the clients of the chosen profile that the user may
    /// train or complete.
    /// </summary>
    public static class CurrentClientIdSelectionHelper
    {
        public static void SetClientFilter(ILearningToolSession session)
        {
            var clientService = Kernel.Instance.Get<IClientService>();
            var userLoginService = Kernel.Instance.Get<IUserLoginService>();
            var clients = clientService.GetClientsByProfile(session.ChosenProfileId);
            clients = userLoginService.FilterClients(session.UserId, clients, Permissions.Learn, Permissions.Completion);
            session.SelectedClientIds = clients.Select(x => x.Id).ToList();
            session.SelectedClientNumbers = clients.Select(x => x.ExternalNumber).ToList();
        }
    }
}
