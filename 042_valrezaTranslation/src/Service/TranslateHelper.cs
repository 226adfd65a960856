/*
 * Looks up translations in a list of containers handed over by Initialize. Translate finds the
 * text keys whose text in the source LCID equals the word and returns the target-LCID text of the
 * first key that has one. DetectLCID returns the LCID of the first container whose text equals the
 * word. Both throw OperationCanceledException before Initialize, and they return an empty string
 * or 0 when nothing matches.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using valreza.Translation.Domain;

namespace valreza.Translation.Service
{
	public class TranslateHelper
	{
		private List<TranslationTextContainer> _data;

		public void Initialize(List<TranslationTextContainer> translationTextContainers)
		{
			// Only the reference is kept, so later changes to the caller's list show up in
			// lookups.
			_data = translationTextContainers;
		}

		public string Translate(int source, int target, string word)
		{
			if (_data == null)
				throw new OperationCanceledException("Initialize first");

			// The comparison is exact and case-sensitive, and Distinct keeps each key once even
			// when several containers share it.
			var sourceKeys = _data.Where(x => x.LCID == source && x.Text == word).Select(x => x.TextKey).Distinct().ToList();

			if (sourceKeys.Any())
			{
				foreach (var textKey in sourceKeys)
				{
					var result = _data.Where(x => x.LCID == target && x.TextKey == textKey).ToList();

					if (result.Any())
					{
						return result.First().Text;
					}
				}
			}

			return string.Empty;
		}

		public int DetectLCID(string word)
		{
			if (_data == null)
				throw new OperationCanceledException("Initialize first");

            var resultContainer = _data.FirstOrDefault(x => x.Text == word);

            if(resultContainer != null)
            {
                return resultContainer.LCID;
            }

            // 0 means that no container holds this exact text.
            return 0;
		}
	}
}
