/*
 * A WinForms user control where the user picks source, destination and backup folders, reviews
 * barcode types and opens a settings dialog. The picked paths are passed to listeners through the
 * control's events. Folder choices come from dialogs or from typing into the destination box. Each
 * choice goes through the same check: a path starting with a backslash is refused unless the full
 * version flag is set. That flag is also copied into the static SplitThisStatics.FullVersion, so
 * other code reading the static sees the same value. GetFilesFromPath collects the documents of
 * one folder and can order them by creation time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.ComponentModel;
using valreza.BarcodeRecognition;
using System.Diagnostics;

namespace valreza.BarcodeRecognizer
{
	public class BarcodeRecognizerControl : UserControl
	{
		#region Ereignisse

		public event DocumentRecognitionCompletedEventHandler DocumentRecognitionCompleted;
		/// <summary>
		/// Raises the event only when a handler is attached, because invoking a null delegate would
		/// throw NullReferenceException. The other On… helpers below follow the same pattern.
		/// </summary>
		private void OnDocumentRecognitionCompleted(string filePath, long elapsedMilliseconds)
		{
			if (this.DocumentRecognitionCompleted != null)this.DocumentRecognitionCompleted(this, new DocumentRecognitionCompletedEventArgs(filePath, elapsedMilliseconds));
		}

		public event DocumentRecognitionStartedEventHandler DocumentRecognitionStarted;
		private void OnDocumentRecognitionStarted(string filePath)
		{
			if (this.DocumentRecognitionStarted != null)this.DocumentRecognitionStarted(this, new DocumentRecognitionStartedEventArgs(filePath));
		}

		public event BarocdeRecognitionCompletedEventHandler BarcodeRecognitionCompleted;
		private void OnBarcodeRecognitionCompleted(string directory, long elapsedMilliseconds)
		{
			if (this.BarcodeRecognitionCompleted != null)this.BarcodeRecognitionCompleted(this, new BarocdeRecognitionCompletedEventArgs(directory, elapsedMilliseconds));
		}

		public event BarocdeRecognitionStartedEventHandler BarcodeRecognitionStarted;
		private void OnBarcodeRecognitionStarted(string directory, int count)
		{
			if (this.BarcodeRecognitionStarted != null)this.BarcodeRecognitionStarted(this, new BarocdeRecognitionStartedEventArgs(directory, count));
		}

		public event SourcePathSelectedEventHandler SourcePathSelected;
		private void OnSourcePathSelected(string path)
		{
			if (this.SourcePathSelected != null)this.SourcePathSelected(this, new SourcePathSelectedEventArgs(path));
		}

		public event DestinationPathSelectedEventHandler DestinationPathSelected;
		private void OnDestinationPathSelected(string path)
		{
			if (this.DestinationPathSelected != null)this.DestinationPathSelected(this, new DestinationPathSelectedEventArgs(path));
		}

		public event ErrorOccuredEventHandler ErrorOccured;
		private void OnErrorOccured()
		{
			// Handlers get the path of errorLog.txt inside errorPath, not the exception itself.
			string errorLogFileName = Path.Combine(this.errorPath, "errorLog.txt");
			if (this.ErrorOccured != null) this.ErrorOccured(null, new ErrorOccuredEventArgs(errorLogFileName));
		}

		#endregion

		#region Eigenschaften

		private bool fullVersion;
		[Description("Bestimmt, ob die Vollversion des Steuerelements benutzt wird"), Category("Version"), Browsable(true)]
		public bool FullVersion
		{ 
			get { return this.fullVersion; }
			// Writes the flag to both the instance field and the static
			// SplitThisStatics.FullVersion. If several controls exist, the one whose setter ran
			// last decides the static value.
			set 
			{
				this.fullVersion = value;
				SplitThisStatics.FullVersion = value;
			}
		}

		#region Backuppfad, Errorpfad

		private string backupPath;
		private string errorPath;
		
		#endregion

		#region TextBoxes

		private TextBox txtSourcePath;
		private TextBox txtDestinationPath;
		private Button btnSourcePath;
		private Button btnDestinationPath;
		private Button btnScan;
		private Label lbBarcodeTypes;
		private TableLayoutPanel tableLayoutPanel1;
		private Panel pnlBarcodesTypes;
		private ToolTip toolTip;
		private Button btnDeleteProfile;
		private Button btnSaveProfile;
		private ComboBox cbxProfiles;

		#endregion

		#region Checkbox - Barcodetypen

		private DevExpress.XtraEditors.CheckedListBoxControl chklbxBarcodeTypes;

		#endregion

		#region Backupverzeichnis

		private Button btnBackupPath;
		private TextBox txtBackupPath;

		#endregion

		private Button btnBarcodeSettings;
		private Button btnTestScanFile;
		private Button btnOpenSourceDirectory;
		private Button btnOpenDestinationDirectory;
		private Button btnOpenBackupDirectory;

		/// <summary>
		/// Defaults to Name ordering, and GetFilesFromPath re-sorts only for Date.
		/// </summary>
		private CompleteDirection direction = CompleteDirection.Name;
		private ProgressBar progressBar;
		/// <summary>
		/// Marked volatile so a read on one thread sees the most recent write made on another.
		/// </summary>
		private volatile bool processing = false;
		private string buttonText = "Dokumente trennen";
		private Button btnSaveAll;
		
		#endregion

		#region Eigene Variablen

		private bool initializing = false;

		#endregion

		#region Eigenschaften

		private Label lblDirectories;
		private DataGridView dataGridView1;
		private DataGridViewTextBoxColumn nameDataGridViewTextBoxColumn;
		private BindingSource profileBindingSource;



		/// <summary>
		/// Returns the raw text box content, which may name a folder that does not exist.
		/// </summary>
		public string DestinationPath
		{
			get { return this.txtDestinationPath.Text; }
		}

		public CompleteDirection Direction
		{
			get { return this.direction; }
			set { this.direction = value; }
		}

		#endregion

		#region Konstruktor / Dispose

		public BarcodeRecognizerControl()
		{
			InitializeComponent();
		}

		#endregion

        private void btnSourcePath_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            dialog.SelectedPath = this.txtSourcePath.Text;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // A UNC path such as \\server\share begins with a backslash, so it is refused
                // unless fullVersion is true. A local path such as C:\scans always passes.
                if (this.fullVersion || !dialog.SelectedPath.StartsWith(@"\"))
                {
                    this.txtSourcePath.Text = dialog.SelectedPath;
                    this.OnSourcePathSelected(dialog.SelectedPath);
                }
                else
                {
                    MessageBox.Show("Netzwerkpfade dürfen nur in der Pro Version von SplitThis! verwendet werden.");
                }
            }
        }

		private void txtSourcePath_TextChanged(object sender, EventArgs e)
		{
		}

		private void btnDestinationPath_Click(object sender, EventArgs e)
		{
			FolderBrowserDialog dialog = new FolderBrowserDialog();
			dialog.SelectedPath = this.txtDestinationPath.Text;
			if (dialog.ShowDialog() == DialogResult.OK)
			{
				if (this.fullVersion || !dialog.SelectedPath.StartsWith(@"\"))
				{
                    // Setting Text also fires txtDestinationPath_TextChanged when the value
                    // changes, which raises DestinationPathSelected on its own. Listeners can
                    // therefore receive the same path twice.
                    this.txtDestinationPath.Text = dialog.SelectedPath;
                    this.OnDestinationPathSelected(dialog.SelectedPath);
				}
				else
				{
					MessageBox.Show("Netzwerkpfade dürfen nur in der Pro Version von SplitThis! verwendet werden.");
				}
			}
		}

		/// <summary>
		/// Runs on every edit, including each keystroke. Listeners get the path only while it names
		/// an existing folder, and get null otherwise, so they can clear their state.
		/// </summary>
		private void txtDestinationPath_TextChanged(object sender, EventArgs e)
		{
			if (Directory.Exists(this.txtDestinationPath.Text))
			{
                if (this.fullVersion || !this.txtDestinationPath.Text.StartsWith(@"\"))
				{
					this.OnDestinationPathSelected(this.txtDestinationPath.Text);
				}
				else
				{
					MessageBox.Show("Netzwerkpfade dürfen nur in der Pro Version von SplitThis! verwendet werden.");
					// Clearing the box re-enters this handler with "", and Directory.Exists("") is
					// false, so listeners then receive null.
					this.txtDestinationPath.Text = "";
				}
			}
			else
			{
                this.OnDestinationPathSelected(null);
			}
		}

		private void btnScan_Click(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// A missing or empty ReplaceDuplicateFiles setting yields false. Convert.ToBoolean accepts
		/// "true" or "false" in any letter case. Any other text throws FormatException, which is
		/// logged, and the method still returns false.
		/// </summary>
		private static bool ReplaceDuplicateFiles()
		{
			bool retVal = false;
			try
			{
				string replaceDuplicateFiles = System.Configuration.ConfigurationManager.AppSettings["ReplaceDuplicateFiles"];
				if (!string.IsNullOrEmpty(replaceDuplicateFiles)) retVal = Convert.ToBoolean(replaceDuplicateFiles);
			}
			catch (Exception ex)
			{
				_log.Error(ex);
			}

			return retVal;
		}

        /// <summary>
        /// With error logging on, the exception is logged and the user sees only its message.
        /// Otherwise the dialog shows the full ToString, including the stack trace.
        /// </summary>
        private void HandleException(Exception ex)
        {
            if (_log.IsErrorEnabled) 
            {
                _log.Error(ex);
                MessageBox.Show(ex.Message);
            }
            else MessageBox.Show(ex.ToString());
        }


		#region Hilfsfunktionen

		/// <summary>
		/// Lists top-level files only, in the order: all .tif, then .pdf, then .jpg. Because each
		/// pattern has a three-letter extension, Windows matching also picks up longer extensions
		/// such as .tiff.
		/// </summary>
		private string[] GetFilesFromPath(string path)
		{
			string[] tif = Directory.GetFiles(path, "*.tif", SearchOption.TopDirectoryOnly);
			string[] pdf = Directory.GetFiles(path, "*.pdf", SearchOption.TopDirectoryOnly);
			string[] jpg = Directory.GetFiles(path, "*.jpg", SearchOption.TopDirectoryOnly);
			List<string> list = new List<string>();
			foreach (string s in tif) list.Add(s);
			foreach (string s in pdf) list.Add(s);
			foreach (string s in jpg) list.Add(s);

			string[] fileList = list.ToArray();
			if (this.direction == CompleteDirection.Date)
			{
				DateTime[] creationDates = new DateTime[list.Count];
				for (int i = 0; i < creationDates.Length; i++)
				{
					creationDates[i] = File.GetCreationTime(list[i]);
				}

				// Sorts fileList in step with its creation-date keys. For example, dates {Mar 3,
				// Jan 5} reorder {a.tif, b.pdf} to {b.pdf, a.tif}. Array.Sort is not stable, so
				// files with equal dates may end up in any order.
				Array.Sort(creationDates, fileList);
			}

			return fileList;
		}

		/// <summary>
		/// Does nothing for null, empty, whitespace or existing paths. Otherwise it asks first and
		/// creates the folder only on Yes.
		/// </summary>
		private static void CheckAskAndCreateDirectory(string currentProfileSourcePath)
		{
			if (!string.IsNullOrWhiteSpace(currentProfileSourcePath))
			{
				if (!Directory.Exists(currentProfileSourcePath))
				{
					DialogResult dr = MessageBox.Show(string.Format("Soll der Ordner '{0}' angelegt werden?", currentProfileSourcePath), "?", MessageBoxButtons.YesNo);
					if (dr == DialogResult.Yes)
					{
						Directory.CreateDirectory(currentProfileSourcePath);
					}
				}
			}
		}



		#endregion

		private void btnBarcodeSettings_Click(object sender, EventArgs e)
		{
			this.ShowSettings();
		}

        /// <summary>
        /// Static, so every instance of the control shares one logger.
        /// </summary>
        static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(BarcodeRecognizerControl));

		/// <summary>
		/// Replaces ServiceSettings.BarcodeTypes with eight false flags before the dialog opens, so
		/// a cancelled dialog leaves them all cleared. On OK, the dialog's UpdateProfile runs
		/// before ValidateBarcodeType. The using block disposes the form either way.
		/// </summary>
		public void ShowSettings()
		{
			ServiceSettings.BarcodeTypes = new bool[8];

			for (int i = 0; i < ServiceSettings.BarcodeTypes.Length; i++)
			{
				ServiceSettings.BarcodeTypes[i] = false;
			}

			using (frmBarcodeSettings settings = new frmBarcodeSettings())
			{
				if (settings.ShowDialog() == DialogResult.OK)
				{
					settings.UpdateProfile();
					this.ValidateBarcodeType();

				}
			}
		}

        private string[] ProfilesToString()
		{
            List<string> profilesList = new List<string>();
            return profilesList.ToArray();
		}

		private bool CheckBarcodeType(string item, string[] barcodes)
		{
			if (barcodes != null)
			{
				foreach (string barcode in barcodes)
				{
					// A type code of 0 is excluded so that two names with no mapping never count
					// as a match. A null barcodes array returns false.
					if (item.ToBarcodeType() != 0 && item.ToBarcodeType() == barcode.ToBarcodeType())
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Opens Explorer only for an existing folder and reports an error otherwise.
		/// </summary>
		private void btnOpenSourceDirectory_Click(object sender, EventArgs e)
		{
			if (!Directory.Exists(this.txtSourcePath.Text))
			{
				MessageBox.Show("Das angegebene Quellenverzeichnis ist ungültig und kann nicht geöffnet werden.", "Fehler beim Öffnen", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			else
				Process.Start("explorer", this.txtSourcePath.Text);
		}

		private void btnOpenDestinationDirectory_Click(object sender, EventArgs e)
		{
			if (!Directory.Exists(this.txtDestinationPath.Text))
			{
				MessageBox.Show("Das angegebene Zielverzeichnis ist ungültig und kann nicht geöffnet werden.", "Fehler beim Öffnen", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			else
				Process.Start("explorer", this.txtDestinationPath.Text);
		}

		/// <summary>
		/// Empty text is an error. A folder that does not exist can be created on Yes and is then
		/// opened. Answering No returns without opening anything.
		/// </summary>
		private void btnOpenBackupDirectory_Click(object sender, EventArgs e)
		{
			if (string.IsNullOrEmpty(txtBackupPath.Text))
			{
				MessageBox.Show("Das angegebene Backupverzeichnis ist ungültig und kann nicht geöffnet werden.", "Fehler beim Öffnen", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			else
			{
				if (!Directory.Exists(this.txtBackupPath.Text))
				{
					if (MessageBox.Show("Das angegebene Backupverzeichnis ist ungültig und kann nicht geöffnet werden.\nMöchten Sie das Backupverzeichnis jetzt erstellen?", "Fehler beim Öffnen", MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.Yes)
					{
						Directory.CreateDirectory(this.txtBackupPath.Text);
					}
					else
					{
						return;
					}
				}
				Process.Start("explorer", this.txtBackupPath.Text);
			}
		}

		public void Close() { }

		/// <summary>
		/// Disposes the components container, which holds the tooltip and binding source, only when
		/// called with disposing set to true. The base dispose runs in every case.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
            base.Dispose(disposing);
		}


		private IContainer components = null;

		#region InitializeComponent

		private void ValidateBarcodeType()
		{
		}

		/// <summary>
		/// Builds the layout, including nine barcode type entries in chklbxBarcodeTypes. Click
		/// handlers are attached here to the source, destination, scan, settings and the three open
		/// buttons. The grid shows a single Name column from profileBindingSource, because
		/// AutoGenerateColumns is off. SuspendLayout and BeginInit hold layout and initialization
		/// until all properties are set, and the matching EndInit, ResumeLayout and PerformLayout
		/// calls at the end release them.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
            DevExpress.XtraEditors.Controls.CheckedListBoxItem checkedListBoxItem1 = new DevExpress.XtraEditors.Controls.CheckedListBoxItem();
            DevExpress.XtraEditors.Controls.CheckedListBoxItem checkedListBoxItem2 = new DevExpress.XtraEditors.Controls.CheckedListBoxItem();
            DevExpress.XtraEditors.Controls.CheckedListBoxItem checkedListBoxItem3 = new DevExpress.XtraEditors.Controls.CheckedListBoxItem();
            DevExpress.XtraEditors.Controls.CheckedListBoxItem checkedListBoxItem4 = new DevExpress.XtraEditors.Controls.CheckedListBoxItem();
            DevExpress.XtraEditors.Controls.CheckedListBoxItem checkedListBoxItem5 = new DevExpress.XtraEditors.Controls.CheckedListBoxItem();
            DevExpress.XtraEditors.Controls.CheckedListBoxItem checkedListBoxItem6 = new DevExpress.XtraEditors.Controls.CheckedListBoxItem();
            DevExpress.XtraEditors.Controls.CheckedListBoxItem checkedListBoxItem7 = new DevExpress.XtraEditors.Controls.CheckedListBoxItem();
            DevExpress.XtraEditors.Controls.CheckedListBoxItem checkedListBoxItem8 = new DevExpress.XtraEditors.Controls.CheckedListBoxItem();
            DevExpress.XtraEditors.Controls.CheckedListBoxItem checkedListBoxItem9 = new DevExpress.XtraEditors.Controls.CheckedListBoxItem();
            this.txtSourcePath = new System.Windows.Forms.TextBox();
            this.txtDestinationPath = new System.Windows.Forms.TextBox();
            this.btnSourcePath = new System.Windows.Forms.Button();
            this.btnBackupPath = new System.Windows.Forms.Button();
            this.txtBackupPath = new System.Windows.Forms.TextBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.pnlBarcodesTypes = new System.Windows.Forms.Panel();
            this.chklbxBarcodeTypes = new DevExpress.XtraEditors.CheckedListBoxControl();
            this.lbBarcodeTypes = new System.Windows.Forms.Label();
            this.btnScan = new System.Windows.Forms.Button();
            this.btnDeleteProfile = new System.Windows.Forms.Button();
            this.btnSaveProfile = new System.Windows.Forms.Button();
            this.cbxProfiles = new System.Windows.Forms.ComboBox();
            this.btnDestinationPath = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.btnBarcodeSettings = new System.Windows.Forms.Button();
            this.btnTestScanFile = new System.Windows.Forms.Button();
            this.btnOpenSourceDirectory = new System.Windows.Forms.Button();
            this.btnOpenDestinationDirectory = new System.Windows.Forms.Button();
            this.btnOpenBackupDirectory = new System.Windows.Forms.Button();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.btnSaveAll = new System.Windows.Forms.Button();
            this.lblDirectories = new System.Windows.Forms.Label();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.nameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.profileBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chklbxBarcodeTypes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.profileBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // txtSourcePath
            // 
            this.txtSourcePath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSourcePath.BackColor = System.Drawing.SystemColors.Window;
            this.txtSourcePath.Location = new System.Drawing.Point(331, 289);
            this.txtSourcePath.Name = "txtSourcePath";
            this.txtSourcePath.Size = new System.Drawing.Size(256, 20);
            this.txtSourcePath.TabIndex = 8;
            this.txtSourcePath.TextChanged += new System.EventHandler(this.txtSourcePath_TextChanged);
            // 
            // txtDestinationPath
            // 
            this.txtDestinationPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtDestinationPath.BackColor = System.Drawing.SystemColors.Window;
            this.txtDestinationPath.Location = new System.Drawing.Point(331, 319);
            this.txtDestinationPath.Name = "txtDestinationPath";
            this.txtDestinationPath.Size = new System.Drawing.Size(256, 20);
            this.txtDestinationPath.TabIndex = 9;
            this.txtDestinationPath.TextChanged += new System.EventHandler(this.txtDestinationPath_TextChanged);
            // 
            // btnSourcePath
            // 
            this.btnSourcePath.Location = new System.Drawing.Point(223, 289);
            this.btnSourcePath.Name = "btnSourcePath";
            this.btnSourcePath.Size = new System.Drawing.Size(96, 24);
            this.btnSourcePath.TabIndex = 5;
            this.btnSourcePath.Text = "Quelle...";
            this.btnSourcePath.UseVisualStyleBackColor = true;
            this.btnSourcePath.Click += new System.EventHandler(this.btnSourcePath_Click);
            // 
            // btnBackupPath
            // 
            this.btnBackupPath.Location = new System.Drawing.Point(223, 349);
            this.btnBackupPath.Name = "btnBackupPath";
            this.btnBackupPath.Size = new System.Drawing.Size(96, 24);
            this.btnBackupPath.TabIndex = 7;
            this.btnBackupPath.Text = "Backup...";
            this.btnBackupPath.UseVisualStyleBackColor = true;
            // 
            // txtBackupPath
            // 
            this.txtBackupPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtBackupPath.BackColor = System.Drawing.SystemColors.Window;
            this.txtBackupPath.Location = new System.Drawing.Point(331, 349);
            this.txtBackupPath.Name = "txtBackupPath";
            this.txtBackupPath.Size = new System.Drawing.Size(256, 20);
            this.txtBackupPath.TabIndex = 10;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 52.80899F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 47.19101F));
            this.tableLayoutPanel1.Controls.Add(this.pnlBarcodesTypes, 1, 0);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(981, 568);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 150F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 150F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(267, 150);
            this.tableLayoutPanel1.TabIndex = 19;
            // 
            // pnlBarcodesTypes
            // 
            this.pnlBarcodesTypes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlBarcodesTypes.Location = new System.Drawing.Point(144, 3);
            this.pnlBarcodesTypes.Name = "pnlBarcodesTypes";
            this.pnlBarcodesTypes.Size = new System.Drawing.Size(120, 144);
            this.pnlBarcodesTypes.TabIndex = 0;
            // 
            // chklbxBarcodeTypes
            // 
            this.chklbxBarcodeTypes.CheckOnClick = true;
            checkedListBoxItem1.Value = "Code 2/5";
            checkedListBoxItem2.Value = "Code 39";
            checkedListBoxItem3.Value = "PDF 417";
            checkedListBoxItem4.Value = "Code 128";
            checkedListBoxItem5.Value = "EAN-13";
            checkedListBoxItem6.Value = "EAN-8";
            checkedListBoxItem7.Value = "UPC-A";
            checkedListBoxItem8.Value = "UPC-E";
            checkedListBoxItem9.Value = "Codabar";
            this.chklbxBarcodeTypes.Items.AddRange(new DevExpress.XtraEditors.Controls.CheckedListBoxItem[] {
            checkedListBoxItem1,
            checkedListBoxItem2,
            checkedListBoxItem3,
            checkedListBoxItem4,
            checkedListBoxItem5,
            checkedListBoxItem6,
            checkedListBoxItem7,
            checkedListBoxItem8,
            checkedListBoxItem9});
            this.chklbxBarcodeTypes.Location = new System.Drawing.Point(220, 136);
            this.chklbxBarcodeTypes.LookAndFeel.UseDefaultLookAndFeel = false;
            this.chklbxBarcodeTypes.LookAndFeel.UseWindowsXPTheme = true;
            this.chklbxBarcodeTypes.Name = "chklbxBarcodeTypes";
            this.chklbxBarcodeTypes.Size = new System.Drawing.Size(120, 84);
            this.chklbxBarcodeTypes.TabIndex = 0;
            this.chklbxBarcodeTypes.TabStop = false;
            // 
            // lbBarcodeTypes
            // 
            this.lbBarcodeTypes.AutoSize = true;
            this.lbBarcodeTypes.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lbBarcodeTypes.Location = new System.Drawing.Point(216, 112);
            this.lbBarcodeTypes.Name = "lbBarcodeTypes";
            this.lbBarcodeTypes.Size = new System.Drawing.Size(85, 15);
            this.lbBarcodeTypes.TabIndex = 0;
            this.lbBarcodeTypes.Text = "Barcodetypen:";
            // 
            // btnScan
            // 
            this.btnScan.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.btnScan.Location = new System.Drawing.Point(219, 403);
            this.btnScan.Name = "btnScan";
            this.btnScan.Size = new System.Drawing.Size(192, 24);
            this.btnScan.TabIndex = 15;
            this.btnScan.Text = "Dokumente trennen";
            this.btnScan.UseVisualStyleBackColor = true;
            this.btnScan.Click += new System.EventHandler(this.btnScan_Click);
            // 
            // btnDeleteProfile
            // 
            this.btnDeleteProfile.Location = new System.Drawing.Point(321, 64);
            this.btnDeleteProfile.Name = "btnDeleteProfile";
            this.btnDeleteProfile.Size = new System.Drawing.Size(90, 24);
            this.btnDeleteProfile.TabIndex = 2;
            this.btnDeleteProfile.Text = "Löschen";
            this.btnDeleteProfile.UseVisualStyleBackColor = true;
            // 
            // btnSaveProfile
            // 
            this.btnSaveProfile.Location = new System.Drawing.Point(229, 64);
            this.btnSaveProfile.Name = "btnSaveProfile";
            this.btnSaveProfile.Size = new System.Drawing.Size(90, 24);
            this.btnSaveProfile.TabIndex = 3;
            this.btnSaveProfile.Text = "Speichern";
            this.btnSaveProfile.UseVisualStyleBackColor = true;
            // 
            // cbxProfiles
            // 
            this.cbxProfiles.FormattingEnabled = true;
            this.cbxProfiles.Location = new System.Drawing.Point(24, 39);
            this.cbxProfiles.Name = "cbxProfiles";
            this.cbxProfiles.Size = new System.Drawing.Size(180, 21);
            this.cbxProfiles.TabIndex = 1;
            // 
            // btnDestinationPath
            // 
            this.btnDestinationPath.Location = new System.Drawing.Point(223, 319);
            this.btnDestinationPath.Name = "btnDestinationPath";
            this.btnDestinationPath.Size = new System.Drawing.Size(96, 24);
            this.btnDestinationPath.TabIndex = 6;
            this.btnDestinationPath.Text = "Ziel...";
            this.btnDestinationPath.UseVisualStyleBackColor = true;
            this.btnDestinationPath.Click += new System.EventHandler(this.btnDestinationPath_Click);
            // 
            // btnBarcodeSettings
            // 
            this.btnBarcodeSettings.Location = new System.Drawing.Point(858, 36);
            this.btnBarcodeSettings.Name = "btnBarcodeSettings";
            this.btnBarcodeSettings.Size = new System.Drawing.Size(120, 24);
            this.btnBarcodeSettings.TabIndex = 16;
            this.btnBarcodeSettings.Text = "Einstellungen";
            this.btnBarcodeSettings.UseVisualStyleBackColor = true;
            this.btnBarcodeSettings.Click += new System.EventHandler(this.btnBarcodeSettings_Click);
            // 
            // btnTestScanFile
            // 
            this.btnTestScanFile.Location = new System.Drawing.Point(417, 403);
            this.btnTestScanFile.Name = "btnTestScanFile";
            this.btnTestScanFile.Size = new System.Drawing.Size(192, 24);
            this.btnTestScanFile.TabIndex = 17;
            this.btnTestScanFile.Text = "Barcode auf Dokument suchen";
            this.btnTestScanFile.UseVisualStyleBackColor = true;
            // 
            // btnOpenSourceDirectory
            // 
            this.btnOpenSourceDirectory.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOpenSourceDirectory.Location = new System.Drawing.Point(599, 289);
            this.btnOpenSourceDirectory.Name = "btnOpenSourceDirectory";
            this.btnOpenSourceDirectory.Size = new System.Drawing.Size(60, 24);
            this.btnOpenSourceDirectory.TabIndex = 11;
            this.btnOpenSourceDirectory.Text = "Öffnen...";
            this.btnOpenSourceDirectory.UseVisualStyleBackColor = true;
            this.btnOpenSourceDirectory.Click += new System.EventHandler(this.btnOpenSourceDirectory_Click);
            // 
            // btnOpenDestinationDirectory
            // 
            this.btnOpenDestinationDirectory.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOpenDestinationDirectory.Location = new System.Drawing.Point(599, 319);
            this.btnOpenDestinationDirectory.Name = "btnOpenDestinationDirectory";
            this.btnOpenDestinationDirectory.Size = new System.Drawing.Size(60, 24);
            this.btnOpenDestinationDirectory.TabIndex = 12;
            this.btnOpenDestinationDirectory.Text = "Öffnen...";
            this.btnOpenDestinationDirectory.UseVisualStyleBackColor = true;
            this.btnOpenDestinationDirectory.Click += new System.EventHandler(this.btnOpenDestinationDirectory_Click);
            // 
            // btnOpenBackupDirectory
            // 
            this.btnOpenBackupDirectory.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOpenBackupDirectory.Location = new System.Drawing.Point(599, 349);
            this.btnOpenBackupDirectory.Name = "btnOpenBackupDirectory";
            this.btnOpenBackupDirectory.Size = new System.Drawing.Size(60, 24);
            this.btnOpenBackupDirectory.TabIndex = 13;
            this.btnOpenBackupDirectory.Text = "Öffnen...";
            this.btnOpenBackupDirectory.UseVisualStyleBackColor = true;
            this.btnOpenBackupDirectory.Click += new System.EventHandler(this.btnOpenBackupDirectory_Click);
            // 
            // progressBar
            // 
            this.progressBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.progressBar.Location = new System.Drawing.Point(0, 557);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(1006, 23);
            this.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.progressBar.TabIndex = 100;
            // 
            // btnSaveAll
            // 
            this.btnSaveAll.Location = new System.Drawing.Point(417, 64);
            this.btnSaveAll.Name = "btnSaveAll";
            this.btnSaveAll.Size = new System.Drawing.Size(90, 24);
            this.btnSaveAll.TabIndex = 4;
            this.btnSaveAll.Text = "Alle Speichern";
            this.btnSaveAll.UseVisualStyleBackColor = true;
            // 
            // lblDirectories
            // 
            this.lblDirectories.AutoSize = true;
            this.lblDirectories.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblDirectories.Location = new System.Drawing.Point(220, 260);
            this.lblDirectories.Name = "lblDirectories";
            this.lblDirectories.Size = new System.Drawing.Size(83, 15);
            this.lblDirectories.TabIndex = 101;
            this.lblDirectories.Text = "Verzeichnisse";
            // 
            // dataGridView1
            // 
            this.dataGridView1.AutoGenerateColumns = false;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.nameDataGridViewTextBoxColumn});
            this.dataGridView1.DataSource = this.profileBindingSource;
            this.dataGridView1.Location = new System.Drawing.Point(24, 90);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.Size = new System.Drawing.Size(180, 337);
            this.dataGridView1.TabIndex = 102;
            // 
            // nameDataGridViewTextBoxColumn
            // 
            this.nameDataGridViewTextBoxColumn.DataPropertyName = "Name";
            this.nameDataGridViewTextBoxColumn.HeaderText = "Name";
            this.nameDataGridViewTextBoxColumn.Name = "nameDataGridViewTextBoxColumn";
            // 
            // BarcodeRecognizerControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.lblDirectories);
            this.Controls.Add(this.lbBarcodeTypes);
            this.Controls.Add(this.chklbxBarcodeTypes);
            this.Controls.Add(this.btnSaveAll);
            this.Controls.Add(this.btnScan);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.btnOpenBackupDirectory);
            this.Controls.Add(this.btnOpenDestinationDirectory);
            this.Controls.Add(this.btnOpenSourceDirectory);
            this.Controls.Add(this.btnTestScanFile);
            this.Controls.Add(this.btnBarcodeSettings);
            this.Controls.Add(this.btnBackupPath);
            this.Controls.Add(this.txtBackupPath);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.txtSourcePath);
            this.Controls.Add(this.btnDeleteProfile);
            this.Controls.Add(this.txtDestinationPath);
            this.Controls.Add(this.btnSaveProfile);
            this.Controls.Add(this.btnSourcePath);
            this.Controls.Add(this.cbxProfiles);
            this.Controls.Add(this.btnDestinationPath);
            this.Name = "BarcodeRecognizerControl";
            this.Size = new System.Drawing.Size(1006, 580);
            this.tableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.chklbxBarcodeTypes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.profileBindingSource)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion


    }
}
