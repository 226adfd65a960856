using System;
using valreza.AF.Common;

namespace valreza.Learning.Domain.ValueObjects.Anonymization
{
    /// <summary>
    /// A drawing value (a rectangle, a point list) together with the unit it is measured in.
    /// </summary>
    [Serializable]
    public class DrawingContainer<T>
    {
        public DrawingContainer()
        {
        }

        public DrawingContainer(MeasurementUnit unit, T value)
        {
            Unit = unit;
            Value = value;
        }

        public MeasurementUnit Unit { get; set; }

        public T Value { get; set; }
    }
}
