/*
 * Builds a LearningRowContainer from one OcrLine on a single page, using line-item information,
 * format, table, client id and ToleranceSettings; GetRowLearning4MultipageRows takes further row
 * context.
 */
using System.Collections.Generic;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.Recognition.LineItems;

namespace valreza.Learning.Core.Services.LineItems.Recognition
{
    public interface ILearningRowFinder
    {
        LearningRowContainer GetRowLearning(OcrLine line, SinglePageResultReader reader, List<TrainedLineItem> trainedLineItems, LineItemInformationContainer informationContainer, LineItemFormatContainer formatContainer, LineItemTable lineItemTable, int clientId, ToleranceSettings toleranceSettings);

        /// <summary>
        /// Works from one TrainedLineItem instead of a list, and adds the foundOcrItems list, a
        /// reference OcrItem, a LearningRowResult2 and an int topBarrierBorder.
        /// </summary>
        LearningRowContainer GetRowLearning4MultipageRows(OcrLine line, SinglePageResultReader reader, LineItemInformationContainer informationContainer, LineItemFormatContainer formatContainer, LineItemTable lineItemTable, int clientId, List<OcrItem> foundOcrItems, TrainedLineItem trainedLineItem, OcrItem referenceItem, LearningRowResult2 learningRowResult, int topBarrierBorder, ToleranceSettings toleranceSettings);
    }
}
