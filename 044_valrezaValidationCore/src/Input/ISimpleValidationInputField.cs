/*
 * Describes a named input field that holds both an entered value and a calculated value, each with
 * its own validity state, along with flags for emptiness and change and the source that recognized
 * it.
 */
using valreza.CaptureThis.Common.Recognition;
using System;

namespace valreza.Validation.Core.Input
{
    /// <summary>
    /// Encapsulate a simple input field for our validation
    /// </summary>
    public interface ISimpleValidationInputField
    {

        string Name { get; }

        object Value { get; set; }

        object CalculatedValue { get; set; }

        /// <summary>
        /// This is the same ValidityContainer type that CalculatedValidatedState uses through the
        /// using directive above.
        /// </summary>
        valreza.CaptureThis.Common.Recognition.ValidityContainer Validity { get; set; }

        ValidityContainer CalculatedValidatedState { get; }

        bool IsUserInput { get; set; }

        bool IsDisplayField { get; set; }

        bool IsEmpty { get; }

        bool CalculatedValueIsEmpty { get; }

        bool ValueIsEmpty { get; }

        bool ValueChanged { get; }

        bool StateChanged { get; }

        Type ValueType { get;}

        RecognitionSource RecognitionSource { get; set; }

        string DisplayName { get; set; }
    }
}
