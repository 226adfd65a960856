/*
 * Declares line-item table recognition. Process takes a table id, table type, profile, fingerprint
 * ids, multi-page OCR and a document, and returns a LineItemDataTable. The service exposes
 * started/completed page events under the same delegate types that ILearningProcessor uses.
 */
using System.Collections.Generic;
using valreza.AF.Common.PageOcr;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices.Events;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition.LineItems;

namespace valreza.Learning.Core.IServices
{
    public interface ILineItemRecognitionService : IService
    {
        LineItemDataTable Process(int tableId, FieldtableType tableType, Profile profile, List<int> fingerprintIds, MultiPageResultReader multiPageResultReader, ManagerMode managerMode, RecognitionDocument document);

        void Cleanup();

        /// <summary>
        /// This needs an information container and a format container, which the two methods below
        /// build from trained line items. topBarrierBorder and bottomBarrierBorder are plain ints
        /// supplied by the caller.
        /// </summary>
        LearningRowContainer GetRowLearning(OcrLine line, SinglePageResultReader reader, List<TrainedLineItem> trainedLineItems, LineItemInformationContainer informationContainer, LineItemFormatContainer formatContainer, LineItemTable lineItemTable, int clientId, ToleranceSettings toleranceSettings,int topBarrierBorder, int bottomBarrierBorder);
        LineItemInformationContainer GetInformationContainer(List<TrainedLineItem> traindLineItems);
        LineItemFormatContainer GetFormatContainer(LineItemTable lineItemTable, List<TrainedLineItem> traindLineItems);

        event PageRecognitionCompletedEventHandler LineItemPageRecognitionCompleted;
        event PageRecognitionStartedEventHandler LineItemPageRecognitionStarted;
    }
}
