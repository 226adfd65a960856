/*
 * Carries a progress percentage in an event; the value is stored as given, with no range check,
 * and can be changed afterwards.
 */
using System;

namespace valreza.LearningTool.UI
{
    public class ReportProgressEventArgs : EventArgs
    {
        private int percent;

        public ReportProgressEventArgs(int percent)
        {
            this.percent = percent;
        }

        /// <summary>
        /// Prozentzahl
        /// </summary>
        public int Percent
        {
            get
            {
                return percent;
            }
            set
            {
                percent = value;
            }
        }
    }
}
