/*
 * Gathers results from merged recognition documents rather than from the result service and feeds
 * them to the base Run. Documents come either all at once or one per message id; the date range
 * overload is not supported and throws.
 */
namespace valreza.QualityAssurance.RecognitionRate
{
    using System;
    using System.Collections.Generic;

    using valreza.CaptureThis.Common.Recognition;
    using valreza.Learning.Core.IServices;
    using valreza.Learning.Domain.ValueObjects.Recognition;

    using Ninject;

    public class FieldRecRateAnalyzerV2 : FieldRecRateAnalyzerBase, IFieldRecRateAnalyzer
    {
        private readonly IRecognitionDocumentService _recognitionDocumentService;

        public FieldRecRateAnalyzerV2()
        {
            this._recognitionDocumentService = AF.Common.IoC_Kernel.Kernel.Instance.Get<IRecognitionDocumentService>();
        }

        public List<StatisticRowItem> Run(string fileName)
        {
            // Every merged document is loaded and the values of its Results dictionary are
            // flattened into one list; the given fileName is passed through to each row.
            List<RecognitionDocument> documents = this._recognitionDocumentService.GetAll(RecognitionSource.Merged);

            var results = new List<RecognitionResult>();
            foreach (RecognitionDocument document in documents)
            {
                results.AddRange(document.Results.Values);
            }

            return this.Run(results, fileName);
        }

        public List<StatisticRowItem> Run(List<string> messageIds)
        {
            var results = new List<RecognitionResult>();
            foreach (string messageId in messageIds)
            {
                // Each message id is looked up as an archive id, and one document per id is
                // expected.
                RecognitionDocument doc = this._recognitionDocumentService.GetByArchiveId(
                    messageId,
                    RecognitionSource.Merged);

                results.AddRange(doc.Results.Values);
            }

            return this.Run(results, string.Empty);
        }

        public List<StatisticRowItem> Run(DateTime begin, DateTime end)
        {
            throw new NotSupportedException();
        }
    }
}
