/*
 * Loads the JALRETOR_TEAMS import table through a remote CSV repository built for the given
 * profile and client number, and narrows it to that client's rows when a client number is given.
 * Each remaining row becomes a User whose Key comes from the key column and whose Name comes from
 * the label column, both trimmed. A row that throws while being read is logged and left out, so
 * one bad row does not stop the import.
 */
using System;
using System.Collections.Generic;
using System.Data;
using valreza.AF.Common.Logging;
using valreza.Jalretor.WebServiceClients.JalretorUser;
using valreza.ImportExport.Import;
using valreza.ImportExport.RemoteObjectRepository;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Jalretor.WebServiceClients.CommonDataExchange
{
    public class JalretorTeamsImporter
    {
        public List<User> GetTeams(Profile profile, string clientNumber, bool dataIsGlobal)
        {
            const string importFile = "JALRETOR_TEAMS";
            const string importFileSchlüsselEinsacktiste = "Schlüssel";
            const string importFileEinsacktisteBeschriftung = "Beschriftung";

            var factory = new RemoteCsvRepositoryFactory();
            var remoteRepository = factory.CreateRemoteObjectRepository(profile, clientNumber);

            var tableOrig = remoteRepository.GetData(importFile, clientNumber, DateTime.MinValue, dataIsGlobal);
            // A null, empty or whitespace-only client number leaves the table unfiltered.
            if (!string.IsNullOrWhiteSpace(clientNumber))
            {
                var byClientFilter = new DataTableByClientFilter();
                tableOrig = byClientFilter.FilterByClient(tableOrig, clientNumber, dataIsGlobal);
            }

            var result = new List<User>();
            // A null table produces an empty list rather than an exception in the loop.
            if (tableOrig == null) return result;
            foreach (DataRow row in tableOrig.Rows)
            {
                // Each row gets its own try, so a failing row is logged and dropped while the rows
                // after it are still read.
                try
                {
                    var mapping = new User();
                    // The key is looked up under both the umlaut spelling and the "ue" spelling,
                    // and the null-conditional Trim leaves a missing value as null instead of
                    // throwing.
                    mapping.Key = (GenericDataRowReader.GetValueFromRow<string>(row, true,
                        new[] {importFileSchlüsselEinsacktiste, "Schluessel"}))?.Trim();

                    mapping.Name = (GenericDataRowReader.GetValueFromRow<string>(row, true,
                        new[] {importFileEinsacktisteBeschriftung}))?.Trim();

                    result.Add(mapping);
                }
                catch (Exception e)
                {
                    _log.Error(e);
                }
            }

            return result;
        }

        private static readonly ILog _log = LogManager.GetLogger(typeof (JalretorTeamsImporter));
    }
}
