/*
 * Carries a progress value held between 0 and 100 and a text for progress events.
 */
using System;

namespace valreza.AF.Common.ProcessStatus
{
    public class ProcessPercentStatusChangedEventArgs
    {
        private double _progressPercentage;
        private string _text;

        /// <summary>
        /// This constructor leaves progress at 0 and Text null, and the Text setter also accepts
        /// null; only the other constructor rejects null text.
        /// </summary>
        public ProcessPercentStatusChangedEventArgs()
        {
        }

        public ProcessPercentStatusChangedEventArgs(double progressPercentage, string text)
        {
            if (text == null) throw new ArgumentNullException(nameof(text));

            // The bounds are inclusive: 0 and 100 are accepted, while 100.5 or -0.1 throw. The
            // setter applies the same check.
            if (progressPercentage > 100d) throw new ArgumentOutOfRangeException(nameof(progressPercentage));
            if (progressPercentage < 0d) throw new ArgumentOutOfRangeException(nameof(progressPercentage));

            _progressPercentage = progressPercentage;
            _text = text;
        }

        public double ProgressPercentage
        {
            get { return _progressPercentage; }
            set
            {
                if (value > 100d) throw new ArgumentOutOfRangeException(nameof(ProgressPercentage));
                if (value < 0d) throw new ArgumentOutOfRangeException(nameof(ProgressPercentage));

                _progressPercentage = value;
            }
        }

        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }
    }
}
