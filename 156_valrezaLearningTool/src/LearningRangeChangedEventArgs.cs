/*
 * Event data for a learning-range change: it carries the new LearningToolAction value, fixed once
 * the object is constructed.
 */
using valreza.CaptureThis.Common.Presentation;
using System;


namespace valreza.LearningTool
{
    public class LearningRangeChangedEventArgs : EventArgs
    {
        private readonly LearningToolAction _learningRange;

        public LearningRangeChangedEventArgs(LearningToolAction range)
        {
            _learningRange = range;
        }

        public LearningToolAction LearningRange => _learningRange;
    }
}
