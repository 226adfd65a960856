/*
 * Serializable enum of seven members, implicitly numbered zero through six.
 */
namespace valreza.Recognition.Analyzer
{
	using System;
	
	[Serializable]
	public enum VehicleAmountType
	{
		Lohnkosten,
		Nebenkosten,
		Lackkosten,
		SonstigeKosten,
		Ersatzteile,
		LackierungAzt,
		MaterialAzt
	}

}
