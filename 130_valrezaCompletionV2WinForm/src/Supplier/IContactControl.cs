using valreza.CaptureThis.Common.Recognition;
using valreza.CompletionV2.WinForm.BaseControls;
using valreza.CompletionV2.WinForm.Programmability;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;
using System.Collections.Generic;

namespace valreza.CompletionV2.WinForm.Supplier;

/// <summary>
/// Interface for the contact control
/// </summary>
public interface IContactControl : BaseControls.IAddressControl
{
    /// <summary>
    /// true if the client number is empty (the client does not exist)
    /// </summary>
    bool ContactNumberIsEmpty { get; }

    /// <summary>
    /// Redeclares AddressType with a setter, so one contact control can switch between address
    /// roles.
    /// </summary>
    AddressType AddressType { get; set; }

    /// <summary>
    /// checks in the database if the data in the fields correspond to an existing contact
    /// </summary>
    /// <returns></returns>
    bool ContactExists();

    /// <summary>
    /// Reads the current contact data from the fields.
    /// </summary>
    ContactContainer GetContactData();

    /// <summary>
    /// Resets all contact fields
    /// </summary>
    void Reset();

    /// <summary>
    /// Raised when a contact is picked, for example from a search.
    /// </summary>
    event ChooseContactEventHandler ChooseContact;

    /// <summary>
    /// Loads the contact of the given address type for the client and profile out of the document.
    /// </summary>
    void LoadData(Workflow.Core.DocumentContainer documentContainer, int clientId, AddressType sender, int profileId);

    /// <summary>
    /// Add-in handlers notified of events on the contact control.
    /// </summary>
    List<ICompletionEvents> CompletionEvents { get; }

    /// <summary>
    /// Field the contact value is bound to.
    /// </summary>
    Field LinkedField { get; set; }

    /// <summary>
    /// Validation state of the contact data.
    /// </summary>
    ValidityContainer Validity { get; set; }

    /// <summary>
    /// Typed contact value used for mapping and validation.
    /// </summary>
    object CompletionInternalValue { get; }

    /// <summary>
    /// False until the control has been set up for the current document.
    /// </summary>
    bool Initialized { get; set; }

    /// <summary>
    /// Raised after the contact value changes.
    /// </summary>
    event FieldValueChangedEventHandler FieldValueChanged;

    /// <summary>
    /// When true, the contact has to be safe before the document counts as complete.
    /// </summary>
    bool MustBeSafe { get; }

    /// <summary>
    /// Configured behavior of the bound field.
    /// </summary>
    CompletionFieldBehavior Behavior { get; }

    /// <summary>
    /// When true, the contact must be filled before saving.
    /// </summary>
    bool IsMandatory { get; }

    /// <summary>
    /// Context the control is validated in.
    /// </summary>
    string Context { get; }
}
