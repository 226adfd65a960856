/*
 * Searches contact addresses and hands the chosen one back to the caller. The user, or a caller
 * through InitialiseSearch, fills the number, name, street, zip and city filters. StartSearch
 * passes them, with the client, address type, profile and connection configuration, to
 * IContactService.GetContacts and binds the hits to the grid. When selection is allowed, Enter or
 * a double-click on a row raises ChooseSupplier and closes the form. Delete removes the row's
 * address mapping through IAddressService and records its number in DeletedNumbers. Every event
 * handler sends its exceptions to the session's exception handler.
 */
using System;
using System.Windows.Forms;
using valreza.AF.Common;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Addresses;
using valreza.CaptureThis.Common.Presentation;
using valreza.CompletionV2.Services;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Translation;
using valreza.Translation.Service;
using Ninject;
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;

namespace valreza.CompletionV2.WinForm.Supplier
{
    using LayoutContainer = valreza.CaptureThis.Common.Presentation.LayoutContainer;
	/// <summary>
	/// Im Assistenten über die AddressAuswahlStep aufgerufen um Adressen zu finden.
	/// Public methoden sind zum setzen der Suchkriterien und zum Suchstarten.
	/// </summary>
	public partial class ContactSearchForm : FormBaseWithServices
	{
		private readonly IAddressConnectionConfiguration _addressConnectionConfiguration;
		/// <summary>
		/// Not used for searching; it is only forwarded to subscribers inside
		/// ContactChoosenEventArgs.
		/// </summary>
		private readonly bool _useAutoRecognition;
		private readonly int _clientId;
		private readonly AddressType _addressType;
		private readonly int _profileId;
		private readonly bool _canDelete;
		/// <summary>
		/// Starts as true, so a form built with the default constructor still lets Enter and
		/// double-click choose a row.
		/// </summary>
		private readonly bool _canSelect = true;
		/// <summary>
		/// Resolved from the kernel in the field initializer, which runs before any constructor
		/// body, so Translate can use it from the constructor.
		/// </summary>
		private ITranslationService translationService = Kernel.Instance.Get<ITranslationService>();
		// Liste mit Nummern, die gelöscht wurden (damit entsprechend is_new gesetzt werden kann
		public List<string> DeletedNumbers { get; set; }

		// Übersetzungen
		private void Translate()
		{
			// The controls are handed to the service as a whole; the window title and grid
			// captions below use explicit keys with German default texts.
			translationService.Translate(this.gbxSearchParameter);
			translationService.Translate(this.btnNewSearch);
			translationService.Translate(this.lblSupplierNumber);
			translationService.Translate(this.lblTitle);
			translationService.Translate(this.lblSupplierName);
			translationService.Translate(this.lblSupplierStreet);
			translationService.Translate(this.lblSupplierCity);
			translationService.Translate(this.lblSupplierHausNo);
			translationService.Translate(this.lblSupplierZip);

			this.Text = translationService.Translate(TranslationKeys.Adressuche, "Adresssuche");

			nameColumn.Caption = translationService.Translate(TranslationKeys.Name, "Name");
			StreetColumn.Caption = translationService.Translate(TranslationKeys.Straße, "Straße");
			cityColumn.Caption = translationService.Translate(TranslationKeys.Stadt, "Stadt");
			houseNoColumn.Caption = translationService.Translate(TranslationKeys.Hausnummer, "Hausnummer");
			supplierRefIdColumn.Caption = translationService.Translate(TranslationKeys.Nummer, "Nummer");
			zipColumn.Caption = translationService.Translate(TranslationKeys.Plz, "PLZ");
		}

		/// <summary>
		/// Standardkonstruktor
		/// </summary>
		public ContactSearchForm()
		{
			// Must come before Translate, because Translate reads and overwrites the controls'
			// texts and the column captions.
			InitializeComponent();

			Translate();

			// Layout background and turning off size/location persistence happen only at runtime,
			// outside the designer and Visual Studio.
			if (!DesignMode && !DebugTools.IsVisualStudio)
			{
				this.BackColor = LayoutContainer.CurrentLayoutContainer.DefaultPanelBackground;
				StoreOrLoadSizeAndLocation = false;
			}
		}

		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="autoRec">Nur für Styling (autoRec > Grün, !autoRec > Blau) und damit neuer Adress-Anlegen-Dialog aufgemacht wird</param>
		/// <param name="addressConnectionConfiguration">Definiert den Zugriff für die datenbankgebundenen Addressen für einen Reader</param>
		public ContactSearchForm(bool autoRec, IAddressConnectionConfiguration addressConnectionConfiguration, int clientId, AddressType addressType, int profileId, bool canSelect = true, bool canDelete = false)
			: this()
		{
			// Checked before the design-mode test, so a null configuration throws even in the
			// designer.
			if (addressConnectionConfiguration == null)
				throw new ArgumentNullException("addressConnectionConfiguration");

			// Under the designer or Visual Studio every field keeps its default, and
			// DeletedNumbers stays null.
			if (!DesignMode && !DebugTools.IsVisualStudio)
			{
				DeletedNumbers = new List<string>();
				_useAutoRecognition = autoRec;
				_addressConnectionConfiguration = addressConnectionConfiguration;
				_clientId = clientId;
				_addressType = addressType;
				_profileId = profileId;
				_canSelect = canSelect;
				_canDelete = canDelete;

				// A null or empty HouseNumberColumn hides the house-number box, its label and its
				// grid column together.
				var useHouseNumber = !string.IsNullOrEmpty(addressConnectionConfiguration.HouseNumberColumn);
				txtSupplierHausNo.Visible = useHouseNumber;
				lblSupplierHausNo.Visible = useHouseNumber;
				houseNoColumn.Visible = useHouseNumber;
			}
		}

		/// <summary>
		/// Ereignis wenn Adresse gewählt wurden, diese wird dann im übergeordneten Dialog für die Rechnung gesetzt
		/// </summary>
		public event ChooseContactEventHandler ChooseSupplier;

		private void OnChooseSuppier(ContactContainer contactContainer)
		{
			// Throws on null; the event is raised only when at least one handler is attached.
			if (contactContainer == null)
				throw new ArgumentNullException("contactContainer");

			if (ChooseSupplier != null)
			{
				ChooseSupplier(this, new ContactChoosenEventArgs(contactContainer, _useAutoRecognition));
			}
		}

		/// <summary>
		/// Initialisiert die Suchkriterien in der Suchmaske, danach wird die Suche automatisch gestartet
		/// </summary>
		/// <param name="supplierNumber"></param>
		/// <param name="name"></param>
		/// <param name="street"></param>
		/// <param name="city"></param>
		public void InitialiseSearch(string supplierNumber = "", string name = "", string street = "", string houseNo = "", string city = "", string zip = "")
		{
			// All six boxes are overwritten, so a value left over from an earlier search is
			// cleared when its argument is omitted.
			txtSupplierNumber.Text = supplierNumber;
			txtSupplierName.Text = name;
			txtSupplierStreet.Text = street;
			txtSupplierHausNo.Text = houseNo;
			txtSupplierZip.Text = zip;
			txtSupplierCity.Text = city;
			// Runs silently, so a call with only empty criteria shows no message and leaves the
			// grid unchanged.
			StartSearch(true);
		}

		/// <summary>
		/// Sucht Adressen nach den angegebenen Suchkriterien
		/// </summary>
		private void StartSearch(bool silent = false)
		{
			var service = Kernel.Instance.Get<IContactService>();

			var supplierNumber = txtSupplierNumber.Text;
			var name = txtSupplierName.Text;
			var street = txtSupplierStreet.Text;
			var zip = txtSupplierZip.Text;
			var city = txtSupplierCity.Text;

			// At least one of these five filters must be non-empty; a house number alone does not
			// count, because it is not read here.
			if (string.IsNullOrEmpty(supplierNumber) && string.IsNullOrEmpty(name) && string.IsNullOrEmpty(street) && string.IsNullOrEmpty(zip) && string.IsNullOrEmpty(city))
			{
				if(!silent)
				{
					MessageBoxAdapter.Show(translationService.Translate(TranslationKeys.Mindestens_ein_Filterkriterium, "Es muss mindestens ein Kriterium zum Filtern verwendet werden"));
				}
			}
			else
			{
				var hits = service.GetContacts(_clientId, _addressType, _profileId, _addressConnectionConfiguration, supplierNumber, name, street, zip, city);

				gridControlSearch.BeginUpdate();
				// Rebinding happens between BeginUpdate and EndUpdate, so the grid repaints once
				// after the new hits are in place.
				gridControlSearch.DataSource = null;
				gridControlSearch.DataSource = hits;
				gridControlSearch.RefreshDataSource();
				gridControlSearch.EndUpdate();
				// Focus moves to the grid, so the next Enter or Delete reaches
				// gridViewSearch_KeyDown instead of starting another search.
				gridControlSearch.Select();

				gridViewSearch.BestFitColumns();
			}
		}

		/// <summary>
		/// Event Handler für Shortcut.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void gridViewSearch_KeyDown(object sender, KeyEventArgs e)
		{
			// Close runs only after ChooseSupplierFromGrid succeeds; if no row is resolved, the
			// exception goes to HandleException and the form stays open.
			try
			{
				//Enter => Gewählten Absender holen.
				if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Return)
				{
					if (_canSelect)
					{
						this.ChooseSupplierFromGrid();
						//Form Schließen
						this.Close();
					}
				}
				//Entfernen => Ausgewählten Absender löschen. 
				if (e.KeyCode == Keys.Delete)
				{
					// Handled separately from Enter; DeleteSupplierFromGrid itself returns when
					// deletion is not allowed.
					this.DeleteSupplierFromGrid();
				}
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}
		}

		private void ChooseSupplierFromGrid()
		{
			//1. Versuch die FocusedValue zu bekommen. Solte das nicht gehen, dann holen wir uns einfach manuell den Absender.
			object focusedValue = gridViewSearch.GetFocusedValue();
			// If the focused value is not a ContactContainer, the first selected row handle is
			// mapped to its index in the bound list instead. With no selected row,
			// selectedRowHandles[0] throws, and the calling handler catches that.
			ContactContainer contactContainer = focusedValue as ContactContainer;
			if (contactContainer == null)
			{
				int[] selectedRowHandles = gridViewSearch.GetSelectedRows();
				var dataSource = gridControlSearch.DataSource as IList<ContactContainer>;
				if (dataSource != null)
					contactContainer = dataSource[gridViewSearch.GetDataSourceRowIndex(selectedRowHandles[0])];
			}

			if (contactContainer != null)
			{
				OnChooseSuppier(contactContainer);
			}
			else
			{
				// Raised when neither the focused value nor the selected row yields a contact; the
				// calling handler reports it.
				throw new Exception(translationService.Translate(TranslationKeys.Kein_Absender_ausgewählt));
			}
		}

		private void DeleteSupplierFromGrid()
		{
			// Returns with no message when the form was built without canDelete.
			if (!_canDelete)
				return;

			//1. Versuch die FocusedValue zu bekommen. Solte das nicht gehen, dann holen wir uns einfach manuell den Absender.
			object focusedValue = gridViewSearch.GetFocusedValue();
			ContactContainer contactContainer = focusedValue as ContactContainer;
			if (contactContainer == null)
			{
				int[] selectedRowHandles = gridViewSearch.GetSelectedRows();
				var dataSource = gridControlSearch.DataSource as IList<ContactContainer>;
				if (dataSource != null)
					contactContainer = dataSource[gridViewSearch.GetDataSourceRowIndex(selectedRowHandles[0])];
			}

			if (contactContainer != null)
			{
				var service = Kernel.Instance.Get<IAddressService>();
				// The mapping is found in two steps: first the client/profile/type configuration,
				// then the entry for the row's ExternalNumber under that configuration's Id. If
				// either step returns null, nothing is deleted and nothing is shown.
				var addressConfigMapping = service.GetAddressConfigMapping(_clientId, _profileId, _addressType);

				if (addressConfigMapping != null)
				{
					var existingAddressMapping = service.GetAddressMapping(contactContainer.ExternalNumber, addressConfigMapping.Id);

					if (existingAddressMapping != null)
					{
						// Button2 makes No the default answer, so pressing Enter on the dialog
						// does not delete.
						if (MessageBoxAdapter.Show(translationService.Translate(TranslationKeys.Adresse_löschen_Frage),
							translationService.Translate(TranslationKeys.Loeschen), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
						{
							// After the service delete, the row is removed from the bound list and
							// the view is refreshed. Its number is also stored in DeletedNumbers
							// so the caller can find out afterwards which numbers were deleted.
							service.Delete(existingAddressMapping);
							(gridViewSearch.DataSource as List<ContactContainer>).Remove(contactContainer);
							gridViewSearch.RefreshData();
							DeletedNumbers.Add(contactContainer.ExternalNumber);
						}
					}
				}
			}
			else
			{
				throw new Exception(translationService.Translate(TranslationKeys.Kein_Absender_ausgewählt));
			}
		}

		private void HandleException(Exception ex)
		{
			// Exceptions are not shown here; the session's handler decides how they are reported.
			CompletionSession.Instance.ExceptionHandler.HandleException(ex);
		}

		private void btnNewSearch_Click(object sender, EventArgs e)
		{
			try
			{
				// Unlike InitialiseSearch, this search is not silent, so empty criteria produce
				// the message box.
				this.StartSearch();
			}
			catch (Exception ex)
			{
				this.HandleException(ex);
			}
		}

		private void gridControlSearch_DoubleClick(object sender, EventArgs e)
		{
			try
			{
				// Works like Enter in the grid: nothing happens unless selection is allowed, and
				// the form closes only after a contact was chosen.
				if (_canSelect)
				{
					this.ChooseSupplierFromGrid();
					//Form Schließen
					this.Close();
				}
			}
			catch (Exception ex)
			{
				this.HandleException(ex);
			}
		}

		private void gbxSearchParameter_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			try
			{
				//Enter => Suche anstoßen
				if (e.KeyCode == Keys.Return)
				{
					// Enter inside the criteria box starts a non-silent search; the form's
					// AcceptButton also points to btnNewSearch.
					StartSearch();
				}
			}
			catch (Exception ex)
			{
				this.HandleException(ex);
			}
		}
	}
}
