/*
 * Stores TrainedLineItem propositions and reads them back per archive id; the statistic-based run
 * works on a whole RecognitionDocument.
 */
using System.Collections.Generic;
using valreza.AF.Core.Services;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Learning.Core.IServices;

public interface ITrainedLineItemPropositionService : IService
{
    void Insert(TrainedLineItem trainedLineItem);
    void Delete(TrainedLineItem trainedLineItem);
    /// <summary>
    /// withoutFormats defaults to false here, and calls made through this interface use that
    /// default whatever the implementation declares.
    /// </summary>
    void Update(TrainedLineItem trainedLineItem, bool withoutFormats = false);

    void RunTrainedLineItemPropositionFromStatistic(RecognitionDocument recognitionDocument);

    List<TrainedLineItem> GetTrainedLineItemPropositions(string archiveId);
}
