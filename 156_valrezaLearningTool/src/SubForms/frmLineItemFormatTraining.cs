/*
 * Lets the user tie OCR text on a training document to one column of a line-item table. Each group
 * of OCR items that share a line becomes one ColumnControl row, and the item chosen in each row is
 * outlined on the image viewer. On OK, the chosen text of each row is saved as a line-item format
 * under the file's fingerprint through the line-item service. SetEvents must be called before
 * Initialize loads any items, because redrawing the outlines uses the viewer that SetEvents
 * stores. Closing the form unsubscribes from the viewer's item reports and clears its regions.
 */
using valreza.AF.Common.ImageViewer;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation.Forms;
using valreza.CaptureIntelligence.Services;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.Files;
using valreza.Translation;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using valreza.CaptureThis.Common.Training;
using Ninject;
using valreza.LearningTool.LineItemSelection;
using valreza.LearningTool.LineItems;
using valreza.LearningTool.UI;


namespace valreza.LearningTool.SubForms
{
	public class frmLineItemFormatTraining : FormBaseWithServices
	{
		/// <summary>
		/// While set, ShowSelectedRegions does nothing, so any selection event raised while a row
		/// is built causes no redraw. LoadItems redraws once after all rows exist.
		/// </summary>
		private bool _addingNewControl;
		private string _columnName;
		private string _tableName;
		private IImageviewer _viewer;
		private LearningFile _file;
		private LineItemTable _table;
		private WorkingObject _workingObject;

		private System.ComponentModel.IContainer components = null;
		private DevExpress.XtraEditors.SimpleButton btnOk;
		private FlowLayoutPanel flowLayoutPanel1;
		private Label Spalte;
		private DevExpress.XtraEditors.SimpleButton btnClearAll;
		private Label Zeilentyp;
		private ComboBox cbColumns;
		private ComboBox cbLineTypes;

		private void Translate()
		{
			var localizationText = TranslationService.Translate(TranslationKeys.Form_Format_trainieren);
			Text = localizationText;
			TranslationService.Translate(btnClearAll);
			TranslationService.Translate(btnOk);
			TranslationService.Translate(Zeilentyp);
			TranslationService.Translate(Spalte);
			TranslationService.Translate(this);
		}

		public frmLineItemFormatTraining()
		{
			InitializeComponent();
			// Translation runs only at runtime, not in the designer or under Visual Studio.
			if (DesignMode == false && DebugTools.IsVisualStudio == false) 
			{ 
				Translate();
			}
		}

		public void SetEvents(Viewer.IViewerControl viewerControl, LineItemControl2 learningControl)
		{
			_viewer = viewerControl.ValrezaViewerControl;
			// The learning control only decides whether document changes are watched; viewer item
			// reports are always subscribed.
			if (null != learningControl) {
				viewerControl.SelectedTrainingDocumentChanged +=
					new UI.SelectedDocumentChangedEventHandler(control_SelectedTrainingDocumentChanged);
			}
			_viewer.ReportItems += viewer_ReportItems;
		}

		public void Initialize(IEnumerable<OcrItem> items, LineItemTable table, WorkingObject workingObject, LearningFile learningFile)
		{
			_workingObject = workingObject;
			_table = table;
			_file = learningFile;

			cbColumns.DisplayMember = TranslationService.Translate(TranslationKeys.DisplayName);
			cbLineTypes.Items.Clear();
			foreach (var item in table.Types) {
				cbLineTypes.Items.Add(item);
			}
			// Nothing is selected yet, so this only empties the column list.
			SelectedLineItemTypeChange();
			LoadItems(items);

			// With exactly one line type it is selected automatically, which raises
			// SelectedIndexChanged and fills the columns. With several types the user must pick
			// one first.
			if (cbLineTypes.Items.Count == 1) {
				cbLineTypes.SelectedIndex = 0;
			}
		}

		private void SelectedLineItemTypeChange()
		{
			// A null selection leaves the column list empty, and btnOk_Click then refuses to save.
			var lineItemType = cbLineTypes.SelectedItem as LineItemType;
			cbColumns.Items.Clear();
			if (null != lineItemType) {
				foreach (var column in lineItemType.Fields.Values) {
					cbColumns.Items.Add(column);
				}
			}
		}
		void control_SelectedTrainingDocumentChanged(object sender, SelectedDocumentChangedEventArgs e)
		{
			try {
				// A new training document discards every row and outline and closes the dialog.
				flowLayoutPanel1.Controls.Clear();
				_viewer.ClearRegions();
				Close();
			} catch (Exception ex) {
				HandleException(ex);
			}
		}

		private void viewer_ReportItems(object sender, ReportOcrItemEventArgs e)
		{
			try {
				// Reported items are appended as new rows; existing rows stay.
				LoadItems(e.Items);
			} catch (Exception ex) {
				HandleException(ex);
			}
		}

		private void LoadItems(IEnumerable<OcrItem> items)
		{
			SuspendLayout();
			// Layout is resumed before the early return so suspend and resume calls stay balanced.
			if (null == items) {
				ResumeLayout();
				return;
			}
			var groupedItems =
				items.OrderByDescending(x => x.Region.Width).GroupBy(c => c.Line);
			foreach (var item in groupedItems)
			{
				AddNewControl(item.ToArray());
			}
			ShowSelectedRegions();
			ResumeLayout();
		}

		private void AddNewControl(IEnumerable<OcrItem> items)
		{
			_addingNewControl = true;
			var control = new ColumnControl();
			control.CloseButtonClicked += c_CloseButtonClicked;
			control.OcrItemSelected += c_OcrItemSelected;
			control.Initialize("", items.ToArray());
			// The fixed width of 317 fits inside the 342-wide panel.
			control.Size = new Size(317, 43);
			flowLayoutPanel1.Controls.Add(control);
			_addingNewControl = false;
		}

		private void c_OcrItemSelected(object sender, OcrItemSelectedEventArgs e)
		{
			ShowSelectedRegions();
		}

		private void c_CloseButtonClicked(object sender, CloseButtonClickedEventArgs e)
		{
			// The row is removed before the redraw, so its outline disappears too.
			flowLayoutPanel1.Controls.Remove(sender as Control);
			ShowSelectedRegions();
		}

		private void ShowSelectedRegions()
		{
			// The highlight list is rebuilt from every row's selected item. ClearExistingRegions
			// replaces the old outlines, so an empty panel clears the viewer.
			if (_addingNewControl == false) {
				var regions = new List<HighlightRegion>();
				foreach (var control in flowLayoutPanel1.Controls) {
					var columnControl = control as ColumnControl;
					if (null != columnControl && null != columnControl.SelectedItem) {
						regions.Add(new HighlightRegion(columnControl.SelectedItem.Region, Color.GreenYellow));
					}
				}
				_viewer.DrawRectangle(regions, PaintMode.ClearExistingRegions, true);
			}
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			// Without this the viewer would keep calling LoadItems on a closed form.
			_viewer.ReportItems -= viewer_ReportItems;
			_viewer.ClearRegions();
			base.OnClosing(e);
		}

		private void btnClearAll_Click(object sender, EventArgs e)
		{
			try {
				var msg = TranslationService.Translate(TranslationKeys.Sind_sie_sicher,
					"Sind Sie sicher, dass Sie alle Markierungen entfernen möchten?");
				var caption = TranslationService.Translate(TranslationKeys.Alle_Markierungen_entfernen, TranslationKeys.Alle_Markierungen_entfernen);
				// Button2 makes No the default, so pressing Enter keeps the markings.
				var result = MessageBoxAdapter.Show(msg, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question,
				                                    MessageBoxDefaultButton.Button2, MessageBoxOptions.DefaultDesktopOnly);
				if (result == DialogResult.Yes) {
					flowLayoutPanel1.Controls.Clear();
					_viewer.ClearRegions();
				}
			} catch (Exception ex) {
				HandleException(ex);
			}
		}

		private void btnOk_Click(object sender, EventArgs e)
		{
			try {
				var columnFormats = new List<LineItemFormat>();
				var column = cbColumns.SelectedItem as valreza.Learning.Domain.Entities.Recognition.Field;
				// Checks run in order: column first, then line type, then at least one row.
				if (null == column) {
					MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Spalte_wählen, TranslationKeys.Spalte_wählen),
						TranslationService.Translate(TranslationKeys.Hinweis, TranslationKeys.Hinweis),
										   MessageBoxButtons.OK, MessageBoxIcon.Asterisk,
					                                    MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
					return;
				}
				var lineItemType = cbLineTypes.SelectedItem as LineItemType;
				if (null == lineItemType) {
					MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Zeilentyp_wählen),
						TranslationService.Translate(TranslationKeys.Hinweis),
						MessageBoxButtons.OK, MessageBoxIcon.Asterisk,
						MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
					return;
				}

				if (flowLayoutPanel1.Controls.Count == 0) {
					var msg = string.Format(TranslationService.Translate(TranslationKeys.Kein_Format_am_Dokument),
					                        Environment.NewLine);
					var title = TranslationService.Translate(TranslationKeys.Keine_Formate_markiert);
					var result = MessageBoxAdapter.Show(msg, title, MessageBoxButtons.YesNo,
					                       MessageBoxIcon.Question, MessageBoxDefaultButton.Button1,
					                       MessageBoxOptions.DefaultDesktopOnly);
					// Yes closes without saving and leaves DialogResult unset; No returns to the
					// form.
					if (result == DialogResult.Yes) {
						Close();
						return;
					} else {
						return;
					}
				}

				// The fingerprint depends on the session's train-control mode. An existing format
				// container for it is reused, otherwise a new one is created for this table.
				var fingerprintId = _file.GetRelevantFingerprintIdForTraining(TrainingSession.Instance.TrainControlMode, TrainingSession.Instance.DmsFingerprintId);
				var lineItemService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<ILineItemService>();
				var formatContainer = lineItemService.GetFormatData(fingerprintId);
				if (null == formatContainer) {
					formatContainer = new LineItemFormatContainer();
					formatContainer.FingerprintId = fingerprintId;
					formatContainer.TableId = _table.Id;
				}

				foreach (var control in flowLayoutPanel1.Controls)
				{
					var columnControl = control as ColumnControl;
					// Rows without a selection are skipped. All formats share the chosen column
					// and line type and differ only in their text.
					if(null != columnControl && null != columnControl.SelectedItem) {
						var lineItemFormat = new LineItemFormat();
						lineItemFormat.FileId = _file.File.Id;
						lineItemFormat.ColumnId = column.Id;
						lineItemFormat.LineItemTypeId = lineItemType.Id;
						lineItemFormat.FormatText = columnControl.SelectedItem.ModifiedText;
						columnFormats.Add(lineItemFormat);
					}	
				}

				foreach (var lineItemFormat in columnFormats) {
					// Every format is added first, then the container is stored with a single
					// InsertOrUpdate call.
					formatContainer.AddNewFormat(lineItemFormat);
				}
				
				lineItemService.InsertOrUpdate(formatContainer);

				// The summary lists each saved format text on its own line. If no row had a
				// selection, the container is still saved and only the heading is shown.
				var text = new System.Text.StringBuilder();
				text.AppendLine(TranslationService.Translate(TranslationKeys.Formate_hinzugefügt, TranslationKeys.Formate_hinzugefügt));
				foreach (var lineItemFormat in columnFormats) {
					text.AppendFormat("{0}", lineItemFormat.FormatText);
					text.AppendLine();
				}
				text.AppendLine();
				MessageBoxAdapter.Show(text.ToString());

				// OK is set only on this successful path, so callers can tell a save from a plain
				// close.
				DialogResult = System.Windows.Forms.DialogResult.OK;
				Close();
			} catch (Exception ex) {
				HandleException(ex);
			}
		}

		private void cbLineTypes_SelectedIndexChanged(object sender, EventArgs e)
		{
			SelectedLineItemTypeChange();
		}

		protected override void Dispose(bool disposing)
		{
			// Only the designer container is disposed here.
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			var resources = new ComponentResourceManager(typeof(frmLineItemFormatTraining));
			btnOk = new DevExpress.XtraEditors.SimpleButton();
			flowLayoutPanel1 = new FlowLayoutPanel();
			Spalte = new Label();
			btnClearAll = new DevExpress.XtraEditors.SimpleButton();
			Zeilentyp = new Label();
			cbColumns = new ComboBox();
			cbLineTypes = new ComboBox();
			SuspendLayout();
			// 
			// btnOk
			// 
			btnOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnOk.Location = new Point(271, 571);
			btnOk.Name = "btnOk";
			btnOk.TabIndex = 0;
			btnOk.Text = "OK";
			btnOk.Click += btnOk_Click;
			// 
			// flowLayoutPanel1
			// 
			flowLayoutPanel1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			flowLayoutPanel1.AutoScroll = true;
			flowLayoutPanel1.Location = new Point(12, 68);
			flowLayoutPanel1.Name = "flowLayoutPanel1";
			flowLayoutPanel1.Size = new Size(342, 497);
			flowLayoutPanel1.TabIndex = 1;
			// 
			// Spalte
			// 
			Spalte.AutoSize = true;
			Spalte.Location = new Point(9, 41);
			Spalte.Name = "Spalte";
			Spalte.Size = new Size(41, 13);
			Spalte.TabIndex = 2;
			Spalte.Text = "Spalte:";
			// 
			// btnClearAll
			// 
			btnClearAll.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			btnClearAll.Location = new Point(12, 571);
			btnClearAll.Name = "btnClearAll";
			btnClearAll.Size = new Size(143, 23);
			btnClearAll.TabIndex = 4;
			btnClearAll.Text = "Alle entfernen";
			btnClearAll.Click += btnClearAll_Click;
			// 
			// Zeilentyp
			// 
			Zeilentyp.AutoSize = true;
			Zeilentyp.Location = new Point(9, 12);
			Zeilentyp.Name = "Zeilentyp";
			Zeilentyp.Size = new Size(55, 13);
			Zeilentyp.TabIndex = 5;
			Zeilentyp.Text = "Zeilentyp:";
			// 
			// cbColumns
			// 
			cbColumns.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			cbColumns.DropDownStyle = ComboBoxStyle.DropDownList;
			cbColumns.FormattingEnabled = true;
			cbColumns.Location = new Point(84, 41);
			cbColumns.Name = "cbColumns";
			cbColumns.Size = new Size(270, 21);
			cbColumns.TabIndex = 6;
			// 
			// cbLineTypes
			// 
			cbLineTypes.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			cbLineTypes.DropDownStyle = ComboBoxStyle.DropDownList;
			cbLineTypes.FormattingEnabled = true;
			cbLineTypes.Location = new Point(84, 12);
			cbLineTypes.Name = "cbLineTypes";
			cbLineTypes.Size = new Size(270, 21);
			cbLineTypes.TabIndex = 7;
			cbLineTypes.SelectedIndexChanged += cbLineTypes_SelectedIndexChanged;
			// 
			// frmLineItemFormatTraining
			// 
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(366, 606);
			Controls.Add(cbLineTypes);
			Controls.Add(cbColumns);
			Controls.Add(Zeilentyp);
			Controls.Add(btnClearAll);
			Controls.Add(Spalte);
			Controls.Add(flowLayoutPanel1);
			Controls.Add(btnOk);
			Icon = (Icon)resources.GetObject("$this.Icon");
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "frmLineItemFormatTraining";
			Text = "Format trainieren";
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
