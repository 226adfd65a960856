/*
 * Holds the settings that the installer steps read and fill in, as a plain mutable object
 * implementing IManifest. Only InstallerFiles is created up front by the constructor; every other
 * reference property stays null until it is set.
 */
using valreza.Installer.Api.Stammdaten;
using valreza.Installer.ValbeNoronfig.ConfigObject;
using valreza.Installer.Interfaces.Enums;
using valreza.Installer.Interfaces.Manifest;
using valreza.Installer.Services;

namespace valreza.Installer.Helper.Manifest;

public class Manifest : IManifest
{
    public string NameOfAssistant { get; set; }
    /// <summary>
    /// Recomputed on every read: a blank assistant name falls back to the machine name, and "Nord
    /// Bau.de" becomes "Nord_Bau_de".
    /// </summary>
    public string ProfilName => CustomerNameNormalisation.NormalizeCustomerName(NameOfAssistant);
    public string SelectedProduct { get; set; }
    public string DownloadPath { get; set; }
    public string CaptureThisInstallPath { get; set; }
    public string CaptureThisStoragePath { get; set; }
    public bool InstallSevenZip { get; set; }
    public SqlData SqlData { get; set; }
    public string ApplicationServer { get; set; }
    public InstallerConfig Config { get; set; }
    public bool ExternesManifest { get; set; }
    public bool ExternerDownload { get; set; }
    public EnumStep CurrentStep { get; set; }
    public ServiceUser ServiceUser { get; set; }
    public InstallerFiles InstallerFiles { get; set; }

    public Manifest()
    {
        InstallerFiles = new InstallerFiles();
    }
}
