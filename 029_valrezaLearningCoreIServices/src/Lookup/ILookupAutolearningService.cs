/*
 * Declares one auto-learning call and one event. The call takes a recognized document, the chosen
 * Profile and lookup table ids. Callers subscribe to LookupAutoTrainingNeedsUserReaction through
 * its handler delegate.
 */
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Lookup;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Recognition;
using System.Collections.Generic;

namespace valreza.Learning.Core.IServices.Lookup
{
    public interface ILookupAutoLearningService : IService
    {
        void ProcessAutoLearning(RecognitionDocument document, Profile chosenProfile, List<int> lookupTableIds);

        event LookupAutoTrainingNeedsUserReactionEventHandler LookupAutoTrainingNeedsUserReaction;
    }
}
