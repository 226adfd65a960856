/*
 * Builds a multi-line text report describing one recognition result, for developers inspecting
 * field recognition. The public method first writes the properties every result has. It then adds
 * blocks for an internal value that is a value row, and for results that are document fields,
 * recognition results or line-item data cells. Some labels are looked up through the injected
 * translation service and the rest are fixed text. Lines are accumulated in a StringBuilder and
 * returned as one string, and nothing but the service is kept between calls.
 */
namespace valreza.Completion.DocumentMonitor.Support
{
    using valreza.CaptureThis.Common.Extensions;
    using valreza.CaptureThis.Common.Recognition;
    using valreza.CaptureThis.Common.Recognition.LineItems;
    using valreza.Translation;
    using valreza.Translation.Service;
    using valreza.Workflow.Core;
    using System;
    using System.Linq;
    using System.Text;

    public class SimpleRecognitionResultForDevPrinter
    {
        /// <summary>
        /// The only state: it supplies the localized labels for field name, text, value, type,
        /// page, region, alternatives and the table revision formats.
        /// </summary>
        private readonly ITranslationService _translationService;

        public SimpleRecognitionResultForDevPrinter(ITranslationService translationService)
        {
            _translationService = translationService;
        }

        /// <summary>
        /// Returns the whole report, in fixed order: common properties, value details, validity,
        /// source and location, type-specific blocks, then recognition date and time.
        /// </summary>
        public string CreateDocumentFieldDetailInfo(ISimpleRecognitionResult result)
        {
            StringBuilder infos = new StringBuilder();

            // Prefix for each row-data entry, matching the tab written literally on the other
            // value-row lines.
            const string space = "\t";
            string fieldname = _translationService.Translate(TranslationKeys.Feldname) + ": ";
            infos.AppendLine(fieldname + result.FieldName);
            infos.AppendLine("InternalNameOfField: '" + result.InternalNameOfField + "'");
            string text = _translationService.Translate(TranslationKeys.Text) + ": ";
            infos.AppendLine(text + $"'{result.Text}'");

            string value = _translationService.Translate(TranslationKeys.Wert) + ": ";
            infos.AppendLine(value + $"'{result.InternalValue}'");
            // The value line above is always written; interpolating a null value gives empty
            // quotes. The type and value-row details follow only for a non-null value.
            if (result.InternalValue != null)
            {
                string type = _translationService.Translate(TranslationKeys.Typ) + ": ";
                infos.AppendLine(type + result.InternalValue.GetType());

                var valueRow = result.InternalValue as IValueRow;
                if (valueRow != null)
                {
                    infos.AppendLine("ValueRow:");
                    infos.AppendLine("\tId: " + valueRow.Id);
                    infos.AppendLine("\tKey: '" + valueRow.Key + "'");
                    infos.AppendLine("\tDisplayValue: '" + valueRow.DisplayValue + "'");
                    infos.AppendLine("\tText: '" + valueRow.Text + "'");
                    infos.AppendLine($"\tValue: '{valueRow.Value}'");
                    infos.AppendLine("\tExportwert: '" + valueRow.ExportValue + "'");
                    infos.AppendLine($"\tIsDummy: {valueRow.IsDummy}");

                    // Sorting by key keeps the column order of the output stable whatever order
                    // the row data yields.
                    foreach (var kvp in valueRow.RowData.OrderBy(x => x.Key))
                    {
                        string s = kvp.Value.ToStringByDefaultFormat();
                        // A null cell value has no type, so the entry ends with "(N/A)"; otherwise
                        // the runtime type name is shown, e.g. "(System.Decimal)".
                        Type valueType = kvp.Value?.GetType() ?? null;
                        string valueTypeName = valueType != null ? valueType.ToString() : "N/A";
                        infos.AppendLine(space + kvp.Key + ": '" + s + "' (" + valueTypeName + ")");
                    }
                }
            }
            infos.AppendLine($"ValidityState: {result.Validity}");
            // When Validity is null, this line ends right after the label, and the state line
            // above shows nothing after its colon.
            infos.AppendLine("ValidityText: " + (result.Validity?.Message ?? String.Empty));

            infos.AppendLine($"RecognitionSource: {result.RecognitionSource}");
            // Page is shown only when positive; zero or negative page numbers are left out.
            if (result.Page > 0)
            {
                string page = _translationService.Translate(TranslationKeys.Seite) + ": ";
                infos.AppendLine(page + result.Page);
            }
            if (!result.Region.IsEmpty)
            {
                string region = _translationService.Translate(TranslationKeys.Region) + ": ";
                infos.AppendLine(region + result.Region);
            }

            // The three type checks below are separate, so a result that is an instance of more
            // than one type gets each matching block.
            var dfResult = result as DocumentField;
            if (dfResult != null)
            {
                if (dfResult.Alternatives.Any())
                {
                    string alternatives = _translationService.Translate(TranslationKeys.Alternativen) + ": ";
                    infos.AppendLine(alternatives);
                    // Only the text of each alternative is written, one per line, directly under
                    // the translated heading.
                    foreach (DocumentField alternative in dfResult.Alternatives)
                    {
                        infos.AppendLine(alternative.Text);
                    }
                }
                if (dfResult.LearningFieldId > 0)
                {
                    infos.AppendLine($"LearningFieldId: {dfResult.LearningFieldId}");
                }
            }

            var UResult = result as RecognitionResult;
            if (UResult != null)
            {
                if (UResult.LearningFieldId > 0)
                {
                    infos.AppendFormat("LearningFieldId: {0}{1}", UResult.LearningFieldId, Environment.NewLine);
                }
                // With no lookup view result, the null-conditional yields null, the lifted
                // comparison is false and the line is skipped.
                if (UResult.LookupViewResult?.LookupRuleId > 0)
                {
                    infos.AppendFormat("LookupRuleId: {0}{1}", UResult.LookupViewResult?.LookupRuleId, Environment.NewLine);
                }
            }

            var dataCellResult = result as LineItemDataCell;
            if (dataCellResult != null)
            {
                if (dataCellResult.RecognitionResult != null
                    && dataCellResult.RecognitionResult.LearningFieldId > 0)
                {
                    infos.AppendFormat("LearningFieldId: {0}{1}", 
                        dataCellResult.RecognitionResult.LearningFieldId, Environment.NewLine);
                }
                if (dataCellResult.LookupViewResult?.LookupRuleId > 0)
                {
                    infos.AppendFormat("LookupRuleId: {0}{1}", dataCellResult.LookupViewResult?.LookupRuleId, Environment.NewLine);
                }
                // Rectangle.Empty has zero position and size, so only a real original region is
                // reported.
                if (dataCellResult.OriginalRegion != System.Drawing.Rectangle.Empty)
                {
                    infos.AppendFormat("OriginalRegion: {0}{1}", dataCellResult.OriginalRegion, Environment.NewLine);
                }
                // Only non-default recognition types are shown; cells recognized as FieldValue
                // omit this line.
                if (dataCellResult.RecognitionType != valreza.CaptureThis.Common.Recognition.RecognitionType.FieldValue)
                {
                    infos.AppendFormat("RecognitionType: {0}{1}", dataCellResult.RecognitionType, Environment.NewLine);
                }
                infos.AppendFormat("Line: {0}{1}", dataCellResult.Line, Environment.NewLine);
                if (dataCellResult.DataTable != null)
                {
                    // The translated text is used as the format string, with {0} taking the
                    // revision and {1} the newline. It may reference only those two indexes, or
                    // AppendFormat throws a FormatException.
                    string revision = _translationService.Translate(TranslationKeys.Revision_Tabelle);
                    infos.AppendFormat(revision, dataCellResult.DataTable.Revision, Environment.NewLine);
                    string revisionValidation = _translationService.Translate(TranslationKeys.Revision_Tabelle_Validierung);
                    infos.AppendFormat(revisionValidation, dataCellResult.DataTable.ValidationRevision, Environment.NewLine);
                }
            }
            // The same timestamp is split over two lines: a two-digit year, month and day here,
            // then 24-hour time with milliseconds.
            infos.AppendFormat("RecognitionDate: {0:yy-MM-dd}{1}", result.RecognitionDate, Environment.NewLine);
            infos.AppendFormat("RecognitionTime: {0:HH:mm:ss.fff}{1}", result.RecognitionDate, Environment.NewLine);

            string infostring = infos.ToString();
            return infostring;
        }
    }
}
