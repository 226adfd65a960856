/*
 * Numbers the processing steps from 1 to 7 and converts a step number back into its name. NextStep
 * inherits the constants, so NextStep.Export and ProcessingStepConstants.Export are the same
 * field.
 */
using System;

namespace valreza.Workflow.Core
{
    public class ProcessingStepConstants
    {
        public static int Supervisor = 1;
        public static int Input = 2;
        public static int Ocr = 3;
        public static int Recognition = 4;
        public static int Completion = 5;
        public static int Custom = 6;
        public static int Export = 7;

        /// <summary>
        /// Zero or negative input throws ArgumentOutOfRangeException. A positive number outside 1
        /// to 7 gives "Unknown". Example: Parse(5) matches Completion and returns "Completion".
        /// </summary>
        public static string Parse(int processingStep)
        {
            if(processingStep <= 0)
                throw new ArgumentOutOfRangeException("processingStep",processingStep,"Must be bigger than 0");

            var retVal = processingStep == Export ? "Export" :
                          processingStep == Custom ? "Custom" :
                          processingStep == Completion ? "Completion" :
                          processingStep == Recognition ? "Recognition" :
                          processingStep == Ocr ? "Ocr" :
                          processingStep == Input ? "Input" :
                          processingStep == Supervisor ? "Supervisor" :
                          "Unknown";

            return retVal;
        }
    }

    public class NextStep : ProcessingStepConstants
    {
    }
}
