/*
 * Mailbox folder settings: the inbox folder to watch, the folders for processed and failed mails,
 * and read-mail handling.
 */
namespace valreza.Learning.Domain.Entities.Email
{
    public interface IEmailConfigurationWithFolders
    {
        string InboxFolderToObserve { get; set; }

        string OutboxFolderForProcessed { get; set; }

        string OutboxFolderForErrors { get; set; }

        bool ProcessReadMails { get; set; }
    }
}
