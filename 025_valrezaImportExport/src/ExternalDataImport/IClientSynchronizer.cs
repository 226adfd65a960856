/*
 * Contract for importing clients from a loaded DataTable and for copying a flat address row into
 * an Address entity.
 */
using valreza.ImportExport.Import;
using valreza.Learning.Domain.Entities.Addresses;
using System.Data;

namespace valreza.ImportExport.ExternalDataImport
{
	public interface IClientSynchronizer
	{
		void ImportClients(DataTable loadedDataTable);

		void FillAddress(FlatImportAddressRow addressToImport, Address addressToUpdate, bool doNotOverrideExistingValuesWithNull = true);
	}
}
