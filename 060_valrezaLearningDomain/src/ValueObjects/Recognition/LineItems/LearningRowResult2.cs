using System;

namespace valreza.Learning.Domain.ValueObjects.Recognition.LineItems
{
    [Serializable]
    public class LearningRowResult2
    {
    }
}
