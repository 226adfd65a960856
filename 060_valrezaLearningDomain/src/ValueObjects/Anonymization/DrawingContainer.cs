using System;

namespace valreza.Learning.Domain.ValueObjects.Anonymization
{
    [Serializable]
    public class DrawingContainer<T>
    {
    }
}
