/*
 * Dialog for entering a new contact or editing an existing one, then saving it through the contact
 * service for the current client and, when the profile's global sender-number setting is on, for
 * further clients as well. Callers construct it with client, address type and profile, then call
 * Initialize before showing it, because AutomaticallyCreateSupplierNumber and saving read the
 * connection configuration stored there. Saving validates the fields and builds a ContactContainer
 * from the number box and the address control. It then inserts or updates that container per
 * client, mirrors it into the PersonalAccount value list and raises ChooseContact. If the service
 * reports duplicates, a conflict panel appears, and its buttons let the user add anyway, edit a
 * duplicate, take it or delete it.
 */
using valreza.AF.Common;
using valreza.AF.Common.ImageViewer;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Addresses;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.CompletionV2.Services;
using valreza.CompletionV2.WinForm.Events;
using valreza.CompletionV2.WinForm.Layout;
using valreza.CompletionV2.WinForm.Resolution;
using valreza.CompletionV2.WinForm.Supplier.Address;
using valreza.CompletionV2.WinForm.Supplier.ContactControls;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.IServices.OrganizationLevel;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Translation;
using valreza.Workflow.Core;
using DevExpress.XtraEditors;
using Ninject;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using valreza.Learning.Core.IServices.ValueLists;

namespace valreza.CompletionV2.WinForm.Supplier
{
    using LayoutContainer = valreza.CaptureThis.Common.Presentation.LayoutContainer;
	public class CreateContactForm : FormBaseWithServices
	{
		/// <summary>
		/// Passed on in every ContactChoosenEventArgs raised by OnChooseContact.
		/// </summary>
		private readonly bool _useAutoRecognition;
		/// <summary>
		/// Set by Initialize and null until then. The UpdateMode setter checks this before asking
		/// AutomaticallyCreateSupplierNumber, a call that dereferences it.
		/// </summary>
		private IAddressConnectionConfiguration? _addressConnectionConfiguration;
		private readonly int _clientId;
		private readonly AddressType _addressType;
		private readonly int _profileId;
		private bool _updateMode;
		private AddressConfig? _addressConfig;
		private IAdditionalContactInformationControl? _additionalContactInformationControl;
		/// <summary>
		/// When set, GetClientIdsForInsertUpdate keeps only those other clients whose
		/// CompanyOrganizationalUnit2 value equals it.
		/// </summary>
		private readonly string? _foe2Key;

		private SimpleButton btnSave;
		private SimpleButton btnCancel;
		private Label lblTitle;
		private Label lblSupplierNumber;
		public ContactDataTextBox txtContactNumber;
		private ErrorProvider errorProvider1;
		private Address.AddressControl _addressControl;
		private GroupBox groupBox1;
		private Label lblFreeFormValue;
		private Label lblDatabaseValue;
		private Panel panel1;
		private FlowLayoutPanel pnlButtons;
		private Panel panelConflict;
		private ResolveAddressConflictControl resolveAddressConflictControl1;
		private SimpleButton btnAdd;
		private SimpleButton btnChoose;
		private SimpleButton btnEdit;
		private SimpleButton btnDelete;
		private TableLayoutPanel tableLayoutPanel1;
		private IContainer components = null;

		/// <summary>
		/// Raised after a successful save and when the user takes a duplicate through btnChoose.
		/// Handlers get the saved or chosen contact.
		/// </summary>
		public event ChooseContactEventHandler ChooseContact;
		/// <summary>
		/// Forwards deletions made in the conflict control to the form's own listeners.
		/// </summary>
		public event ListEntryDeletedEventHandler ListEntryDeleted;

		#region Multiilanguage

		/// <summary>
		/// Replaces the designer's German texts with translated ones for the title, labels and
		/// legend, and for all six buttons including their tooltips.
		/// </summary>
		private void Translate()
		{
			Text = TranslationService.Translate(TranslationKeys.Form_Kontakt_bearbeiten, Text);

			TranslationService.Translate(lblTitle);
			TranslationService.Translate(lblDatabaseValue);
			TranslationService.Translate(lblFreeFormValue);
			TranslationService.Translate(lblSupplierNumber);
			TranslationService.Translate(lblTitle);
			TranslationService.Translate(groupBox1);

			btnAdd.Text = TranslationService.Translate(TranslationKeys.Hinzufuegen);
			btnDelete.Text = TranslationService.Translate(TranslationKeys.Loeschen);
			btnCancel.Text = TranslationService.Translate(TranslationKeys.Abbrechen);
			btnChoose.Text = TranslationService.Translate(TranslationKeys.Auswaehlen);
			btnEdit.Text = TranslationService.Translate(TranslationKeys.Bearbeiten);
			btnSave.Text = TranslationService.Translate(TranslationKeys.Speichern);

			btnAdd.ToolTip = TranslationService.Translate(TranslationKeys.btnAddToolTip);
			btnDelete.ToolTip = TranslationService.Translate(TranslationKeys.btnDeleteToolTip);
			btnCancel.ToolTip = TranslationService.Translate(TranslationKeys.btnCancelToolTip);
			btnChoose.ToolTip = TranslationService.Translate(TranslationKeys.btnChooseToolTip);
			btnEdit.ToolTip = TranslationService.Translate(TranslationKeys.btnEditToolTip);
			btnSave.ToolTip = TranslationService.Translate(TranslationKeys.btnSaveToolTip);
		}

		#endregion


		/// <summary>
		/// Translation, panel colour and the bank-data flag are applied only when running outside
		/// the designer and Visual Studio.
		/// </summary>
		public CreateContactForm()
		{
			InitializeComponent();

			if (!DesignMode && !DebugTools.IsVisualStudio)
			{
				Translate();
				BackColor = LayoutContainer.CurrentLayoutContainer.DefaultPanelBackground;
				StoreOrLoadSizeAndLocation = false;

				_addressControl.UseExtendedSenderBankData = false;
			}
		}

		/// <summary>
		/// Rejects client ids of zero or below. The dialog result starts as Cancel, so closing
		/// without a successful save reports Cancel. Setting UpdateMode here runs its setter before
		/// Initialize, while the connection configuration is still null.
		/// </summary>
		public CreateContactForm(bool autoRecognition, int clientId, AddressType addressType, int profileId, bool updateMode, string foe2Key, bool useExtendedSenderBankData = false) : this()
		{
			if (clientId <= 0)
				throw new ArgumentOutOfRangeException(nameof(clientId));

			DialogResult = DialogResult.Cancel;
			_useAutoRecognition = autoRecognition;
			_clientId = clientId;
			_addressType = addressType;
			_profileId = profileId;
			_foe2Key = foe2Key;
			UpdateMode = updateMode;
			useExtendedSenderBankData = false;
			_addressControl.UseExtendedSenderBankData = useExtendedSenderBankData;
			// With false, SetLayout only sets the flag on the address control and leaves the form
			// size unchanged.
			SetLayout(useExtendedSenderBankData);
			_addressControl.SetAddressViewMode(addressType);
			_addressControl.CanEdit(true);
			// Colours the legend labels with the completion colours for database values and
			// free-form values.
			lblDatabaseValue.BackColor = ColorsForCompletion.DataBaseResult;
			lblFreeFormValue.BackColor = ColorsForCompletion.FreeFormResult;
		}
		public valreza.Learning.Domain.Entities.Addresses.Address Address
		{
			get { return _addressControl.Address; }
			set { _addressControl.Address = value; }
		}

		/// <summary>
		/// In update mode the database legend is shown and the number box is locked. In insert mode
		/// the box is editable only once a connection configuration exists and numbers are not
		/// generated automatically.
		/// </summary>
		public bool UpdateMode
		{
			get { return _updateMode; }
			set
			{
				//no change
				if (_updateMode == value)
					return;

				_updateMode = value;
				lblDatabaseValue.Visible = _updateMode;
				txtContactNumber.Enabled = !_updateMode && _addressConnectionConfiguration != null && !AutomaticallyCreateSupplierNumber();
			}
		}

		/// <summary>
		/// Must run before the form is shown. Throws unless the connection grants both read and
		/// write access. Subscribes to the viewer's ClosedImage so the dialog closes along with the
		/// image.
		/// </summary>
		public void Initialize(IAddressConnectionConfiguration addressConnectionConfiguration, DocumentContainer container, ICompletionSession completionSession, AddressConfig addressConfig)
		{
			if (addressConnectionConfiguration == null)
				throw new ArgumentNullException(nameof(addressConnectionConfiguration));

			if (container == null)
				throw new ArgumentNullException(nameof(container));

			if (completionSession == null)
				throw new ArgumentNullException(nameof(completionSession));

			if (!addressConnectionConfiguration.AccessRights.HasFlag(AccessRights.Write) ||
				!addressConnectionConfiguration.AccessRights.HasFlag(AccessRights.Read))
				throw new System.OperationCanceledException(TranslationService.Translate(TranslationKeys.Fremde_DB_nicht_veränderbar));

			_addressConfig = addressConfig;

			completionSession.Viewer.ClosedImage += viewer_ClosedImage;
			_addressConnectionConfiguration = addressConnectionConfiguration;

			// Unlike the UpdateMode setter, no null check is needed here because the configuration
			// was assigned on the line above.
			txtContactNumber.Enabled = !UpdateMode && !AutomaticallyCreateSupplierNumber();

			// The variable is true when the database is writable, so the save button is enabled
			// and visible only then.
			bool readOnly = !_addressConnectionConfiguration.DatabaseIsReadonly;
			btnSave.Enabled = readOnly;
			btnSave.Visible = readOnly;

			_addressControl.Initialize(addressConnectionConfiguration, container, errorProvider1, completionSession.Viewer, _addressType, true);
		}


		private void viewer_ClosedImage(object? sender, ClosedImageEventArgs e)
		{
			this.Close();
		}

		private void OnChooseContact(ContactContainer contactContainer)
		{
			if (ChooseContact != null)
			{
				ChooseContact(this, new ContactChoosenEventArgs(contactContainer, _useAutoRecognition));
			}
		}

		/// <summary>
		/// Builds the container from the current inputs: the number as typed, without a prefix, and
		/// an address taken from the address control. Used both for saving and on every change of
		/// the number box.
		/// </summary>
		private ContactContainer CreateSupplierFromTextBoxes()
		{
			ContactContainer contactContainer = new ContactContainer();
			contactContainer.ExternalNumber = txtContactNumber.Text;

			contactContainer.Address = _addressControl.CreateOrUpdateAddressByControlValues();
			return contactContainer;
		}

		private void btnSaveContact_Click(object sender, EventArgs e)
		{
			try
			{
				InsertOrUpdate();
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}
		}

		/// <summary>
		/// Validates first. If validation fails, CanSaveContact has already shown the errors and
		/// nothing is saved. Each call subscribes this form's handlers to the service instance it
		/// gets from the kernel.
		/// </summary>
		private void InsertOrUpdate()
		{
			bool save = CanSaveContact();
			if (save)
			{
				ContactContainer contactContainer = CreateSupplierFromTextBoxes();
				var contactService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IContactService>();
				contactService.AddressInsertedOrUpdated += contactService_AddressInsertedOrUpdated;
				contactService.DuplicateAddressesFound += contactService_DuplicateAddressesFound;
				try
				{
					bool performed;
					// The current client always comes last in this list. As a result, performed
					// ends up holding the result of that client's own call, and the earlier
					// clients' results are overwritten.
					List<int> clientIds = GetClientIdsForInsertUpdate();
					if (UpdateMode)
					{
						performed = false;
						foreach (int ci in clientIds)
						{
							// Each client gets a fresh clone with Id 0, so no client's call
							// receives the address object or the id left behind by the previous
							// client.
							contactContainer.Address = (valreza.Learning.Domain.Entities.Addresses.Address)contactContainer.Address.Clone();
							contactContainer.Address.Id = 0;
							// The last argument is true once the user has decided via Add or Edit,
							// which asks the service to skip its duplicate search.
							performed = contactService.UpdateContact(ci, _addressType, _profileId, _addressConnectionConfiguration, contactContainer, !_doDuplicateSearch);
						}
					}
					else
					{
						// Only inserts get the prefix. This matches the number that CanSaveContact
						// checked for existence.
						contactContainer.ExternalNumber = GetPrefixedContactNumber(contactContainer.ExternalNumber);

						performed = false;
						foreach (int ci in clientIds)
						{
							contactContainer.Address = (valreza.Learning.Domain.Entities.Addresses.Address)contactContainer.Address.Clone();
							contactContainer.Address.Id = 0;
							performed = contactService.InsertContact(ci, _addressType, _profileId, _addressConnectionConfiguration, contactContainer, !_doDuplicateSearch);
						}
					}

					// On success the contact is mirrored into the PersonalAccount list for the
					// same clients, the optional extra control is notified, and ChooseContact is
					// raised.
					if (performed)
					{
						if (DebugTools.IsValrezaPC())
						{
							Debug.Assert(!string.IsNullOrEmpty(contactContainer.ExternalNumber), "ExternalNumber is empty after insert/update!!!");
						}
						SyncPersonalAccount(clientIds, contactContainer);
						_additionalContactInformationControl?.OnContactSaved(contactContainer, _addressType, _clientId);
						OnChooseContact(contactContainer);
					}
				}
				catch (Exception ex)
				{
					HandleException(ex);
				}
			}
		}

		#region synce personal account

		/// <summary>
		/// Queues one PersonalAccount row per client and writes all of them in a single Update at
		/// the end. For an entry that already exists, its column values are copied first and then
		/// overwritten by FillPersonalAccountRowByContactContainer. A missing entry becomes a new
		/// row with Id -1.
		/// </summary>
		private void SyncPersonalAccount(List<int> clientIds, ContactContainer? contactContainer)
		{
			if (contactContainer == null)
			{
				return;
			}
			var valueListService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IValueListService>();
			var valueList = valueListService.GetValueListByName("PersonalAccount");
			var listCache = valueListService.CreateDatabaseSearchCache(valueList);

			foreach (int clientId in clientIds)
			{
				// The lookup key is only the external number, so every client iteration looks up
				// the same entry.
				var parentDataRow = listCache.GetEntryByKey(contactContainer.ExternalNumber);
				var newValueListRow = new ValueListRow { ClientId = clientId };

				if (parentDataRow == null)
				{
					newValueListRow.Id = -1;
					newValueListRow.State = ValueListElementDataState.New;
				}
				else
				{
					// An entry id that is not an integer ends the whole method, so rows queued for
					// earlier clients never reach Update.
					if (!int.TryParse(parentDataRow.Id, out int id))
					{
						return;
					}
					newValueListRow.Id = id;
					newValueListRow.State = ValueListElementDataState.Update;

					foreach (var columnDisplaySetting in parentDataRow.ColumnDisplaySettings)
					{
						if (parentDataRow.RowData.ContainsKey(columnDisplaySetting.Value.ColumnName))
						{
							var rowValue = parentDataRow.RowData[columnDisplaySetting.Value.ColumnName];
							newValueListRow.Values.Add(valueList.GetColumnIndex(columnDisplaySetting.Value.ColumnName), rowValue);
						}
					}
				}

				FillPersonalAccountRowByContactContainer(newValueListRow, valueList, contactContainer, clientId);

				valueList.RowsForDb.Add(newValueListRow);
			}

			valueListService.Update(valueList);
		}

		/// <summary>
		/// Maps contact fields to named list columns by their index. The name goes into both
		/// Description and Company, and the five bank slots map to Iban, AccountNumber and
		/// BankCode, with the suffixes 2 to 5 for the later slots. The client is loaded for each
		/// row so its external number can be written.
		/// </summary>
		private void FillPersonalAccountRowByContactContainer(ValueListRow row, IValueList valueList, ContactContainer contactContainer, int clientId)
		{
			row.Values[valueList.GetColumnIndex(valueList.GetKeyColumnName())] = contactContainer.ExternalNumber;
			row.Values[valueList.GetColumnIndex("Number2")] = contactContainer.ExternalNumber2;
			row.Values[valueList.GetColumnIndex("Description")] = contactContainer.Address.Name;
			row.Values[valueList.GetColumnIndex("Company")] = contactContainer.Address.Name;
			row.Values[valueList.GetColumnIndex("Street")] = contactContainer.Address.Street;
			row.Values[valueList.GetColumnIndex("Zipcode")] = contactContainer.Address.Zip;
			row.Values[valueList.GetColumnIndex("City")] = contactContainer.Address.City;
			row.Values[valueList.GetColumnIndex("Country")] = contactContainer.Address.Country;
			row.Values[valueList.GetColumnIndex("Email")] = contactContainer.Address.EMail;
			row.Values[valueList.GetColumnIndex("Phone")] = contactContainer.Address.PhoneNo;
			row.Values[valueList.GetColumnIndex("Fax")] = contactContainer.Address.FaxNo;
			row.Values[valueList.GetColumnIndex("SalesTaxId")] = contactContainer.Address.VatId;
			row.Values[valueList.GetColumnIndex("TaxNumber")] = contactContainer.Address.TaxNo;

			row.Values[valueList.GetColumnIndex("Iban")] = contactContainer.Address.Iban1;
			row.Values[valueList.GetColumnIndex("AccountNumber")] = contactContainer.Address.Accountno;
			row.Values[valueList.GetColumnIndex("BankCode")] = contactContainer.Address.BankCode;

			row.Values[valueList.GetColumnIndex("Iban 2")] = contactContainer.Address.Iban2;
			row.Values[valueList.GetColumnIndex("AccountNumber 2")] = contactContainer.Address.Accountno2;
			row.Values[valueList.GetColumnIndex("BankCode 2")] = contactContainer.Address.BankCode2;

			row.Values[valueList.GetColumnIndex("Iban 3")] = contactContainer.Address.Iban3;
			row.Values[valueList.GetColumnIndex("AccountNumber 3")] = contactContainer.Address.Accountno3;
			row.Values[valueList.GetColumnIndex("BankCode 3")] = contactContainer.Address.BankCode3;

			row.Values[valueList.GetColumnIndex("Iban 4")] = contactContainer.Address.Iban4;
			row.Values[valueList.GetColumnIndex("AccountNumber 4")] = contactContainer.Address.Accountno4;
			row.Values[valueList.GetColumnIndex("BankCode 4")] = contactContainer.Address.BankCode4;

			row.Values[valueList.GetColumnIndex("Iban 5")] = contactContainer.Address.Iban5;
			row.Values[valueList.GetColumnIndex("AccountNumber 5")] = contactContainer.Address.Accountno5;
			row.Values[valueList.GetColumnIndex("BankCode 5")] = contactContainer.Address.BankCode5;

			var clientService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IClientService>();
			var client = clientService.Get(clientId);

			row.Values[valueList.GetColumnIndex("CompanyOrganizationalUnit3")] = client.ExternalNumber;
		}

		#endregion


		/// <summary>
		/// When the profile's global sender-number setting is on, other clients from the
		/// CompanyOrganizationvalreZa2 level are added, filtered by _foe2Key when it is given.
		/// Example: current client 5 with level rows for clients 7, 7, 9 and 5 gives 7, 7, 9; then
		/// 5 is appended, and Distinct yields 7, 9, 5. Without the setting, the list holds only the
		/// current client.
		/// </summary>
		private List<int> GetClientIdsForInsertUpdate()
		{
			List<int> result = new List<int>();

			if (CompletionSession.Instance.ChosenProfile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.MASTERDATA_SENDERNO_GLOBAL))
			{
				var foe2serv = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<ICompanyOrganizationvalreZaService>();
				var foe2 = foe2serv.GetValueRowsForLevel("CompanyOrganizationvalreZa2");
				var foe2Cl = foe2.Where(l => l.ClientId != _clientId);

				if (!string.IsNullOrEmpty(_foe2Key))
				{
					foe2Cl = foe2Cl.Where(row => row.RowData["CompanyOrganizationalUnit2"]?.ToString() == _foe2Key);
				}

				result.AddRange(foe2Cl.Select(row => row.ClientId));
			}

			result.Add(_clientId);

			result = result.Distinct().ToList();

			return result;
		}

		/// <summary>
		/// Collects every failed check into one message rather than stopping at the first, then
		/// shows it in a single error box. Number checks apply only to inserts. The existence check
		/// uses the prefixed number, so with default prefixes 4711 is looked up as K4711.
		/// </summary>
		private bool CanSaveContact()
		{
			//update all text boxes
			_addressControl.CreateOrUpdateAddressByControlValues();

			StringBuilder errorMessageText = new StringBuilder();
			errorMessageText.AppendLine(TranslationService.Translate(TranslationKeys.Kontakt_speichern_nicht_möglich) + ":");

			bool isValid = true;

			// A blank number is accepted when numbers are created automatically.
			if (!UpdateMode && !AutomaticallyCreateSupplierNumber() && string.IsNullOrWhiteSpace(txtContactNumber.Text))
			{
				errorMessageText.AppendLine(TranslationService.Translate(TranslationKeys.Keine_Nummer_vergeben));
				isValid = false;
			}

			var contactSerivce = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IContactService>();
			if (!UpdateMode && contactSerivce.ContactExists(_clientId, _addressType, _profileId, _addressConnectionConfiguration, GetPrefixedContactNumber(txtContactNumber.Text)))
			{
				errorMessageText.AppendLine(string.Format(TranslationService.Translate(TranslationKeys.Nummer_existiert_bereits), txtContactNumber.Text));
				isValid = false;
			}

			if (string.IsNullOrWhiteSpace(_addressControl.txtName.Text))
			{
				errorMessageText.AppendLine(TranslationService.Translate(TranslationKeys.Name_nicht_angegeben));
				isValid = false;
			}
			// An empty street passes only if the profile allows it, and that setting defaults to
			// false.
			if (string.IsNullOrWhiteSpace(_addressControl.txtStreet.Text)
			&& !valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IProfileService>().GetById(_profileId).GetCustomSettingValue<bool>(ProfileCustomSettingConstants.Allow_create_empty_contact_street_in_completion, false))
			{
				errorMessageText.AppendLine(TranslationService.Translate(TranslationKeys.Straße_nicht_angegeben));
				isValid = false;
			}

			if (string.IsNullOrWhiteSpace(_addressControl.txtZip.Text))
			{
				errorMessageText.AppendLine(TranslationService.Translate(TranslationKeys.PLZ_nicht_angegeben));
				isValid = false;
			}

			if (string.IsNullOrWhiteSpace(_addressControl.txtCity.Text))
			{
				errorMessageText.AppendLine(TranslationService.Translate(TranslationKeys.Stadt_nicht_angegeben));
				isValid = false;
			}

			if (!isValid)
			{
				string errorTitle = TranslationService.Translate(TranslationKeys.Fehler_beim_Speichern);
				MessageBoxAdapter.Show(errorMessageText.ToString(), errorTitle, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
			}

			return isValid;
		}

		/// <summary>
		/// Returns the number as InsertOrUpdate saves it when adding a contact. The four prefixes
		/// come from the chosen profile, falling back to K, D, M and F. A number that starts with
		/// none of them gets the creditor prefix. With the defaults, "4711" is saved as "K4711",
		/// while "D4711" is kept as it is.
		/// </summary>
		private static string GetPrefixedContactNumber(string number)
		{
			var profile = CompletionSession.Instance.ChosenProfile;
			string creditorPrefix = profile.GetCustomSettingValue(ProfileCustomSettingConstants.CREDITOR_PREFIX, "K");
			string debitorPrefix = profile.GetCustomSettingValue(ProfileCustomSettingConstants.DEBITOR_PREFIX, "D");
			string clientPrefix = profile.GetCustomSettingValue(ProfileCustomSettingConstants.CLIENT_PREFIX, "M");
			string formularPrefix = profile.GetCustomSettingValue(ProfileCustomSettingConstants.FORMULAR_PREFIX, "F");

			if (!number.StartsWith(creditorPrefix)
				&& !number.StartsWith(debitorPrefix)
				&& !number.StartsWith(clientPrefix)
				&& !number.StartsWith(formularPrefix))
			{
				return creditorPrefix + number;
			}
			return number;
		}

		private void HandleException(Exception ex)
		{
			CompletionSession.Instance.ExceptionHandler.HandleException(ex);
		}

		#region EventHandler

		private void btnCancelCreation_Click(object sender, EventArgs e)
		{
			try
			{
				DialogResult = DialogResult.Cancel;
				this.Close();
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}
		}

		/// <summary>
		/// The conflict panel is removed from the table on load and added back only when duplicates
		/// are reported. The titles reflect UpdateMode as it is at load time.
		/// </summary>
		private void CreateSupplierForm_Load(object sender, EventArgs e)
		{
			tableLayoutPanel1.Controls.Remove(panelConflict); //alles aufräumen

			if (!DesignMode && !DebugTools.IsVisualStudio)
			{
				if (UpdateMode)
				{
					Text = TranslationService.Translate(TranslationKeys.Kontakt_anpassen);
					lblTitle.Text = TranslationService.Translate(TranslationKeys.Kontakt) + ":";
				}
				else
				{
					Text = TranslationService.Translate(TranslationKeys.Kontakt_hinzufügen);
					lblTitle.Text = TranslationService.Translate(TranslationKeys.Neuer_Kontakt) + ":";
				}
			}
		}

		/// <summary>
		/// Shows the duplicate list in table row 3 along with the four conflict buttons, enabling
		/// only Add until an entry is picked. It then sets ReturnConflict on the event arguments.
		/// This reads _addressConfig.Id, so it relies on the config having been passed to
		/// Initialize.
		/// </summary>
		private void contactService_DuplicateAddressesFound(object sender, DuplicateAddressesFoundEventArgs e)
		{
			try
			{
				tableLayoutPanel1.Controls.Add(panelConflict, 0, 3);
				resolveAddressConflictControl1.Initialize(_clientId, _addressType, _addressConfig.Id, _profileId, e.Duplicates.Dublicates);

				btnAdd.Visible = true;
				btnChoose.Visible = true;
				btnDelete.Visible = true;
				btnEdit.Visible = true;

				btnAdd.Enabled = true;
				btnChoose.Enabled = false;
				btnDelete.Enabled = false;
				btnEdit.Enabled = false;

				resolveAddressConflictControl1.Message = TranslationService.Translate(TranslationKeys.Duplikate_gefunden);

				e.Action = AddressConflictAction.ReturnConflict;
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}
		}

		/// <summary>
		/// Marks the dialog as OK and closes it when the service reports an insert or update.
		/// </summary>
		private void contactService_AddressInsertedOrUpdated(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
			this.Close();
		}

		private void btnDelete_Click(object sender, EventArgs e)
		{
			try
			{
				resolveAddressConflictControl1.DeleteSelectedEntry();
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}
		}

		/// <summary>
		/// _doDuplicateSearch turns false once the user picks Add or Edit, so later saves ask the
		/// service to skip the duplicate search. _chosenDuplicate holds the entry most recently
		/// picked in the conflict list.
		/// </summary>
		private bool _doDuplicateSearch = true;
		private ContactContainer _chosenDuplicate = null;

		/// <summary>
		/// Switches to update mode and loads the chosen duplicate into the address control and the
		/// number box, so the next save updates that duplicate without another duplicate search.
		/// Edit is enabled only after a duplicate with an address has been picked.
		/// </summary>
		private void btnEdit_Click(object sender, EventArgs e)
		{
			UpdateMode = true;
			_doDuplicateSearch = false;
			_addressControl.Initialize(_chosenDuplicate);
			txtContactNumber.Text = _chosenDuplicate.ExternalNumber;
		}

		/// <summary>
		/// After confirmation, hands the chosen duplicate to ChooseContact and closes the form
		/// without saving anything.
		/// </summary>
		private void btnChoose_Click(object sender, EventArgs e)
		{
			string message = TranslationService.Translate(TranslationKeys.Hinweis_neuen_Absender_anlegen);
			string title = TranslationService.Translate(TranslationKeys.Frage);
			if (MessageBoxAdapter.Show(message, title, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly) == DialogResult.Yes)
			{
				OnChooseContact(_chosenDuplicate);
				this.Close();
			}
		}

		/// <summary>
		/// After confirmation, saves the entered contact again with the duplicate search switched
		/// off.
		/// </summary>
		private void btnAdd_Click(object sender, EventArgs e)
		{
			string message = TranslationService.Translate(TranslationKeys.Absender_anlegen_Frage);
			string title = TranslationService.Translate(TranslationKeys.Frage);
			if (MessageBoxAdapter.Show(message, title, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly) == DialogResult.Yes)
			{
				_doDuplicateSearch = false;
				InsertOrUpdate();
			}
		}

		/// <summary>
		/// Edit, Delete and Choose are enabled only for a picked entry that has an address. Any
		/// other selection disables them.
		/// </summary>
		private void resolveAddressConflictControl1_ChosenContact(object sender, ContactChoosenEventArgs e)
		{
			_chosenDuplicate = e.ContactContainer;

			if (e.ContactContainer != null && e.ContactContainer.Address != null)
			{
				btnEdit.Enabled = true;
				btnDelete.Enabled = true;
				btnChoose.Enabled = true;
			}
			else
			{
				btnEdit.Enabled = false;
				btnDelete.Enabled = false;
				btnChoose.Enabled = false;
			}
		}

		private void OnListEntryDeleted(object deletedObject)
		{
			if (ListEntryDeleted != null)
			{
				ListEntryDeleted(this, new ListEntryDeletedEventArgs(deletedObject));
			}
		}

		private void resolveAddressConflictControl1_ListEntryDeleted(object sender, ListEntryDeletedEventArgs e)
		{
			OnListEntryDeleted(e.DeletedObject);
		}
		/// <summary>
		/// Loads the control named in the profile, if any, through the completion service and docks
		/// it in table row 2, which has no fixed height. If the object is not a Control, it still
		/// receives the save and number-change callbacks but is not shown.
		/// </summary>
		public void AddAdditionalContactControl()
		{
			if (!string.IsNullOrEmpty(CompletionSession.Instance.ChosenProfile.AdditionalContactInformationControl))
			{
				_additionalContactInformationControl = CompletionSession.Instance.CompletionService.GetInterfaceObject<IAdditionalContactInformationControl>(CompletionSession.Instance.ChosenProfile.AdditionalContactInformationControl);
				if (_additionalContactInformationControl is Control control)
				{
					control.Dock = DockStyle.Fill;
					tableLayoutPanel1.Controls.Add(control, 0, 2);
				}
			}
		}

		/// <summary>
		/// Each change rebuilds the container from all inputs, so the extra control always sees the
		/// current number and address.
		/// </summary>
		private void txtContactNumber_TextChanged(object sender, EventArgs e)
		{
			if (_additionalContactInformationControl != null)
			{
				_additionalContactInformationControl.Initialize(CreateSupplierFromTextBoxes(), _addressType, _clientId);
			}
		}
		#endregion

		private void pnlButtons_Paint(object sender, PaintEventArgs e)
		{

		}

		/// <summary>
		/// Pressing Enter in the number box moves focus on to the address control.
		/// </summary>
		private void txtContactNumber_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Return)
			{
				_addressControl.Select();
				_addressControl.Focus();
			}
		}

		/// <summary>
		/// With extended bank data, grows the form and the address row by 125 pixels each. The
		/// address row starts at 228, which gives 353. Calling this twice with true grows both
		/// twice.
		/// </summary>
		public void SetLayout(bool useExtendedBankData = false)
		{
			_addressControl.UseExtendedSenderBankData = useExtendedBankData;
			if (useExtendedBankData)
			{
				this.SuspendLayout();
				Height = Height + 125;
				var rowStyle = tableLayoutPanel1.RowStyles[1];
				float newHeight = rowStyle.Height + 125;
				tableLayoutPanel1.RowStyles[1] = new RowStyle(SizeType.Absolute, newHeight);
				this.ResumeLayout(true);
			}
		}

		/// <summary>
		/// Places the form directly below the parent if there is room; otherwise its bottom edge
		/// lines up with the parent's bottom. Example: working-area height 1000, parent at Y 700
		/// with height 30 leaves 270 pixels. A 727-pixel form does not fit, so its Y becomes 700 +
		/// 30 - 727 = 3.
		/// </summary>
		public void SetPosition(Control parent)
		{
			System.Windows.Forms.Screen screen;

			screen = System.Windows.Forms.Screen.FromControl(parent);
			this.StartPosition = FormStartPosition.Manual;
			Point parentPointOnScreen = parent.PointToScreen(Point.Empty);
			int spaceUnderParent = screen.WorkingArea.Height - (parentPointOnScreen.Y + parent.Height);
			if (spaceUnderParent > this.Height)
			{
				this.Location = new Point(parentPointOnScreen.X, parentPointOnScreen.Y + parent.Height);
			}
			else
			{
				this.Location = new Point(parentPointOnScreen.X, parentPointOnScreen.Y + parent.Height - this.Height);
			}
		}

		/// <summary>
		/// True when either the connection or the profile setting asks for generated numbers. It
		/// dereferences the connection configuration, so Initialize must have run first.
		/// </summary>
		public bool AutomaticallyCreateSupplierNumber()
		{
			return _addressConnectionConfiguration.AutomaticlyCreateSupplierNumber
				   || CompletionSession.Instance.ChosenProfile.GetCustomSettingValue(ProfileCustomSettingConstants.Contactform_automatically_create_suppliernumber, false);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds a five-row table. From top to bottom: a header with number and legend (76 px),
		/// the address control (228 px), an auto-sized row for the optional extra control, the
		/// conflict panel taking the remaining height, and the button row (40 px). The button flow
		/// panel runs right to left, so Cancel sits at the right edge.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			this.btnSave = new SimpleButton();
			this.btnCancel = new SimpleButton();
			this.lblTitle = new Label();
			this.lblSupplierNumber = new Label();
			this.errorProvider1 = new ErrorProvider(this.components);
			this.lblDatabaseValue = new Label();
			this.lblFreeFormValue = new Label();
			this.groupBox1 = new GroupBox();
			this.panel1 = new Panel();
			this.txtContactNumber = new ContactDataTextBox();
			this.pnlButtons = new FlowLayoutPanel();
			this.btnAdd = new SimpleButton();
			this.btnChoose = new SimpleButton();
			this.btnEdit = new SimpleButton();
			this.btnDelete = new SimpleButton();
			this.panelConflict = new Panel();
			this.resolveAddressConflictControl1 = new ResolveAddressConflictControl();
			this.tableLayoutPanel1 = new TableLayoutPanel();
			this._addressControl = new Address.AddressControl();
			((ISupportInitialize)this.errorProvider1).BeginInit();
			this.groupBox1.SuspendLayout();
			this.panel1.SuspendLayout();
			this.pnlButtons.SuspendLayout();
			this.panelConflict.SuspendLayout();
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnSave
			// 
			this.btnSave.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnSave.DialogResult = DialogResult.Cancel;
			this.btnSave.Location = new Point(588, 3);
			this.btnSave.Name = "btnSave";
			this.btnSave.Size = new Size(75, 23);
			this.btnSave.TabIndex = 3;
			this.btnSave.Text = "Speichern";
			this.btnSave.ToolTip = "Speichern";
			this.btnSave.Click += new EventHandler(this.btnSaveContact_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(669, 3);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.TabIndex = 4;
			this.btnCancel.Text = "Abbrechen";
			this.btnCancel.ToolTip = "Abbrechen";
			this.btnCancel.Click += new EventHandler(this.btnCancelCreation_Click);
			// 
			// lblTitle
			// 
			this.lblTitle.AutoSize = true;
			this.lblTitle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold | FontStyle.Underline, GraphicsUnit.Point, 0);
			this.lblTitle.Location = new Point(19, 10);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new Size(93, 13);
			this.lblTitle.TabIndex = 4;
			this.lblTitle.Text = "Neuer Kontakt:";
			// 
			// lblSupplierNumber
			// 
			this.lblSupplierNumber.AutoSize = true;
			this.lblSupplierNumber.Location = new Point(6, 47);
			this.lblSupplierNumber.Name = "lblSupplierNumber";
			this.lblSupplierNumber.Size = new Size(50, 13);
			this.lblSupplierNumber.TabIndex = 5;
			this.lblSupplierNumber.Text = "Nummer:";
			// 
			// errorProvider1
			// 
			this.errorProvider1.ContainerControl = this;
			// 
			// lblDatabaseValue
			// 
			this.lblDatabaseValue.Location = new Point(15, 39);
			this.lblDatabaseValue.Name = "lblDatabaseValue";
			this.lblDatabaseValue.Size = new Size(239, 13);
			this.lblDatabaseValue.TabIndex = 102;
			this.lblDatabaseValue.Text = "Grün:                   in Datenbank vorhanden";
			// 
			// lblFreeFormValue
			// 
			this.lblFreeFormValue.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.lblFreeFormValue.Location = new Point(15, 20);
			this.lblFreeFormValue.Name = "lblFreeFormValue";
			this.lblFreeFormValue.Size = new Size(239, 13);
			this.lblFreeFormValue.TabIndex = 103;
			this.lblFreeFormValue.Text = "Gelb:                   Vorschläge für die Datenbank";
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.groupBox1.BackColor = Color.Transparent;
			this.groupBox1.Controls.Add(this.lblFreeFormValue);
			this.groupBox1.Controls.Add(this.lblDatabaseValue);
			this.groupBox1.Location = new Point(484, 3);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new Size(260, 61);
			this.groupBox1.TabIndex = 104;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Legende";
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.groupBox1);
			this.panel1.Controls.Add(this.txtContactNumber);
			this.panel1.Controls.Add(this.lblSupplierNumber);
			this.panel1.Controls.Add(this.lblTitle);
			this.panel1.Dock = DockStyle.Fill;
			this.panel1.Location = new Point(3, 3);
			this.panel1.Name = "panel1";
			this.panel1.Size = new Size(747, 70);
			this.panel1.TabIndex = 0;
			// 
			// txtContactNumber
			// 
			this.txtContactNumber.ErrorProvider = null;
			this.txtContactNumber.Location = new Point(128, 44);
			this.txtContactNumber.Name = "txtContactNumber";
			this.txtContactNumber.Size = new Size(223, 21);
			this.txtContactNumber.TabIndex = 1;
			this.txtContactNumber.TextFromDatabase = null;
			this.txtContactNumber.TextChanged += new EventHandler(this.txtContactNumber_TextChanged);
			this.txtContactNumber.KeyDown += new KeyEventHandler(this.txtContactNumber_KeyDown);
			// 
			// pnlButtons
			// 
			this.pnlButtons.Controls.Add(this.btnCancel);
			this.pnlButtons.Controls.Add(this.btnSave);
			this.pnlButtons.Controls.Add(this.btnAdd);
			this.pnlButtons.Controls.Add(this.btnChoose);
			this.pnlButtons.Controls.Add(this.btnEdit);
			this.pnlButtons.Controls.Add(this.btnDelete);
			this.pnlButtons.Dock = DockStyle.Fill;
			this.pnlButtons.Location = new Point(3, 690);
			this.pnlButtons.MinimumSize = new Size(200, 42);
			this.pnlButtons.Name = "pnlButtons";
			this.pnlButtons.RightToLeft = RightToLeft.Yes;
			this.pnlButtons.Size = new Size(747, 42);
			this.pnlButtons.TabIndex = 106;
			this.pnlButtons.Paint += new PaintEventHandler(this.pnlButtons_Paint);
			// 
			// btnAdd
			// 
			this.btnAdd.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnAdd.DialogResult = DialogResult.Cancel;
			this.btnAdd.Location = new Point(507, 3);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new Size(75, 23);
			this.btnAdd.TabIndex = 103;
			this.btnAdd.Text = "Hinzufügen";
			this.btnAdd.ToolTip = "Legt einen neuen Eintrag in der Datenbank an";
			this.btnAdd.Visible = false;
			this.btnAdd.Click += new EventHandler(this.btnAdd_Click);
			// 
			// btnChoose
			// 
			this.btnChoose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnChoose.Location = new Point(426, 3);
			this.btnChoose.Name = "btnChoose";
			this.btnChoose.Size = new Size(75, 23);
			this.btnChoose.TabIndex = 102;
			this.btnChoose.Text = "Auswählen";
			this.btnChoose.ToolTip = "Übernimmt den aktuell ausgewählten Eintrag in der Erfassung";
			this.btnChoose.Visible = false;
			this.btnChoose.Click += new EventHandler(this.btnChoose_Click);
			// 
			// btnEdit
			// 
			this.btnEdit.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnEdit.DialogResult = DialogResult.Cancel;
			this.btnEdit.Location = new Point(345, 3);
			this.btnEdit.Name = "btnEdit";
			this.btnEdit.Size = new Size(75, 23);
			this.btnEdit.TabIndex = 104;
			this.btnEdit.Text = "Bearbeiten";
			this.btnEdit.ToolTip = "Bearbeitet den ausgewählten Eintrag";
			this.btnEdit.Visible = false;
			this.btnEdit.Click += new EventHandler(this.btnEdit_Click);
			// 
			// btnDelete
			// 
			this.btnDelete.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnDelete.DialogResult = DialogResult.Cancel;
			this.btnDelete.Location = new Point(264, 3);
			this.btnDelete.Name = "btnDelete";
			this.btnDelete.Size = new Size(75, 23);
			this.btnDelete.TabIndex = 105;
			this.btnDelete.Text = "Löschen";
			this.btnDelete.ToolTip = "Löscht den ausgewählten Eintrag aus der Datenbank";
			this.btnDelete.Visible = false;
			this.btnDelete.Click += new EventHandler(this.btnDelete_Click);
			// 
			// panelConflict
			// 
			this.panelConflict.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.panelConflict.Controls.Add(this.resolveAddressConflictControl1);
			this.panelConflict.Location = new Point(3, 307);
			this.panelConflict.Name = "panelConflict";
			this.panelConflict.Size = new Size(637, 125);
			this.panelConflict.TabIndex = 107;
			// 
			// resolveAddressConflictControl1
			// 
			this.resolveAddressConflictControl1.Action = AddressConflictAction.AskUser;
			this.resolveAddressConflictControl1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.resolveAddressConflictControl1.Dock = DockStyle.Fill;
			this.resolveAddressConflictControl1.Location = new Point(0, 0);
			this.resolveAddressConflictControl1.MaximumSize = new Size(2000, 1200);
			this.resolveAddressConflictControl1.Message = "Test\r\n";
			this.resolveAddressConflictControl1.MinimumSize = new Size(643, 124);
			this.resolveAddressConflictControl1.Name = "resolveAddressConflictControl1";
			this.resolveAddressConflictControl1.Size = new Size(643, 125);
			this.resolveAddressConflictControl1.TabIndex = 0;
			this.resolveAddressConflictControl1.ChosenContact += new ChooseContactEventHandler(this.resolveAddressConflictControl1_ChosenContact);
			this.resolveAddressConflictControl1.ListEntryDeleted += new ListEntryDeletedEventHandler(this.resolveAddressConflictControl1_ListEntryDeleted);
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.AutoSize = true;
			this.tableLayoutPanel1.ColumnCount = 1;
			this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.pnlButtons, 0, 4);
			this.tableLayoutPanel1.Controls.Add(this.panelConflict, 0, 3);
			this.tableLayoutPanel1.Controls.Add(this._addressControl, 0, 1);
			this.tableLayoutPanel1.Dock = DockStyle.Fill;
			this.tableLayoutPanel1.Location = new Point(0, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 5;
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 76F));
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 228F));
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
			this.tableLayoutPanel1.Size = new Size(753, 727);
			this.tableLayoutPanel1.TabIndex = 108;
			// 
			// _addressControl
			// 
			this._addressControl.Dock = DockStyle.Fill;
			this._addressControl.ImeMode = ImeMode.On;
			this._addressControl.Location = new Point(3, 79);
			this._addressControl.Name = "_addressControl";
			this._addressControl.Size = new Size(747, 222);
			this._addressControl.TabIndex = 2;
			// 
			// CreateContactForm
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.AutoSize = true;
			this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(753, 727);
			this.Controls.Add(this.tableLayoutPanel1);
			this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			this.MinimumSize = new Size(649, 293);
			this.Name = "CreateContactForm";
			this.ShowIcon = false;
			this.Text = "Kontakt hinzufügen oder bearbeiten";
			this.Load += new EventHandler(this.CreateSupplierForm_Load);
			((ISupportInitialize)this.errorProvider1).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.pnlButtons.ResumeLayout(false);
			this.panelConflict.ResumeLayout(false);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
