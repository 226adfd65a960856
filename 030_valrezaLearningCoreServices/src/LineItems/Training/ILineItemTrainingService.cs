/*
 * Line-item training service extending IService that trains a TrainedLineItem from a LearningFile
 * and Profile and exposes an ItemsInEmptyRegionsFound event.
 */
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Training;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.Files;

namespace valreza.Learning.Core.Services.LineItems.Training
{
    public interface ILineItemTrainingService : IService
    {
        /// <summary>
        /// Besides the bool result, Train reports through the out parameter insert; clientId
        /// follows that out argument in the parameter list.
        /// </summary>
        bool Train(TrainedLineItem trainedLineItem, LearningFile learningFile, Profile profile, int fpId, LineItemTable table, TrainControlMode trainControlMode, string chosenDms, out bool insert, int clientId);

        bool ContainesUndefinedRegions(bool silent, TrainedLineItem trainedLineItem, LearningFile learningFile, Profile profile);

        event ItemsInEmptyRegionsFoundEventHandler ItemsInEmptyRegionsFound;
    }
}
