namespace valreza.Data.MasterData.Contracts
{
	using System.Collections.Generic;

	/// <summary>
	/// Provides master data and the validation data derived from it.
	/// </summary>
	/// <typeparam name="T">The type of the master data.</typeparam>
	public interface IMasterDataProvider<T>
	{
		/// <summary>
		/// Source of master data of type T and its validation entries. Subscribers are told when
		/// data is updated or must be refreshed.
		/// </summary>
		IEnumerable<T> GetData();

		IEnumerable<ValidationData> GetValidation(T data, int type, string fieldName);

		IEnumerable<ValidationData> GetValidation(T data, int type);

		/// <summary>
		/// Overloads narrow the validation set by type and then by field name.
		/// </summary>
		IEnumerable<ValidationData> GetValidation(T data);

		event UpdateMasterDataEventHandler<T> UpdateSupplierData;

		event RefreshMasterDataEventHandler RefreshSupplierData;
	}
}
