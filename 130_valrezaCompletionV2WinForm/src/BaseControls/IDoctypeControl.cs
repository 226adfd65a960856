using valreza.CompletionV2.WinForm.Base.BaseControls;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;
using System.Collections.Generic;

namespace valreza.CompletionV2.WinForm.BaseControls;
/// <summary>
/// Interface for controls of the doctype (one per profile/client/package)
/// </summary>
public interface IDoctypeControl : IExtendedCompletionControl
{
    /// <summary>
    /// Document field that stores the doctype value.
    /// </summary>
    DocumentField DocumentField { get; }

    /// <summary>
    /// Raised when the user or code selects another doctype; dependent controls react through
    /// OnDoctypeChanged.
    /// </summary>
    event DoctypeSelectedEventHandler DoctypeSelected;

    /// <summary>
    /// Returns the currently selected Doctype Entity or null, if none is selected
    /// </summary>
    Doctype SelectedDoctype { get; set; }

    /// <summary>
    /// Returns the currently selected Doctypes Id or 0, if none is selected
    /// </summary>
    int DoctypeId { get; }
    /// <summary>
    /// Add-in event handlers attached to this control; the list can be replaced as a whole.
    /// </summary>
    List<valreza.CompletionV2.WinForm.Programmability.ICompletionEvents> CompletionEvents { get; set; }

    /// <summary>
    /// False until Initialize has run for a profile; the doctype list is not ready before that.
    /// </summary>
    bool IsInitialized { get; }

    /// <param name="profile"></param>
    void Initialize(Profile profile);
}
