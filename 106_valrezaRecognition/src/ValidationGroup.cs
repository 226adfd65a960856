using System;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.Validation;
using valreza.Recognition.Attributes;

namespace valreza.Recognition
{
    [Serializable]
    public class ValidationGroup : RecognitionBase
    {
        /// <summary>
        /// Validates only when the condition holds and Validation is an IValidation. The method
        /// always returns 0.
        /// </summary>
        public override int Process(ScriptTimeResult timeResults)
        {
            if (CheckCondition() && Validation != null)
            {
                IValidation validation = Validation as IValidation;

                // Once an IValidation is present, the callback always fires with Unknown, whether
                // or not Validate ran.
                if (validation != null)
                {
                    // Set the values in the validation object
                    validation.PreSetRecognitionObjects(this);

                    // Check if it is still enable                    
                    if (Validation != null)
                    {
                        ValidationResult result = validation.Validate();
                        // PostSetRecognitionObjects runs only when Validate was reached.
                        validation.PostSetRecognitionObjects(this);                       
                    }

                    // If no SUCCEED state is set -> fire unknown current state
                    StartCallback(false, RecognitionState.Unknown);
                }
            }

            return 0;
        }
    }
}
