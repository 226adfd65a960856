/*
 * Lets the user choose which clients the learning tool works with. The constructor takes the
 * clients of the session's chosen profile, keeps those the user holds learning or completion
 * permission for, and pre-checks the ones already in the session. TakeOver writes the checked
 * clients' ids and external numbers back to the session.
 */
using System.Linq;
using valreza.CaptureThis.Common;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Login;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Login;
using valreza.AF.Common.IoC_Kernel;
using Ninject;

namespace valreza.LearningTool.UI
{
    /// <summary>
    /// Mandantenfilter: the clients of the chosen profile (those the user may train or complete)
    /// whose senders and documents the learning tool loads.
    /// </summary>
    public class ClientsToCompleteForm : CheckedSelectionForm
    {
        private readonly ILearningToolSession _session;

        public ClientsToCompleteForm(ILearningToolSession session)
        {
            _session = session;
            Text = "Mandantenfilter";
            var clients = Kernel.Instance.Get<IClientService>().GetClientsByProfile(session.ChosenProfileId);
            // Narrows the profile's clients by the user's permissions, passing both Learn and
            // Completion to the login service.
            clients = Kernel.Instance.Get<IUserLoginService>().FilterClients(session.UserId, clients, Permissions.Learn, Permissions.Completion);
            lstItems.DisplayMember = nameof(Client.Name);
            // Every permitted client is listed, and only those whose id is already in
            // SelectedClientIds start checked.
            Fill(clients, clients.Where(x => session.SelectedClientIds.Contains(x.Id)));
        }

        protected override void TakeOver()
        {
            var clients = CheckedItems<Client>();
            // Ids and numbers come from the same checked list, so entry n of SelectedClientIds and
            // entry n of SelectedClientNumbers belong to the same client.
            _session.SelectedClientIds = clients.Select(x => x.Id).ToList();
            _session.SelectedClientNumbers = clients.Select(x => x.ExternalNumber).ToList();
        }
    }
}
