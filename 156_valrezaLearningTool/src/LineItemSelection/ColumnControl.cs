/*
 * Lets the user pick one OCR result for a named column from a combo box and reports each pick
 * through the OcrItemSelected event, together with the region of the item selected before.
 * Initialize fills the list and selects the first entry, and later picks arrive through
 * SelectionChangeCommitted. Typing in the combo writes into the selected item's Text, except while
 * the control changes the selection itself. The small button raises CloseButtonClicked with the
 * column name and the current item.
 */
using System;
using System.Windows.Forms;
using valreza.CaptureThis.Common.Training;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Tools;
using System.Linq;
using System.Drawing;
using valreza.AF.Common.PageOcr;
using valreza.Translation;

namespace valreza.LearningTool.LineItemSelection
{
    public partial class ColumnControl : ControlBase
    {
        #region Translate()

        private void Translate()
        {
            TranslationService.Translate(this.lblSpalte);
        }

        #endregion

        #region Felder

        private string columnName;
        private OcrItem selectedItem;
        private OcrItem[] items;

        #endregion

        #region Konstruktor

        public ColumnControl()
        {
            InitializeComponent();

            // Translation is skipped in the designer and when DebugTools.IsVisualStudio is true,
            // so the label keeps its designer text there.
            if (!base.DesignMode && (!DebugTools.IsVisualStudio))
            {
                // Autotranslate starten
                Translate();
            }
        }

        #endregion

        #region Properties

        public String ColumnName
        {
            get { return this.columnName; }
            set { this.columnName = value; }
        }

        public OcrItem SelectedItem
        {
            get { return selectedItem; }
            set { selectedItem = value; }
        }

        public OcrItem[] Items
        {
            get { return this.items; }
            set { this.items = value; }
        }

        #endregion

        #region Methoden

        /// <summary>
        /// Expects a non-null items array. With at least one item, the first one is selected and
        /// OcrItemSelected fires with the old selection's region, or Rectangle.Empty if there was
        /// none. With an empty array nothing is selected, no event fires and SelectedItem keeps its
        /// earlier value.
        /// </summary>
        public void Initialize(String columnName, OcrItem[] items)
        {
            lblSpalte.Text = columnName;
            this.columnName = columnName;

            this.items = items;
            InitializeComboBox();

            if (items.Count() > 0)
            {
                Rectangle lastSelectedRegion = Rectangle.Empty;
                if (null != selectedItem)
                    lastSelectedRegion = selectedItem.Region;

                // Hint: damit textchanged unterbunden wird und nicht auf automatisch gesetzte items angewendet wird
                this.canChangeText = false;

                // Setting SelectedItem in code changes the combo text and raises TextChanged while
                // selectedItem still points to the previous item. Without the flag, that item's
                // Text would be overwritten with the new entry's text.
                comboBoxField.SelectedItem = items.ElementAt(0);
                this.canChangeText = true;

                // Assigned after the combo change, so the event args carry the new item while
                // lastSelectedRegion still holds the old one.
                this.selectedItem = items.ElementAt(0);
                OnOcrItemSelected(lastSelectedRegion);
            }
        }

        /// <summary>
        /// Rebuilds the list from the items array. It also runs on every drop-down, so a replaced
        /// Items array shows up the next time the list is opened.
        /// </summary>
        private void InitializeComboBox()
        {
            comboBoxField.Items.Clear();
            foreach (OcrItem item in items)
            {
                comboBoxField.Items.Add(item);
            }
        }

        #endregion

        private void comboBoxField_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        #region Events

        public event OcrItemSelectedEventHandler OcrItemSelected;

        public event CloseButtonClickedEventHandler CloseButtonClicked;

        /// <summary>
        /// Does nothing without subscribers. A handler can veto the pick by setting AbortSelection.
        /// selectedItem is then cleared before the combo, so the TextChanged caused by clearing the
        /// combo finds no item to write to.
        /// </summary>
        public virtual void OnOcrItemSelected(System.Drawing.Rectangle lastSelectedRegion)
        {
            if (null != OcrItemSelected)
            {
                OcrItemSelectedEventArgs e = new OcrItemSelectedEventArgs(this.columnName, this.selectedItem, lastSelectedRegion, false);
                OcrItemSelected(this, e);
                if (e.AbortSelection)
                {
                    selectedItem = null;
                    comboBoxField.SelectedItem = null;
                }
            }
        }

        public virtual void OnCloseButtonClicked()
        {
            if (null != CloseButtonClicked)
                CloseButtonClicked(this, new CloseButtonClickedEventArgs(this.columnName, this.selectedItem));
        }

        #endregion

        private void btnCancel_Click(object sender, EventArgs e)
        {
            OnCloseButtonClicked();
        }

        private bool canChangeText = true;

        /// <summary>
        /// Mirrors edited text into the selected OcrItem, so changes in the combo alter that item
        /// directly.
        /// </summary>
        private void comboBoxField_TextChanged(object sender, EventArgs e)
        {
            if ((null != this.selectedItem) && (this.canChangeText))
                this.selectedItem.Text = this.comboBoxField.Text;
        }

        private void comboBoxField_SelectedValueChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// WinForms raises SelectionChangeCommitted only for user picks, not for SelectedItem set
        /// in code, so the selection made in Initialize is not reported twice. The old region is
        /// read before selectedItem is replaced: switching from item A to item B reports B with A's
        /// Region.
        /// </summary>
        private void comboBoxField_SelectionChangeCommitted(object sender, EventArgs e)
        {
            System.Drawing.Rectangle lastSelectedRange = Rectangle.Empty;
            if (null != this.selectedItem)
                lastSelectedRange = this.selectedItem.Region;

            selectedItem = comboBoxField.SelectedItem as OcrItem;

            OnOcrItemSelected(lastSelectedRange);
        }

        private void comboBoxField_DropDown(object sender, EventArgs e)
        {
            InitializeComboBox();
        }
    }
}
