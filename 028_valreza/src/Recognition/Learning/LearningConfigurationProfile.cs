/*
 * Holds the resize factors for keyword and field regions and the fitting settings used for
 * learning, all as plain serializable values. Clone copies each of the seven fields into a new
 * instance. Every field is a value type, so the copy shares no state with the original and can be
 * changed independently.
 */
using System;

namespace valreza.Recognition.Learning
{
    /// <summary>
    /// Represents the resize and fitting settings used for learning.
    /// </summary>
    [Serializable]
    public class LearningConfigurationProfile : ICloneable
    {
        /// <summary>
        /// Separate height and width factors for keyword regions and field regions; nothing here
        /// limits their range.
        /// </summary>
        private float resizeHeightKeyword, resizeWidthKeyword,
                                        resizeHeightField, resizeWidthField;

        private bool useFitting;
        private int fittingPercentage;
        /// <summary>
        /// Fitting values are stored as given, with no check against UseFitting.
        /// </summary>
        private double fittingToleranceFactor;

        public float ResizeHeightKeyword
        {
            get { return resizeHeightKeyword; }
            set { resizeHeightKeyword = value; }
        }

        public float ResizeWidthKeyword
        {
            get { return resizeWidthKeyword; }
            set { resizeWidthKeyword = value; }
        }

        public float ResizeHeightField
        {
            get { return resizeHeightField; }
            set { resizeHeightField = value; }
        }

        public float ResizeWidthField
        {
            get { return resizeWidthField; }
            set { resizeWidthField = value; }
        }

        public bool UseFitting
        {
            get { return useFitting; }
            set { useFitting = value; }
        }

        public int FittingPercentage
        {
            get { return fittingPercentage; }
            set { fittingPercentage = value; }
        }

        public double FittingToleranceFactor
        {
            get { return fittingToleranceFactor; }
            set { fittingToleranceFactor = value; }
        }

        public object Clone()
        {
            var ret = new LearningConfigurationProfile();
            ret.fittingPercentage = fittingPercentage;
            ret.fittingToleranceFactor = fittingToleranceFactor;
            ret.resizeHeightField = resizeHeightField;
            ret.resizeHeightKeyword = resizeHeightKeyword;
            ret.resizeWidthField = resizeWidthField;
            ret.resizeWidthKeyword = resizeWidthKeyword;
            ret.useFitting = useFitting;
            return ret;
        }
    }
}
