/*
 * Names the execution areas as static string fields and answers which of them belong to
 * recognition. The list of names is built on first request through the base class helper and then
 * cached in a static list.
 */
using System.Collections.Generic;

namespace valreza.CaptureThis.Common.Recognition
{
    public class ExecutionArea : InternalNameBase
    {
        /// <summary>
        /// Read at call time, so it follows any later reassignment of RecognitionPrePostProcessing,
        /// since these fields are not readonly.
        /// </summary>
        public static string Default { get { return RecognitionPrePostProcessing; } }

        public static string Completion = "Completion";

        public static string RecognitionPreMerge = "RecognitionPreMerge";

        public static string RecognitionPreValidation = "RecognitionPreValidation";

        public static string RecognitionPostValidation = "RecognitionPostValidation";

        public static string RecognitionPrePostProcessing = "RecognitionPrePostProcessing";

        public static string RecognitionPostAccounting = "RecognitionPostAccounting";

        private static readonly List<string> _allInternalNames = new List<string>();

        /// <summary>
        /// Returns the cached list itself, so a caller that modifies it changes what every later
        /// caller sees. If the helper yields no names, the lookup repeats on the next call.
        /// </summary>
        public static new List<string> GetAllInternalNames()
        {
            if (_allInternalNames.Count == 0)
            {
                List<string> theNames = GetAllInternalNames(typeof(ExecutionArea));
                _allInternalNames.AddRange(theNames);
            }
            return _allInternalNames;
        }

        /// <summary>
        /// The comparison is exact and case-sensitive; Completion, null and any other text return
        /// false.
        /// </summary>
        public static bool IsRecognitionArea(string executionArea)
        {
            if (executionArea != null &&
                (executionArea.Equals(RecognitionPostAccounting) ||
                 executionArea.Equals(RecognitionPostValidation) ||
                 executionArea.Equals(RecognitionPreMerge) ||
                 executionArea.Equals(RecognitionPreValidation) ||
                 (executionArea.Equals(RecognitionPrePostProcessing))
                ))
            {
                return true;
            }

            return false;
        }
    }
}
