/*
 * Turns recognition results into StatisticRowItem rows and resolves its services from the shared
 * Ninject kernel. Derived analyzers gather results and call Run. Run loads additional field
 * results, sorts by ArchiveId, fills in missing field names, converts each result and marks
 * whether recognition equals completion.
 */
namespace valreza.QualityAssurance.RecognitionRate
{
    using System.Collections.Generic;
    using System.Linq;

    using valreza.AF.Common;
    using valreza.AF.Common.Logging;
    using valreza.CaptureThis.Common.Recognition;
    using valreza.Learning.Core.IServices;

    using Ninject;

    public class FieldRecRateAnalyzerBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(FieldRecRateAnalyzerBase));

        private readonly IResultService _resultService;

        protected IResultService ResultService
        {
            get
            {
                return this._resultService;
            }
        }

        public FieldRecRateAnalyzerBase()
        {
            // Resolved once per instance in the constructor, so the kernel must be configured
            // before any analyzer is created.
            this._resultService = IoC_Kernel.Kernel.Instance.Get<IResultService>();
        }

        public List<StatisticRowItem> Run(List<RecognitionResult> results, string fileName)
        {
            // Called before sorting and conversion so that the loaded data is present when each
            // result is converted.
            this._resultService.LoadAdditionalFieldResults(results);

            IOrderedEnumerable<RecognitionResult> orderedResults = results.OrderBy(x => x.ArchiveId);
            var statisticRowItemList = new List<StatisticRowItem>();

            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();

            var converter = new StatisticRowItemConverter();

            foreach (RecognitionResult result in orderedResults)
            {
                _log.DebugFormat("Write {0}", result);

                // Only an empty or null FieldName triggers a lookup by FieldId, and the name is
                // written back into the result itself.
                if (string.IsNullOrEmpty(result.FieldName)) 
                    result.FieldName = fieldService.GetField(result.FieldId).Name;

                var statisticRowItem = converter.Convert(result, fileName);
                
                statisticRowItem.RecEqualsCompl = EqualAnalyzer.RecognitionEqualsCompletion(result, 0.10m);
                statisticRowItemList.Add(statisticRowItem);
            }

            return statisticRowItemList;
        }
    }
}
