/*
 * Groups RecognitionSource values into categories and maps each value to a translated label, a
 * short symbol and a priority. Priorities come either from a fixed table or from the position in a
 * caller-supplied string array, which GetSources and GetDefaultOrderedRecognitionSource convert to
 * and from. CanOverrideValue uses such an ordered list to decide whether a new source may replace
 * the current one.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.Translation.Service;
using System.Linq;
using System;
using valreza.AF.Common;
using valreza.Translation;
using valreza.AF.Common.Recognition;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Presentation;
using valreza.AF.Common.Extensions;
using Ninject;

namespace valreza.CaptureThis.Common.Recognition
{
	public static class RecognitionSourceExtension
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(RecognitionSourceExtension));

		/// <summary>
		/// Only the two learning sources and Script count as needing recognition from the image;
		/// XmlTraining, which IsLearning accepts, does not.
		/// </summary>
		public static bool NeedsRecognitonFromImage(this RecognitionSource source)
		{
            switch (source)
            {
                case RecognitionSource.CloudLearning:
                case RecognitionSource.SupplierLearning:
                case RecognitionSource.Script:
                    return true;
                default:
                    return false;
            }
		}

        public static bool IsTrainingOrSafeSource(this RecognitionSource source)
        {
            return IsTraining(source) || IsSafeOrUser(source);
        }

        /// <summary>
        /// Same result as IsLearning, which includes XmlTraining.
        /// </summary>
        public static bool IsTraining(this RecognitionSource source)
        {
            return IsLearning(source);
        }

        public static bool IsLearning(this RecognitionSource source)
        {
            switch (source)
            {
                case RecognitionSource.CloudLearning:
                case RecognitionSource.SupplierLearning:
                case RecognitionSource.XmlTraining:
                    return true;
                default:
                    return false;
            }
        }

        public static bool IsNoSource(this RecognitionSource source)
        {
            switch (source)
            {
                case RecognitionSource.Unknown:
                case RecognitionSource.UnknownOld:
                case RecognitionSource.None:
                    return true;
                default:
                    return false;
            }
        }

        public static bool IsImport(this RecognitionSource source)
        {
            switch (source)
            {
                case RecognitionSource.Import:
                case RecognitionSource.SafeImport:
                    return true;
                default:
                    return false;
            }
        }

        public static bool IsDatabase(this RecognitionSource source)
        {
            switch (source)
            {
                case RecognitionSource.Database:
                case RecognitionSource.SafeDatabase:
                case RecognitionSource.DatabaseMasterdataExact:
                case RecognitionSource.DatabaseMasterdataFuzzy:
                case RecognitionSource.DatabaseKnowledgebaseExact:
                case RecognitionSource.DatabaseKnowledgebaseFuzzy:
                    return true;
                default:
                    return false;
            }
        }

        public static bool IsSafe(this RecognitionSource source)
        {
            switch (source)
			{
                case RecognitionSource.SafeDatabase:
                case RecognitionSource.SafeImport:
                    return true;
				default:
					return false;
			}
        }

        public static bool IsXmlRecognitionSource(this RecognitionSource source)
        {
            switch (source)
            {
                case RecognitionSource.XmlTraining:
                case RecognitionSource.XmlDefaultMapping:
                    return true;
                default:
                    return false;
            }
        }

        public static bool IsScriptOrCustomCode(this RecognitionSource source)
        {
            switch (source)
			{
                case RecognitionSource.Script:
                case RecognitionSource.XmlDefaultMapping:
					return true;
				default:
					return false;
			}
        }

		public static bool IsUser(this RecognitionSource source)
		{
			switch (source)
			{
				case RecognitionSource.Completion:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// True for SafeDatabase, SafeImport and Completion.
		/// </summary>
		public static bool IsSafeOrUser(this RecognitionSource source)
		{
			return IsSafe(source) || IsUser(source);
		}

        public static bool IsValidation(this RecognitionSource source)
        {
            switch (source)
            {
                case RecognitionSource.Calculation:
                case RecognitionSource.Validation:
                    return true;
                default:
                    return false;
            }
        }

		public static string GetDisplayName(this RecognitionSource recognitionSource)
		{
			string txt;
			// Resolves the translation service from the shared Ninject kernel. Without a service,
			// the raw enum name is returned for every source.
			var translationService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.TryGet<ITranslationService>();
			if (translationService == null)
			{
				txt = recognitionSource.ToString();
			}
			else
			{
				switch (recognitionSource)
				{
					case RecognitionSource.Script:
						txt = translationService.Translate(TranslationKeys.Freiform, TranslationKeys.Freiform);
						break;
					case RecognitionSource.CloudLearning:
						txt = translationService.Translate(TranslationKeys.DMSTraining, TranslationKeys.DMSTraining);
						break;
					case RecognitionSource.SupplierLearning:
						txt = translationService.Translate(TranslationKeys.Absendertraining, TranslationKeys.Absendertraining);
						break;
					case RecognitionSource.Lookups:
						txt = translationService.Translate(TranslationKeys.Wenn_Dann_Regel, TranslationKeys.Wenn_Dann_Regel);
						break;
					case RecognitionSource.BookingPeriodLogic:
						txt = translationService.Translate(TranslationKeys.Regelwerk, TranslationKeys.Regelwerk);
						break;
					case RecognitionSource.Calculation:
					case RecognitionSource.Validation:
						// Calculation and Validation share one label, for example "Validierung /
						// Berechnung" when the keys translate to themselves.
						var validation = translationService.Translate(TranslationKeys.Validierung, TranslationKeys.Validierung);
						var calculation = translationService.Translate(TranslationKeys.Berechnung, TranslationKeys.Berechnung);
						txt = (validation + " / " + calculation);
						break;
					case RecognitionSource.Import:
					case RecognitionSource.SafeImport:
						txt = translationService.Translate(TranslationKeys.Import, TranslationKeys.Import);
						break;
					case RecognitionSource.SafeDatabase:
					case RecognitionSource.Database:
						txt = translationService.Translate(TranslationKeys.Datenbank, TranslationKeys.Datenbank);
						break;
					case RecognitionSource.XmlDefaultMapping:
						txt = translationService.Translate(TranslationKeys.XmlFreiform, TranslationKeys.XmlFreiform);
						break;
					case RecognitionSource.XmlTraining:
						txt = translationService.Translate(TranslationKeys.XmlTraining, TranslationKeys.XmlTraining);
						break;
					case RecognitionSource.Completion:
						txt = translationService.Translate(TranslationKeys.Erfassung, TranslationKeys.Erfassung);
						break;
					// Any source not listed above is translated through its display-name
					// attribute. On a developer PC this is also logged so that missing explicit
					// cases show up.
					default:
						var enumName = recognitionSource.ToString();
						var type = typeof(RecognitionSource);
						txt = DisplayNameAttributeHelper.GetTranslatedName(type, enumName);
						if (DebugTools.IsDeveloperPC())
						{
							_log.Warn($"Used default Translation for {recognitionSource}: {enumName} to {txt}");
						}
						break;
				}
			}
			return txt;
		}

		public static string GetShortSymbol(this RecognitionSource recognitionSource, string defaultResult = "?")
		{
			//DO NOT TRANSLATE THESE VALUES
			switch (recognitionSource)
			{
				case RecognitionSource.Script:
					return "FF";
				case RecognitionSource.SupplierLearning:
                case RecognitionSource.CloudLearning:
					return "T";
				// Lookups and the two validation sources all share the symbol "R", so the symbol
				// alone cannot tell them apart.
				case RecognitionSource.Lookups:
					return "R";
				case RecognitionSource.Calculation:
				case RecognitionSource.Validation:
					return "R";
				case RecognitionSource.Import:
				case RecognitionSource.SafeImport:
					return "I";
				case RecognitionSource.SafeDatabase:
				case RecognitionSource.Database:
					return "D";
				case RecognitionSource.Completion:
					return "M";
				case RecognitionSource.XmlTraining:
					return "<T>";
				case RecognitionSource.XmlDefaultMapping:
					return "<FF>";
			}
			return defaultResult;
		}

		// Lower comes first 
		public static int GetPrioIndex(this RecognitionSource recognitionSource)
		{
			switch (recognitionSource)
			{
				case RecognitionSource.SafeImport:
					return 0;
				case RecognitionSource.SafeDatabase:
					return 10;
				case RecognitionSource.Completion:
					return 20;
				case RecognitionSource.Lookups:
					return 30;
				case RecognitionSource.BookingPeriodLogic:
					return 31;
				case RecognitionSource.Calculation:
					return 35;
				case RecognitionSource.Validation:
					return 40;
				case RecognitionSource.XmlTraining:
					return 50;
				case RecognitionSource.SupplierLearning:
					return 51;
                case RecognitionSource.CloudLearning:
					return 60;
				case RecognitionSource.Import:
					return 60;
				case RecognitionSource.Database:
					return 70;
				case RecognitionSource.XmlDefaultMapping:
					return 80;
				case RecognitionSource.Script:
					return 90;
			}
			return 99;
		}

        public static string[] GetDefaultOrderedRecognitionSource()
        {
            // OrderBy is stable, so sources with equal priority keep the order in which
            // Enum.GetValues returns them. Unlisted sources end up at the back together.
            var result = Enum.GetValues(typeof(RecognitionSource)).OfType<RecognitionSource>()
                .OrderBy(rs => rs.GetPrioIndex()).Select<RecognitionSource,string>(rs=>rs.ToString()).ToArray();
            return result;
        }

        /// <summary>
        /// With an empty array, the fixed table is used. Otherwise the result is the source's
        /// position in the array, for example 1 for Completion in ["SafeImport","Completion"]. A
        /// source that is not in the array gets 99.
        /// </summary>
        public static int GetPrioIndex(this RecognitionSource recognitionSource, string[] orderedRecognitionSources)
        {
            if (orderedRecognitionSources.Length == 0)
            {
                return GetPrioIndex(recognitionSource);
            }
            else
            {
                var result = Array.IndexOf(orderedRecognitionSources, recognitionSource.ToString());
                if (result == -1)
                    result = 99;
                return result;
            }
        }

        /// <summary>
        /// RecogntitionSource-Array aus Array von Strings erzeugen.
        /// </summary>
        /// <param name="priorityOrder"></param>
        /// <returns></returns>
		public static RecognitionSource[] GetSources(this string[] priorityOrder)
        {
            var sources = new RecognitionSource[priorityOrder.Length];
            for (int i = 0; i < priorityOrder.Length; i++)
            {
                var source = priorityOrder[i];
                // A name that fails to parse leaves the enum's zero value in that slot rather than
                // being skipped, so the returned array always has the input's length.
                Enum.TryParse(source, out RecognitionSource source1);
                sources[i] = source1;
            }
            return sources;
        }

        /// <summary>
        /// Liefert true, wenn der Newsource gegenüber der RecLogik-Priorität Vorrang hat.
        /// </summary>
        /// <param name="list"></param>
        /// <param name="currentSource"></param>
        /// <param name="newSource"></param>
        /// <returns></returns>
        public static bool? CanOverrideValue(this RecognitionSource[] list, RecognitionSource currentSource, RecognitionSource newSource)
        {
            if (list.Length == 0) return null;

            bool? result = null;
            foreach (var recSource in list)
            {
                if (recSource == currentSource)
                {
                    result = false;
                    break;
                }
                if (recSource == newSource)
                {
                    result = true;
                    break;
                }
            }
            return result;
        }
    }
}
