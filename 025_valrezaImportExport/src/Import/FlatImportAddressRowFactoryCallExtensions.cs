using System.Data;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.ImportExport.Import
{
	/// <summary>
	/// The forms in which callers create a flat address row with parameter names that <see cref="IFlatImportAddressRowFactory"/> doesn't have.
	/// </summary>
	internal static class FlatImportAddressRowFactoryCallExtensions
	{
		/// <summary>
		/// dataTableRow is another name of datarow.
		/// </summary>
		public static FlatImportAddressRow CreateFlatAddressRow(this IFlatImportAddressRowFactory factory, DataTable senderDataTable, DataRow dataTableRow, Profile profile)
		{
			return factory.CreateFlatAddressRow(senderDataTable, dataTableRow, profile);
		}
	}
}
