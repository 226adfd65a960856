using valreza.AF.Presentation;
using valreza.CaptureThis.Common.Recognition;
using valreza.CompletionV2.WinForm.Base.Validations;
using valreza.CompletionV2.WinForm.BaseControls;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;
using valreza.Workflow.Core;
using System.Windows.Forms;

namespace valreza.CompletionV2.WinForm.Base.BaseControls;

/// <summary>
/// Interface for all Completion Controls
/// </summary>
public interface ICompletionControl : IResetableControl
{
    /// <summary>
    /// Set once LoadData has filled the control; handlers can check it to skip work while a
    /// document is still loading.
    /// </summary>
    bool DocumentLoaded { get; set; }

    /// <summary>
    /// load data into the control
    /// </summary>
    /// <param name="container"></param>
    /// <param name="errorProvider"></param>
    void LoadData(DocumentContainer container, ErrorProvider errorProvider);

    /// <summary>
    /// validation result
    /// </summary>
    /// <returns></returns>
    ValidationResult ValidateContent(ValidationExecutionReason validationExecutionReason);

    /// <summary>
    /// Hides the inherited Visible, so the value seen depends on whether the caller holds this
    /// interface or the base type.
    /// </summary>
    new bool Visible { get; set; }
    /// <summary>
    /// The event fires after the reset of the field value of the completion control.
    /// the layout and sub forms (i.e. multil line edit for texts)  needs to get updated.
    /// </summary>
    event FieldValueChangedEventHandler FieldValueChanged;

    /// <summary>
    /// The ValidityChanged event fires whenever the validity is changed
    /// </summary>
    event ValidityChangedEventHandler ValidityChanged;

    /// <summary>
    /// current value of the recognition/validation state
    /// </summary>
    ValidityContainer Validity { get; set; }

    /// <summary>
    /// focuses the input control of the completion control
    /// </summary>
    /// <returns></returns>
    bool FocusInputControl();

    /// <summary>
    /// indicates if the ocr filled value is only a selection of one of the words of the ocr (partial)
    /// </summary>
    bool OcrSelectEnabled { get; }

    /// <summary>
    /// Behavior configuration
    /// </summary>
    CompletionFieldBehavior Behavior { get; }

    /// <summary>
    /// current selected lineItem context
    /// </summary>
    string Context { get; }
}
