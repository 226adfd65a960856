/*
 * Produces StatisticRowItem lists from one RecognitionDocument that already carries both
 * recognized and completion values. Tables are handed to LineItemRecRateAnalyzer, which converts
 * them cell by cell. Each header field becomes one row whose match flag comes from
 * RecognitionEqualsCompletion. When that flag is false and the constructor set a field service,
 * both values are reparsed with the display format for the document's doctype and the flag is read
 * again.
 */
using System.Collections.Generic;
using System.Linq;
using Ninject;
using valreza.AF.Common;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Data;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.FieldBehaviour;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.QualityAssurance.RecognitionRate
{
    public class StatisticRowItemCollectorFromSingleRecDocument
    {
        /// <summary>
        /// Only the connection-string constructor sets this; with the parameterless constructor it
        /// stays null and the reparse step is skipped.
        /// </summary>
        private readonly IFieldService _fieldService;
        private readonly LineItemRecRateAnalyzer _lineItemRecRateAnalyzer = new LineItemRecRateAnalyzer();

        private readonly StatisticRowItemConverter _statisticRowItemConverter = new StatisticRowItemConverter();

        public StatisticRowItemCollectorFromSingleRecDocument()
        {
        }

        /// <summary>
        /// Sets up the kernel's shared IDBConnectionFactory with the given string before resolving
        /// the field service.
        /// </summary>
        public StatisticRowItemCollectorFromSingleRecDocument(string connectionStringForLT)
        {
            IDBConnectionFactory instance = IoC_Kernel.Kernel.Instance.Get<IDBConnectionFactory>();
            instance.Setup(connectionStringForLT);
            _fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
        }

        /// <summary>
        /// Collects the RecInformations from the DataSet into StatisticRowItems
        /// </summary>
        /// <returns>Collected RecognitionValues</returns>
        public List<StatisticRowItem> Run(RecognitionDocument recognitionDocument)
        {
            // Table rows come before field rows in the returned list.
            var statisticRowItems = new List<StatisticRowItem>();
            CollectTables(recognitionDocument, statisticRowItems);
            CollectFields(recognitionDocument, statisticRowItems);
            return statisticRowItems;
        }

        private void CollectTables(RecognitionDocument recognitionDocument, List<StatisticRowItem> statisticRowItems)
        {
            foreach (LineItemDataTable dataTableFromRec in recognitionDocument.DataTables)
            {
                // Uses the single-table Run, so each cell's match flag comes from its own
                // recognition result, with no reference table involved.
                var tmpStatisticRowItem =
                    _lineItemRecRateAnalyzer.Run(recognitionDocument.ArchiveId, dataTableFromRec);

                statisticRowItems.AddRange(tmpStatisticRowItem);
            }
        }

        private void CollectFields(RecognitionDocument recognitionDocument, List<StatisticRowItem> statisticRowItems)
        {
            // This locally resolved service is used only for the doctype lookup; the per-field
            // lookup below uses the field stored by the constructor.
            IFieldService fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            ICompletionFieldBehaviorService completionFieldBehaviorService =
                IoC_Kernel.Kernel.Instance.Get<ICompletionFieldBehaviorService>();

            // The doctype is read once from the result named "Dokumenttyp", and its DoctypeId is
            // applied to every field of the document.
            var doctypeResult = recognitionDocument.GetFinalResult("Dokumenttyp");
            valreza.Learning.Domain.Entities.Recognition.Field doctypeField =
                fieldService.GetDoctypeField(doctypeResult.FieldId);

            foreach (RecognitionResult recField in recognitionDocument.Results.Values)
            {
                StatisticRowItem statisticRowItem = _statisticRowItemConverter.Convert(recField, 
                    recognitionDocument.OriginalFileName);
                statisticRowItem.ArchiveId = recognitionDocument.ArchiveId;
                // The flag is first taken from the result itself, without any parsing.
                statisticRowItem.RecEqualsCompl = statisticRowItem.RecEqualsCompl = recField.RecognitionEqualsCompletion;

                if (!statisticRowItem.RecEqualsCompl && _fieldService != null)
                {
                    // Looked up by field name, unlike the two-document collector, which looks
                    // fields up by id.
                    valreza.Learning.Domain.Entities.Recognition.Field tmpField = _fieldService.GetField(recField.FieldName);
                    DoctypeDisplaySettingContainer tmpFieldSettingContainer =
                        completionFieldBehaviorService.GetSettingContainer(tmpField.Id);
                    Format displayFormat = tmpFieldSettingContainer[doctypeField.DoctypeId].DisplayFormat;

                    if (displayFormat != null && displayFormat.FormatProvider != null)
                    {
                        // Both values are overwritten with parsed text, replacing any existing
                        // internal values, so the flag read below reflects the parsed form.
                        recField.InternalValue = displayFormat.FormatProvider.Parse(recField.Text);
                        recField.CompletionInternalValue = displayFormat.FormatProvider.Parse(recField.CompletionText);

                        statisticRowItem.RecEqualsCompl = recField.RecognitionEqualsCompletion;
                    }
                    else
                    {
                        // Without a usable format the flag is read again with unchanged inputs.
                        statisticRowItem.RecEqualsCompl = recField.RecognitionEqualsCompletion;
                    }
                }

                statisticRowItems.Add(statisticRowItem);
            }

        }
    }
}
