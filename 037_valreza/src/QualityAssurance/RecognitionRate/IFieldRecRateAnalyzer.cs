/*
 * Contract producing StatisticRowItem lists from a file name, message ids, a date range, or
 * recognition results with a file name.
 */
using System;
using System.Collections.Generic;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.QualityAssurance.RecognitionRate
{
    public interface IFieldRecRateAnalyzer
    {
        List<StatisticRowItem> Run(string fileName);

        List<StatisticRowItem> Run(List<string> messageIds);

        List<StatisticRowItem> Run(DateTime begin, DateTime end);

        List<StatisticRowItem> Run(List<RecognitionResult> results, string fileName);
    }
} 
