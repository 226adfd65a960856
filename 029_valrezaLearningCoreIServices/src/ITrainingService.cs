/*
 * Trains field element data for a supplier, profile and learning file on behalf of a user, under a
 * TrainControlMode and for one fingerprint id. It also exposes two events whose handler types are
 * named for user reactions, a call that clears events, and conflict checks for a supplier's
 * fingerprints and field rules.
 */
using System.Collections.Generic;
using valreza.CaptureThis.Common.Training;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.Files;
using valreza.Learning.Domain.ValueObjects.Training;

namespace valreza.Learning.Core.IServices
{
    public interface ITrainingService
    {
        void Train(List<FieldElementData> fieldElementData,
                   Supplier supplier,
                   Profile profile,
                   LearningFile learningFile,
                   int userId,
                   TrainControlMode trainControlMode,
                   int fingerprintIdToTrain);

        event TrainingNeedsUserReactionEventHandler TrainingNeedsUserReaction;
        event KeywordCheckNeedsUserReactionEventHandler KeywordCheckNeedsUserReaction;
        void ClearAllEvents();
        void CheckFingerprintsForConflicts(Supplier supplier);
        void CheckFieldRulesForConflicts(Supplier currentSender);
    }
}
