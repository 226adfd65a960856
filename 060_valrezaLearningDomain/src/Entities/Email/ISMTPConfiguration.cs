/*
 * SMTP sending settings. Username, Password, EmailaddressOfMailbox and AdditionalConfig have the
 * same names and types as in IEmailConfiguration, so one class can implement both with shared
 * properties.
 */
namespace valreza.Learning.Domain.Entities.Email
{
    public interface ISMTPConfiguration
    {
        string SmtpHost { get; set; }

        int SmtpPort { get; set; }

        bool SmtpWithSSL { get; set; }

        string Username { get; set; }

        string Password { get; set; }

        string EmailaddressOfMailbox { get; set; }

        string AdditionalConfig { get; set; }
    }
}
