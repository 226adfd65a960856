/*
 * Data holders for an installation. InstallerFiles groups the files to fetch, SqlData holds the
 * database connection values, and the item classes add a version or date where one is kept.
 */
using valreza.Installer.Api.Stammdaten.CaptureThis;
using valreza.Installer.Api.Stammdaten.Nuance;
using valreza.Installer.Api.Stammdaten.PartnerDatenbank;

namespace valreza.Installer.Api.Stammdaten
{
    /// <summary>
    /// The files of one installation; each is downloaded when its Download flag is set.
    /// </summary>
    public class InstallerFiles
    {
        /// <summary>
        /// Every item starts as a new empty instance, so these properties are not null unless a
        /// caller sets null.
        /// </summary>
        public PortableSevenZip PortableSevenZip { get; set; } = new PortableSevenZip();
        public CaptureThisVersion CurrentCaptureThisVersion { get; set; } = new CaptureThisVersion();
        public PreparedProductDatabase CurrentPreparedProductDatabase { get; set; } = new PreparedProductDatabase();
        public NuancePackages NuancePackages { get; set; } = new NuancePackages();
    }

    /// <summary>
    /// SQL Server that the installed product uses.
    /// </summary>
    public class SqlData
    {
        public string DataSource { get; set; }
        public string User { get; set; }
        public string Password { get; set; }
    }
}

namespace valreza.Installer.Api.Stammdaten.CaptureThis
{
    using System;

    public class CaptureThisVersion : FileItemBase
    {
        public string Version { get; set; }
        /// <summary>
        /// FtpVersionen orders versions newest first by this date.
        /// </summary>
        public DateTime Date { get; set; }
    }
}

namespace valreza.Installer.Api.Stammdaten.PartnerDatenbank
{
    using System;

    public class PreparedProductDatabase : FileItemBase
    {
        public DateTime Date { get; set; }
    }
}

namespace valreza.Installer.Api.Stammdaten.Nuance
{
    public class NuanceInstaller : FileItemBase
    {
    }

    public class CRedistributable : FileItemBase
    {
    }

    public class NuanceLizenz : FileItemBase
    {
    }

    /// <summary>
    /// Groups the three Nuance files; as in InstallerFiles, each starts as a new empty item.
    /// </summary>
    public class NuancePackages
    {
        public NuanceInstaller Installer { get; set; } = new NuanceInstaller();
        public CRedistributable CRedistributable { get; set; } = new CRedistributable();
        public NuanceLizenz Lizenz { get; set; } = new NuanceLizenz();
    }
}
