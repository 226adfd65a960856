/*
 * AutoTranslationBase runs the translation of one CSV file. It loads the containers, orders them
 * by Text, and first offers each one to the subclass through TranslateContainer. If the subclass
 * does not handle an entry, the base class picks a German source text and calls TranslateText when
 * the entry still looks untranslated. It saves when anything changed, prints the entries it could
 * not fill, and returns false only when the service quota is hit; TranslateFilesWithIdleMode then
 * sleeps and retries that file. UpdateTranslationByCSV fills entries from a second CSV, matching
 * first by key and LCID and then by German text, and its TranslateText returns the input
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.Translation.Domain;
using valreza.Translation.Repository;

namespace valreza.Translation.Service
{
	public abstract class AutoTranslationBase
	{
		public bool TranslateFile(string fileName)
		{
			var repository = new CsvTranslationRepository(fileName);
			var itemsForTranslations = repository.LoadAll();

			// Sorting only reorders the entries: the loop changes Text on the objects LoadAll
			// returned, and Save is later called on the repository that loaded them.
			var sortedItemsForTranslations = itemsForTranslations.OrderBy(x => x.Text).ToList();

			var fileTranslationModified = false;
			var fileTranslationContainersMissing = new List<TranslationTextContainer>();
			bool tooManyRequestsHit = false;

			foreach (TranslationTextContainer trans in sortedItemsForTranslations)
			{
				// A true result marks the file as modified even when the text was already equal,
				// so the file is saved anyway.
				if (TranslateContainer(trans))
				{
					fileTranslationModified = true;
					continue;
				}

				var germanText = trans.Deutsch;

				if (trans.Text.ToLower().StartsWith("["))
				{   // append Deutsch from Text
					germanText = trans.Text;
				}

				if (string.IsNullOrWhiteSpace(germanText))
				{
					// Keys containing "valreza" are never used as source text.
					if (!trans.TextKey.ToLower().Contains("valreza"))
					{   // If Deutsch and Text missing then its the style Translation.Key
						germanText = trans.TextKey;
					}
				}

				// An entry counts as untranslated when its Text equals the source, equals the key,
				// or starts with "[".
				if (germanText == trans.Text || trans.Text == trans.TextKey
					 || trans.Text.StartsWith("["))
				{   // not translated yet
					if (!string.IsNullOrWhiteSpace(germanText))
					{   // ok
						// This runs before the checks below, so an entry with an unmapped LCID
						// throws here and ends the whole file, even if it would have been skipped.
						var targetLan = GetTargetLanguage(trans);

						if (StartsWithLanguagePrefix(germanText))
						{
							// for example: "[EN-]Value"
							germanText = germanText.Substring(4);
						}

						// Sources starting with "." or containing "Control" are never sent to the
						// service; they are only listed as missing.
						if (germanText.StartsWith(".") || germanText.Contains("Control"))
						{
							fileTranslationContainersMissing.Add(trans);
							continue;
						}

						// After the quota is hit the loop still runs to the end, so every
						// remaining entry lands in the missing list.
						if (tooManyRequestsHit)
						{
							fileTranslationContainersMissing.Add(trans);
							// Too Many Requests dont translate
							continue;
						}

						var translatedText = TranslateText(germanText, "de", targetLan);

						// A null or blank result, such as the null the web service returns on
						// other errors, leaves the entry unchanged and unlisted.
						if (!string.IsNullOrWhiteSpace(translatedText))
						{   // translation service returned a valued result
							if (translatedText == "Too Many Requests")
							{   // daily quota of the translation service exceeded
								tooManyRequestsHit = true;
								fileTranslationContainersMissing.Add(trans);
								continue;
							}

							// With UpdateTranslationByCSV the result is the source itself. Text
							// "key.a" with key "key.a" and Deutsch "Haus" becomes "Haus", while
							// Text "Haus" matches here and is listed as missing.
							if (trans.Text == translatedText || trans.TextKey == translatedText)
							{   // cannot be translated
								fileTranslationContainersMissing.Add(trans);
								continue;
							}

							trans.Text = translatedText;
							fileTranslationModified = true;
						}
					}
				}
			}

			if (fileTranslationModified)
			{
				repository.Save(true);
				Console.WriteLine("Achtung Ausgabedatei " + fileName + " immer in den Quellpfad (für SVN) kopieren");
			}

			if (fileTranslationContainersMissing.Count > 0)
			{
				Console.WriteLine(string.Format("Missing {0} Translations in {1}", fileTranslationContainersMissing.Count, fileName));
				Console.WriteLine(string.Join(Environment.NewLine, fileTranslationContainersMissing.Select(x => x.ToString())));
			}

			// Missing entries alone still count as success; only the quota makes the file fail.
			if (tooManyRequestsHit)
			{
				Console.WriteLine("Too Many Requests - try again later");
				return false;
			}

			return true;
		}

		private static bool StartsWithLanguagePrefix(string text)
		{
			// For "[EN]Value" the '[' is at index 0 and the ']' at index 3, so the caller's
			// Substring(4) leaves "Value".
			return text.Length > 4 && text[0] == '[' && text[3] == ']';
		}

		private static string GetTargetLanguage(TranslationTextContainer container)
		{
			var lcid = container.LCID;
			switch (lcid)
			{
				case 1031:
					return "de";
				case 2057:
					return "en";
				case 1036:
					return "fr";
				case 1045:
					return "pl";
				case 1051:
					return "sk";
				default:
					throw new NotSupportedException(lcid + "");
			}
		}

		public void TranslateFilesWithIdleMode(params string[] files)
		{
			TimeSpan defaultSleepTimeout = TimeSpan.FromMinutes(60.0);

			foreach (var file in files)
			{
				// A failing file is retried after every hour-long sleep until it succeeds, and
				// only then does the next file start. Exceptions are not caught, so they end the
				// whole run.
				bool retry = false;
				do
				{
					bool filesTranslated = TranslateFile(file);

					if (filesTranslated == false)
					{
						Console.WriteLine(file + " konnte nicht übersetzt werden");
						DateTime restartTime = DateTime.Now.Add(defaultSleepTimeout);
						Console.WriteLine(string.Format("Sleep: {0} ~{1}", AF.Common.Tools.HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(defaultSleepTimeout), restartTime));

						System.Threading.Thread.Sleep(defaultSleepTimeout);
						retry = true;
						continue;
					}
					else
					{
						Console.WriteLine(file + " wurde übersetzt");
						retry = false;
						break;
					}
				} while (retry == true);
			}

			Console.WriteLine("Übersetzung fertig");
		}

		public abstract string TranslateText(string input, string sourceLanguage, string targetLanguage);

		protected abstract bool TranslateContainer(TranslationTextContainer container);
	}

	public class UpdateTranslationByCSV : AutoTranslationBase, IAutoTranslationWebService
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateTranslationByCSV));

		/// <summary>
		/// Sorted by Text, so when several rows match, FirstOrDefault takes the one whose Text
		/// comes first.
		/// </summary>
		private readonly List<TranslationTextContainer> _data;

		public UpdateTranslationByCSV(string sourceCsvFile)
		{
			CsvTranslationRepository csvLoader = new CsvTranslationRepository(sourceCsvFile);

			_data = csvLoader.LoadAll().OrderBy(x => x.Text).ToList();
		}

		private static readonly Dictionary<string, Dictionary<string, string>> _translationCache = new Dictionary<string, Dictionary<string, string>>();

		/// <summary>
		/// Both branches return the input, so the base class copies the German source into entries
		/// it considers untranslated.
		/// </summary>
		public override string TranslateText(string input, string sourceLanguage, string targetLanguage)
		{
			if (sourceLanguage == targetLanguage)
				return input;

			return input;
		}

		protected override bool TranslateContainer(TranslationTextContainer container)
		{
			var result = _data.FirstOrDefault(x => x.TextKey == container.TextKey && x.LCID == container.LCID);

			if (result == null && !string.IsNullOrWhiteSpace(container.Deutsch))
			{
				// The German-text fallback runs only when the key lookup fails and the container
				// has a non-blank Deutsch value, and it stays within the same LCID.
				result = _data.FirstOrDefault(x => x.Deutsch == container.Deutsch && x.LCID == container.LCID);
			}

			if (result != null)
			{   // found a result

				if (!string.IsNullOrWhiteSpace(result.Text))
				{
					if (container.Text != result.Text)
					{
						// The change is logged only when the previous text was blank.
						if (string.IsNullOrWhiteSpace(container.Text))
						{
							_log.InfoFormat("Change " + container.Text + " to " + result.Text);
						}
						container.Text = result.Text;
					}

					return true;
				}
				else
				{
					// An empty Text in the matching row is not copied; false lets the base class
					// go on with its own source selection.
					_log.WarnFormat("Found {0} but Text is empty!", result);
				}
			}

			return false;
		}
	}
}
