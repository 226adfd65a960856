/*
 * Reads the organizations of a DocuWare ServiceConnection. GetOrganizationsAll copies the
 * connection's Organizations into a new list, logging and rethrowing any failure. The other two
 * methods each call it again, so every call goes back to the connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DocuWare.Platform.ServerClient;
using valreza.AF.Common.Logging;

namespace valreza.DocuWare.Tools
{
    /// <summary>
    /// DocuWare Organisation Handling 
    /// </summary>
    public class OrganizationsHandler
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(OrganizationsHandler));
        readonly ServiceConnection _connection;

        /// <summary>
        /// Konstruktor
        /// </summary>
        public OrganizationsHandler(ServiceConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Gibt alle gefundene Organisationen zurück
        /// </summary>
        /// <returns>Alle Organisationen</returns>
        public List<Organization> GetOrganizationsAll()
        {
            List<Organization> list = null;
            try
            {
                // ToList enumerates the connection's organizations right away, so failures surface
                // here; the log records only a fixed message, and throw; keeps the original stack
                // trace.
                list = _connection.Organizations.ToList();
            }
            catch (Exception)
            {
                _log.Error("Docuware: Probleme beim Abrufen der Organisationen");
                throw;
            }
            return list;
        }

        /// <summary>
        /// Gibt bei Treffer die gesuchte Organisation zurück
        /// </summary>
        /// <param name="name">Name der gesuchten Organisation</param>
        /// <exception cref="System.Exception"></exception>
        public List<Organization> GetOrganizationsByName(string name)
        {
            // Alle Organisationen abrufen
            var allOrganizations = GetOrganizationsAll();
            // The match is exact and case-sensitive; it is computed before the name check, but it
            // is discarded when the name is blank.
            var list = allOrganizations.Where(o => o.Name == name).ToList();

            // A null, empty or whitespace name returns every organization, after logging an error,
            // instead of filtering.
            if (string.IsNullOrWhiteSpace(name))
            {
                _log.Error("Es wurde ein leerer Name übergeben. Es werden alle Organisationen ausgegeben");
                return allOrganizations;
            }
            try
            {
                // Exception wenn keine Organisation gefunden wurde
                if (list.Count == 0)
                {
                    throw new Exception("Eine Orgnaisation mit dem Namen " + name + " wurde nicht gefunden");
                }

            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }

            return list;
        }

        public Organization GetOrganizationFirst()
        {
            // Alle Organisationen abrufen
            var firstOrganization = GetOrganizationsAll().First();
            return firstOrganization;
        }
    }

}
