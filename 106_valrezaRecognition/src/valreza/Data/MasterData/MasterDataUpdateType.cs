namespace valreza.Data.MasterData
{
	using System;

	/// <summary>
	/// Kinds of master data that can be updated.
	/// </summary>
	[Serializable]
	[Flags]
	public enum MasterDataUpdateType
	{
		/// <summary>
		/// Flags: combine with bitwise OR, e.g. Supplier | InvoiceNo = 5.
		/// </summary>
		None = 0,
		Supplier = 1,
		Client = 2,
		InvoiceNo = 4
	}
}
