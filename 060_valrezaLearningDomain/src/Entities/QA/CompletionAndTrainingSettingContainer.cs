using System;

namespace valreza.Learning.Domain.Entities.QA
{
    [Serializable]
    public class CompletionAndTrainingSettingContainer
    {
    }
}
