/*
 * Builds an ArticleData from a value row by reading named columns into its fields, and returns
 * null when the row is null. All reads run in one try block. If any read throws, the error is
 * logged and the partly filled object is still returned.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Validation.FactualCheck;

namespace valreza.Learning.Core.Services.Validation
{
    public class ArticleDataFromValueRowFactory : IArticleDataFromValueRowFactory
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ArticleDataFromValueRowFactory));

        /// <inheritdoc />
        [SuppressMessage("Ausnahmebehandlungsstrategie", "CA1031:Ausnahmetypen nicht abfangen",
            Justification = "<Ausstehend>")]
        public ArticleData CreateArticleDataFromValueRow(IValueRow valueRow)
        {
            // das ValueRow könnte auch null sein
            if (valueRow is null)
            {
                // A null row gives a null result rather than an empty ArticleData, so callers must
                // check for null.
                return null;
            }

            var result = new ArticleData(valueRow);

            // An exception stops the remaining reads. Fields set before the failing read keep
            // their values, and later fields keep their defaults.
            try
            {
                result.ArticleNumber1 = valueRow.TryGetRowData<string>(@"Artikelnummer1");
                result.ArticleNumber2 = valueRow.TryGetRowData<string>(@"Artikelnummer2");
                result.ArticleNumber3 = valueRow.TryGetRowData<string>(@"Artikelnummer3");

                // labeling.
                result.Description = valueRow.TryGetRowData<string>(@"Beschriftung", @"Bezeichnung");
                result.UnitPrice = valueRow.TryGetRowData<decimal?>(@"Einzelpreis Netto");

                result.ExternalClientNo = valueRow.TryGetRowData<string>(@"CompanyOrganizationalUnit3", @"Mandant");

                result.SenderNumber = valueRow.TryGetRowData<string>(@"Absender");

                // The user-defined fields fall back to an empty string when the lookup yields
                // null, unlike the article numbers, sender and price, which may stay null.
                result.UserDefined1 = valueRow.TryGetRowData<string>(InternalNameValueListColumnMapper.GetBenutzerdefiniert(1)) ?? "";
                result.UserDefined2 = valueRow.TryGetRowData<string>(InternalNameValueListColumnMapper.GetBenutzerdefiniert(2)) ?? "";
                result.UserDefined3 = valueRow.TryGetRowData<string>(InternalNameValueListColumnMapper.GetBenutzerdefiniert(3)) ?? "";
                result.UserDefined4 = valueRow.TryGetRowData<string>(InternalNameValueListColumnMapper.GetBenutzerdefiniert(4)) ?? "";
                result.UserDefined5 = valueRow.TryGetRowData<string>(InternalNameValueListColumnMapper.GetBenutzerdefiniert(5)) ?? "";
            }
            catch (Exception exception)
            {
                // The exception is only logged, not rethrown, so a failed read is invisible to the
                // caller except through missing field values.
                _log.Error(exception);
            }

            return result;
        }
    }
}
