using System.Collections.Generic;
using System.Linq;
using valreza.Installer.Api.Stammdaten.CaptureThis;
using valreza.Installer.Api.Stammdaten.PartnerDatenbank;

namespace valreza.Installer.Api.DataContainer.Container.CaptureThis
{
    /// <summary>
    /// Versions the installer API offers.
    /// </summary>
    public class CaptureThisVersionContainer
    {
        public List<CaptureThisVersion> Versionen { get; set; } = new List<CaptureThisVersion>();

        /// <summary>
        /// Newest version first.
        /// </summary>
        public List<CaptureThisVersion> SortbyDate()
        {
            return Versionen.OrderByDescending(v => v.Date).ToList();
        }
    }
}

namespace valreza.Installer.Api.DataContainer.Container.PartnerDatenbank
{
    /// <summary>
    /// Prepared product databases the installer API offers.
    /// </summary>
    public class PartnerDatabaseContainer
    {
        public List<PreparedProductDatabase> Datenbanken { get; set; } = new List<PreparedProductDatabase>();
    }
}
