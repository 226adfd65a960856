/*
 * Shows a modal dialog that lists normalization containers from INormalizationService and lets the
 * user pick one, clear the choice or, with admin rights, create, edit and delete containers.
 * LoadNormalizationContainer fills both the list box and the _allNormalizationContainers list in
 * the same order, so an index found in the list is also the list box index. The caller reads
 * SelectedNormalizationContainerId after the dialog closes with OK; -1 means no real container is
 * chosen. Editing goes through FrmNormalisationEdit, after which the list is reloaded and the
 * edited entry reselected. An event controller mutes the selection handler while the list is
 * rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using valreza.AF.Common.Tools;
using valreza.AF.Common;
using valreza.AF.Presentation;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Recognition.Normalization;
using valreza.LearningTool.UI.BaseClasses;
using valreza.Translation;
using valreza.Translation.Service;
using Ninject;

namespace valreza.LearningTool.LineItems.Normalization
{
    public class FrmNormalizationSelection : DevExpressFormBase
    {
        /// <summary>
        /// Container id that was selected when the dialog opened; the constructor selects it and
        /// the cancel action restores it.
        /// </summary>
        private readonly int _previousNormalizationContainerId;
        /// <summary>
        /// Text handed to FrmNormalisationEdit whenever a container is created or edited.
        /// </summary>
        private readonly string _selectedText;
        private string _selectedNormalizedText;

        /// <summary>
        /// Holds the same items in the same order as lstAllNormalizations.Items, so FindIndex
        /// results can be used as SelectedIndex values.
        /// </summary>
        private List<NormalizationContainer> _allNormalizationContainers;
        private readonly IEventController _eventController;
        /// <summary>
        /// Placeholder entry with Id -1 and a translated name, which btnRemove_Click adds and
        /// selects to report that no normalization is chosen.
        /// </summary>
        private readonly NormalizationContainer _unselectNormalizationContainer;

        private bool _adminAccess;
        /// <summary>
        /// Names of every loaded container, including the Id -1 entry, given to the edit dialog.
        /// </summary>
        private List<string> usedNormalizationNames;

        /// <summary>
        /// Null when nothing is selected, since the cast yields null for an empty selection.
        /// </summary>
        private NormalizationContainer SelectedNormalizationContainer => lstAllNormalizations.SelectedItem as NormalizationContainer;
        /// <summary>
        /// Reads -1 both when nothing is selected and when the Id -1 entry is selected, so callers
        /// and the &gt; 0 checks treat both as no real container.
        /// </summary>
        public int SelectedNormalizationContainerId => SelectedNormalizationContainer?.Id ?? -1;
        
        #region Translation
        private ITranslationService _translationService;
        private ContentManagementControl contentManagementControlNormalizationContainer;
        private DevExpress.XtraEditors.ListBoxControl lstAllNormalizations;
        private DevExpress.XtraEditors.SimpleButton btnEditNormalization;
        private DevExpress.XtraEditors.SimpleButton btnApplyAndClose;
        private DevExpress.XtraEditors.SimpleButton btnAbort;
        private DevExpress.XtraEditors.SimpleButton btnRemove;

        /// <summary>
        /// Each call pairs a translation key with the same German label the designer sets.
        /// </summary>
        void Translate()
        {
            btnAbort.Text = _translationService.Translate(TranslationKeys.Abbrechen, "Abbrechen");
            btnApplyAndClose.Text = _translationService.Translate(TranslationKeys.Übernehmen, "Übernehmen");
            btnEditNormalization.Text = _translationService.Translate(TranslationKeys.Bearbeiten, "Bearbeiten");
            btnRemove.Text = _translationService.Translate(TranslationKeys.Normalisierung_entfernen, "Normalisierung entfernen");
            this.Text = _translationService.Translate(TranslationKeys.Normalisierung_auswaehlen, "Normalisierungen auswählen");
        }
        #endregion

        /// <summary>
        /// Parameterless constructor opens with empty text and id -1.
        /// </summary>
        public FrmNormalizationSelection()
            : this("", -1)
        {

        }

        /// <summary>
        /// All setup runs only at runtime, outside the designer; the designer keeps the controls as
        /// InitializeComponent leaves them.
        /// </summary>
        public FrmNormalizationSelection(string selectedText, int cellDataNormalizationContainerId, bool adminAccess = false)
        {
            InitializeComponent();

            if (!DesignMode && !DebugTools.IsVisualStudio)
            {
                _translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
                
                _eventController = new EventController(this, "");

                var currentUser = CurrentUserHelper.GetCurrentUser();
                // Admin mode ends up on if it was passed in, if the current user has admin
                // permissions, or if the user is root.
                if (!adminAccess && currentUser?.HasAdminPermissions == true ||
                    CurrentUserHelper.IsCurrentUserRoot)
                {
                    adminAccess = true;
                }

                _adminAccess = adminAccess;

                _previousNormalizationContainerId = cellDataNormalizationContainerId;
                _selectedText = selectedText;
                
                _allNormalizationContainers = new List<NormalizationContainer>();

                var translatedName = _translationService.Translate(TranslationKeys.KeineNormalisierung,
                    "Keine Normalisierung");

                _unselectNormalizationContainer = new NormalizationContainer
                {
                    Id = -1,
                    Name = translatedName
                };

                // Loading must come first because the selection looks up the id's index in the
                // freshly filled list.
                LoadNormalizationContainer();
                SelectNormalizationContainerById(_previousNormalizationContainerId);
                
                if (_adminAccess)
                {
                    contentManagementControlNormalizationContainer.ViewButtons(ContentManagementControl.Action.createNew
                                                                               | ContentManagementControl.Action.save
                                                                               | ContentManagementControl.Action.cancel
                                                                               | ContentManagementControl.Action.delete);
                    contentManagementControlNormalizationContainer.NewEnabled = true;
                    contentManagementControlNormalizationContainer.CopyEnabled = false;
                    contentManagementControlNormalizationContainer.SaveEnabled = true;
                    contentManagementControlNormalizationContainer.CancelEnabled = true;
                }
                else
                {
                    // Without admin rights the top row is hidden and the rest of the layout moves
                    // up 24 pixels; for example the list moves from y 36 to 12 and the client
                    // height drops from 366 to 342.
                    contentManagementControlNormalizationContainer.Enabled = false;
                    contentManagementControlNormalizationContainer.Visible = false;
                    btnEditNormalization.Enabled = false;
                    btnEditNormalization.Visible = false;

                    ClientSize = new Size(ClientSize.Width, ClientSize.Height - 24);

                    lstAllNormalizations.Location = new Point(lstAllNormalizations.Location.X, lstAllNormalizations.Location.Y - 24);

                    btnApplyAndClose.Location = new Point(btnApplyAndClose.Location.X, btnApplyAndClose.Location.Y - 24);
                    btnAbort.Location = new Point(btnAbort.Location.X, btnAbort.Location.Y - 24);
                    btnRemove.Location = new Point(btnRemove.Location.X, btnRemove.Location.Y - 24);
                }

                // The designer creates these buttons disabled, so they are enabled here at
                // runtime.
                btnAbort.Enabled = btnAbort.Visible = true;
                btnRemove.Enabled = btnRemove.Visible = true;
                btnApplyAndClose.Enabled = true;

                Translate();
            }
        }

        /// <summary>
        /// load all normalization containers from the service
        /// </summary>
        private void LoadNormalizationContainer()
        {
            // Events are off while the list is rebuilt so that clearing and refilling items does
            // not run the selection handler; finally turns them back on even when loading fails.
            try
            {
                _eventController.DisableEvents();

                _allNormalizationContainers.Clear();
                lstAllNormalizations.SuspendLayout();
                lstAllNormalizations.Items.Clear();

                var normalizationService = IoC_Kernel.Kernel.Instance.Get<INormalizationService>();
                var allNormalizationContainers = normalizationService.GetAll();

                // Get the index of given item.
                var givenNormalizationContainer = allNormalizationContainers.SingleOrDefault(x => x.Id == -1);
                var providedNormalizationContainerIndex = allNormalizationContainers.FindIndex(x => x.Id == -1);

                // Remove at known index.
                allNormalizationContainers.RemoveAt(providedNormalizationContainerIndex);

                // Sort by name
                var allSortedNormalizationContainers = allNormalizationContainers.OrderBy(n => n.Name).ToList();
                
                // The Id -1 entry is put back at the top after sorting; for example names B, A and
                // the Id -1 entry become Id -1 entry, A, B.
                allSortedNormalizationContainers.Insert(0, givenNormalizationContainer);

                _allNormalizationContainers.AddRange(allSortedNormalizationContainers);
                lstAllNormalizations.Items.AddRange(_allNormalizationContainers.ToArray());

                lstAllNormalizations.ResumeLayout(true);

                usedNormalizationNames = _allNormalizationContainers.Select(x => x.Name).ToList();

                UpdateStateForButtons();
            }
            catch (Exception exc)
            {
                HandleException(exc);
            }
            finally
            {
                _eventController.EnableEvents();
            }
        }

        private void lstAllNormalizations_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            try
            {
                // Only real containers (Id above 0) can be edited, and only in admin mode;
                // double-click works the same as the edit button.
                if (_adminAccess && SelectedNormalizationContainerId > 0)
                {
                    ShowCellNormalizationControl(_selectedText, SelectedNormalizationContainer.Id);
                }
            }
            catch (Exception exc)
            {
                HandleException(exc);
            }
        }

        private void btnEditNormalization_Click(object sender, EventArgs e)
        {
            try
            {
                if (_adminAccess && SelectedNormalizationContainerId > 0)
                {
                    ShowCellNormalizationControl(_selectedText, SelectedNormalizationContainer.Id);
                }
            }
            catch (Exception exc)
            {
                HandleException(exc);
            }
        }

        private void lstAllNormalizations_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Ignores selection changes raised while LoadNormalizationContainer is refilling the
            // list.
            if (!_eventController.AreEventsEnabled)
                return;

            try
            {
                UpdateStateForButtons();
            }
            catch (Exception exc)
            {
                HandleException(exc);
            }
        }

        private void contentManagementControlNormalizationContainer_Click(object sender, ContentManagementControl.MenuButtonClickedEventArgs e)
        {
            if (!_adminAccess)
                return;

            try
            {
                switch (e.clickedButton)
                {
                    // Id 0 asks the edit dialog for a new container.
                    case ContentManagementControl.Action.createNew:
                        ShowCellNormalizationControl(_selectedText, 0);
                        break;

                    // Save behaves like the apply button and closes with OK.
                    case ContentManagementControl.Action.save:
                        ApplyAndClose();
                        break;

                    case ContentManagementControl.Action.cancel:
                        SelectNormalizationContainerById(_previousNormalizationContainerId);
                        break;

                    case ContentManagementControl.Action.delete:
                        // Only real containers can be deleted; the list is reloaded only when the
                        // service reports success.
                        if (SelectedNormalizationContainer != null && SelectedNormalizationContainer.Id > 0)
                        {
                            var normalizationService = IoC_Kernel.Kernel.Instance.Get<INormalizationService>();
                            if (normalizationService.Delete(SelectedNormalizationContainer.Id))
                            {
                                LoadNormalizationContainer();
                            }
                        }
                        break;
                }
            }
            catch (Exception exc)
            {
                HandleException(exc);
            }
        }

        private void btnApplyAndClose_Click(object sender, EventArgs e)
        {
            try
            {
                ApplyAndClose();
            }
            catch (Exception exc)
            {
                HandleException(exc);
            }
        }

        private void UpdateStateForButtons()
        {
            if (_adminAccess)
            {
                // Edit and delete need a container with Id above 0, so selecting the Id -1 entry
                // or nothing disables both.
                var selected = SelectedNormalizationContainerId > 0;
                btnEditNormalization.Enabled = selected;
                contentManagementControlNormalizationContainer.DeleteEnabled = selected;
            }
        }

        private void ShowCellNormalizationControl(string selectedText, int normalizationContainerId)
        {
            try
            {
                using (FrmNormalisationEdit frmNormalisationEdit = new FrmNormalisationEdit(selectedText, normalizationContainerId, usedNormalizationNames))
                {
                    frmNormalisationEdit.StartPosition = FormStartPosition.CenterParent;
                    // The list is reloaded and the same id reselected whatever the edit dialog
                    // returns, so changes made in it show up immediately.
                    frmNormalisationEdit.ShowDialog(this);
                    LoadNormalizationContainer();
                    SelectNormalizationContainerById(normalizationContainerId);
                }
            }
            catch (Exception exc)
            {
                HandleException(exc);
            }
        }

        /// <summary>
        /// When no container has the given id, FindIndex returns -1 and the list is left with no
        /// selection.
        /// </summary>
        private void SelectNormalizationContainerById(int normalizationContainerIdToSelect)
        {
            lstAllNormalizations.SelectedIndex = _allNormalizationContainers.FindIndex(x => x.Id == normalizationContainerIdToSelect);
        }

        /// <summary>
        /// Closes with OK; the caller then reads SelectedNormalizationContainerId.
        /// </summary>
        private void ApplyAndClose()
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Closes with Cancel, so the caller's selection stays as it was.
        /// </summary>
        private void btnAbort_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Adds and selects the Id -1 placeholder, then closes with OK so
        /// SelectedNormalizationContainerId reports -1 to the caller.
        /// </summary>
        private void btnRemove_Click(object sender, EventArgs e)
        {
            _allNormalizationContainers.Insert(1, _unselectNormalizationContainer);
            lstAllNormalizations.SelectedIndex = lstAllNormalizations.Items.Add(_unselectNormalizationContainer);

            DialogResult = DialogResult.OK;
            Close();
        }

        private System.ComponentModel.IContainer components = null;

   
        /// <summary>
        /// Disposes the components container if one exists, then the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the controls, sets their layout and wires their event handlers; the apply,
        /// abort, remove and edit buttons start disabled until the constructor enables them at
        /// runtime.
        /// </summary>
        private void InitializeComponent()
        {
            contentManagementControlNormalizationContainer = new valreza.AF.Presentation.ContentManagementControl();
            lstAllNormalizations = new DevExpress.XtraEditors.ListBoxControl();
            btnApplyAndClose = new DevExpress.XtraEditors.SimpleButton();
            btnEditNormalization = new DevExpress.XtraEditors.SimpleButton();
            btnAbort = new DevExpress.XtraEditors.SimpleButton();
            btnRemove = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(lstAllNormalizations)).BeginInit();
            SuspendLayout();
            // 
            // contentManagementControlNormalizationContainer
            // 
            contentManagementControlNormalizationContainer.CancelEnabled = true;
            contentManagementControlNormalizationContainer.CopyEnabled = true;
            contentManagementControlNormalizationContainer.DeleteEnabled = true;
            contentManagementControlNormalizationContainer.Location = new System.Drawing.Point(6, 0);
            contentManagementControlNormalizationContainer.Margin = new System.Windows.Forms.Padding(12);
            contentManagementControlNormalizationContainer.MinimumSize = new System.Drawing.Size(156, 36);
            contentManagementControlNormalizationContainer.Name = "contentManagementControlNormalizationContainer";
            contentManagementControlNormalizationContainer.NewEnabled = true;
            contentManagementControlNormalizationContainer.ObjectName = "";
            contentManagementControlNormalizationContainer.SaveEnabled = true;
            contentManagementControlNormalizationContainer.Size = new System.Drawing.Size(180, 36);
            contentManagementControlNormalizationContainer.TabIndex = 66;
            contentManagementControlNormalizationContainer.MenuButtonClicked += new valreza.AF.Presentation.ContentManagementControl.MenuButtonClickedEventHandler(contentManagementControlNormalizationContainer_Click);
            // 
            // lstAllNormalizations
            // 
            lstAllNormalizations.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            lstAllNormalizations.Cursor = System.Windows.Forms.Cursors.Default;
            lstAllNormalizations.Location = new System.Drawing.Point(6, 36);
            lstAllNormalizations.Name = "lstAllNormalizations";
            lstAllNormalizations.Size = new System.Drawing.Size(406, 288);
            lstAllNormalizations.TabIndex = 79;
            lstAllNormalizations.SelectedIndexChanged += new System.EventHandler(lstAllNormalizations_SelectedIndexChanged);
            lstAllNormalizations.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(lstAllNormalizations_MouseDoubleClick);
            // 
            // btnApplyAndClose
            // 
            btnApplyAndClose.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            btnApplyAndClose.Enabled = false;
            btnApplyAndClose.ImageOptions.ImageIndex = 0;
            btnApplyAndClose.Location = new System.Drawing.Point(328, 330);
            btnApplyAndClose.Name = "btnApplyAndClose";
            btnApplyAndClose.Size = new System.Drawing.Size(84, 24);
            btnApplyAndClose.TabIndex = 83;
            btnApplyAndClose.Text = "Übernehmen";
            btnApplyAndClose.Click += new System.EventHandler(btnApplyAndClose_Click);
            // 
            // btnEditNormalization
            // 
            btnEditNormalization.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            btnEditNormalization.Enabled = false;
            btnEditNormalization.ImageOptions.ImageIndex = 0;
            btnEditNormalization.Location = new System.Drawing.Point(328, 3);
            btnEditNormalization.Name = "btnEditNormalization";
            btnEditNormalization.Size = new System.Drawing.Size(84, 24);
            btnEditNormalization.TabIndex = 84;
            btnEditNormalization.Text = "Bearbeiten";
            btnEditNormalization.Click += new System.EventHandler(btnEditNormalization_Click);
            // 
            // btnAbort
            // 
            btnAbort.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            btnAbort.Enabled = false;
            btnAbort.ImageOptions.ImageIndex = 0;
            btnAbort.Location = new System.Drawing.Point(94, 330);
            btnAbort.Name = "btnAbort";
            btnAbort.Size = new System.Drawing.Size(84, 24);
            btnAbort.TabIndex = 85;
            btnAbort.Text = "Abbrechen";
            btnAbort.Click += new System.EventHandler(btnAbort_Click);
            // 
            // btnRemove
            // 
            btnRemove.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            btnRemove.Enabled = false;
            btnRemove.ImageOptions.ImageIndex = 0;
            btnRemove.Location = new System.Drawing.Point(184, 330);
            btnRemove.Name = "btnRemove";
            btnRemove.Size = new System.Drawing.Size(138, 24);
            btnRemove.TabIndex = 86;
            btnRemove.Text = "Normalisierung entfernen";
            btnRemove.Click += new System.EventHandler(btnRemove_Click);
            // 
            // FrmNormalizationSelection
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(420, 366);
            Controls.Add(btnRemove);
            Controls.Add(btnAbort);
            Controls.Add(btnEditNormalization);
            Controls.Add(lstAllNormalizations);
            Controls.Add(contentManagementControlNormalizationContainer);
            Controls.Add(btnApplyAndClose);
            MaximizeBox = false;
            MinimumSize = new System.Drawing.Size(300, 336);
            Name = "FrmNormalizationSelection";
            SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            Text = "Normalisierungen auswählen";
            ((System.ComponentModel.ISupportInitialize)(lstAllNormalizations)).EndInit();
            ResumeLayout(false);
        }
    }
}
