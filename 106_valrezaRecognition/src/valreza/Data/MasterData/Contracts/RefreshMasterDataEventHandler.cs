namespace valreza.Data.MasterData.Contracts
{
	using System;

	/// <summary>
	/// Represents the method that will handle the refresh of master data.
	/// </summary>
	public delegate void RefreshMasterDataEventHandler(object sender, EventArgs e);
}
