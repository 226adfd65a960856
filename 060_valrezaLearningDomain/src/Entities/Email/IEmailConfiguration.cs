namespace valreza.Learning.Domain.Entities.Email
{
    public interface IEmailConfiguration
    {
        /// <summary>
        /// An inactive configuration is expected to be skipped when mailboxes are processed.
        /// </summary>
        bool IsActive { get; set; }

        string Name { get; set; }

        string EmailaddressOfMailbox { get; set; }

        string Username { get; set; }

        /// <summary>
        /// The password is held as plain text in this contract.
        /// </summary>
        string Password { get; set; }

        string AdditionalConfig { get; set; }

        /// <summary>
        /// the whole Mail for a given unlocking and error event will be sent to this Email address
        ///the whole  Emails processsed for this email configuration ; we will need this configuration to automatically unlock and send error
        /// </summary>
        string ClearingEmailaddress { get; set; }

        /// <summary>
        /// for the given email confioguration will this Barcode mapping used
        /// </summary>
        int BarcodeEmailGroupId { get; set; }
    }
}
