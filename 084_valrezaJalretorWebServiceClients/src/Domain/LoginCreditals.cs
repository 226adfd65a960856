namespace valreza.Jalretor.WebServiceClients.Domain
{
    /// <summary>
    /// The Jalretor login of a profile; the password is kept encrypted (EncryptByVersion).
    /// </summary>
    public class LoginCreditals
    {
        public string User { get; set; }

        public string Password { get; set; }

        public int CompanyId { get; set; }

        public bool UseWindowsLogin { get; set; }

        public bool IsEmpty
        {
            get { return string.IsNullOrWhiteSpace(User) && !UseWindowsLogin; }
        }
    }
}
