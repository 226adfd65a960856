/*
 * Builds StatisticRowItem lists by comparing a completed reference RecognitionDocument with a
 * recognized one. Run handles tables first, passing each reference table and the recognized table
 * of the same name to LineItemRecRateAnalyzer. It then handles header fields one by one, matching
 * them by field name. Before any comparison, reference values are copied from their completion
 * properties into Text and InternalValue, which changes the caller's reference document in place.
 * Field pairs are normalized and compared with a 0.1 tolerance; a failed comparison is retried
 * after parsing with the field's doctype-specific display format.
 */
using System.Collections.Generic;
using System.Linq;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Data;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.Services.Recognition;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.FieldBehaviour;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.QualityAssurance.RecognitionRate
{
    public class StatisticRowItemCollectorFromRecDocument
    {
        /// <summary>
        /// One analyzer and one converter are kept per collector and reused for every table and
        /// field.
        /// </summary>
        private readonly LineItemRecRateAnalyzer _lineItemRecRateAnalyzer = new LineItemRecRateAnalyzer();

        private readonly StatisticRowItemConverter _statisticRowItemConverter = new StatisticRowItemConverter();
        /// <summary>
        /// Set by the constructors, but reassigned from the kernel at the start of every
        /// CollectFields call.
        /// </summary>
        private IFieldService _fieldService;
        private static readonly ILog _log = LogManager.GetLogger(typeof(StatisticRowItemCollectorFromRecDocument));

        public StatisticRowItemCollectorFromRecDocument()
        {
        }

        /// <summary>
        /// Sets up the kernel's shared IDBConnectionFactory with the given connection string before
        /// resolving the field service; every other user of that factory sees this setup.
        /// </summary>
        public StatisticRowItemCollectorFromRecDocument(string connectionStringForLT)
        {
            IDBConnectionFactory instance = IoC_Kernel.Kernel.Instance.Get<IDBConnectionFactory>();
            instance.Setup(connectionStringForLT);
            _fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
        }

        /// <summary>
        /// Requires the kernel's connection factory to be set up already and throws
        /// OperationCanceledException otherwise.
        /// </summary>
        public StatisticRowItemCollectorFromRecDocument(ICIService ciService, IFieldService fieldService)
        {
            if (ciService == null)
            {
                throw new System.ArgumentNullException(nameof(ciService));
            }

            if (fieldService == null)
            {
                throw new System.ArgumentNullException(nameof(fieldService));
            }

            if (!IoC_Kernel.Kernel.Instance.Get<IDBConnectionFactory>().IsSetup)
            {
                throw new System.OperationCanceledException("IDBConnectionFactory musst be Setup in Kernel");
            }

            _fieldService = fieldService;
        }

        /// <summary>
        /// Collects the RecInformations from the DataSet into StatisticRowItems
        /// </summary>
        /// <returns>Collected RecognitionValues</returns>
        public List<StatisticRowItem> Run(RecognitionDocument completedData, RecognitionDocument recData)
        {
            if (completedData == null)
            {
                throw new System.ArgumentNullException(nameof(completedData));
            }

            if (recData == null)
            {
                throw new System.ArgumentNullException(nameof(recData));
            }

            // Tables are collected before fields, so line-item rows come first in the returned
            // list.
            var statisticRowItems = new List<StatisticRowItem>();
            CollectTables(completedData, recData, statisticRowItems);
            CollectFields(completedData, recData, statisticRowItems);
            return statisticRowItems;
        }

        private void CollectTables(RecognitionDocument referenceData, RecognitionDocument recognitionData,
            List<StatisticRowItem> statisticRowItems)
        {
            if (referenceData == null) throw new System.ArgumentNullException(nameof(referenceData));
            if (recognitionData == null) throw new System.ArgumentNullException(nameof(recognitionData));
            if (statisticRowItems == null) throw new System.ArgumentNullException(nameof(statisticRowItems));

            // Only reference tables are iterated, so a recognized table with no reference
            // counterpart produces no rows.
            foreach (LineItemDataTable dataTableFromComp in referenceData.DataTables)
            {
                // Copies completion values into the recognition properties in place, so the QS
                // compares the completed values against the recognized table.
                MoveCompletionValuesToRecProperty(dataTableFromComp);
                // Yields null when the recognized document has no table with the same name; that
                // null is passed on to the analyzer unchanged.
                LineItemDataTable lineItemDataTable =
                    recognitionData.DataTables.FirstOrDefault(t => t.TableName == dataTableFromComp.TableName);

                var tmpStatisticRowItem =
                    _lineItemRecRateAnalyzer.Run(referenceData.ArchiveId, dataTableFromComp, lineItemDataTable);

                statisticRowItems.AddRange(tmpStatisticRowItem);
            }
        }

        /// <summary>
        /// Walks every cell of every row and skips cells without a RecognitionResult.
        /// </summary>
        private void MoveCompletionValuesToRecProperty(LineItemDataTable completedData)
        {
            foreach (LineItemDataRow dataRow in completedData)
            {
                foreach (LineItemDataCell cell in dataRow)
                {
                    RecognitionResult recognitionResult = cell.RecognitionResult;
                    if (recognitionResult != null)
                    {
                        MoveCompletionValuesToRecProperty(recognitionResult);
                    }
                }
            }
        }

        /// <summary>
        /// After this call Text equals CompletionText and InternalValue equals
        /// CompletionInternalValue, so later code can compare the reference result as if it were a
        /// recognized one.
        /// </summary>
        private void MoveCompletionValuesToRecProperty(RecognitionResult recognitionResult)
        {
            recognitionResult.InternalValue = recognitionResult.CompletionInternalValue;
            recognitionResult.Text = recognitionResult.CompletionText;
        }

        private void CollectFields(RecognitionDocument referenceData, RecognitionDocument recognitionData,
            List<StatisticRowItem> statisticRowItems)
        {
            // Resolved on each call, replacing whatever the constructor stored.
            _fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            ICompletionFieldBehaviorService completionFieldBehaviorService =
                IoC_Kernel.Kernel.Instance.Get<ICompletionFieldBehaviorService>();

            foreach (RecognitionResult compField in referenceData.Results.Values)
            {
                // Done before Convert, so CompletedText and the provisional RecognizedText both
                // hold the completion text; RecognizedText is replaced further down.
                MoveCompletionValuesToRecProperty(compField);
                StatisticRowItem statisticRowItem =
                    _statisticRowItemConverter.Convert(compField, referenceData.OriginalFileName);
                statisticRowItem.ArchiveId = referenceData.ArchiveId;
                statisticRowItem.CompletedText = compField.Text;

                // Takes the first recognized result with the same field name; any later duplicates
                // are ignored.
                RecognitionResult recField = recognitionData.Results.Values.FirstOrDefault(f =>
                    f.FieldName == compField.FieldName);

                if (recField != null)
                {
                    // Looked up by the reference result's FieldId; a null result is checked for
                    // only on the retry path below.
                    var tmpField = _fieldService.GetField(compField.FieldId);

                    // Both results go through the same normalizer, with the reference result as
                    // the third argument, so they are compared in a common form.
                    VehicleFieldNormalizer.Normalize(recField, tmpField, compField);
                    VehicleFieldNormalizer.Normalize(compField, tmpField, compField);

                    statisticRowItem.Validity = recField.Validity;
                    statisticRowItem.RecognitionSource = recField.RecognitionSource;
                    statisticRowItem.LearningFieldId = recField.LearningFieldId;
                    statisticRowItem.FieldTableCloudId = recField.FieldTableCloudId;
                    statisticRowItem.RecognizedText = recField.Text;
                    // First comparison, with a tolerance of 0.1 passed as a decimal.
                    statisticRowItem.RecEqualsCompl = EqualAnalyzer.RecognitionEquals(compField, recField, 0.1m);

                    // The second pass, with its doctype lookup and parsing, runs only when the
                    // first comparison fails.
                    if (!statisticRowItem.RecEqualsCompl && _fieldService != null)
                    {
                        if (tmpField != null)
                        {
                            // A doctype id of zero or below skips the retry and keeps the failed
                            // result.
                            int doctypeId = new DoctypeForRecResultCollector().GetDoctypeIdForRecField(recognitionData, recField);
                            if (doctypeId > 0)
                            {
                                DoctypeDisplaySettingContainer tmpFieldSettingContainer =
                                    completionFieldBehaviorService.GetSettingContainer(tmpField.Id);
                                // Display settings are stored per doctype, so the same field can
                                // parse differently for different document types.
                                Format displayFormat = tmpFieldSettingContainer[doctypeId].DisplayFormat;

                                if (displayFormat != null && displayFormat.FormatProvider != null)
                                {
                                    // Only missing internal values are parsed from the text;
                                    // values already present are kept.
                                    if (compField.InternalValue == null)
                                        compField.InternalValue = displayFormat.FormatProvider.Parse(compField.Text);
                                    if (recField.InternalValue == null)
                                        recField.InternalValue = displayFormat.FormatProvider.Parse(recField.Text);
                                }
                                // Recompared whenever a doctype was found, even if no format
                                // provider was available to parse anything.
                                statisticRowItem.RecEqualsCompl = EqualAnalyzer.RecognitionEquals(compField, recField, 0.1m);
                            }
                        }
                        else
                        {
                            _log.WarnFormat("Feld mit den Namen: '{0}' wurde nicht gefunden!", compField.FieldName);
                        }
                    }
                }
                else
                {
                    // Without a recognized counterpart, a field counts as matched only if its
                    // completed text is empty. For example, null or "  " gives true, while "12"
                    // gives false.
                    statisticRowItem.RecEqualsCompl = compField.Text == null || string.IsNullOrEmpty(compField.Text.Trim());
                    statisticRowItem.RecognizedText = string.Empty;
                }

                // Every reference field yields exactly one row, whether it matched or not.
                statisticRowItems.Add(statisticRowItem);
            }
        }
    }
}
