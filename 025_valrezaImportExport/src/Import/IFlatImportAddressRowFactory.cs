/*
 * Internal contract building a FlatImportAddressRow from a table row chosen by index, from a
 * DataRow alone, or from both.
 */
using System.Data;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.ImportExport.Import
{
	internal interface IFlatImportAddressRowFactory
	{
		FlatImportAddressRow CreateFlatAddressRow(DataTable senderDataTable, int index, Profile profile);
		FlatImportAddressRow CreateFlatAddressRow(DataRow datarow, Profile profile);
		FlatImportAddressRow CreateFlatAddressRow(DataTable senderDataTable, DataRow datarow, Profile profile);
	}
}
