/*
 * Shared helpers for health-monitor email builders that build localized text for the mail body.
 * Each helper resolves the translation service from the global Ninject kernel on every call and
 * fills a translated format string. The nested constants are HTML comment markers that a derived
 * builder swaps for content in its template, so any marker left in place does not show in the
 * rendered mail.
 */
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.Learning.Domain.ValueObjects.Workflow;
using valreza.Translation;
using valreza.Translation.Service;
using Ninject;
using System;

namespace valreza.Learning.Core.Services.HealthMonitor
{
    public abstract class HealthMonitorEmailBuilderBase
    {
        /// <summary>
        /// Passes the PRODUCTNAME marker as argument {0}, so wherever the translated hint has {0}
        /// the returned text still holds that marker.
        /// </summary>
        protected string GetAutomaticMailHint()
        {
            var translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
            var myString = translationService.Translate(TranslationKeys.AUTOMATIC_EMAIL_HINT);
            return String.Format(myString, TEXT_PLACEHOLDER.PRODUCTNAME);
        }

        protected string GetDocumentListinfo(int count)
        {
            var dt = DateTime.Now;
            var translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
            // A count of exactly 1 picks the singular key, and any other count, including 0, picks
            // the plural. For example, 3 gives the plural text with 3 as {0}.
            var key = count == 1 ? TranslationKeys.EMAIL_DOCUMENT_COUNT_ON_DATE : TranslationKeys.EMAIL_DOCUMENTS_COUNT_ON_DATE;
            var myString = translationService.Translate(key);
            // The arguments are {0} for the count, {1} for the current local time and {2} for
            // today's date, both in short current-culture formats.
            var result = String.Format(myString, count, dt.ToShortTimeString(), dt.Date.ToShortDateString());
            return result;
        }

        #region fields
        private static readonly ILog _log = LogManager.GetLogger(typeof(HealthMonitorEmailBuilderBase));

        public class TEXT_PLACEHOLDER
        {
            public const string LISTINFO = "<!-- LISTINFO -->";
            public const string CAPTION = "<!-- CAPTION -->";
            public const string MESSAGE = "<!-- MESSAGE -->";
            public const string MAINTABLE = "<!-- MAINTABLE -->";
            public const string MACHINEINFO = "<!-- MACHINEINFO -->";
            public const string AUTOMAILINFO = "<!-- AUTOMAILINFO -->";
            public const string PRODUCTNAME = "<!-- PRODUCTNAME -->";
            public const string SUPPORTMAIL = "<!-- SUPPORTMAIL -->";
        }
        #endregion
    }
}
