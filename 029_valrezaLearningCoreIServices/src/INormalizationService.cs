/*
 * Declares create, read, update and delete for NormalizationContainer records, plus applying a
 * container to an input string. Create returns an int, the same type that GetById, Delete and
 * ApplyNormalization take. CheckNormalizationParameter returns a bool paired with a string for a
 * condition and parameter.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Core.Services;
using valreza.Learning.Domain.Entities.Recognition.Normalization;
using valreza.Learning.Domain.Entities.Recognition.Normalization.Steps;

namespace valreza.Learning.Core.IServices
{
    public interface INormalizationService : IService
    {
        int Create(NormalizationContainer normalizationContainer);

        NormalizationContainer GetById(int normalizationContainerId);

        bool Update(NormalizationContainer normalizationContainer);

        bool Delete(int normalizationContainerId);

        string ApplyNormalization(int normalizationContainerId, string input);

        NormalizationContainer ApplyNormalizationSteps(NormalizationContainer normalizationContainer);

        Tuple<bool, string> CheckNormalizationParameter(NormalizationCondition selectedNormalizationCondition, string parameter);

        List<NormalizationContainer> GetAll();
    }




}
