using System;

namespace valreza.Learning.Domain.ValueObjects.Recognition.LineItems
{
    /// <summary>
    /// Tolerances for comparing line item regions, taken as a share of the page size.
    /// </summary>
    [Serializable]
    public class ToleranceSettings
    {
        private double _heightTolerance;
        private double _widthTolerance;

        public void Initialize(double pageHeight, double pageWidth)
        {
            _heightTolerance = pageHeight / 100;
            _widthTolerance = pageWidth / 100;
        }

        public double GetHeightTolerance() => _heightTolerance;

        public double GetWidthTolerance() => _widthTolerance;
    }
}
