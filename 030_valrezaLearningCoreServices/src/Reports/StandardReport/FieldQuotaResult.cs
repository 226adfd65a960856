/*
 * Counts recognition outcomes for one field or group and derives percentage quotas on every read.
 * Each quota divides a counter by Count, multiplies by 100 and rounds to two places with the Round
 * extension. A Count of 0 yields 0 instead of dividing by zero. Validate states the relations
 * between counters that UpdateQuotaResult keeps.
 */
using System.Diagnostics;
using valreza.AF.Common.Extensions;

namespace valreza.Learning.Core.Services.Reports.StandardReport
{
    public class FieldQuotaResult
    {
        public int Count { get; set; }

        public int Safe { get; set; }

        public int Unsafe { get; set; }

        public int NotRecognized { get; set; }

        public int FieldId { get; set; }
        
        public string FieldName { get; set; }

        public int RecognitionEqual { get; set; }


        /// <summary>
        /// Example: Safe 1 and Count 3 give 33.333… before rounding, which reads as 33.33.
        /// </summary>
        public decimal QuotaSafe
        {
            get { return Count == 0 ? 0 : ((decimal) Safe/Count*100m).Round(2, RoundingMode.Mercantile); }
        }

        /// <summary>
        /// QuotaPlausible is derived from the Unsafe counter.
        /// </summary>
        public decimal QuotaPlausible
        {
            get { return Count == 0 ? 0 : ((decimal) Unsafe/Count*100m).Round(2, RoundingMode.Mercantile); }
        }

        public decimal QuotaNotRecognized
        {
            get { return Count == 0 ? 0 : ((decimal) NotRecognized/Count*100m).Round(2, RoundingMode.Mercantile); }
        }


        public int Recognized { get; set; }

        public int RecognizedWithAlternatives { get; set; }

        public int RecognizedWithoutAlternatives { get; set; }

        public decimal QuotaRecognized
        {
            get { return Count == 0 ? 0 : ((decimal) Recognized/Count*100m).Round(2, RoundingMode.Mercantile); }
        }

        public decimal QuotaRecognizedWithAlternatives
        {
            get { return Count == 0 ? 0 : ((decimal) RecognizedWithAlternatives/Count*100m).Round(2, RoundingMode.Mercantile); }
        }

        public decimal QuotaRecognizedWithoutAlternatives
        {
            get { return Count == 0 ? 0 : ((decimal) RecognizedWithoutAlternatives/Count*100m).Round(2, RoundingMode.Mercantile);
            }
        }

        public decimal QuotaRecognizedCorrect
        {
            get { return Count == 0 ? 0 : ((decimal) RecognitionEqual/Count*100m).Round(2, RoundingMode.Mercantile); }
        }

        public decimal QuotaRecognizedWrong
        {
            // Given Recognized + NotRecognized == Count, the numerator equals Recognized −
            // RecognitionEqual. Example: Count 10, RecognitionEqual 6 and NotRecognized 1 give
            // 3/10, which reads as 30.00.
            get { return Count == 0 ? 0 : ((decimal)(Count - RecognitionEqual - NotRecognized) / Count * 100m).Round(2, RoundingMode.Mercantile); }

        }

        public void Validate()
        {
            Debug.Assert(Recognized + NotRecognized == Count);
            // These are upper bounds, because validity states and negative alternative counts can
            // leave a recognized result in neither group.
            Debug.Assert(Safe + Unsafe <= Recognized);
            Debug.Assert(RecognitionEqual <= Recognized);
            Debug.Assert(RecognizedWithAlternatives + RecognizedWithoutAlternatives <= Recognized);
        }

        public override string ToString()
        {
            return string.Format("FieldId: {0}, FieldName: {1}, Count: {2}", FieldId, FieldName, Count);
        }
    }
}
