namespace valreza.Data.MasterData.Contracts
{
	/// <summary>
	/// Represents the method that will handle the update of master data.
	/// </summary>
	public delegate void UpdateMasterDataEventHandler<T>(object sender, UpdateMasterDataEventArgs<T> e);
}
