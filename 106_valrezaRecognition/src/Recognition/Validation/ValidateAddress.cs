/*
 * A validation step that delegates to the configured Improvement. When ImproveAndNormalize is on,
 * it passes itself to the improvement, runs Improve, and reports success when Improve returns a
 * non-null value.
 */
using System;

using valreza.Recognition.Validation;
using valreza.Recognition.Static;
using valreza.Recognition.Improvements;
using valreza.Learning.Core.Services;
using valreza.Learning.Data.Cache;
using valreza.CaptureThis.Common.Recognition;
using valreza.Data.MasterData;
using valreza.Recognition.Attributes;

namespace valreza.Recognition.Recognition.Validation
{
    /// <summary>
    /// Validiert eine Adresse.
    /// </summary>
    [Serializable]
    public class ValidateAddress : ValidationBase
    {

        public override string ToString()
        {
            return "Validate Address (use improvement)";
        }

        /// <summary>
        /// Performs the validation.
        /// </summary>
        public override ValidationResult Validate()
        {
            try
            {
                ValidationResult result = new ValidationResult();

                // Without ImproveAndNormalize or an Improvement, the method returns an untouched
                // ValidationResult.
                if (ImproveAndNormalize && Improvement != null)
                {
                    (Improvement as IImprove).PreSetRecognitionObjects(this);
                    if ((Improvement as IImprove).Improve() != null)
                    {
                        result.Succeed = true;
                        return result;
                    }
                    else
                    {
                        result.Succeed = false;
                        return result;
                    }
                }
                return result;                
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Runs on every exit, including after an exception and when ImproveAndNormalize is
                // off, so PostSetRecognitionObjects is called whenever an Improvement is set.
                if (Improvement != null)
                {
                    (Improvement as IImprove).PostSetRecognitionObjects(this);
                }
            }
        }
    }


}
