/*
 * Holds the SMTP sender identity, server, port, SSL flag and login. Port starts at 25; everything
 * else starts at null or false.
 */
namespace valreza.AF.Common.Mail
{
    /// <summary>
    /// SMTP-Einstellungen für MailSender.Setup.
    /// </summary>
    public class MailSenderConfig
    {
        public string SenderAddress { get; set; }
        public string SenderName { get; set; }
        public string Hostname { get; set; }
        public int Port { get; set; } = 25;
        public bool UseSSL { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
    }
}
