/*
 * Turns a RuleStatus into user-facing text by looking up one translation key per status through a
 * translation service fetched once from the IoC kernel.
 */
using System;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.Translation;
using valreza.Translation.Service;

namespace valreza.Learning.Domain.Entities.Lookup
{
    public static class LookupRuleStatusExtensions
    {
        /// <summary>
        /// Fetched during type initialization, so ITranslationService must be registered before
        /// first use, or every call fails with a type initialization error.
        /// </summary>
        private static readonly ITranslationService _translationService = Kernel.Instance.Get<ITranslationService>();

        public static string GetTranslatedName(this RuleStatus status)
        {
            switch (status)
            {
                case RuleStatus.Undefined:
                    return _translationService.Translate(TranslationKeys.RuleStatus_Undefiniert);
                case RuleStatus.Active:
                    return _translationService.Translate(TranslationKeys.RuleStatus_Aktiv);
                case RuleStatus.Inactive:
                    return _translationService.Translate(TranslationKeys.RuleStatus_Deaktiviert);
                case RuleStatus.Error:
                    return _translationService.Translate(TranslationKeys.RuleStatus_Fehlerhaft);
                // Values outside the four named cases throw, and the translated Status text
                // becomes the exception's parameter name.
                default:
                    throw new ArgumentOutOfRangeException(_translationService.Translate(TranslationKeys.Status));
            }
        }
    }
}
