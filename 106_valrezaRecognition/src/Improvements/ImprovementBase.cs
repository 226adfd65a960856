/*
 * Provides the default entry points for all improvements. The single-result and array overloads
 * wrap their argument in a list and forward it to the virtual list overload. A subclass therefore
 * overrides only Improve() and Improve(List) to handle every call shape. The defaults do no work:
 * Improve() returns null and the list form returns a new ImprovementResult.
 */
using System;
using System.Collections.Generic;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Recognition.Improvements
{
    /// <summary>
    /// Base class for all Improvements
    /// </summary>
    [Serializable()]
    public abstract class ImprovementBase : RecognitionObjectBase, IImprove
    {
        /// <summary>
        /// Implements CaptureThis.Recognition.IImprove#Improve()
        /// </summary>
        /// <returns></returns>
        public virtual ImprovementResult Improve()
        {
            // Subclasses that override only the list form therefore report null for the
            // parameterless call.
            return null;
        }

        /// <summary>
        /// Implements CaptureThis.Recognition.IImprove#Improve(valreza.CaptureThis.Common.Recognition.RecognitionResult)
        /// </summary>
        /// <param name="result"></param>
        public ImprovementResult Improve(valreza.CaptureThis.Common.Recognition.RecognitionResult result)
        {
            List<valreza.CaptureThis.Common.Recognition.RecognitionResult[]> results = new List<RecognitionResult[]>();
            // A null result is wrapped as it is, which gives a one-element array holding null that
            // the override must handle.
            results.Add(new RecognitionResult[] {result});
            return Improve(results);
        }

        /// <summary>
        /// Implements CaptureThis.Recognition.IImprove#Improve(valreza.CaptureThis.Common.Recognition.RecognitionResult[])
        /// </summary>
        /// <param name="result"></param>
        public ImprovementResult Improve(valreza.CaptureThis.Common.Recognition.RecognitionResult[] result)
        {
            List<valreza.CaptureThis.Common.Recognition.RecognitionResult[]> results = new List<RecognitionResult[]>();
            // A null array becomes a list with one null entry rather than a null list, so it
            // passes the result == null checks in the overrides.
            results.Add(result);
            return Improve(results);
        }

        /// <summary>
        /// Implements CaptureThis.Recognition.IImprove#Improve(System.Collections.Generic.List`1<valreza.CaptureThis.Common.Recognition.RecognitionResult[]>)
        /// </summary>
        /// <param name="result"></param>
        public virtual ImprovementResult Improve(List<RecognitionResult[]> result)
        {
            // Subclass list overrides return this after their own work, so those calls give
            // callers a non-null result.
            return new ImprovementResult();
        }
    }
}
