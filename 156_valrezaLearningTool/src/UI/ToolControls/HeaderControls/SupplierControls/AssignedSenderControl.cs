/*
 * Edits one sender assigned to the supplier in training, with a trash-icon label for removing it.
 * Setting Supplier renders the sender as text, makes the box read-only when it is the supplier in
 * training, and remembers it as the previous sender. Typing other than Backspace or Delete opens a
 * modal database search. A chosen key resolves or creates a sender supplier, links it to the
 * supplier in training and saves it, while cancelling restores the previous sender. The event
 * controller keeps programmatic text changes from reopening the search. The remove label only
 * raises RemoveBottonClicked for the owner.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Presentation;
using valreza.CompletionV2.Services;
using valreza.CompletionV2.WinForm.Controls;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Recognition;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.Training;

using DatabaseSearchCacheHelper = valreza.Learning.Core.Services.DatabaseSearchCacheHelper;

namespace valreza.LearningTool.UI.ToolControls.HeaderControls.SupplierControls
{
    /// <summary>
    /// Signature of RemoveBottonClicked; the arguments carry no data, so the owner identifies the
    /// row by the sender object.
    /// </summary>
    public delegate void RemoveBottonClickedEventHandler(object sender, RemoveButtonClickedEventArgs e);

    public class RemoveButtonClickedEventArgs : EventArgs
    {


    }

    public partial class AssignedSenderControl : ControlBaseWithServices
    {
        #region Fields

        /// <summary>
        /// Gates TextChanged handling and the search dialog; it is only created at runtime, so it
        /// stays null in the designer.
        /// </summary>
        private readonly IEventController _eventController;
        /// <summary>
        /// Last sender assigned through the Supplier property; ResetToPreviousText puts it back
        /// when the search dialog is cancelled.
        /// </summary>
        private Supplier _previousSender = null;
        /// <summary>
        /// Key code of the most recent KeyDown, read by TxtSenderNoTextChanged to tell deletions
        /// from typing.
        /// </summary>
        private Keys _lastPressedKey;
        private Supplier _supplier;
        private bool _removeButtonVisible;

        #endregion

        #region Events

        public event RemoveBottonClickedEventHandler RemoveBottonClicked;

        #endregion

        #region ctor

        public AssignedSenderControl()
        {
            InitializeComponent();

            if (!DebugTools.IsVisualStudio && !DesignMode)
            {
                _eventController = new EventController(this);
                
                LayoutContainer layoutContainer = LayoutContainer.CurrentLayoutContainer;

                // The trash icon is applied only when the current layout supplies one; otherwise
                // the label keeps its designer look.
                if (layoutContainer.TrashIcon_Small != null)
                {
                    btnRemoveSender.BackgroundImage = layoutContainer.TrashIcon_Small;
                    btnRemoveSender.BackgroundImageLayout = ImageLayout.Center;
                    btnRemoveSender.BackColor = Color.Transparent;

                }
            }
        }

        #endregion

        #region Properties

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        private new bool SetReadOnly
        {
            get { return txtSenderNo.ReadOnly; }
            set
            {
                txtSenderNo.ReadOnly = value;

                if (value)
                {
                    txtSenderNo.BorderStyle = BorderStyle.Fixed3D;
                }
                else
                {
                    txtSenderNo.BorderStyle = BorderStyle.FixedSingle;
                }

                btnRemoveSender.Enabled = !value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Supplier Supplier
        {
            get { return _supplier; }
            set
            {
                try
                {
                    // In the designer the assignment is dropped entirely, so _supplier is not
                    // stored either.
                    if (DesignMode || DebugTools.IsVisualStudio)
                    {
                        return;
                    }

                    // Disabling events keeps the Text assignments below from reaching
                    // TxtSenderNoTextChanged and opening the search; the finally block re-enables
                    // them even if a service call throws.
                    _eventController.DisableEvents();

                    this._supplier = value;

                    if (value != null)
                    {
                        // Sender groups show their full name. Single senders show the customer
                        // supplier number, the translated "bei" and the client name, e.g. number
                        // 4711 with client Main gives "4711( bei Main)".
                        if (value.IsSenderGroup)
                        {
                            txtSenderNo.Text = value.FullName; 
                        }
                        else
                        {
                            IClientService clientService = ServiceFactory.Get<IClientService>();
                            Client client = clientService.Get(value.ClientId);
                            string translatedBei = TranslationService.Translate(Translation.TranslationKeys.bei, "bei");
                            txtSenderNo.Text = value.CustomerSupplierNumber + "( " + translatedBei + " " + client.FullName + ")";
                        }
                    }
                    else
                    {
                        txtSenderNo.Text = "";
                    }

                    // Read-only only when a sender is set and its Id equals the Id of the supplier
                    // in training; null or no supplier in training leaves the box editable.
                    bool isReadOnly = value != null && TrainingSession.Instance.CurrentSupplierInTraining != null && value.Id == TrainingSession.Instance.CurrentSupplierInTraining.Id;

                    SetReadOnly = isReadOnly;

                    _previousSender = value;
                }
                finally
                {
                    _eventController.EnableEvents();
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool RemoveButtonVisible
        {
            get { return _removeButtonVisible; }
            set
            {
                // The flag and the label's visibility are kept in step.
                _removeButtonVisible = value;
                btnRemoveSender.Visible = value;
            }
        }

        #endregion

        #region Events

        private void TxtSenderNoKeyDown(object sender, KeyEventArgs e)
        {
            // HandleKeyDown forwards the key to base.OnKeyDown, so subscribers to this control's
            // KeyDown also see keys typed in the inner text box.
            _lastPressedKey = e.KeyCode;
            HandleKeyDown(e);
        }

        private void HandleKeyDown(KeyEventArgs e)
        {
            _lastPressedKey = e.KeyCode;
            base.OnKeyDown(e);
        }

        private void TxtSenderNoTextChanged(object sender, EventArgs e)
        {
            // Skips text written by the Supplier setter, SetText or ResetToPreviousText while
            // events are disabled.
            if (!_eventController.AreEventsEnabled)
                return;
            
            Supplier current = TrainingSession.Instance.CurrentSupplierInTraining;
            
            // The supplier in training itself cannot be changed here: the user gets a message and
            // no search runs.
            if (current == Supplier)
            {
                string pgtext = TranslationService.Translate(Translation.TranslationKeys.Absender_nicht_geaendert);
                MessageBoxAdapter.Show(pgtext, null, MessageBoxButtons.OK, MessageBoxIcon.None,
                    MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                return;
            }

            try
            {
                // Backspace and Delete only edit the text without a search, but OnTextChanged
                // below is still raised.
                if (_lastPressedKey != Keys.Back && _lastPressedKey != Keys.Delete)
                {
                    string searchText = txtSenderNo.Text.ReadUntilChar(' ', '|');

                    //Absender 
                    IFieldService fieldService = ServiceFactory.Get<IFieldService>();
                    // The search is bound to the field whose internal name is "SupplierRefId".
                    Field supplierField = fieldService.GetFieldByInternalName("SupplierRefId");
                    
                    ShowSearchForm(searchText, supplierField);
                }

                // Raised after the modal search has closed, so owners see the text the dialog
                // result left in the box.
                OnTextChanged(e);
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        private void btnRemoveSender_Click(object sender, EventArgs e)
        {
            Supplier current = TrainingSession.Instance.CurrentSupplierInTraining;
            // The supplier in training cannot be removed. For any other sender the owner decides
            // what removal means, and without subscribers the click does nothing.
            if (current == Supplier)
            {
                string pgtext = TranslationService.Translate(Translation.TranslationKeys.Absender_nicht_geloescht);
                MessageBoxAdapter.Show(pgtext, null, MessageBoxButtons.OK, MessageBoxIcon.None,
                    MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                return;
            }

            if (RemoveBottonClicked != null)
            {
                RemoveBottonClicked.Invoke(this, new RemoveButtonClickedEventArgs());
            }
        }

        #endregion

        #region Methods

        private void ShowSearchForm(string textForSearch, Field field)
        {
            // Also guards against a search starting while text is being set programmatically.
            if (!_eventController.AreEventsEnabled)
                return;

            var databaseSearchCacheHelper = new DatabaseSearchCacheHelper();
            int clientId = Client.ValbeNorlientId;
            // The list starts with the single id Client.ValbeNorlientId and is passed by ref, so
            // the list that comes back is the one used for IsEmpty and the dialog.
            List<int> clientIds = new List<int> { clientId };
            int profileId = WorkingObject.Instance.ChosenProfile.Id;
            IDatabaseSearchCacheList databaseSearchCache = databaseSearchCacheHelper.GetDatabaseSearchCache(field, ref clientIds, profileId);

            // Without a cache, or with one that is empty for these clients, typing opens nothing.
            if (databaseSearchCache != null && !databaseSearchCache.IsEmpty(clientIds))
            {
                Form fs = DatabaseSearchFormWithGrid.Create(databaseSearchCache, clientIds, CompletionSession.Instance.Viewer, null);
                // fs_Closing handles the result while ShowDialog is still blocking, before
                // TxtSenderNoTextChanged continues.
                fs.Closing += fs_Closing;
                ((IDatabaseSearchFormWithGrid)fs).SearchText = textForSearch;
                fs.ShowDialog();
            }
        }

        /// <summary>
        /// On OK the key is taken, and the client defaults to the session's client, replaced by
        /// ClientIdForKey when the key is not blank and that id is positive. E.g. session 3 and
        /// dialog 7 give 7; dialog 0 gives 3. Any other result restores the previous sender, and
        /// focus returns to this control either way.
        /// </summary>
        private void fs_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                var searchForm = sender as Form;
                if (searchForm != null && searchForm.DialogResult == DialogResult.OK)
                {
                    var databaseSearchForm = sender as IDatabaseSearchFormWithGrid;
                    if (databaseSearchForm != null)
                    {
                        string key = databaseSearchForm.Key;
                        int clientId = TrainingSession.Instance.ClientId;
                        if (!string.IsNullOrWhiteSpace(key))
                        {
                            if (databaseSearchForm.ClientIdForKey > 0)
                                clientId = databaseSearchForm.ClientIdForKey;
                        }

                        SetText(key, clientId);
                    }

                    Focus();
                }
                else
                {
                    ResetToPreviousText();
                    Focus();
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// A blank key clears the sender. Otherwise a sender-type supplier is fetched or created
        /// for the chosen profile and client, its ParentSendergroupId is set to the supplier in
        /// training and it is saved. A null result shows a message with the key filled into the
        /// translated text.
        /// </summary>
        private void SetText(string key, int clientId)
        {
            try
            {
                _eventController.DisableEvents();
                if (!string.IsNullOrWhiteSpace(key))
                {
                    int profileId = WorkingObject.Instance.ChosenProfile.Id;
                    ISupplierService supplierService = IoC_Kernel.Kernel.Instance.Get<ISupplierService>();

                    Supplier = supplierService.GetOrCreateSupplier(key, profileId, clientId, valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType.Sender);

                    if (Supplier != null)
                    {
                        Supplier.ParentSendergroupId = TrainingSession.Instance.CurrentSupplierInTraining.Id;
                        supplierService.UpdateSupplier(Supplier);
                    }
                    else
                    {
                        Supplier = null;
                    }
                }
                else
                {
                    Supplier = null;
                }

                if (Supplier == null && !string.IsNullOrWhiteSpace(key))
                {
                    string text = TranslationService.Translate(Translation.TranslationKeys.Absender_p0_nicht_gefunden);
                    string textResult = string.Format(text, key);
                    MessageBoxAdapter.Show(textResult, null, MessageBoxButtons.OK, MessageBoxIcon.None,
                        MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                }
            }
            finally
            {
                _eventController.EnableEvents();
            }
        }

        private void ResetToPreviousText()
        {
            try
            {
                _eventController.DisableEvents();
                // Reassigning through the property re-renders the previous sender's text and its
                // read-only state.
                Supplier = _previousSender;
            }
            finally
            {
                _eventController.EnableEvents();
            }
        }

        /// <summary>
        /// Only the text box background changes; the remove label keeps its own color.
        /// </summary>
        public void SetColor(Color color)
        {
            txtSenderNo.BackColor = color;
        }

        /// <summary>
        /// SetReadOnly must come after the Supplier assignment, because a null Supplier makes the
        /// box editable again; the final state is read-only with removal disabled.
        /// </summary>
        public void Clear()
        {
            Supplier = null;
            txtSenderNo.BackColor = valreza.Learning.Domain.ValueObjects.Training.ColorsForTraining.None;
            SetReadOnly = true;
        }


        #endregion
    }
}
