using System.Linq;
using System.Text.RegularExpressions;
using valreza.AF.Common;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.IServices.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;
using Ninject;

namespace valreza.Learning.Core.Services
{
    /// <summary>
    /// Builds texts (export file names, barcode parts, field texts) from a configuration string
    /// whose "{name}" or "{name:format}" placeholders are resolved by an <see cref="IGetFieldText"/>.
    /// </summary>
    public class FieldTextBuilder : IFieldTextBuilder
    {
        private static readonly Regex PlaceholderRegex = new Regex(@"\{([^{}]+)\}");

        /// <summary>
        /// Unresolved placeholders become empty; a linked line item cell's row is searched first.
        /// </summary>
        public string CreateText(string config, IGetFieldText data, LineItemDataCell linkedDataCell = null)
        {
            if (string.IsNullOrEmpty(config) || data == null)
                return config ?? string.Empty;
            return PlaceholderRegex.Replace(config, match => GetText(match.Groups[1].Value, data, linkedDataCell) ?? string.Empty);
        }

        /// <summary>
        /// Unresolved placeholders stay in the text and are logged as a warning for the document.
        /// </summary>
        public string SolveTextForPlaceholders(string text, IGetFieldText data, ILogService logService)
        {
            if (string.IsNullOrEmpty(text) || data == null)
                return text;
            return PlaceholderRegex.Replace(text, match =>
            {
                var value = GetText(match.Groups[1].Value, data, null);
                if (value != null)
                    return value;
                logService?.WriteLog(data, "Placeholder " + match.Value + " could not be solved", LogStates.Warning);
                return match.Value;
            });
        }

        /// <summary>
        /// Solves the placeholders in the texts of the document's final results.
        /// </summary>
        public void SolveTextForPlaceholders(RecognitionDocument recognitionDocument)
        {
            var data = new RecognitionDocumentGetFieldTextAdapter(recognitionDocument);
            var logService = IoC_Kernel.Kernel.Instance.TryGet<ILogService>();
            foreach (var result in recognitionDocument.Results.Values.Where(x => x.Text != null && x.Text.Contains("{")).ToList())
            {
                var text = SolveTextForPlaceholders(result.Text, data, logService);
                if (text == result.Text)
                    continue;
                result.Set(text, result.InternalValue is string ? text : result.InternalValue);
            }
        }

        private static string GetText(string key, IGetFieldText data, LineItemDataCell linkedDataCell)
        {
            var rowCell = linkedDataCell?.ParentRow?.LinkedDataCells
                .FirstOrDefault(x => x.FieldName == key || x.InternalNameOfField == key);
            if (rowCell != null)
                return rowCell.Text;
            return data.GetText(key);
        }
    }
}
