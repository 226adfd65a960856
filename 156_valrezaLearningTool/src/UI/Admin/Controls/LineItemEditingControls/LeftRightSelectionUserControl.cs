/*
 * Two DevExpress list boxes let the user move selected items between a left and a right list with
 * arrow buttons and reorder the left list with up and down buttons. After each move the current
 * contents of both lists are compared with snapshots passed to InitializeOriginalState, and the
 * result sets IsDirty, which raises IsDirtyChanged when the flag flips. BeginClear and EndClear
 * bracket a repopulation: while clear mode is on, moves leave the dirty flag alone, and EndClear
 * resets it without raising the event. Hovering over an item shows its text as a tooltip, and
 * double-clicking hands the list to a message-box helper.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;


using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Presentation.Layout;
using valreza.AF.Common.Tools;

namespace valreza.LearningTool.UI.Admin.Controls.LineItemEditingControls
{
    public partial class LeftRightSelectionUserControl : ControlBase
    {

        /// <summary>
        /// A public delegate field rather than an event, so assigning it with = replaces any
        /// handler already attached.
        /// </summary>
        public EventHandler IsDirtyChanged;

        private bool _isDirty = false;
        /// <summary>
        /// Set between BeginClear and EndClear; while true, MoveSelectedItem and MoveItem skip the
        /// dirty calculation.
        /// </summary>
        private bool _clearMode = false;
        /// <summary>
        /// Stays null until InitializeOriginalState runs; while either snapshot is null,
        /// OriginalState returns false, so any move marks the control dirty.
        /// </summary>
        private IList<object> leftOriginalState = null;      // watches the state of the left list
        private IList<object> rightOriginalState = null;     // watches the state of the right list


        public LeftRightSelectionUserControl()
        {
            InitializeComponent();

            // Theme icons and tooltip styling are applied only at run time; in the designer the
            // buttons keep the images set in InitializeComponent.
            if (this.DesignMode == false && DebugTools.IsVisualStudio == false)
            {
                LayoutContainer currentLayout = LayoutContainer.CurrentLayoutContainer;
                // Each icon is replaced only when the current layout supplies one, so a missing
                // icon leaves that button's designer image in place.
                if (currentLayout.ArrowMoveLeftIcon != null)
                {
                    this.rightToLeftButton.BackgroundImage = currentLayout.ArrowMoveLeftIcon;
                }
                if (currentLayout.ArrowMoveRightIcon != null)
                {
                    this.leftToRightButton.BackgroundImage = currentLayout.ArrowMoveRightIcon;
                }
                if (currentLayout.ArrowMoveDownIcon != null)
                {
                    this.btnMoveDown.BackgroundImage = currentLayout.ArrowMoveDownIcon;
                }
                if (currentLayout.ArrowMoveUpIcon != null)
                {
                    this.btnMoveUp.BackgroundImage = currentLayout.ArrowMoveUpIcon;
                }
                valreza.CaptureThis.Common.Presentation.Layout.ToolTipLayoutUpdater.SetDefaultLayout(this.toolTip1);
            }
        }

        public ListBoxControl RightListBox
        {
            get
            {
                return this._rightListBox;
            }
          
        }

        public ListBoxControl LeftListBox
        {
            get
            {
                return this._leftListBox;
            }
        }

        /// <summary>
        /// Reports true only when both sorting buttons are enabled; the setter switches both
        /// together.
        /// </summary>
        public bool SortingEnabled
        {
            get
            {
                if (btnMoveUp.Enabled && btnMoveDown.Enabled)
                    return true;
                else
                    return false;
            }
            set
            {
                btnMoveUp.Enabled = value;
                btnMoveDown.Enabled = value;
            }
        }

        public bool IsDirty
        {
            get
            {
                return this._isDirty;
            }
            set
            {
                // Compares before assigning so that IsDirtyChanged fires only on a real change,
                // not on every assignment.
                bool valueChanged = (_isDirty != value);
                _isDirty = value;
                if (valueChanged)
                {
                    if (IsDirtyChanged != null)
                        IsDirtyChanged(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Wired to rightToLeftButton, so it moves the selection from the right list into the left
        /// one.
        /// </summary>
        private void addLineItemTypeButton_Click(object sender, EventArgs e)
        {
            MoveSelectedItem(_rightListBox, _leftListBox, rightToLeftButton, leftToRightButton);
        }

        /// <summary>
        /// Wired to leftToRightButton, so it moves the selection from the left list into the right
        /// one.
        /// </summary>
        private void removeLineItemTypeButton_Click(object sender, EventArgs e)
        {
            MoveSelectedItem(_leftListBox, _rightListBox, leftToRightButton, rightToLeftButton);
        }

        /// <summary>
        /// For resetting the Left and Right ListBox States for LineItemTypes
        /// Needed becuase no Save-Button exists in this component
        /// </summary>
        public void InitializeOriginalState(IList<object> left, IList<object> right)
        {
            // The lists are stored as given, and OriginalState later compares against them item by
            // item.
            this.leftOriginalState = left;
            this.rightOriginalState = right;
        }

        /// <summary>
        /// Returns true only when both lists have the same count and the same order as their
        /// snapshots; items are typed object, so != compares references, not contents.
        /// </summary>
        private bool OriginalState()
        {
            if ((leftOriginalState == null) || (rightOriginalState == null))
                return false;                                   // SaveButton will be enabled

            if ((leftOriginalState.Count != this.LeftListBox.Items.Count) || (rightOriginalState.Count != this.RightListBox.Items.Count))
                return false;                                   // SaveButton will be enabled 

            for (int i = 0; i < leftOriginalState.Count; i++)
            {
                if (leftOriginalState[i] != this.LeftListBox.Items[i])
                    return false;                               // SaveButton will be enabled
            }
            for (int j = 0; j < rightOriginalState.Count; j++)
            {
                if (rightOriginalState[j] != this.RightListBox.Items[j])
                    return false;                               // SaveButton will be enabled    
            }
            return true;                                        // SaveButton will be hidden
        }

        private void MoveSelectedItem(ListBoxControl source, ListBoxControl target, Button btnActivated, Button btnNotActivated)
        {
            if (source.SelectedItems != null)
            {
                // The selection is copied first so the loop below does not enumerate SelectedItems
                // while items are being removed from the source.
                List<object> selectedIndices = new List<object>();
                foreach (var selectedItem in source.SelectedItems)
                {
                    selectedIndices.Add(selectedItem);
                }

                // Captured before removal so the source can keep a selection near the same place
                // afterwards. Example: four items with SelectedIndex 3; after that item moves,
                // three remain, 3 is not less than 3, so index 2 (the last item) gets selected.
                int firstSelectedItem = source.SelectedIndex;

                foreach (var item in selectedIndices)
                {
                    target.Items.Add(item);
                    source.Items.Remove(item);
                }

                // wenn etwas in der Quelle übrig geblieben ist
                if (source.Items.Count != 0)
                {
                    // versuche den selektierten Index dauerhaft zu halten
                    if (source.Items.Count > firstSelectedItem)
                        source.SelectedIndex = firstSelectedItem;
                    else        // sonst selektiere das letzte Element
                        source.SelectedIndex = source.Items.Count - 1;
                }

                // During clear mode the dirty flag is left as it is, so repopulating the lists
                // does not count as an edit.
                if (_clearMode == false)
                {
                    IsDirty = (OriginalState() == false);
                }

                // The button that moved the items is disabled once its source list is empty; the
                // reverse button is enabled regardless of whether anything moved.
                btnActivated.Enabled = (source.Items.Count > 0);
                btnNotActivated.Enabled = true;
            }
        }

        [Category("Custom")]
        [Description("Text for the left Label")]
        public string LeftLabelText
        {
            get
            {
                return this.LeftLabel.Text;
            }
            set
            {
                this.LeftLabel.Text = value;
            }
        }

        [Category("Custom")]
        [Description("Text for the right Label")]
        public string RightLabelText
        {
            get
            {
                return this.RightLabel.Text;
            }
            set
            {
                this.RightLabel.Text = value;
            }
        }


        /// <summary>
        /// Empties both lists and turns on clear mode, which stays on until EndClear; the stored
        /// snapshots are not touched.
        /// </summary>
        public void BeginClear()
        {
            _clearMode = true;
            this.LeftListBox.Items.Clear();
            this.RightListBox.Items.Clear();
        }


        public void EndClear()
        {
            // Writes the backing field directly, so no IsDirtyChanged notification is raised here.
            _isDirty = false;
            _clearMode = false;
        }

        /// <summary>
        /// Reordering works only on the left list; the right list has no up or down buttons wired.
        /// </summary>
        private void btnMoveUp_Click(object sender, EventArgs e)
        {
            MoveItem(LeftListBox, true);
        }

        private void btnMoveDown_Click(object sender, EventArgs e)
        {
            MoveItem(LeftListBox, false);
        }

        /// <summary>
        /// Moves the single SelectedItem one place up or down and keeps it selected. Example for
        /// up: the item at index 2 is removed, inserted at 1, and index 1 is selected. Returns
        /// early at either end without touching the dirty flag.
        /// </summary>
        private void MoveItem(ListBoxControl control, bool up)
        {
            if (control.SelectedItem != null)
            {
                object selectedItem = control.SelectedItem;
                int selectedIndex = control.SelectedIndex;
                if (up)
                {
                    if (selectedIndex <= 0)
                        return;

                    control.Items.Remove(selectedItem);

                    int index = selectedIndex - 1;
                    control.Items.Insert(index, selectedItem);
                    control.SelectedIndex = index;
                }
                else
                {
                    // Nothing happens when the item is already last.
                    if (selectedIndex >= control.Items.Count - 1)
                        return;

                    if (_clearMode == false)
                    {
                        if (OriginalState())
                            IsDirty = true;
                        else
                            IsDirty = false;

                        if (IsDirtyChanged != null)
                            IsDirtyChanged(this, new EventArgs());
                    }

                    control.Items.Remove(selectedItem);

                    // After the removal the list holds one item fewer, so index is at most Count,
                    // and Insert at Count appends. Example: three items with index 1 selected;
                    // after removal two remain, and the item is inserted at 2, which is the end.
                    int index = selectedIndex + 1;
                    if (index <= control.Items.Count)
                        control.Items.Insert(index, selectedItem);
                    else
                        control.Items.Add(selectedItem);

                    control.SelectedIndex = index;
                }

                // Recomputes dirtiness after the reorder, then raises IsDirtyChanged
                // unconditionally, in addition to any raise from the IsDirty setter.
                if (_clearMode == false)
                {
                    if (OriginalState())
                        IsDirty = false;
                    else
                        IsDirty = true;

                    if (IsDirtyChanged != null)
                        IsDirtyChanged(this, new EventArgs());
                }
            }
        }

        private void _rightListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            
        }

        private void _rightListBox_MouseHover(object sender, EventArgs e)
        {
            ShowToolTip(sender);
        }

        private void _leftListBox_MouseHover(object sender, EventArgs e)
        {
            ShowToolTip(sender);
        }

        /// <summary>
        /// 
        /// Simluates the MouseOver behaviour for all ListBoxes in this component.
        /// 
        /// </summary>
        private void ShowToolTip(object sender)
        {
            try
            {
                var listBox = sender as ListBoxControl;
                if (listBox != null)
                {
                    // Converts the screen cursor position into the list's client coordinates so
                    // IndexFromPoint can find the item under the mouse; a negative index means no
                    // item is there.
                    Point pt = listBox.PointToClient(Cursor.Position);
                    int index = listBox.IndexFromPoint(pt);

                    if (index < 0) return;
                    var selectedItem = listBox.Items[index];
                    if (selectedItem != null)
                    {
                        string toolTipText = selectedItem.ToString();
                        // The tooltip is shown for this user control, not for the list box that
                        // was hovered.
                        toolTip1.Show(toolTipText, this);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is passed to HandleException with false, and the hover is otherwise
                // ignored.
                this.HandleException(ex, false);
                return;
            }
        }

        private void _rightListBox_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            ShowItemAsMessageBox(sender, e);
        }

        private void _leftListBox_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            ShowItemAsMessageBox(sender, e);
        }

        /// <summary>
        /// 
        /// Shows all ListBox-Entries as MessageBox-Output if this property is necessary
        /// </summary>
        private void ShowItemAsMessageBox(object sender, MouseEventArgs e)
        {
            try
            {
                // The double-clicked list is passed to the ShowItemUnderCursorAsMessageBox
                // extension; exceptions from the call go to HandleException with false.
                var listBox = sender as ListBoxControl;
                listBox.ShowItemUnderCursorAsMessageBox();
            }
            catch (Exception ex)
            {
                this.HandleException(ex, false);
                return;
            }
        }
    }
}
