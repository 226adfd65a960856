/*
 * Implements ILookupAutoLearningService for the lookup tests with an event declaration and a
 * single method that does no work, so any test path reaching auto-learning ends in an exception.
 */
using System;
using System.Collections.Generic;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.CaptureThis.Common.Lookup;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Core.Services.Lookups;
using valreza.Learning.Domain.Entities.Lookup;

namespace valreza.Learning.Core.Services.LookupsTest.TestServices
{
    public class LookupAutoLearningServiceTest : valreza.AF.Core.Services.ServiceBase, ILookupAutoLearningService
    {
        public event LookupAutoTrainingNeedsUserReactionEventHandler LookupAutoTrainingNeedsUserReaction;

        /// <summary>
        /// Any call throws NotImplementedException, whatever document, profile or table ids are
        /// passed.
        /// </summary>
        public void ProcessAutoLearning(RecognitionDocument document, Profile chosenProfile, List<int> lookupTableIds)
        {
            throw new NotImplementedException();
        }
    }
}
