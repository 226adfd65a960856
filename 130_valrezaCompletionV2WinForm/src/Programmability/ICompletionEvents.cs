using valreza.Learning.Core.IServices.Completion;

namespace valreza.CompletionV2.WinForm.Programmability;

/// <summary>
/// Full set of add-in hooks: field events, shortcuts, and document load, save and close events.
/// </summary>
public interface ICompletionEvents:
    ICompletionProgrammability,
    ICompletionShortcutEvents,
    ICompletionLoadCloseEvents
{
    /// <summary>
    /// Field Leaving - Feldwechsel.
    /// PostValidationStateUpdate
    /// Beim Leaving lässt sich von außen dann auswerten ob das Feld valid ist oder ein Fehler aufgetreten ist: 
    /// GetFieldResult().Validity.OverallValidityState
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    void OnFieldLeaving(object sender,FieldLeavingEventArgs e);

    /// <summary>
    /// Element gets Focus
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    void OnControlEnter(object sender,OnControlEnterEventArgs e);

    /// <summary>
    /// Text (Value) Changed
    /// Das Event wird zu keinem Zeitpunkt (postValidation) ausgeloest.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    void OnTextChanged(object sender, OnTextChangedEventArgs e);

    /// <summary>
    /// Validity State is changed
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    void OnValidityChanged(object sender, OnValidityChangedEventArgs e);
}

/// <summary>
/// Add-in hooks around a document's lifetime: loading, loaded, saving and closing unsaved.
/// </summary>
public interface ICompletionLoadCloseEvents : ICompletionProgrammability
{
    /// <summary>
    /// Document is loading
    /// The Event is fired before the field is added to the layout
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    void OnDocumentLoading(object sender, PreDocumentLoadingEventArgs e);

    /// <summary>
    /// Document is loaded
    /// PostValidationStateUpdate
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    void OnDocumentLoaded(object sender, PostDocumentLoadingEventArgs e);

    /// <summary>
    /// Document is saving
    /// Document will be canceled (close in Capture) if  PreDocumentSavingEventArgs.Cancel is set to false
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    void OnDocumentSaving(object sender, PreDocumentSavingEventArgs e);

    /// <summary>
    /// document closes unsaved
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    void OnDocumentClosing(object sender, PreDocumentSavingEventArgs e);
}
