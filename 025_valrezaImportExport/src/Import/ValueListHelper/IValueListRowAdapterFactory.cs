/*
 * Contract that builds value list row adapters for one field of a client, either from arbitrary
 * objects or from a DataTable.
 */
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.CommonDataExchange;
using System.Collections.Generic;
using System.Data;

namespace valreza.ImportExport.Import.ValueListHelper
{
    public interface IValueListRowAdapterFactory
	{
		ValueListRowAdapterList Create(Client client, CommonDataExchangeReport report, string internalNameOfField, IEnumerable<object> objs, Profile profile, bool? ignoreText=null, bool? ignoreValue = null, bool? ignoreSynonyms = null);

		/// <summary>
		/// DataTable does not implement IEnumerable&lt;object&gt;, so a DataTable argument always
		/// binds to this overload. The ignore flags default to null in both overloads.
		/// </summary>
		ValueListRowAdapterList Create(Client client, CommonDataExchangeReport report, string internalNameOfField, DataTable dataTable, Profile profile, bool? ignoreText = null, bool? ignoreValue = null, bool? ignoreSynonyms = null);
	}
}
