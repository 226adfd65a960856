/*
 * Reports progress as a whole percentage between 0 and 100. The message constructor rejects a null
 * message and any value outside that range; the step constructor computes the value from the
 * recognition step and page, and stores the step, page, page count and document. Message and
 * Progress cannot change afterwards.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Learning.Core.IServices.Events
{
    public class ReportProgressEventArgs : EventArgs
    {
        private readonly string _message;
        private readonly int _progress;
        private double _estimatedFinishTimeInSeconds;

        public string Message
        {
            get { return _message; }
        }

        public int Progress
        {
            get { return _progress; }
        }
        public RecognitionStep RecognitionStep { get; set; }
        public int Page { get; set; }
        public int PageCount { get; set; }
        public bool Finished { get; set; }
        public double EstimatedFinishTimeInSeconds
        {
            get => _estimatedFinishTimeInSeconds;
            set => _estimatedFinishTimeInSeconds = value;
        }
        public ReportProgressEventArgs(string message, int progress)
            : base()
        {
            if (message == null) throw new ArgumentNullException("message");
            if (progress < 0) throw new ArgumentOutOfRangeException("progress", progress, "Value must between 0 and 100");
            if (progress > 100) throw new ArgumentOutOfRangeException("progress", progress, "Value must between 0 and 100");

            _message = message;
            _progress = progress;
        }

        public ReportProgressEventArgs(int page, RecognitionStep step, int pageCount, RecognitionDocument document)
        {
            Page = page;
            RecognitionStep = step;
            PageCount = pageCount;
            Document = document;
            // Enum.GetValues lists values in order of their numeric value, so the step's index is
            // its rank in that order.
            var steps = Enum.GetValues(typeof(RecognitionStep));
            var stepsList = new List<RecognitionStep>();

            foreach (var rs in steps)
            {
                stepsList.Add((RecognitionStep)rs);
            }

            // Each RecognitionStep value gets an equal share of 100. Earlier steps count in full,
            // and the current step counts by the share of pages done. Example: with four enum
            // values, a step at index 2, and GetPercent giving 50, the result is 2 × 25 + 25 × 0.5
            // = 62.5, which is truncated to 62.
            var stepPercent =  (decimal)100 / (decimal)stepsList.Count;
            var indexOfRecStep = stepsList.IndexOf(step);
            var stepsTillThisStep = (indexOfRecStep) * ((decimal)100 / (decimal)stepsList.Count);
            var percentOfPages = (decimal)pageCount.GetPercent(page);
            var percentOfNewStep = stepPercent * ((decimal)percentOfPages / (decimal)100);

            _progress = (int)(stepsTillThisStep + percentOfNewStep);

            if (_progress > 100) _progress = 100;
        }

        public RecognitionDocument Document { get; set; }
    }
}
