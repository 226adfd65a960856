using System;
using valreza.AF.Common.PageOcr;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Learning.Domain.ValueObjects.Recognition.LineItems
{
    /// <summary>
    /// How far a line item cell may lie from its trained place: one hundredth of the page's height
    /// and width.
    /// </summary>
    [Serializable]
    public class ToleranceSettings
    {
        private const double PercentOfPage = 1;

        private double _heightTolerance;
        private double _widthTolerance;

        public void Initialize(double pageHeight, double pageWidth)
        {
            _heightTolerance = pageHeight * PercentOfPage / 100;
            _widthTolerance = pageWidth * PercentOfPage / 100;
        }

        /// <summary>
        /// For one recognition run of the profile; the tolerances then follow each page that is asked for.
        /// </summary>
        public void Initialize(Profile profile)
        {
            if (profile == null) throw new ArgumentNullException("profile");
        }

        public double GetHeightTolerance() => _heightTolerance;

        public double GetWidthTolerance() => _widthTolerance;

        /// <summary>
        /// The tolerance on the given page; without a page the one of Initialize(height, width).
        /// </summary>
        public int GetHeightTolerance(SinglePageResultReaderBase reader)
        {
            return (int)(reader != null ? reader.ImageHeight * PercentOfPage / 100 : _heightTolerance);
        }

        public int GetWidthTolerance(SinglePageResultReaderBase reader)
        {
            return (int)(reader != null ? reader.ImageWidth * PercentOfPage / 100 : _widthTolerance);
        }
    }
}
