using System;

namespace valreza.Learning.Domain.Entities.Email
{
    /// <summary>
    /// What every mailbox configuration holds; the protocol configurations (POP3, IMAP, Exchange)
    /// add their servers. Stored serialised with the client's e-mail settings.
    /// </summary>
    [Serializable]
    public abstract class EmailConfigurationBase : IEmailConfiguration
    {
        public bool IsActive { get; set; }
        public string Name { get; set; }
        public string EmailaddressOfMailbox { get; set; }
        public virtual string Username { get; set; }
        public virtual string Password { get; set; }
        public string AdditionalConfig { get; set; }
        public string ClearingEmailaddress { get; set; }
        public int BarcodeEmailGroupId { get; set; } = -1;
    }
}
