/*
 * Shows a dialog that lists every type meeting a given interface, as supplied by the assembly
 * service, and lets the user check one or several of them and reorder the list. The public
 * Initialize overloads all lead into the private Initialize. It translates the descriptions,
 * places the preselected types first and checked, and appends the rest unchecked. _singleMode is
 * set through SingleSelectionMode and read by the ItemCheck handler to keep at most one entry
 * checked. After the dialog closes with OK, List returns the assembly-qualified names of the
 * checked entries in their on-screen order.
 */
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Core.IServices;
using Ninject;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using valreza.Translation;

namespace valreza.LearningTool
{
    /// <summary>
    /// Zeigt eine Typen-Auswahl an
    /// </summary>
    public class frmChooseType : FormBaseWithServices
    {
        /// <summary>
        /// Read by chkAssemblies_ItemCheck; only the SingleSelectionMode setter writes it.
        /// </summary>
        private bool _singleMode = false;

        private DevExpress.XtraEditors.SimpleButton btnOK;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private CheckedListBox chkAssemblies;
        private DevExpress.XtraEditors.SimpleButton btnUp;
        private DevExpress.XtraEditors.SimpleButton btnDown;
        private Panel upDownPanel;
        private Panel actionPanel;
        /// <summary>
        /// Title suffix that SingleSelectionMode adds and removes by exact text match, so it must
        /// be translated before that setter runs.
        /// </summary>
        private string _nurEineAuswahlErlaubtText = " - Nur eine Auswahl erlaubt";
        #region Properties

        /// <summary>
        /// Liste der angezeigten Typen
        /// </summary>
        private List<ProgrammabilityType> _allTypes = null;
        #endregion

        private System.ComponentModel.IContainer components = null;

        public frmChooseType()
        {
            InitializeComponent();
            // Outside this branch the German designer texts and the default suffix stay in place.
            if (!valreza.AF.Common.Tools.DebugTools.IsVisualStudio && !this.DesignMode)
            {
                Translate();
            }
        }

        private void Translate()
        {

            // The suffix is translated before any Initialize call, so SingleSelectionMode later
            // matches the translated text in the title.
            _nurEineAuswahlErlaubtText = TranslationService.Translate(valreza.Translation.TranslationKeys.Nur_eine_Auswahl_erlaubt, " - Nur eine Auswahl erlaubt");

            this.TranslationService.Translate(this.btnCancel);
            this.TranslationService.Translate(this.btnDown);
            this.TranslationService.Translate(this.btnOK);
            this.TranslationService.Translate(this.btnUp);


            this.TranslationService.Translate(this);
        }

        /// <summary>
        /// Initialisiert die Form im Singlemodus
        /// </summary>
        /// <param name="selectedTypeName">Name des aktuell ausgewahlten Typs.</param>
        /// <param name="type">Der Interfacetyp, der von allen gelisteten Typen erfüllt werden muss</param>
        public void Initialize(string selectedTypeName, Type type, List<Assembly> assembl = null)
        {
            // A null or blank name gives an empty list, so nothing is preselected.
            List<String> selectedTypeNames = new List<string>();
            if (!String.IsNullOrWhiteSpace(selectedTypeName))
                selectedTypeNames.Add(selectedTypeName);

            Initialize(true, selectedTypeNames, type, assembl);
        }

        /// <summary>
        /// Initialisiert die Form im Multimodus
        /// </summary>
        /// <param name="selectedTypeNames">Namen der aktuell ausgewahlten Typen.</param>
        /// <param name="type">Der Interfacetyp, der von allen gelisteten Typen erfüllt werden muss</param>
        public void Initialize(List<string> selectedTypeNames, Type type, List<Assembly> assembl = null)
        {
            Initialize(false, selectedTypeNames, type, assembl);
        }

        /// <summary>
        /// Initialize
        /// </summary>
        public void Initialize(bool singleSelectionMode, List<String> selectedTypeNames, Type type, List<Assembly> assembl = null)
        {
            // Sorting happens here on the untranslated Description, and translation happens later
            // in the private Initialize, so the list order follows the original descriptions and
            // not the displayed ones.
            var assemblyService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IAssemblyService>();
            var items = assemblyService.GetProgrammabilityTypes(type, assembl).OrderBy(x => x.Description).ToList();

            Initialize(singleSelectionMode, selectedTypeNames, items);
        }

        /// <summary>
        /// Initialisiert die Form.
        /// </summary>
        /// <param name="singleSelectionMode">Gibt an, ob eine/keine/mehrere Typen als aktuell ausgewählt markiert werden sollen</param>
        /// <param name="selectedTypeNames">
        /// Namen der aktuell ausgewahlten Typen.
        /// Ist der ${singleSelectionMode} true, so muss mindestens ein Eintrag vorhanden sein. 
        /// Der erste Eintrag in der Liste wird zur Auswahl genutzt.
        /// </param>
        private void Initialize(bool singleSelectionMode, List<string> selectedTypeNames, List<ProgrammabilityType> programmabilityTypes)
        {
            foreach (ProgrammabilityType programmabilityType in programmabilityTypes)
            {
                // Each description is its own translation key and its own fallback; the shared
                // ProgrammabilityType objects are changed in place.
                programmabilityType.Description = TranslationService.Translate(programmabilityType.Description, programmabilityType.Description);
            }

            _allTypes = programmabilityTypes.ToList();

            // enable single selection mode
            SingleSelectionMode = singleSelectionMode;

            // wandle die klassen in nice namen um und markiere die ausgewählten
            foreach (var programmabilityType in selectedTypeNames)
            {
                // Names are matched by AssemblyQualifiedName, and a name with no matching type is
                // skipped. Checked entries come first, in the order of selectedTypeNames, which
                // restores a saved order.
                ProgrammabilityType p = _allTypes.FirstOrDefault(x => x.Type.AssemblyQualifiedName == programmabilityType);

                if (p != null)
                {
                    chkAssemblies.Items.Add(p, true);
                }
            }

            // Erstelle die restlichen
            foreach (var programmabilityType in _allTypes)
            {
                // Adds each type not already added as checked. Example: types A, B, C with
                // selected [C] give the list C (checked), A, B.
                if (!selectedTypeNames.Any(x => x == programmabilityType.Type.AssemblyQualifiedName))
                    chkAssemblies.Items.Add(programmabilityType, false);
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Cancel only closes the dialog, so callers should read List only after an OK result.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Liste der ausgewählten Typen
        /// </summary>
        public List<string> List
        {
            get
            {
                List<String> retval = new List<string>();

                // Walking Items rather than CheckedItems ties the result to the current display
                // order, including moves made with the up and down buttons.
                foreach (object item in chkAssemblies.Items)
                {
                    if (chkAssemblies.CheckedItems.Contains(item))
                    {
                        retval.Add(((ProgrammabilityType)item).Type.AssemblyQualifiedName);
                    }
                }

                return retval;
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }


        /// <summary>
        /// Verschiebt den Selektierten Eintrag
        /// </summary>
        /// <param name="moveUp">Up or Down</param>
        public void MoveSelectedItem(bool moveUp)
        {
            object item = this.chkAssemblies.SelectedItem;

            // The check state is read before Remove, because removing the entry drops it.
            bool wasChecked = chkAssemblies.CheckedItems.Contains(item);

            if (item == null) return;

            int i = chkAssemblies.Items.IndexOf(chkAssemblies.SelectedItem);

            chkAssemblies.Items.Remove(chkAssemblies.SelectedItem);

            if (moveUp)
            {
                // At index 0, moving up reinserts the entry at 0, so it does not move.
                if (i > 0)
                    chkAssemblies.Items.Insert(i - 1, item);
                else
                    chkAssemblies.Items.Insert(0, item);
            }
            else
            {
                // Count has already shrunk by one after Remove. Example: with 3 entries and the
                // last one selected (i=2), Count is 2, so the entry is inserted at 2 and stays
                // last.
                if (i < chkAssemblies.Items.Count)
                    chkAssemblies.Items.Insert(i + 1, item);
                else
                    chkAssemblies.Items.Insert(chkAssemblies.Items.Count, item);
            }

            // The index is read again because the insert position was clamped at either end.
            i = chkAssemblies.Items.IndexOf(item);

            // Keeping the entry selected lets repeated clicks keep moving the same entry.
            chkAssemblies.SetSelected(i, true);

            if (wasChecked)
                chkAssemblies.SetItemChecked(i, wasChecked);

        }

        private void btnUp_Click(object sender, EventArgs e)
        {
            MoveSelectedItem(true);
        }

        private void btnDown_Click(object sender, EventArgs e)
        {
            MoveSelectedItem(false);
        }

        /// <summary>
        /// Setzt die Form in den Singlemodus
        /// </summary>
        public bool SingleSelectionMode
        {
            set
            {
                _singleMode = value;

                if (value)
                {
                    // The EndsWith check stops the suffix from being appended twice when true is
                    // set again.
                    if (!this.Text.EndsWith(_nurEineAuswahlErlaubtText))
                    {
                        this.Text += _nurEineAuswahlErlaubtText;
                    }
                }

                if (!value)
                {
                    if (this.Text.Contains(_nurEineAuswahlErlaubtText))
                    {
                        // Replace removes every occurrence of the suffix from the title.
                        this.Text = this.Text.Replace(_nurEineAuswahlErlaubtText, "");
                    }
                }
            }
        }


        private void chkAssemblies_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Deselektiert alle Typen bis auf den soeben angeclickten Typen
        /// Im SingleMode
        /// </summary>
        private void chkAssemblies_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            try
            {
                if (_singleMode)
                {
                    // ItemCheck fires before the clicked entry's state changes, so unchecking all
                    // the others leaves only the clicked entry's new state. Unchecking an entry
                    // therefore leaves nothing checked.
                    for (int i = 0; i < chkAssemblies.Items.Count; i++)
                    {
                        if (i != e.Index)
                            chkAssemblies.SetItemChecked(i, false);
                    }
                }
            } 
            #region catch
            catch (Exception ex)
            {
                // Any error while unchecking is passed to HandleException with an empty message
                // and does not propagate.
                HandleException(ex, "");
            }
            #endregion
        }

        protected override void Dispose(bool disposing)
        {
            // components stays null unless the designer code creates it, hence the check.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Wires the OK, Cancel, Up, Down and list event handlers. The list fills the space left
        /// between the right-docked reorder panel and the bottom-docked action panel.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnOK = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.chkAssemblies = new System.Windows.Forms.CheckedListBox();
            this.btnUp = new DevExpress.XtraEditors.SimpleButton();
            this.btnDown = new DevExpress.XtraEditors.SimpleButton();
            this.upDownPanel = new System.Windows.Forms.Panel();
            this.actionPanel = new System.Windows.Forms.Panel();
            this.upDownPanel.SuspendLayout();
            this.actionPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnOK.Location = new System.Drawing.Point(165, 10);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(104, 23);
            this.btnOK.TabIndex = 5;
            this.btnOK.Text = "Übernehmen";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnCancel.Location = new System.Drawing.Point(275, 10);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(104, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Abbrechen";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // chkAssemblies
            // 
            this.chkAssemblies.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chkAssemblies.FormattingEnabled = true;
            this.chkAssemblies.Location = new System.Drawing.Point(0, 0);
            this.chkAssemblies.Name = "chkAssemblies";
            this.chkAssemblies.Size = new System.Drawing.Size(491, 317);
            this.chkAssemblies.TabIndex = 6;
            this.chkAssemblies.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.chkAssemblies_ItemCheck);
            this.chkAssemblies.SelectedIndexChanged += new System.EventHandler(this.chkAssemblies_SelectedIndexChanged);
            // 
            // btnUp
            // 
            this.btnUp.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnUp.Location = new System.Drawing.Point(9, 132);
            this.btnUp.Name = "btnUp";
            this.btnUp.Size = new System.Drawing.Size(32, 23);
            this.btnUp.TabIndex = 7;
            this.btnUp.Text = "UP";
            this.btnUp.Click += new System.EventHandler(this.btnUp_Click);
            // 
            // btnDown
            // 
            this.btnDown.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnDown.Location = new System.Drawing.Point(9, 161);
            this.btnDown.Name = "btnDown";
            this.btnDown.Size = new System.Drawing.Size(32, 23);
            this.btnDown.TabIndex = 8;
            this.btnDown.Text = "DN";
            this.btnDown.Click += new System.EventHandler(this.btnDown_Click);
            // 
            // upDownPanel
            // 
            this.upDownPanel.Controls.Add(this.btnDown);
            this.upDownPanel.Controls.Add(this.btnUp);
            this.upDownPanel.Dock = System.Windows.Forms.DockStyle.Right;
            this.upDownPanel.Location = new System.Drawing.Point(491, 0);
            this.upDownPanel.Name = "upDownPanel";
            this.upDownPanel.Size = new System.Drawing.Size(53, 317);
            this.upDownPanel.TabIndex = 9;
            // 
            // actionPanel
            // 
            this.actionPanel.Controls.Add(this.btnCancel);
            this.actionPanel.Controls.Add(this.btnOK);
            this.actionPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.actionPanel.Location = new System.Drawing.Point(0, 317);
            this.actionPanel.Name = "actionPanel";
            this.actionPanel.Size = new System.Drawing.Size(544, 45);
            this.actionPanel.TabIndex = 10;
            // 
            // frmChooseType
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(544, 362);
            this.Controls.Add(this.chkAssemblies);
            this.Controls.Add(this.upDownPanel);
            this.Controls.Add(this.actionPanel);
            this.MaximumSize = new System.Drawing.Size(1300, 900);
            this.MinimumSize = new System.Drawing.Size(350, 200);
            this.Name = "frmChooseType";
            this.ShowIcon = false;
            this.Text = "Typen auswählen";
            this.upDownPanel.ResumeLayout(false);
            this.actionPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
