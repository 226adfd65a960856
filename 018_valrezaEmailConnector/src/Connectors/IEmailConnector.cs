using System.Collections.Generic;
using System.Threading.Tasks;
using valreza.Learning.Domain.Entities.Email;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.EmailConnector.Connectors
{
	/// <summary>
	/// One mailbox protocol (IMAP, POP3, Exchange) as EmailConnectorFactory hands it to EmailConnectorRunner.
	/// </summary>
	public interface IEmailConnector
	{
		Task InitializeAsync(IEmailConfiguration emailConfiguration);

		ConnectionTestResult TestConnection();

		bool DownloadEmails(string destinationDirectory, Profile profile, int clientId);

		bool SendEmail(string senderName, List<string> receiverList, string headerText, string mailText, List<string> fullFileNames, bool isHtml);
	}

	/// <summary>
	/// A connector whose mailbox has folders (IMAP, Exchange).
	/// </summary>
	public interface IEmailConnectorWithFolders : IEmailConnector
	{
		IEnumerable<string> GetFolders();
	}
}
