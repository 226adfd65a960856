/*
 * Holds one shared, mutable list of translation containers, created once when the class is first
 * used and reached only through Instance.
 */
using System.Collections.Generic;

namespace valreza.Translation.Domain
{
	public class TranslationTextContainerCache : List<TranslationTextContainer>
	{
		private TranslationTextContainerCache()
		{
		}

		private static readonly TranslationTextContainerCache _instance = new TranslationTextContainerCache();

		public static TranslationTextContainerCache Instance
		{
			get
			{
				return _instance;
			}
		}
	}
}
