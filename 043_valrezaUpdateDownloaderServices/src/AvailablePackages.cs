/*
 * Acts as the root object for the update definition XML: XmlSerializer reads and writes the
 * Packages list, and Add appends to that same list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace valreza.Update.Downloader.Services
{
    public class AvailablePackages
    {
        private List<AvailablePackage> availablePackages = new List<AvailablePackage>();

        public List<AvailablePackage> Packages { get { return availablePackages; } set { availablePackages = value; } }

        public void Add(AvailablePackage availablePackage)
        {
            availablePackages.Add(availablePackage);
        }
    }
}
