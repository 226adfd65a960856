/*
 * Mirrors a client and its address into a named value list. UpdateCompanyOrganizationvalreZa3
 * looks up the client's external number in a search cache built from that list. It then builds one
 * row, either as new or seeded from the cached row's values, and passes it to FillValueListRow to
 * overwrite the client-derived columns. The finished row is queued on the list's RowsForDb, and
 * the list is saved through the value list service.
 */
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using Ninject;

namespace valreza.Learning.Core.Services.OrganizationLevel
{
	public static class CompanyOrganizationvalreZa3SyncHelper
	{
		/// <summary>
		/// Syncs one client into the "CompanyOrganizationvalreZa3_ValueList" row keyed by the
		/// client's external number, creating the row if the list has none for that key and
		/// updating it otherwise, then saves the whole list.
		/// </summary>
		public static void UpdateCompanyOrganizationvalreZa3(Client client, Address clientAddress, Profile profile, IValueListService valueListService)
		{
			IValueList valueList = valueListService.GetValueListByName("CompanyOrganizationvalreZa3_ValueList");
			var cache = valueListService.CreateDatabaseSearchCache(valueList);
			// A null result means the list has no row for this external number, which selects the
			// create branch below.
			var rowFromCache = cache.GetEntryByKey(client.ExternalNumber);


			// The field service is resolved from the static Ninject kernel rather than passed in,
			// so the kernel must be set up before this runs.
			var fieldService = AF.Common.IoC_Kernel.Kernel.Instance.Get<IFieldService>();
			var field = fieldService.GetFieldByInternalName("CompanyOrganizationvalreZa3");

			// When the profile treats this field as global, the row belongs to
			// Client.ValbeNorlientId instead of this client's own id.
			var isGlobal = profile.IsFieldGlobal(field);
			
			var listRow = new ValueListRow
			{
				ClientId = isGlobal ? Client.ValbeNorlientId : client.Id,
				GroupId = 0,
				IsGroup = false,
			};

			if (rowFromCache == null)
			{
				//create row

				listRow.Id = -1;
				// Id -1 together with state Created marks the row as one the save must insert.
				listRow.State = ValueListElementDataState.Created;

				FillValueListRow(listRow, valueList, client, clientAddress);
			}
			else
			{
				// The cached row id is a string; if it does not parse as an int, the method
				// returns without queuing or saving anything.
				if (!int.TryParse(rowFromCache.Id, out var id))
				{
					return;
				}

				// Copying every cached column value first means columns that FillValueListRow does
				// not write keep their existing contents.
				foreach (var columnSettingEntry in rowFromCache.ColumnDisplaySettings)
				{
					if (rowFromCache.RowData.ContainsKey(columnSettingEntry.Value.ColumnName))
					{
						var value = rowFromCache.RowData[columnSettingEntry.Value.ColumnName];

						// Values is keyed by column index, not column name, so each cached name is
						// translated through the list.
						listRow.Values.Add(valueList.GetColumnIndex(columnSettingEntry.Value.ColumnName), value);
					}
				}

				listRow.Id = id;
				listRow.State = ValueListElementDataState.Changed;

				FillValueListRow(listRow, valueList, client, clientAddress);
			}

			// The row only reaches the database through RowsForDb, so adding it must come before
			// InsertOrUpdate.
			valueList.RowsForDb.Add(listRow);
			valueListService.InsertOrUpdate(valueList);
		}

		public static void FillValueListRow(ValueListRow row, IValueList valueList, Client client, Address clientAddress)
		{
			// The key column gets the external number, which is the same value the cache lookup
			// used, so later syncs find this row again.
			row.Values[valueList.GetColumnIndex(valueList.GetKeyColumnName())] = client.ExternalNumber;

			row.Values[valueList.GetColumnIndex("Number")] = client.ExternalNumber;
			row.Values[valueList.GetColumnIndex("Number2")] = client.ExternalNumber2;

			row.Values[valueList.GetColumnIndex("Company")] = client.Name;

			var synonyms = client.SynonymesForName.GetSynonyms();
			row.Values[valueList.GetColumnIndex("CompanySynonyms")] = synonyms.GetTextFromSynonyms();

			// With no address, only the number, name and synonym columns are set. A new row then
			// leaves the address columns unset, and an updated row keeps its cached ones.
			if (clientAddress != null)
			{
				row.Values[valueList.GetColumnIndex("AccountNumber")] = clientAddress.Accountno;
				row.Values[valueList.GetColumnIndex("AccountNumber2")] = clientAddress.Accountno2;
				row.Values[valueList.GetColumnIndex("AccountNumber3")] = clientAddress.Accountno3;
				row.Values[valueList.GetColumnIndex("AccountNumber4")] = clientAddress.Accountno4;
				row.Values[valueList.GetColumnIndex("AccountNumber5")] = clientAddress.Accountno5;

				row.Values[valueList.GetColumnIndex("BankCode")] = clientAddress.BankCode;
				row.Values[valueList.GetColumnIndex("BankCode2")] = clientAddress.BankCode2;
				row.Values[valueList.GetColumnIndex("BankCode3")] = clientAddress.BankCode3;
				row.Values[valueList.GetColumnIndex("BankCode4")] = clientAddress.BankCode4;
				row.Values[valueList.GetColumnIndex("BankCode5")] = clientAddress.BankCode5;

				row.Values[valueList.GetColumnIndex("Iban")] = clientAddress.Iban;
				row.Values[valueList.GetColumnIndex("Iban2")] = clientAddress.Iban2;
				row.Values[valueList.GetColumnIndex("Iban3")] = clientAddress.Iban3;
				row.Values[valueList.GetColumnIndex("Iban4")] = clientAddress.Iban4;
				row.Values[valueList.GetColumnIndex("Iban5")] = clientAddress.Iban5;

				row.Values[valueList.GetColumnIndex("Country")] = clientAddress.Country;
				row.Values[valueList.GetColumnIndex("Street")] = clientAddress.Street;

				row.Values[valueList.GetColumnIndex("TaxNumber")] = clientAddress.TaxNo;
				row.Values[valueList.GetColumnIndex("SalesTaxId")] = clientAddress.VatId;

				row.Values[valueList.GetColumnIndex("Zipcode")] = clientAddress.Zip;
				row.Values[valueList.GetColumnIndex("City")] = clientAddress.City;

				row.Values[valueList.GetColumnIndex("Email")] = clientAddress.EMail;
			}
		}
	}
}
