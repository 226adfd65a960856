/*
 * Copies each client's name synonyms into the "CompanySynonyms" column of two named value lists.
 * Rows are matched on the list's "Number" column against the client's external number. Run
 * resolves the value list service from the kernel and fills the two lists one after the other.
 * Each list is loaded, changed in memory and saved only if at least one row changed.
 */
using System;
using System.Linq;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.CommonDataExchange;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using Ninject;

namespace valreza.ImportExport.Import
{
    /// <summary>
    /// Aktualisiert die CompanyOrganizationvalreZa3 Werteliste mit den Synonmen für Bezeichnung des Kunden
    /// </summary>
    public class SynchronizeClientSynonymsForName
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(SynchronizeClientSynonymsForName));




        private readonly CommonDataExchangeReport _report;

        public SynchronizeClientSynonymsForName(CommonDataExchangeReport report)
        {
            _report = report;
        }

        public void Run(Profile profile)
        {
            var valueListService = Kernel.Instance.Get<IValueListService>();

            PopulateValueListWithClientSynonyms(valueListService, "CompanyOrganizationvalreZa3");
            PopulateValueListWithClientSynonyms(valueListService, "ReceiverOrganizationvalreZa3");
        }

        private static void PopulateValueListWithClientSynonyms(IValueListService valueListService,
            string valueListName)
        {
            // The column lookups below depend on both lists having "Number" and "CompanySynonyms"
            // columns.
            var valueList = valueListService.GetValueListByName(valueListName, false);
            var externalNumberIndex = valueList.GetColumnIndex("Number", true);
            var colIndex = valueList.GetColumnIndex("CompanySynonyms", true);

            var myServices = Kernel.Instance.Get<IValueListServiceTemp>();
            // Replaces RowsForDb with all rows except deleted ones, so deleted rows are never
            // matched or revived.
            valueList.RowsForDb = myServices.LoadRows(valueList,
                ValueListRow.ValueListRowGroupLoadType.AllExceptDeleted);

            var anyRowToUpdate = false;


            var clientService = Kernel.Instance.Get<IClientService>();


            foreach (var client in clientService.GetClients())
            {
                // A client without synonyms leaves its row as it is. An existing value is not
                // cleared.
                if (string.IsNullOrWhiteSpace(client.SynonymesForName))
                {
                    continue;
                }

                // Takes the first row whose Number cell equals the external number exactly. No
                // rows are added for clients missing from the list. The string cast needs that
                // cell to hold a string or null.
                var row = valueList.RowsForDb.FirstOrDefault(r => (string)r.Values[externalNumberIndex] == client.ExternalNumber);

                if (row == null)
                {
                    continue;
                }

                var synonyms = client.SynonymesForName.GetSynonyms(Environment.NewLine);
                var value = synonyms.GetTextFromSynonyms();

                row.Values[colIndex] = value;
                // The row state is set to Changed together with the flag, which gates the single
                // Update per list below.
                row.State = ValueListElementDataState.Changed;
                anyRowToUpdate = true;
            }

            if (anyRowToUpdate)
            {
                valueListService.Update(valueList);
            }
        }
    }
}
