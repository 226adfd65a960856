/*
 * Runs a configured sequence of child improvements as one improvement. Each child, taken in array
 * order, receives this builder through PreSetRecognitionObjects before its Improve call and
 * through PostSetRecognitionObjects after it. A finally block repeats the PostSet call over the
 * whole array, so it also runs when a child throws. The children's return values are discarded,
 * and the builder returns its base result.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common.Attributes;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.Attributes;

namespace valreza.Recognition.Improvements
{
    [Serializable()]
    public class ImprovementBuilder : ImprovementBase
    {
        /// <summary>
        /// Typed as object[] for configuration, but each element is cast to IImprove while
        /// iterating. An element that does not implement IImprove raises InvalidCastException.
        /// </summary>
        private object[] improvements;

        [SerializeToScript]
        [Configurable(ConfigurationType.ConfigurationObject)]
        public object[] Improvements
        {
            get { return improvements; }
            set { improvements = value; }
        }

        public override ImprovementResult Improve()
        {
            try
            {

                try
                {
                    if (improvements != null)
                    {
                        foreach (IImprove object1 in improvements)
                        {
                            object1.PreSetRecognitionObjects(this);
                            // The child's ImprovementResult is ignored, so a child that returns
                            // null does not stop the later children.
                            object1.Improve();
                            object1.PostSetRecognitionObjects(this);
                        }
                    }
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
            finally
            {
                // Runs after success or failure. An exception from a child still reaches the
                // caller once this loop has finished.
                if (improvements != null)
                {
                    foreach (IImprove improve in improvements)
                    {
                        improve.PostSetRecognitionObjects(this);
                    }
                }
            }
            // Gives null, the base parameterless result.
            return base.Improve();
        }

        public override ImprovementResult Improve(List<RecognitionResult[]> result)
        {

            try
            {
                try
                {
                    if (improvements != null)
                    {
                        foreach (IImprove object1 in improvements)
                        {
                            object1.PreSetRecognitionObjects(this);
                            // The same list is passed to every child. A child that edits result
                            // texts in place therefore changes what the next child sees.
                            object1.Improve(result);
                            object1.PostSetRecognitionObjects(this);
                        }
                    }
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
            finally
            {
                if (improvements != null)
                {
                    foreach (IImprove improve in improvements)
                    {
                        improve.PostSetRecognitionObjects(this);
                    }
                }
            }
            // Gives a new ImprovementResult from the base, whatever the children returned.
            return base.Improve(result);
        }
    }
}
