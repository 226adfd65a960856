using System;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Translation;

namespace valreza.Validation.Core
{
    /// <summary>
    /// Contract for a validation that must be initialised with configuration before it is executed.
    /// </summary>
    public interface IValidation
    {
        string Name { get; }

        bool Initialized { get; }

        bool IsMandatory { get; set; }

        /// <summary>
        /// If Validation should be executed directly after document preparation (e.g. for DATDE)
        /// or commonly with all other validations
        /// </summary>
        ValidationEnvironment ValidationEnvironment { get; }

        /// <summary>
        /// In validation environment ValidationEnvironment.Any the current environment is needed to adapt the calculation
        /// </summary>
        ValidationEnvironment CurrentValidationEnvironment { get; set; }

        /// <summary>
        /// InputContainer for i/o-Container used for input and output.
        /// </summary>
        /// <param name="configContainer">Container for the Validation-related configuration values</param>
        void Initialize(ValidationConfigContainer configContainer);

        /// <summary>
        /// Returns the container, which carries both the inputs and the results.
        /// </summary>
        ValidationInputContainer Execute(ValidationInputContainer inputContainer);
    }

    /// <summary>
    /// Contract for a single calculation step, with the same life cycle as IValidation.
    /// </summary>
    public interface
        IValidationCalculation
    {
        string Name { get; }

        bool Initialized { get; }

        void Initialize(ValidationConfigContainer configContainer);

        ValidationInputContainer Execute(ValidationInputContainer input);

        /// <summary>
        /// The validation environment of the calculation count validation environments are linked to the calculation
        /// </summary>
        ValidationEnvironment ValidationEnvironment { get; }

        /// <summary>
        /// In validation environment ValidationEnvironment.Any the current environment is needed to adapt the calculation
        /// </summary>
        ValidationEnvironment CurrentValidationEnvironment { get; set; }
    }

    /// <summary>
    /// Strategy for picking a row when more than one row matches.
    /// </summary>
    public enum RowMatchingSearchVariant
    {
        Unknown = 0,
        UseFirst = 1,
        UseLast = 2,
        UseShortest = 3,
        UseLongest = 4,
        UseUnique = 5,
        IfColumnsAreUnique = 6
    }

    /// <summary>
    /// A flags enum, so environments can be combined; Any is the combination of all three concrete
    /// values.
    /// </summary>
    [Flags]
    public enum ValidationEnvironment
    {
        /// <summary>
        /// Error.
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// Validation in recognition environment / for training data.
        /// </summary>
        Recognition = 1,
        /// <summary>
        /// Validation in completion environment
        /// </summary>
        Completion = 2,
        /// <summary>
        /// Validation in training environment
        /// </summary>
        Training = 4,
        /// <summary>
        /// Validationcomponents should check the current environment and adapt as needed
        /// </summary>
        Any = Recognition | Completion | Training,

        /// <summary>
        /// Validation and live calculation in the completion (116's layout validator).
        /// </summary>
        Validation = Completion,
        Calculation = Completion
    }
}
