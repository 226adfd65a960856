namespace valreza.Installer.ValbeNoronfig.ConfigObject
{
    /// <summary>
    /// Installer settings: where packages come from, over the installer API or over FTP.
    /// </summary>
    public class InstallerConfig
    {
        public ApiConfig Api { get; set; } = new ApiConfig();
        public FtpConfig Ftp { get; set; } = new FtpConfig();
        public FtpPathConfig FtpPath { get; set; } = new FtpPathConfig();
    }

    public class ApiConfig
    {
        public bool UseApi { get; set; }
        public string BaseUrl { get; set; }
    }

    public class FtpConfig
    {
        public string Schema { get; set; } = "ftp://";
        public string Server { get; set; }
        public string User { get; set; }
        public string Password { get; set; }
    }

    /// <summary>
    /// Folders on the FTP server, relative to the login folder.
    /// </summary>
    public class FtpPathConfig
    {
        public FtpPathItem CaptureThisPath { get; set; } = new FtpPathItem();
        public FtpPathItem PartnerDatenbank { get; set; } = new FtpPathItem();
    }

    public class FtpPathItem
    {
        public string Path { get; set; }
    }
}
