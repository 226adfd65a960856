/*
 * A WinForms control that lists the tif, xml, pdf and jpg files of one folder, and optionally of
 * its direct subfolders. Each list item is keyed by the file's full path. After ShowItems is given
 * a folder, a 2.5 s timer calls it again and again. Each call adds files that are not yet listed
 * and drops entries whose files are gone. Column clicks sort through ListViewItemComparer. Two
 * radio buttons choose a processing order, which is published through CompleteDirectionChanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace valreza.SplitThis.Ui
{
    public class DirectoryViewer : UserControl
    {
        #region Fields
        /// <summary>
        /// Created and started only when the control is not in design mode. Each tick refreshes
        /// _path.
        /// </summary>
        private Timer trUpdate;
        private string _path;
        /// <summary>
        /// The key is both the image index used by list items and the position of that extension's
        /// icon in SmallImageList. The value is the extension without its dot.
        /// </summary>
        private Dictionary<int, string> _fileExtensions;
        private bool _showCompleteDirection = false;
        /// <summary>
        /// Starts at 0, so a first click on the name column counts as a repeat and flips the order
        /// to descending.
        /// </summary>
        private int lastColumn;

        private ListView listView;
        private SplitContainer splitContainer1;
        private RadioButton rbtnSortByDate;
        private RadioButton rbtnSortByName;
        private ColumnHeader clmFileName;
        private ColumnHeader clmCreationDate;
        private ColumnHeader clmType;
        private ColumnHeader clmFileSize;
        private System.ComponentModel.IContainer components = null;

        #endregion

        public CompleteDirection Direction
        {
            get { return direction; }
        }
        /// <summary>
        /// Stays Date until the date radio button's checked state changes, even though the designer
        /// checks the name button.
        /// </summary>
        private CompleteDirection direction = CompleteDirection.Date;
        private bool ascending = true;
        private bool _useSubdirectories = false;

        [System.ComponentModel.Browsable(true)]
        public bool ShowCompleteDirection
        {
            get { return _showCompleteDirection; }
            set 
            {
                _showCompleteDirection = value;
                rbtnSortByDate.Visible = value;
                rbtnSortByName.Visible = value;
                splitContainer1.Panel1.Visible = value;
            }
        }

        #region Constructor

        public DirectoryViewer()
        {
            InitializeComponent();
            listView.Scrollable = true;
            ShowCompleteDirection = _showCompleteDirection;

            if (!this.DesignMode)
            {

                // Must run before the timer starts, because ShowItems iterates _fileExtensions.
                GetImages();

                trUpdate = new Timer();
                trUpdate.Interval = 2500;
                trUpdate.Tick += trUpdate_Tick;
                trUpdate.Start();

            }
        }
        #endregion

        #region Events

        private void trUpdate_Tick(object sender, EventArgs e)
        {
            // Timer is used to update the file list with a current list.

            if (!string.IsNullOrEmpty(_path))
            {
                ShowItems(_path, _useSubdirectories);
            }
        }

        public void ShowItems()
        {
            ShowItems(_path, _useSubdirectories);
        }

        /// <summary>
        /// Merges rather than rebuilds the list. A missing folder clears the list and _path, which
        /// also stops the timer from refreshing. Switching to another existing folder does not
        /// clear entries from the old one; only entries whose files no longer exist are removed.
        /// </summary>
        public void ShowItems(string path, bool useSubdirectories = false)
        {
            _useSubdirectories = useSubdirectories;
            if (!Directory.Exists(path))
            {
                path = null;
                _path = null;
            }
                
            if (string.IsNullOrEmpty(path))
            {
                listView.Items.Clear();
            }
            else
            {
                if (!string.IsNullOrEmpty(path) && !path.Equals(_path))
                {
                    _path = path;
                }

                foreach (var fileExtension in _fileExtensions)
                {
                    GetFilesFromDirectory(_path, fileExtension);


                    if (_useSubdirectories)
                    {
                        // Goes down one level only. A subfolder is skipped if its full path
                        // contains "Error" or "Fehler" anywhere, so a base path containing either
                        // word excludes every subfolder.
                        string[] subDirectories = Directory.GetDirectories(_path);
                        foreach (var file in subDirectories)
                        {
                            if (!file.Contains("Error") && !file.Contains("Fehler"))
                            {
                                GetFilesFromDirectory(file, fileExtension, true);
                            }
                        }
                    }

                }

                foreach (ListViewItem item in listView.Items)
                {
                    if (File.Exists(item.Name) == false)
                    {
                        listView.Items.Remove(item);
                    }
                }
            }
            
        }

        /// <summary>
        /// Builds one row per file that is not yet listed. Name holds the full path, which
        /// ContainsKey, double-click and removal all use. Text holds the bare file name. The
        /// subitems follow the column order: type, short date, size text. The image index is the
        /// extension's key.
        /// </summary>
        private void GetFilesFromDirectory(string path, KeyValuePair<int, string> fileExtension, bool isSubdirectory = false)
        {
            string[] Files = Directory.GetFiles(path, "*" + fileExtension.Value, SearchOption.TopDirectoryOnly);

            foreach (string file in Files)
            {
                if (listView.Items.ContainsKey(file) == false)
                {
                    ListViewItem newItem = new ListViewItem(file, fileExtension.Key);

                    newItem.Name = newItem.Text;
                    newItem.Text = Path.GetFileNameWithoutExtension(newItem.Text);
                    newItem.SubItems.Add(fileExtension.Value);

                    newItem.SubItems.Add(File.GetCreationTime(file).ToShortDateString());

                    newItem.SubItems.Add(BarcodeExtensions.ToByteString(new FileInfo(file).Length));

                    // Creation ticks let the date column sort chronologically instead of by its
                    // short-date text.
                    newItem.Tag = File.GetCreationTime(file).Ticks;

                    listView.Items.Add(newItem);
                }
            }
        }
        /// <summary>
        /// Gets each extension's shell icon by creating an empty temporary file with that
        /// extension, asking SHGetFileInfo for its icon, then deleting the file. Icons are added in
        /// dictionary enumeration order, which has to match the keys used as image indexes. Any
        /// exception is swallowed, leaving the icon list partly filled.
        /// </summary>
        private void GetImages()
        {

            try
            {
                _fileExtensions = new Dictionary<int, string>() { 
                { 0, "tif" },
                { 1, "xml" },
                { 2, "pdf" },
                { 3, "jpg" }};


                SHFILEINFO shInfo = new SHFILEINFO();

                listView.SmallImageList = new ImageList();
                listView.SmallImageList.ImageSize = new Size(20, 20);

                string tempFilePath;
                foreach (var fileExtension in _fileExtensions)
                {
                    tempFilePath = Path.ChangeExtension(Path.GetTempFileName(), fileExtension.Value);

                    // Disposing the returned stream at once closes the file before the shell reads
                    // it and before File.Delete.
                    using (File.Create(tempFilePath)) { };

                    // With SHGFI_ICON alone (SHGFI_LARGEICON is 0), the handle in hIcon is the
                    // large icon, which the 20x20 image list scales down.
                    Win32.SHGetFileInfo(tempFilePath, 0, ref shInfo, 0, Win32.SHGFI_ICON);

                    File.Delete(tempFilePath);

                    Icon ico = Icon.FromHandle(shInfo.hIcon);

                    listView.SmallImageList.Images.Add(ico);
                }


            }
            catch
            { }

        }
        #endregion

        #region ListView

        /// <summary>
        /// Opens the file with its associated program. If the file has vanished, the stale row is
        /// removed instead.
        /// </summary>
        private void listView_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (listView.SelectedItems.Count == 1)
            {
                if (File.Exists(listView.SelectedItems[0].Name))
                {
                    System.Diagnostics.Process.Start(listView.SelectedItems[0].Name);
                }
                else
                {
                    listView.Items.RemoveByKey(listView.SelectedItems[0].Name);
                }
            }
        }
        private void listView_ColumnClick(object sender, ColumnClickEventArgs e)
        {

            // Clicking the same column again reverses the order, and a new column starts
            // ascending.
            if (lastColumn == e.Column)
            {
                ascending = !ascending;
            }
            else
            {
                ascending = true;
                lastColumn = e.Column;
            }

            listView.ListViewItemSorter = new ListViewItemComparer(e.Column, ascending);
            listView.Sort();
        }


        #endregion

        #region RadioButton Events
        /// <summary>
        /// Only the date button is wired. Because both buttons sit in one panel, checking the name
        /// button unchecks the date button, so this handler fires either way.
        /// </summary>
        private void rbtnSortByDate_CheckedChanged(object sender, EventArgs e)
        {
            direction = rbtnSortByDate.Checked ? CompleteDirection.Date : CompleteDirection.Name;
            OnCompleteDirectionChanged();
        }
        #endregion


        #region Custom Events

        public delegate void CompleteDirectionChangedEventHandler(object sender, CompleteDirectionChangedEventArgs e);
        public event CompleteDirectionChangedEventHandler CompleteDirectionChanged;

        /// <summary>
        /// Does nothing when there are no subscribers.
        /// </summary>
        private void OnCompleteDirectionChanged()
        {
            if (CompleteDirectionChanged != null)
            {
                CompleteDirectionChanged(this,
                    new CompleteDirectionChangedEventArgs(direction));
            }
        }

        #endregion

        #region Designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Stops the polling timer so it cannot tick on a disposed control.
            if (disposing && (trUpdate != null))
            {
                trUpdate.Stop();
                trUpdate.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The column order set here (name, type, date, size) must match the subitem order in
        /// GetFilesFromDirectory and the column indexes 2 and 3 tested in ListViewItemComparer.
        /// </summary>
        private void InitializeComponent()
        {
            this.listView = new ListView();
            this.clmFileName = new ColumnHeader();
            this.clmType = new ColumnHeader();
            this.clmCreationDate = new ColumnHeader();
            this.clmFileSize = new ColumnHeader();
            this.splitContainer1 = new SplitContainer();
            this.rbtnSortByDate = new RadioButton();
            this.rbtnSortByName = new RadioButton();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // listView
            // 
            this.listView.Alignment = ListViewAlignment.Left;
            this.listView.Columns.AddRange(new ColumnHeader[] {
            this.clmFileName,
            this.clmType,
            this.clmCreationDate,
            this.clmFileSize});
            this.listView.Dock = DockStyle.Fill;
            this.listView.FullRowSelect = true;
            this.listView.HideSelection = false;
            this.listView.Location = new Point(0, 0);
            this.listView.MultiSelect = false;
            this.listView.Name = "listView";
            this.listView.ShowGroups = false;
            this.listView.Size = new Size(470, 324);
            this.listView.TabIndex = 32;
            this.listView.UseCompatibleStateImageBehavior = false;
            this.listView.View = View.Details;
            this.listView.ColumnClick += new ColumnClickEventHandler(this.listView_ColumnClick);
            this.listView.MouseDoubleClick += new MouseEventHandler(this.listView_MouseDoubleClick);
            // 
            // clmFileName
            // 
            this.clmFileName.Text = "Dateiname";
            this.clmFileName.Width = 204;
            // 
            // clmType
            // 
            this.clmType.Text = "Dateityp";
            this.clmType.Width = 78;
            // 
            // clmCreationDate
            // 
            this.clmCreationDate.Text = "Erstelldatum";
            this.clmCreationDate.Width = 110;
            // 
            // clmFileSize
            // 
            this.clmFileSize.Text = "Dateigröße";
            this.clmFileSize.Width = 78;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.FixedPanel = FixedPanel.Panel1;
            this.splitContainer1.IsSplitterFixed = true;
            this.splitContainer1.Location = new Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.rbtnSortByDate);
            this.splitContainer1.Panel1.Controls.Add(this.rbtnSortByName);
            this.splitContainer1.Panel2.Controls.Add(this.listView);
            this.splitContainer1.Size = new Size(340, 324);
            this.splitContainer1.SplitterDistance = 47;
            this.splitContainer1.TabIndex = 1;
            // 
            // rbtnSortByDate
            // 
            this.rbtnSortByDate.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.rbtnSortByDate.AutoSize = true;
            this.rbtnSortByDate.Location = new Point(165, 15);
            this.rbtnSortByDate.Name = "rbtnSortByDate";
            this.rbtnSortByDate.Size = new Size(138, 17);
            this.rbtnSortByDate.TabIndex = 31;
            this.rbtnSortByDate.Text = "Nach Datum abarbeiten";
            this.rbtnSortByDate.UseVisualStyleBackColor = true;
            this.rbtnSortByDate.CheckedChanged += new EventHandler(this.rbtnSortByDate_CheckedChanged);
            // 
            // rbtnSortByName
            // 
            this.rbtnSortByName.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.rbtnSortByName.AutoSize = true;
            this.rbtnSortByName.Checked = true;
            this.rbtnSortByName.Cursor = Cursors.Default;
            this.rbtnSortByName.Location = new Point(21, 15);
            this.rbtnSortByName.Name = "rbtnSortByName";
            this.rbtnSortByName.Size = new Size(135, 17);
            this.rbtnSortByName.TabIndex = 30;
            this.rbtnSortByName.TabStop = true;
            this.rbtnSortByName.Text = "Nach Name abarbeiten";
            this.rbtnSortByName.UseVisualStyleBackColor = true;
            // 
            // DirectoryViewer
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "DirectoryViewer";
            this.Size = new Size(470, 324);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        #region Helper
        /// <summary>
        /// Marshaled to SHGetFileInfo as a sequential struct with fixed-length inline strings of
        /// 260 and 80 characters. Only hIcon is read here.
        /// </summary>
        public struct SHFILEINFO
        {

            public IntPtr hIcon;
            public IntPtr iIcon;
            public uint dwAttributes;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;

        }

        private class Win32
        {

            /// <summary>
            /// Of these flags, only SHGFI_ICON is passed in this control.
            /// </summary>
            public const uint SHGFI_ICON = 0x000000100;     // get icon
            public const uint SHGFI_LARGEICON = 0x000000000;     // get large icon
            public const uint SHGFI_SMALLICON = 0x000000001;     // get small icon

            [DllImport("shell32.dll")]
            public static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbSizeFileInfo, uint uFlags);

        }

        /// <summary>
        /// Orders rows by one column. Column 2 compares the creation ticks in Tag, column 3
        /// compares parsed byte sizes, and any other column compares the subitem text as strings.
        /// Descending order negates the result.
        /// </summary>
        private class ListViewItemComparer : IComparer
        {
            private int column;
            private bool ascending;
            public ListViewItemComparer()
            {
                column = 0;
                ascending = true;
            }
            public ListViewItemComparer(int column, bool ascending)
            {
                this.column = column;
                this.ascending = ascending;
            }
            public int Compare(object x, object y)
            {

                int result;

                if (column == 2)
                {
                    // Assumes every item's Tag is a boxed long, as set in GetFilesFromDirectory.
                    result = ((long)((ListViewItem)x).Tag).CompareTo(((long)((ListViewItem)y).Tag));
                }
                else if (column == 3)
                {
                    // Sizes are parsed back from their display text, so "999 Byte" (999) sorts
                    // below "1.00 KB" (1000). Sizes that round to the same text tie.
                    result = BarcodeExtensions.FromByteString(((ListViewItem)x).SubItems[column].Text).CompareTo(
                        BarcodeExtensions.FromByteString(((ListViewItem)y).SubItems[column].Text));
                }
                else
                {
                    result = String.Compare(((ListViewItem)x).SubItems[column].Text, ((ListViewItem)y).SubItems[column].Text);
                }

                if (!ascending)
                {
                    result = result * -1;
                }

                return result;

            }

        }
        #endregion

    }

    /// <summary>
    /// Carries the processing order chosen in DirectoryViewer to CompleteDirectionChanged
    /// subscribers.
    /// </summary>
    public class CompleteDirectionChangedEventArgs
    {

        #region Constructor

        public CompleteDirectionChangedEventArgs(CompleteDirection direction)
        {
            this.direction = direction;
        }
        #endregion

        #region Properties

        public CompleteDirection Direction
        {
            get { return direction; }
            set { direction = value; }
        }
        private CompleteDirection direction = CompleteDirection.Date;

        #endregion
    }
}
