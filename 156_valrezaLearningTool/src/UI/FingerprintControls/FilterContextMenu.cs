/*
 * Shows a borderless popup form that lets the user sort by name and choose which filter values
 * stay active. Initialize fills a checked list whose row 0 is a select-all entry and whose rows
 * 1..n are the values sorted by FullText. The sorted list is kept, so row i maps to filterItems[i
 * - 1]. On OK or a sort click, the check marks are written into each item's Active flag and
 * FilterChanged is raised. Cancel raises the event with the flags untouched and Cancel set. The
 * form then closes itself.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace valreza.LearningTool.UI.FingerprintControls
{
    public class FilterContextMenu : Form
    {
        /// <summary>
        /// Holds the same item objects passed to Initialize, in FullText order. fillDictionary
        /// changes their Active flags in place, so the caller's objects see the new state.
        /// </summary>
        private List<FilterItemBase> filterItems;

        public List<FilterItemBase> FilterItems
        {
            get { return this.filterItems; }
            set { this.filterItems = value; }
        }

        public FilterContextMenu()
        {
            InitializeComponent();
        }

        public void Initialize(List<FilterItemBase> allValues)
        {
            this.filterItems = null;
            this.chkItems.Items.Clear();
            if (allValues != null)
            {
                // Row 0 starts checked only when no item is inactive; an empty list also counts as
                // all active.
                bool allSelected = allValues.Where(c => c.Active == false).Count() == 0;
                if (allSelected)
                {
                    this.chkItems.Items.Add("(Alles auswählen)", true);
                }
                else
                {
                    this.chkItems.Items.Add("Alles auswählen", false);
                }
                // Sorting before storing keeps filterItems in the same order as the rows added
                // below, which fillDictionary's index offset relies on.
                allValues = allValues.OrderBy(c => c.FullText).ToList();
                this.filterItems = allValues;
                foreach (var item in allValues)
                {
                    this.chkItems.Items.Add(item, item.Active);
                }
            }
        }
        private void lblSortByNameAsc_Click(object sender, EventArgs e)
        {
            this.Close();

            // The event carries both the sort direction and the current check marks, so a sort
            // click also applies any filter changes.
            this.OnFilterChanged(SortStyle.Ascending, true, this.fillDictionary(), false);
        }

        private void lblSortByNameDesc_Click(object sender, EventArgs e)
        {
            
            this.OnFilterChanged(SortStyle.Descending, true, this.fillDictionary(), false);
            this.Close();
        }
 
        public event FilterChangedEventHandler FilterChanged;

        private void OnFilterChanged(SortStyle sortStyle, bool sortingChanged, List<FilterItemBase> filteredItems, bool cancel)
        {
            if (FilterChanged != null)
            {
                FilterChanged(this, new FilterChangedEventArgs(sortStyle, sortingChanged, filteredItems, cancel));
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Passes the stored items without reading the check boxes, so Active keeps the values
            // it had before the popup opened.
            this.OnFilterChanged(SortStyle.Ascending, false, this.filterItems, true);
            this.Close();
        }

        private void btnFilterOk_Click(object sender, EventArgs e)
        {
            this.OnFilterChanged(SortStyle.Ascending, false, this.fillDictionary(), false);
            this.Close();
        }

        /// <summary>
        /// Copies the check marks into Active by position: row i (i ≥ 1) sets filterItems[i - 1].
        /// When row 0 is checked, every item becomes active whatever its own row shows. For
        /// example, rows [all checked, A unchecked, B checked] make both A and B active.
        /// </summary>
        private List<FilterItemBase> fillDictionary()
        {
            int i = 0;
            var allSelected = false;
            if (this.chkItems.CheckedItems.Contains(this.chkItems.Items[0]))
            {
                allSelected = true;
            }
            foreach (var item in this.chkItems.Items)
            {

                if (i != 0)
                {
                    if (this.chkItems.CheckedItems.Contains(item) || allSelected)
                    {
                        this.filterItems[i - 1].Active = true;
                    }
                    else
                    {
                        this.filterItems[i - 1].Active = false;
                    }
                }
                i++;
            }
            return this.filterItems;
        }

        private void chkItems_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Set while this handler changes other rows, because SetItemChecked raises ItemCheck
        /// again. The nested calls see the flag and return without cascading.
        /// </summary>
        private bool changingState = false;
        private void chkItems_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (!this.changingState)
            {
                this.changingState = true;
                // ItemCheck fires before the new value is stored, so e.NewValue is the state that
                // row 0 is about to take.
                if (e.Index == 0)
                {
                    if (e.NewValue == CheckState.Checked)
                    {
                        for (int i = 0; i < this.chkItems.Items.Count; i++)
                        {
                            if (i > 0)
                            {
                                this.chkItems.SetItemChecked(i, true);
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < this.chkItems.Items.Count; i++)
                        {
                            if (i > 0)
                            {
                                this.chkItems.SetItemChecked(i, false);
                            }
                        }
                    }
                }
                else
                {
                    if (e.NewValue == CheckState.Checked)
                    {
                        // do nothing
                    }
                    else
                    {
                        // Unchecking any value also unchecks row 0. Checking a value never
                        // re-checks row 0, even when every value is then checked.
                        this.chkItems.SetItemChecked(0, false);
                    }
                }
                this.changingState = false;
            }
        }

        private IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The list is the owner-drawn CustomCheckedListBox. label1 is a 32-pixel grey strip docked
        /// left, and label2 is a one-pixel-high line separating the sort options from the list.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.chkItems = new CustomCheckedListBox();
            this.lblSortByNameAsc = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.lblSortByNameDesc = new System.Windows.Forms.Label();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.btnFilterOk = new DevExpress.XtraEditors.SimpleButton();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.LightGray;
            this.label1.Dock = System.Windows.Forms.DockStyle.Left;
            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(32, 282);
            this.label1.TabIndex = 0;
            // 
            // chkItems
            // 
            this.chkItems.Font = new System.Drawing.Font("Arial Rounded MT Bold", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkItems.FormattingEnabled = true;
            this.chkItems.Location = new System.Drawing.Point(38, 80);
            this.chkItems.Name = "chkItems";
            this.chkItems.Size = new System.Drawing.Size(198, 169);
            this.chkItems.TabIndex = 1;
            this.chkItems.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.chkItems_ItemCheck);
            this.chkItems.SelectedIndexChanged += new System.EventHandler(this.chkItems_SelectedIndexChanged);
            // 
            // lblSortByNameAsc
            // 
            this.lblSortByNameAsc.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblSortByNameAsc.Location = new System.Drawing.Point(38, 7);
            this.lblSortByNameAsc.Name = "lblSortByNameAsc";
            this.lblSortByNameAsc.Size = new System.Drawing.Size(198, 23);
            this.lblSortByNameAsc.TabIndex = 2;
            this.lblSortByNameAsc.Text = "Nach Namen Sortieren (aufsteigend)";
            this.lblSortByNameAsc.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblSortByNameAsc.Click += new System.EventHandler(this.lblSortByNameAsc_Click);
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.Silver;
            this.label2.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.label2.Location = new System.Drawing.Point(38, 70);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(198, 1);
            this.label2.TabIndex = 3;
            // 
            // lblSortByNameDesc
            // 
            this.lblSortByNameDesc.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblSortByNameDesc.Location = new System.Drawing.Point(38, 32);
            this.lblSortByNameDesc.Name = "lblSortByNameDesc";
            this.lblSortByNameDesc.Size = new System.Drawing.Size(198, 23);
            this.lblSortByNameDesc.TabIndex = 4;
            this.lblSortByNameDesc.Text = "Nach Namen Sortieren (absteigend)";
            this.lblSortByNameDesc.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblSortByNameDesc.Click += new System.EventHandler(this.lblSortByNameDesc_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(161, 255);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Abbrechen";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnFilterOk
            // 
            this.btnFilterOk.Location = new System.Drawing.Point(79, 255);
            this.btnFilterOk.Name = "btnFilterOk";
            this.btnFilterOk.Size = new System.Drawing.Size(75, 23);
            this.btnFilterOk.TabIndex = 6;
            this.btnFilterOk.Text = "OK";
            this.btnFilterOk.Click += new System.EventHandler(this.btnFilterOk_Click);
            // 
            // FilterContextMenu
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(246, 282);
            this.Controls.Add(this.btnFilterOk);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.lblSortByNameDesc);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.lblSortByNameAsc);
            this.Controls.Add(this.chkItems);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FilterContextMenu";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label label1;
        private CustomCheckedListBox chkItems;
        private System.Windows.Forms.Label lblSortByNameAsc;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lblSortByNameDesc;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private DevExpress.XtraEditors.SimpleButton btnFilterOk;
    }

    public delegate void FilterChangedEventHandler(object sender, FilterChangedEventArgs args);


    public class FilterChangedEventArgs : EventArgs
    {
        private bool cancel;
        private bool sortingChanged;
        private SortStyle sortStyle;
        private bool allChecked;
        private List<FilterItemBase> filteredItems;


        public bool Cancel
        {
            get
            {
                return this.cancel;
            }
            set
            {
                this.cancel = value;
            }
        }

        public bool SortingChanged
        {
            get
            {
                return this.sortingChanged;
            }
            set
            {
                this.sortingChanged = value;
            }
        }

        public SortStyle SortStyle
        {
            get
            {
                return this.sortStyle;
            }
            set
            {
                this.sortStyle = value;
            }
        }

        public FilterChangedEventArgs(SortStyle sortStyle, bool sortingChanged, List<FilterItemBase> allItems, bool cancel)
        {
            this.sortStyle = sortStyle;
            this.sortingChanged = sortingChanged;
            this.filteredItems = allItems;
            this.cancel = cancel;
            // Computed once here, as true when no item has Active set to false, so an empty list
            // gives true. Later changes to FilteredItems or to the items do not update it.
            this.allChecked = allItems.Where(c => c.Active == false).Count() == 0;
        }

        public bool AllChecked
        {
            get { return this.allChecked; }
            set { this.allChecked = value; }
        }

        public List<FilterItemBase> FilteredItems
        {
            get { return this.filteredItems; }
            set { this.filteredItems = value; }
        }
    }
}
