using valreza.Installer.Interfaces.Enums;

namespace valreza.Installer.Interfaces.Manifest
{
    /// <summary>
    /// What the installer assistant has collected for one installation.
    /// </summary>
    public interface IManifest
    {
        string NameOfAssistant { get; set; }
        string ProfilName { get; }
        string DownloadPath { get; set; }
        EnumStep CurrentStep { get; set; }
    }
}
