/*
 * Contract that converts a DataTable into value list row adapters for one field's internal name.
 * It takes an existing adapter list and returns one.
 */
using System.Data;
using valreza.ImportExport.Import.ValueListHelper;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.ValueObjects.CommonDataExchange;

namespace valreza.ImportExport.Import.DataTableToValueListRowConverter
{
    public interface IDataTableToValueListRowConverter
    {
        /// <summary>
        /// The three ignore flags are nullable and default to null, so an omitted flag stays
        /// distinct from an explicit false.
        /// </summary>
        ValueListRowAdapterList Execute(ValueListRowAdapterList valueListRowAdapterList,
            Client client,
            CommonDataExchangeReport report,
            string internalNameOfField,
            DataTable dataTable,
            bool? ignoreText = null,
            bool? ignoreValue = null,
            bool? ignoreSynonyms = null);
    }
}
