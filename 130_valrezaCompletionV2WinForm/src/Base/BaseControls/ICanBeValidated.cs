using valreza.CaptureThis.Common.Recognition;
using valreza.CompletionV2.WinForm.BaseControls;
using valreza.CompletionV2.WinForm.Factories;

namespace valreza.CompletionV2.WinForm.Base.BaseControls;

/// <summary>
/// Interface for control that can be validated and that gets validated
/// automaticly by the before saving validation by the layout control
/// </summary>
public interface ICanBeValidated
{
    /// <summary>
    /// the context where the control is managed, i.e. "Normal", or the name of an intern layout
    /// </summary>
    string Context { get; }

    /// <summary>
    /// that is set to true, when the control gets changed (i.e. by new rawdata) and sets to false after validation
    /// </summary>
    bool NeedsValidation { get; set; }

    /// <summary>
    /// the actual validation state
    /// </summary>
    ValidityContainer Validity { get; set; }

    /// <summary>
    /// When true, the control has to reach a safe state before the document counts as complete.
    /// </summary>
    bool MustBeSafe { get; }


    /// <summary>
    /// Raised when NeedsValidation flips, so the layout can track which controls still need a
    /// validation pass.
    /// </summary>
    event NeedsValidationChangedEventHandler NeedsValidationChanged;
    /// <summary>
    /// Raised when Validity is replaced, so the layout can refresh colors and the safe state.
    /// </summary>
    event ValidityChangedEventHandler ValidityChanged;

    /// <summary>
    /// this method of a completion control is called after the document validation
    /// </summary>
    void PostValidation();
}

/// <summary>
/// Adds input validation on top of the validation state; force runs it even when NeedsValidation is
/// false.
/// </summary>
public interface ICanValidateInput : ICanBeValidated
{
    /// <param name="force"></param>
    void ValidateInput(bool force = false);
}

/// <summary>
/// Handler type for NeedsValidationChanged; the args carry the new flag state.
/// </summary>
public delegate void NeedsValidationChangedEventHandler(object sender, NeedsValidationChangedEventHandlerArgs args);

/// <summary>
/// the reason the validation is executed
/// </summary>
public enum ValidationExecutionReason
{
    /// <summary>
    /// Default value of the enum; it means the reason was not set, which is distinct from None.
    /// </summary>
    Unknown = 0,
    /// <summary>
    /// Explicitly no validation reason; it is kept apart from Unknown.
    /// </summary>
    None = 1,

    /// <summary>
    /// document beeing loaded
    /// </summary>
    DocumentLoading = 2,

    /// <summary>
    /// user leaving the field/line item
    /// </summary>
    FieldLeaving = 3,

    /// <summary>
    /// document about to be saved
    /// </summary>
    DocumentSaving = 4,
    // used by the completion screen (116)
    BeforSaveDocument = DocumentSaving,
    Underlying = 5
}
