namespace valreza.Installer.Services
{
    /// <summary>
    /// Windows account the installed services run under.
    /// </summary>
    public class ServiceUser
    {
        public string UserName { get; set; }
        public string Password { get; set; }
    }
}
