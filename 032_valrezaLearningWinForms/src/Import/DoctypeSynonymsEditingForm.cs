/*
 * Lets the user edit the synonym text of each doctype in a profile, one doctype at a time.
 * Initialize loads the profile's doctypes, sorted by display name, into _doctypesCboItems and the
 * combo box. Typing in the multi-line textbox writes normalized text into the selected item's
 * TempSynonyms buffer and enables Save and Cancel. Save copies every changed buffer into its
 * DoctypeSynonym and sends it to the doctype service, while Cancel resets the buffers to the
 * stored text. Switching doctypes or leaving the combo box asks whether to save pending edits of
 * any doctype first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Translation;
using Ninject;

namespace valreza.Learning.WinForms.Import
{
    public class DoctypeSynonymsEditingForm : FormBaseWithServices
    {

        #region members

        private IDoctypeService _doctypeService;
        private bool _initialized;
        /// <summary>
        /// While true, txtSynonyms_TextChanged ignores the event. It is set during Initialize and
        /// whenever SetSynonymsToTextbox fills the textbox.
        /// </summary>
        private bool _disableEvents;

        private Profile _profile;

        #endregion

        #region Designer
     private Label lblSynonyms;
     private TextBox txtSynonyms;
     private ContextMenuStrip ctxFieldValue;
     private ToolStripMenuItem mnuShowMasterData;
     private Label _infoSynonyms;
     private Label lblDoctype;
     private DevExpress.XtraEditors.ComboBoxEdit cboDoctype;
     private Label _infoDoctype;
     /// <summary>
     /// Toolbar whose buttons raise MenuButtonClicked; its Save and Cancel Enabled flags double as
     /// the marker for unsaved edits.
     /// </summary>
     private ContentManagementControl cmc;
     private TableLayoutPanel tableLayoutPanel1;
     private System.ComponentModel.IContainer components = null;
        #endregion

        #region constructor

        public DoctypeSynonymsEditingForm()
        {
            InitializeComponent();

            cmc.ViewButtons(ContentManagementControl.Action.save | ContentManagementControl.Action.cancel);
            cmc.MenuButtonClicked += CmcOnMenuButtonClicked;

            // These settings override the designer's enabled values, so the buttons stay disabled
            // until txtSynonyms_TextChanged records an edit.
            cmc.SaveEnabled = false;
            cmc.CancelEnabled = false;

            Translate();

            // Resolved from the IoC kernel; Initialize depends on it.
            _doctypeService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();
        }



        #endregion

        #region Initialize

        /// <summary>
        /// A null profile throws ArgumentNullException. Events stay suppressed until the finally
        /// block, so filling the combo box and the textbox is not taken as a user edit.
        /// </summary>
        public void Initialize(Profile profile)
        {
            

            try
            {
                _profile = profile ?? throw new ArgumentNullException(nameof(profile));
                _disableEvents = true;
                var doctypes = _doctypeService.GetDoctypesForProfile(_profile);
                // Keeps only doctypes whose Id is listed in profile.DoctypeIds; if the service
                // returns ids 1, 2 and 3 and the profile lists 2 and 3, two entries remain.
                doctypes = doctypes.Where(x => profile.DoctypeIds.Contains(x.Id)).ToList();
                _doctypesCboItems.Clear();

                foreach (var doctype in doctypes.OrderBy(x=> x.DisplayName))
                {

                    // The DoctypeSynonym setter also fills TempSynonyms, so every item starts with
                    // no changes.
                    var doctypeCboItem = new DocTypeCboItem(doctype)
                    {
                        DoctypeSynonym = _doctypeService.GetDoctypeSynonym(doctype.Id)
                    };
                    _doctypesCboItems.Add(doctypeCboItem);
                }
                cboDoctype.Properties.Items.AddRange(_doctypesCboItems.ToArray());
                // The first entry is selected before the handlers below are attached, so this
                // selection does not run HandleHasChanges.
                cboDoctype.SelectedIndex = 0;
                cboDoctype.Enabled = true;
                cboDoctype.SelectedValueChanged += CboDoctypeOnSelectedValueChanged;
                cboDoctype.Validating += CboDoctypeOnValidating;
                cboDoctype.Validated += CboDoctypeOnValidated;

                var selectedDoctypeCboItem = cboDoctype.SelectedItem as DocTypeCboItem;
                if (selectedDoctypeCboItem != null)
                {

                    SetSynonymsToTextbox(selectedDoctypeCboItem);
                }

                _initialized = true;
            }
            finally
            {
                _disableEvents = false;
            }
        }

        #endregion

        #region Event Handling
        /// <summary>
        /// Replaces the designer texts with translations from TranslationService, and gives both
        /// info labels the small info icon and a tooltip.
        /// </summary>
        private void Translate()
        {
            Text = TranslationService.Translate(TranslationKeys.Synonyms_Edit);
            lblDoctype.Text = TranslationService.Translate(TranslationKeys.Dokumenttyp) + ":";
            lblSynonyms.Text = TranslationService.Translate(TranslationKeys.SynonymColumn) + ":";
            _infoDoctype.Image = (Image)LayoutContainer.CurrentLayoutContainer.InfoIconSmall;
            _infoSynonyms.Image = (Image)LayoutContainer.CurrentLayoutContainer.InfoIconSmall;

            // The 30 ms delays make the tooltip appear almost at once, and it stays visible for 5
            // seconds.
            var toolTip1 = new System.Windows.Forms.ToolTip
            {
                // Set up the delays for the ToolTip.
                AutomaticDelay = 30,
                AutoPopDelay = 5000,
                InitialDelay = 30,
                ReshowDelay = 200,
                // Force the ToolTip text to be displayed whether or not the form is active.
                ShowAlways = true,
                // Enable the ToolTip
                Active = true
            };

            toolTip1.SetToolTip(this._infoSynonyms, TranslationService.Translate(TranslationKeys.Synonyms_Info_Lines));
            toolTip1.SetToolTip(this._infoDoctype, TranslationService.Translate(TranslationKeys.Synonyms_Info_ChooseDoctype));
        }

        /// <summary>
        /// Only save and cancel are handled; any other action is ignored. Exceptions from either
        /// path are shown through HandleException.
        /// </summary>
        private void CmcOnMenuButtonClicked(object sender, ContentManagementControl.MenuButtonClickedEventArgs e)
        {
            try
            {
                switch (e.clickedButton)
                {
                    case ContentManagementControl.Action.save:
                        Save();
                        break;
                    case ContentManagementControl.Action.cancel:
                        Cancel();
                        break;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        #endregion

        /// <summary>
        /// Runs the same check as Validating. Once a prompt has been answered the buttons are
        /// disabled, so this second call returns without asking again.
        /// </summary>
        private void CboDoctypeOnValidated(object sender, EventArgs e)
        {
            HandleHasChanges();

        }

        private void CboDoctypeOnValidating(object sender, CancelEventArgs e)
        {
            HandleHasChanges();

     
        }

        /// <summary>
        /// Asks about saving only when some item has a changed buffer and Save is enabled. Yes
        /// saves all changed items and No reverts them. Both paths disable the buttons, so later
        /// calls return early until the next edit.
        /// </summary>
        private void HandleHasChanges()
        {
            var hasChanges = AreThereChanges();
            if (!hasChanges)
            {
                return;
            }
            if (!cmc.SaveEnabled)
                return;
            var caption = TranslationService.Translate(TranslationKeys.Speichern);
            var text = TranslationService.Translate(TranslationKeys.Synonyms_SaveQuestion);
            var dialogResult = MessageBox.Show(text, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
         
            if (dialogResult == DialogResult.Yes)
            {
                Save();
            }
            else
            {
                Cancel();
            }


        }

        /// <summary>
        /// Reverts every buffered edit and disables the buttons, then runs the selection handler to
        /// refill the textbox. With no changes left, that handler does not prompt.
        /// </summary>
        private void Cancel()
        {
            try
            {

                RevertChanges();

                cmc.SaveEnabled = cmc.CancelEnabled = false;

                CboDoctypeOnSelectedValueChanged(null, null);


            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }
        /// <summary>
        /// Only changed items are reset; the stored DoctypeSynonym text itself is not touched.
        /// </summary>
        private void RevertChanges()
        {
            _doctypesCboItems.Where(X => X.HasChanges).ToList().ForEach(X =>
              {
                  X.TempSynonyms = X.DoctypeSynonym.Synonyms;
              }
            );
        }

        /// <summary>
        /// Copies the buffer into the entity, after which HasChanges is false for this item.
        /// </summary>
        private void ApplyChange(DocTypeCboItem docTypeCboItem)
        {
            docTypeCboItem.DoctypeSynonym.Synonyms = docTypeCboItem.TempSynonyms;
        }

        /// <summary>
        /// Applies and persists every changed item with one service call each, then refreshes the
        /// textbox and disables the buttons. If an update throws, items handled before it stay
        /// applied and the buttons stay enabled. The cursor is reset in every case.
        /// </summary>
        private void Save()
        {

            try
            {
                Cursor = Cursors.WaitCursor;
                // The filter is evaluated lazily, so each item is checked just before it is
                // applied; applying one item does not affect the check on the next.
                var changedCboItems = _doctypesCboItems.Where(x => x.HasChanges);
                foreach (var docTypeCboItem in changedCboItems)
                {
                    ApplyChange(docTypeCboItem);
                    _doctypeService.UpdateDoctypeSynonym(docTypeCboItem.DoctypeSynonym);
                }

                // Runs before the buttons are disabled; HandleHasChanges finds no changes left and
                // returns, and the textbox is then refilled.
                CboDoctypeOnSelectedValueChanged(null, null);

                cmc.SaveEnabled = cmc.CancelEnabled = false;


            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// True if any doctype has an unsaved buffer, not only the selected one.
        /// </summary>
        private bool AreThereChanges()
        {
            return _doctypesCboItems.Any(x => x.HasChanges);
        }

        /// <summary>
        /// The prompt runs before the textbox is refilled, so any saving or reverting is finished
        /// by the time the newly selected item's buffer is shown.
        /// </summary>
        private void CboDoctypeOnSelectedValueChanged(object sender, EventArgs e)
        {

            
            HandleHasChanges();

            SetSynonymsToTextbox(GetSelectedDoctypeCboItem());
        }


        /// <summary>
        /// Records user edits only: it returns while _disableEvents is set or when no item is
        /// selected.
        /// </summary>
        private void txtSynonyms_TextChanged(object sender, EventArgs e)
        {
            if (_disableEvents)
            {
                return;
            }
            var text = GetSynonymsFromTextBox();

            var selectedDoctypeIdCboItem = GetSelectedDoctypeCboItem();

            if (selectedDoctypeIdCboItem == null)
            {
                return;
            }

            // Compared with the buffered edit, so typing back the stored text also takes it back
            // into TempSynonyms (HasChanges ignores case); an unchanged text leaves the buffer and
            // the buttons as they were.
            if (selectedDoctypeIdCboItem.TempSynonyms == text)
            {
                return;
            }

            // Any differing text enables both buttons, even one that matches the stored text apart
            // from case.
            selectedDoctypeIdCboItem.TempSynonyms = text;


            cmc.SaveEnabled = cmc.CancelEnabled = true;
        }

        /// <summary>
        /// Drops blank and whitespace-only lines and removes exact duplicates case-sensitively,
        /// keeping first order; for example 'a', '', 'b', 'a', 'A' becomes 'a', 'b', 'A' before
        /// GetTextFromSynonyms joins them.
        /// </summary>
        private string GetSynonymsFromTextBox()
        {
            var synonyms = txtSynonyms.Lines;
            synonyms = synonyms.Where(x => !string.IsNullOrWhiteSpace(x)).ToArray();
            //Duplikate entfernen
            synonyms = synonyms.Distinct().ToArray();
            synonyms = synonyms.Distinct().ToArray();

            var text = synonyms.GetTextFromSynonyms();
            return text;
        }

        /// <summary>
        /// Returns null when nothing is selected or when the selection is not a DocTypeCboItem.
        /// </summary>
        private DocTypeCboItem GetSelectedDoctypeCboItem()
        {
            var docTypeCboItem1 = cboDoctype.SelectedItem as DocTypeCboItem;
            if (docTypeCboItem1 == null)
            {
                return null;
            }

            return docTypeCboItem1;
        }

        /// <summary>
        /// Shows the item's buffer rather than its stored text, one synonym per line, and leaves
        /// the textbox as it is for a null item. The previous _disableEvents value is restored
        /// rather than cleared, so a call from Initialize keeps events off until Initialize ends.
        /// </summary>
        private void SetSynonymsToTextbox(DocTypeCboItem docTypeCboItem)
        {
            var oldDisableEvents = _disableEvents;
            _disableEvents = true;
            try
            {


                if (docTypeCboItem == null)
                {
                    return;
                }

                txtSynonyms.Lines = docTypeCboItem.TempSynonyms.GetSynonyms().ToArray();
            }
            finally
            {
                _disableEvents = oldDisableEvents;
            }
        }
        #region Exception handling

        /// <summary>
        /// Does nothing in design mode or when DebugTools.IsVisualStudio is true. Otherwise it
        /// checks, in this order, for a 'timeout' message in any case, an IOException, and an
        /// unexpected-row-count update error. Anything else goes to the registered
        /// IExceptionHandler, or to a plain message box when none is registered. Errors raised
        /// while handling are swallowed after Debug.Fail.
        /// </summary>
        public void HandleException(Exception ex, string caption = "")
        {
            // The caption is used only by the IOException branch.
            if (string.IsNullOrWhiteSpace(caption))
            {
                caption = "Es ist ein unerwarteter Fehler aufgetreten, bitte wenden Sie sich an Ihren Produktsupport";
            }

            //Not in DesignMode and not in Visual Studioenvironment
            if (!DesignMode && !DebugTools.IsVisualStudio)
            {
                Cursor = Cursors.Default;
                Debug.Assert(ex != null, "Es soll eine leere Exception gehandelt werden!");
                DebugCTTools.WriteLine4Debug("HandleException: " + ex.Message, true);

                try
                {
                    // Lower-cased so that the text checks below ignore case.
                    string errorMsg = ex.Message.ToLower();
                    //Timeout bei einem DB-Query
                    if (errorMsg.Contains("timeout"))
                    {
                        MessageBoxAdapter.Show(ex.Message, "Timeout! Bitte erneut versuchen!", MessageBoxButtons.OK, MessageBoxIcon.Error,
                            MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                        return;
                    }

                    if (ex is IOException)
                    {
                        MessageBoxAdapter.Show(ex.Message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error,
                            MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                        return;
                    }
                    else if (errorMsg.Contains("update returned unexpected row count"))
                    {
                        MessageBoxAdapter.Show("Fehler beim Aktualisieren des Datensatzes! Ggf. wurde dieser bereits gelöscht?", "!", MessageBoxButtons.OK,
                            MessageBoxIcon.Error, MessageBoxDefaultButton.Button1,
                            MessageBoxOptions.DefaultDesktopOnly);
                        return;
                    }

                    var exceptionHandler = valreza.AF.Common.IoC_Kernel.Kernel.Instance.TryGet<IExceptionHandler>();
                    if (exceptionHandler != null
                    ) //in unit tests there is no registration, so it is null there
                    {
                        exceptionHandler.HandleException(ex);
                    }
                    else
                    {
                        MessageBoxAdapter.Show(ex.Message,
                            "Es ist ein unerwarteter Fehler aufgetreten, bitte wenden Sie sich an Ihren Produktsupport",
                            MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1,
                            MessageBoxOptions.DefaultDesktopOnly);
                    }
                }
                catch (Exception)
                {
                    Debug.Fail("Es ist ein unerwarteter Fehler aufgetreten, bitte wenden Sie sich an Ihren Produktsupport");
                }
            }
        }
        #endregion

        #region Dispose

        /// <summary>
        /// The designer container owns ctxFieldValue, so it is disposed here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #endregion

        #region Designercode


        /// <summary>
        /// Places the doctype row at table row 1 and the synonyms row at row 5, each with a label,
        /// an editor and an info icon. The enabled states set for cmc here are replaced by the
        /// constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblSynonyms = new System.Windows.Forms.Label();
            this.txtSynonyms = new System.Windows.Forms.TextBox();
            this.ctxFieldValue = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuShowMasterData = new System.Windows.Forms.ToolStripMenuItem();
            this._infoSynonyms = new System.Windows.Forms.Label();
            this.lblDoctype = new System.Windows.Forms.Label();
            this.cboDoctype = new DevExpress.XtraEditors.ComboBoxEdit();
            this._infoDoctype = new System.Windows.Forms.Label();
            this.cmc = new valreza.AF.Presentation.ContentManagementControl();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.ctxFieldValue.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cboDoctype.Properties)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblSynonyms
            // 
            this.lblSynonyms.AutoSize = true;
            this.lblSynonyms.Location = new System.Drawing.Point(3, 26);
            this.lblSynonyms.Name = "lblSynonyms";
            this.lblSynonyms.Padding = new System.Windows.Forms.Padding(0, 6, 0, 3);
            this.lblSynonyms.Size = new System.Drawing.Size(61, 22);
            this.lblSynonyms.TabIndex = 0;
            this.lblSynonyms.Text = "Synonyme:";
            // 
            // txtSynonyms
            // 
            this.txtSynonyms.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtSynonyms.Location = new System.Drawing.Point(70, 29);
            this.txtSynonyms.MinimumSize = new System.Drawing.Size(250, 4);
            this.txtSynonyms.Multiline = true;
            this.txtSynonyms.Name = "txtSynonyms";
            this.txtSynonyms.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtSynonyms.Size = new System.Drawing.Size(417, 287);
            this.txtSynonyms.TabIndex = 5;
            this.txtSynonyms.TextChanged += new System.EventHandler(this.txtSynonyms_TextChanged);
            // 
            // ctxFieldValue
            // 
            this.ctxFieldValue.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuShowMasterData});
            this.ctxFieldValue.Name = "ctxFieldValue";
            this.ctxFieldValue.Size = new System.Drawing.Size(193, 26);
            // 
            // mnuShowMasterData
            // 
            this.mnuShowMasterData.Name = "mnuShowMasterData";
            this.mnuShowMasterData.Size = new System.Drawing.Size(192, 22);
            this.mnuShowMasterData.Text = "Stammdaten anzeigen";
            // 
            // _infoSynonyms
            // 
            this._infoSynonyms.Location = new System.Drawing.Point(493, 29);
            this._infoSynonyms.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this._infoSynonyms.Name = "_infoSynonyms";
            this._infoSynonyms.Size = new System.Drawing.Size(21, 21);
            this._infoSynonyms.TabIndex = 53;
            // 
            // lblDoctype
            // 
            this.lblDoctype.AutoSize = true;
            this.lblDoctype.Location = new System.Drawing.Point(3, 0);
            this.lblDoctype.Name = "lblDoctype";
            this.lblDoctype.Padding = new System.Windows.Forms.Padding(0, 6, 0, 3);
            this.lblDoctype.Size = new System.Drawing.Size(31, 22);
            this.lblDoctype.TabIndex = 55;
            this.lblDoctype.Text = "Feld:";
            // 
            // cboDoctype
            // 
            this.cboDoctype.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cboDoctype.Location = new System.Drawing.Point(70, 3);
            this.cboDoctype.MinimumSize = new System.Drawing.Size(250, 0);
            this.cboDoctype.Name = "cboDoctype";
            this.cboDoctype.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cboDoctype.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cboDoctype.Size = new System.Drawing.Size(417, 20);
            this.cboDoctype.TabIndex = 2;

            // 
            // _infoDoctype
            // 
            this._infoDoctype.Location = new System.Drawing.Point(493, 3);
            this._infoDoctype.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this._infoDoctype.Name = "_infoField";
            this._infoDoctype.Size = new System.Drawing.Size(21, 21);
            this._infoDoctype.TabIndex = 54;
            // 
            // cmc
            // 
            this.cmc.CancelEnabled = true;
            this.cmc.CopyEnabled = true;
            this.cmc.DeleteEnabled = true;
            this.cmc.Dock = System.Windows.Forms.DockStyle.Top;
            this.cmc.Location = new System.Drawing.Point(0, 0);
            this.cmc.Margin = new System.Windows.Forms.Padding(0);
            this.cmc.MaximumSize = new System.Drawing.Size(99999, 0);
            this.cmc.MinimumSize = new System.Drawing.Size(150, 30);
            this.cmc.Name = "cmc";
            this.cmc.NewEnabled = true;
            this.cmc.ObjectName = "";
            this.cmc.SaveEnabled = true;
            this.cmc.Size = new System.Drawing.Size(534, 30);
            this.cmc.TabIndex = 1;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 35F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Controls.Add(this.lblSynonyms, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this.txtSynonyms, 1, 5);
            this.tableLayoutPanel1.Controls.Add(this._infoSynonyms, 2, 5);
            this.tableLayoutPanel1.Controls.Add(this.lblDoctype, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.cboDoctype, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this._infoDoctype, 2, 1);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 33);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 6;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(525, 319);
            this.tableLayoutPanel1.TabIndex = 2;
            // 
            // DoctypeSynonymsEditingForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(534, 361);
            this.Controls.Add(this.cmc);
            this.Controls.Add(this.tableLayoutPanel1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DoctypeSynonymsEditingForm";
            this.Text = "DoctypeSynonymsEditingForm";
            this.ctxFieldValue.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.cboDoctype.Properties)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        #region members

        /// <summary>
        /// Holds one item per listed doctype in display-name order; these are the same objects as
        /// in the combo box. The list carries all the edit buffers that Save, Cancel and the change
        /// check work on.
        /// </summary>
        private readonly List<DocTypeCboItem> _doctypesCboItems = new List<DocTypeCboItem>();
#endregion
    }


}
