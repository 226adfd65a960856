/*
 * Lets the user pick one OCR item from a combo box, with an optional trash-icon label that raises
 * a remove event. Loaded items are filtered to drop multi-line text unless it sits within a single
 * line range. Each selection change, whether from the user, LoadItems, AddItem or SelectItem,
 * raises OcrItemSelected, and a handler can veto the change through AbortSelection. Typing is
 * blocked, but Back or Delete empties the list. Fixed-value and readonly modes disable the editor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using DevExpress.XtraEditors.ViewInfo;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Training;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Tools;

namespace valreza.LearningTool.UI.ToolControls.HeaderControls
{
    /// <summary>
    /// Empty event-args marker classes; of these, only RemoveButtonClickedEventArgs is raised in
    /// this control.
    /// </summary>
    public class RemoveButtonClickedEventArgs : EventArgs { }
    public class InputFieldClickedEventArgs : EventArgs { }
    public class LabelViewClickedEventArgs : EventArgs { }
    public class LabelEditClickedEventArgs : EventArgs { }
    public class LabelDeleteClickedEventArgs : EventArgs { }
    public partial class KeywordControl : ControlBase, ICanShowAsReadonly
    {
        public event OcrItemSelectedEventHandler OcrItemSelected;
        public event RemoveBottonClickedEventHandler RemoveBottonClicked;

        /// <summary>
        /// Hidden from designer serialization so the value is not persisted. The getter returns the
        /// backing field, so it reports the last value set even when btnRemove is not currently
        /// shown.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool RemoveButtonVisible
        {
            get { return _removeButtonVisible; }
            set
            {
                _removeButtonVisible = value;
                btnRemove.Visible = value;
            }
        }

        public bool IsAdded { get; set; }

        private bool _removeButtonVisible = false;

        public KeywordControl()
        {
            InitializeComponent();
            this.cbKeyword.Properties.AutoComplete = false;
            // The layout lookup runs only at runtime. If no small trash icon is available, the
            // label keeps its designer look.
            if (!this.DesignMode && !DebugTools.IsVisualStudio)
            {
                LayoutContainer layout = LayoutContainer.CurrentLayoutContainer;
                if (layout.TrashIcon_Small != null)
                {
                    btnRemove.BackgroundImage = layout.TrashIcon_Small;
                    btnRemove.BackgroundImageLayout = ImageLayout.Center;
                    btnRemove.BackColor = Color.Transparent;
                }
            }
        }

        public void OnRemoveButtonClicked()
        {
            if (RemoveBottonClicked != null)
                RemoveBottonClicked(this, new RemoveButtonClickedEventArgs());
        }

        public void LoadItems(OcrItem[] items)
        {
            this.cbKeyword.Properties.Items.Clear();
            items = items.Where(x => (!(x.Text.Contains("\r") || x.Text.Contains("\n")) || (x.MinLine == x.MaxLine))).ToArray();
            this.cbKeyword.Properties.Items.AddRange(items);
            // Selecting index 0 fires SelectedIndexChanged, so OcrItemSelected is raised for the
            // first item. An empty list selects nothing.
            if (items.Length != 0)
            {
                this.cbKeyword.SelectedIndex = 0;
            }

        }

        public void SetFixedValue()
        {
            this.DisableAndClear();
        }

        public void RemoveFixedValue()
        {
            this.EnableAndClear();
        }

        /// <summary>
        /// Resets both the items and the current value. Setting SelectedIndex to -1 can fire
        /// SelectedIndexChanged, which raises OcrItemSelected with a null item.
        /// </summary>
        public void Clear()
        {
            this.cbKeyword.Properties.Items.Clear();
            this.cbKeyword.EditValue = null;
            this.cbKeyword.SelectedIndex = -1;
            this.cbKeyword.SelectedItem = null;
        }

        public void DisableAndClear()
        {
            this.Clear();
            this.cbKeyword.Enabled = false;
            this.Enabled = false;
        }

        public void EnableAndClear()
        {
            this.Clear();
            this.Enabled = true;
            this.cbKeyword.Enabled = true;
        }


        /// <summary>
        /// Unlike Clear, this leaves SelectedIndex untouched.
        /// </summary>
        public void Initialize()
        {
            this.cbKeyword.Properties.Items.Clear();
            this.cbKeyword.EditValue = null;
        }

        public void AddItem(OcrItem item)
        {
            // Setting SelectedItem triggers the selection handling, so listeners see the new item
            // at once.
            this.cbKeyword.Properties.Items.Add(item);
            this.cbKeyword.SelectedItem = item;
        }

        public void SelectItem(int index)
        {
            this.cbKeyword.SelectedIndex = index;
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            this.OnRemoveButtonClicked();
        }

        public OcrItem GetSelectedItem()
        {
            var selectedItem = this.cbKeyword.SelectedItem as OcrItem;
            return selectedItem;
        }

        /// <summary>
        /// Runs only when there is a subscriber. The args carry an empty string, the selected item
        /// (null if none), an empty rectangle and false. If a handler sets AbortSelection, the
        /// selection is set back to null.
        /// </summary>
        public virtual void OnOcrItemSelected()
        {
            if (OcrItemSelected != null)
            {
                var selected = this.GetSelectedItem();

                var e = new OcrItemSelectedEventArgs("", selected, Rectangle.Empty, false);
                this.OcrItemSelected(this, e);

                if (e.AbortSelection)
                {
                    this.cbKeyword.SelectedItem = null;
                }
            }
        }

        /// <summary>
        /// Exceptions from selection handlers go to HandleException with false instead of escaping
        /// the editor event.
        /// </summary>
        private void cbKeyword_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                OnOcrItemSelected();
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        internal void SetColor(Color color)
        {
            this.cbKeyword.BackColor = color;
        }

        private void cbKeyword_KeyDown(object sender, KeyEventArgs e)
        {
            // Every key is suppressed and marked handled, so the combo cannot be typed into; Back
            // and Delete also empty it via Clear.
            e.SuppressKeyPress = true;
            if (e.KeyCode == Keys.Back || e.KeyCode == Keys.Delete)
            {
                Clear();
            }
            e.Handled = true;
        }

        public override ContextMenuStrip ContextMenuStrip
        {
            get { return base.ContextMenuStrip; }
            set
            {
                base.ContextMenuStrip = value;
                // The menu is mirrored onto the inner combo so right-clicking the editor shows it
                // too.
                this.cbKeyword.ContextMenuStrip = value;
            }
        }

        /// <summary>
        /// Unlike DisableAndClear, this keeps the items and selection and leaves the control itself
        /// enabled.
        /// </summary>
        public void ShowAsReadonly(bool showAsReadonly)
        {
            this.btnRemove.Enabled = !showAsReadonly;
            this.cbKeyword.Enabled = !showAsReadonly;
        }
    }
}
