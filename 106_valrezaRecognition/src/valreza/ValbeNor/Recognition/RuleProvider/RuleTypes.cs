/*
 * Serializable rule kinds Exclusion and DirectHit, numbered zero and one by default.
 */
namespace valreza.ValbeNor.Recognition.RuleProvider
{
	using System;
	
	[Serializable]
	public enum RuleTypes
	{
		Exclusion,
		DirectHit
	}

}
