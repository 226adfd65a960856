using valreza.CaptureThis.Common.Lookup.Completion;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.Recognition;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace valreza.CompletionV2.WinForm.Base.BaseControls;

/// <summary>
/// Interface for all extended Completion Controls (CompletionTextBox, DatabaseSearch, StaticComboBox, ...)
/// </summary>
public interface IExtendedCompletionControl : ICompletionControl
{
    /// <summary>
    /// the source the current value was recognized from
    /// </summary>
    RecognitionSource RecognitionSource { get; }

    /// <summary>
    /// Method used by external controllers to set the full text of the completion control
    /// </summary>
    /// <param name="setTextContainer"></param>
    void SetText(SetTextContainer setTextContainer);

    /// <summary>
    /// Method used by external controllers to set the full text of the completion control
    /// </summary>
    /// <param name="text"></param>
    /// <param name="internalValue"></param>
    /// <param name="lookupViewResult"></param>
    [Obsolete("use SetText(SetTextContainer setTextContainer)")]
    void SetText(string text, object internalValue,
        LookupViewResultForCompletion lookupViewResult = null);
    
    /// <summary>
    /// Wrapper for SetText: used by external controllers to set the full text of the completion control
    /// </summary>
    /// <param name="text"></param>
    /// <param name="alternatives"></param>
    /// <param name="internalValue"></param>
    /// <param name="region"></param>
    /// <param name="page"></param>
    /// <param name="validity"></param>
    /// <param name="disableEvents"></param>
    /// <param name="disableValidation"></param>
    /// <param name="ocrSelect"></param>
    [Obsolete("use SetText(SetTextContainer setTextContainer)")]
    void SetText(string text, List<string> alternatives, object internalValue, Rectangle region = default(Rectangle),
        int page = 0, ValidityContainer validity = null, bool disableEvents = true, bool disableValidation = false, bool ocrSelect = false);

    /// <summary>
    /// Sets the text only when the given field applies to this control;
    /// overrideExistingValues=false keeps a value that is already there, and clearExistingValues
    /// empties it first.
    /// </summary>
    void SetTextIfFieldIsSet(string text, object internalValue, Field field, bool overrideExistingValues = true, bool clearExistingValues = false,
        ValidityContainer validity = null);

    /// <summary>
    /// gets the text from the control
    /// </summary>
    /// <returns></returns>
    string GetText();
}
