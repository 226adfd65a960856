/*
 * Translates text through the public Google translate endpoint and caches every result in a static
 * dictionary shared by all instances, keyed first by language pair and then by input text.
 * TranslateText returns the input when both languages match, returns a cached result when there is
 * one, and otherwise fetches, stores and returns a new one. A failure whose inner message reports
 * HTTP 429 returns the literal "Too Many Requests", which AutoTranslationBase.TranslateFile checks
 * for in order to stop sending requests; any other failure is logged and returns null.
 * TranslateContainer always returns false, so the base class always picks the source text itself
 * and calls TranslateText.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Web.Script.Serialization;
using valreza.AF.Common.Logging;
using valreza.Translation.Domain;

namespace valreza.Translation.Service
{
	public class AutoTranslationWebService : AutoTranslationBase, IAutoTranslationWebService
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(AutoTranslationWebService));

		private static readonly Dictionary<string, Dictionary<string, string>> _translationCache = new Dictionary<string, Dictionary<string, string>>();

		public override string TranslateText(string input, string sourceLanguage, string targetLanguage)
		{
			if (sourceLanguage == targetLanguage)
				return input;

			try
			{
				// The pair key reads like "de=>en", so each direction gets its own inner
				// dictionary.
				string key = sourceLanguage + "=>" + targetLanguage;
				Dictionary<string, string> values;

				if (!_translationCache.ContainsKey(key))
				{
					values = new Dictionary<string, string>();
					_translationCache.Add(key, values);
				}
				else
				{
					values = _translationCache[key];
				}

				var translatedText = "";

				if (values.ContainsKey(input))
				{
					translatedText = values[input];
					return translatedText;
				}

				// The empty string passed in is the seed that every returned segment is appended
				// to.
				translatedText = GetTranslatedTextFromGoogle(input, sourceLanguage, targetLanguage, translatedText);

				values[input] = translatedText;
				return translatedText;
			}
			catch (Exception ex)
			{
				// Reading Task.Result wraps the HTTP failure in an AggregateException, so the
				// status text is looked for on the inner exception.
				var msg = ex.InnerException?.Message;
				if (msg != null && msg.Contains("429 (Too Many Requests)"))
				{
					_log.Error(msg);
					return "Too Many Requests";
				}
				else
				{
					_log.Error(ex);
				}
			}

			return null;
		}

		protected override bool TranslateContainer(TranslationTextContainer container)
		{
			// do nothing
			return false;
		}

		private static string GetTranslatedTextFromGoogle(string input, string sourceLanguage, string targetLanguage, string translatedText)
		{
			string url = string.Format("https://translate.googleapis.com/translate_a/single?client=gtx&sl={0}&tl={1}&dt=t&q={2}", sourceLanguage, targetLanguage, Uri.EscapeDataString(input));

			HttpClient client = new HttpClient();
			var result = client.GetStringAsync(url);

			var resultData = result.Result;

			// The first element of the parsed response is the list of segments, and the first item
			// of each segment is its translated text.
			var resultList = new JavaScriptSerializer().Deserialize<List<dynamic>>(resultData);

			foreach (var y in resultList[0])
			{
				System.Collections.IEnumerable enumer = y as System.Collections.IEnumerable;

				var enum1 = enumer.GetEnumerator();
				enum1.MoveNext();
				// Each segment is prefixed with a space: segments "Hello." and "World." build "
				// Hello. World.", and the leading space is removed below to give "Hello. World.".
				translatedText += string.Format(" {0}", Convert.ToString(enum1.Current));
			}

			if (translatedText.Length > 1)
			{
				translatedText = translatedText.Substring(1);
			}

			return translatedText;
		}
	}
}
