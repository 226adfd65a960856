/*
 * Shows, for one address field chosen by FieldName, the value recognized for the current learning
 * file, an optional completed value and a checkbox that sets whether the field counts for
 * statistics. The constructor translates captions, sizes the columns and subscribes to the
 * session's column-visibility event. Initialize does nothing while Changed is set; otherwise it
 * refreshes tooltips and captions, then, with events disabled, applies the doctype caption, loads
 * the result into the text boxes and context menus, colors them and hooks the doctype-change
 * event. _field and _recognitionResult are filled during Initialize and later read by the
 * coloring, menu and checkbox handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common.ImageViewer;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation;
using valreza.CaptureThis.Common.Files;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Presentation.Layout;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Training;
using valreza.CompletionV2.Services;
using valreza.CompletionV2.WinForm.BaseControls;
using valreza.CompletionV2.WinForm.Controls.ValueLists;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.FieldBehaviour;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects;
using valreza.Learning.Domain.ValueObjects.Files;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.Training;
using valreza.Learning.WinForms.ValueLists;
using valreza.Translation;
using DevExpress.XtraEditors;
using Ninject;

namespace valreza.LearningTool.UI.ToolControls.HeaderControls
{
	public partial class AddressTrainingControl : ControlBase, IFieldElementControl, IUserControl, IDataControl, CanReactOnDoctypeChanged, ITrainingCaptionLabelGroupControl, ICanShowAsReadonly
	{
		#region fields and props

		private List<Doctype> _doctypesForProfile;

		private bool _completionWrong;

		private bool _controlRemoved = false;
		private bool _eventsSetted;
		private bool _noCompletion;

		private bool _notOnDocument;

		private bool _ocrError;

		private bool _recognitionError;

		private RecognitionResult _recognitionResult;

		private static readonly ILog _log = LogManager.GetLogger(typeof(AddressTrainingControl));

		/// <summary>
		/// Gates chkIgnoreStat_CheckedChanged, so setting the checkbox in code while events are
		/// disabled does not write anything to the statistic service.
		/// </summary>
		private readonly IEventController _eventController;

		/// <summary>
		/// Once SetCaptionLabel has run, InternalSetCaptionLabel stops overwriting the headline, so
		/// later calls to Translate or InitializeCompletionBehavior keep the caller's text.
		/// </summary>
		private bool _captionLabelFixed = false;
		/// <summary>
		/// Cache shared by GetField and InitializeControls; InitializeControls replaces it with its
		/// own lookup, which may set it to null.
		/// </summary>
		private Field _field;
		private bool _noEvent;

		private Dictionary<string, string> _documentInputTypes;

		public bool Initialized { get; set; }
		/// <summary>
		/// Starts true and ClearData sets it back to true.
		/// </summary>
		public bool CannotTrain { get; private set; } = true;

		#endregion fields and props

		/// <summary>
		/// In design mode the constructor stops after building the designer layout, so
		/// _eventController stays null and no session event is subscribed.
		/// </summary>
		public AddressTrainingControl()
		{
			InitializeComponent();

			if (DesignMode || DebugTools.IsVisualStudio)
			{
				return;
			}

			Initialized = false;
			_eventController = new EventController(this);

			lblRecorded.VisibleChanged += LblRecordedOnVisibleChanged;

			Translate();
			FormatColumns();

			// Zur Laufzeit subscriben
			TrainingSession.Instance.ShowCompletedValueColumnChangedEvent += OnShowCompletedValueColumnChangedEvent;
		}

		private void OnShowCompletedValueColumnChangedEvent(object sender, EventArgs e)
		{
			FormatColumns();
		}

		/// <summary>
		/// Resizes the column holding lblRecorded and the completed-value box. Example at the
		/// designer width of 974: the absolute columns take 65+32+100+102 = 299, and the 675 left
		/// is split 40/40/20, about 270/270/135. When the column is hidden it becomes zero-width
		/// absolute, and the two 40% columns share all 675. Any exception is logged and swallowed.
		/// </summary>
		public void FormatColumns()
		{
			try
			{
				var colIndex = tableLayoutPanel1.GetColumn(lblRecorded);

				if (colIndex >= 0)
				{
					var cs = tableLayoutPanel1.ColumnStyles[colIndex];

					if (TrainingSession.Instance.ShowCompletedValueColumn)
					{
						cs.SizeType = SizeType.Percent;
						cs.Width = 20;
						tbCompletedValue.Visible = true;
					}
					else
					{
						cs.SizeType = SizeType.Absolute;
						cs.Width = 0;
						tbCompletedValue.Visible = false;
					}
				}
			}
			catch (Exception ex)
			{
				_log.Error(ex);
			}
		}

		private void LblRecordedOnVisibleChanged(object sender, EventArgs e)
		{

		}

		[Browsable(true)]
		[Description("Internalname of the address field: ReceiverOfGoods, SenderOfGoods, ReceiverOfInvoice")]
		public string FieldName { get; set; }

		/// <summary>
		/// Returns null when FieldName is unset. Otherwise it caches the first lookup; a null
		/// result is not cached, so the next call asks the service again.
		/// </summary>
		private Field GetField()
		{
			if (FieldName == null)
			{
				return null;
			}

			if (_field == null)
			{
				IFieldService service = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
				var field = service.GetField(FieldName);
				_field = field;
			}

			return _field;
		}

		/// <summary>
		/// With no field, only the captions are cleared; the column headers keep their designer
		/// texts.
		/// </summary>
		private void Translate()
		{
			var field = GetField();

			if (field == null)
			{
				InternalSetCaptionLabel(string.Empty);
				lblFieldCaption.Text = string.Empty;
			}
			else
			{
				InternalSetCaptionLabel(field.DisplayName);
				lblFieldCaption.Text = field.DisplayName;

				lblRecognized.Text = TranslationService.Translate(TranslationKeys.Ermittelte_Regelfelder);
				lblRecorded.Text = TranslationService.Translate(TranslationKeys.Erfasstes_Regelfeld);
				lblShowDecisionForTraining.Text = TranslationService.Translate(TranslationKeys.Pflichtfeld) + "?";
			}
		}

		public List<HighlightRegion> GetRegionsToDraw(bool hasControlFocus)
		{
			return null;
		}

		public int FieldId { get; }
		public bool SetFixedValue { get => false; }
		public bool RemoveFixedValue { get; private set; }
		public int Page { get => -1; }

		public event FieldElementControlActivatedEventHandler FieldElementControlActivated;
		public List<FieldElementData> CreateFieldElementData()
		{
			//No data from this control
			return null;
		}

		private void OnFieldElementControlActivated(EventArgs e)
		{
			if (FieldElementControlActivated != null)
			{
				FieldElementControlActivated(this, e);
			}
		}

		/// <summary>
		/// First resets both boxes to the neutral color and clears icon and tooltip, then applies
		/// the color, icon and tooltip the helper derives from _recognitionResult.
		/// </summary>
		public void ColorControls()
		{
			toolTip1.RemoveAll();
			lblRecSourceIcon.Image = null;
			var cont = LayoutContainer.CurrentLayoutContainer;
			tbRecognizedValue.BackColor = cont.ColorsForTraining_None;
			tbCompletedValue.BackColor = cont.ColorsForTraining_None;

			valreza.CaptureThis.Common.Recognition.RecognitionSourceHelper.GetColorIconAndText(_recognitionResult, out var color, out var icon, out var tooltipText);
			lblRecSourceIcon.Image = icon;
			toolTip1.SetToolTip(lblRecSourceIcon, tooltipText);
			tbRecognizedValue.BackColor = color;

			// The completed value is compared to the recognized text ignoring case: "abc" against
			// "ABC" gives the recognized-by-training color, while any other text gives the wrong
			// color. An empty completed box keeps the neutral color.
			if (!string.IsNullOrEmpty(tbCompletedValue.Text))
			{
				tbCompletedValue.BackColor = tbCompletedValue.Text.Equals(tbRecognizedValue.Text, StringComparison.OrdinalIgnoreCase) ?
					cont.ColorsForTraining_RecognizedByTraining :
					cont.ColorsForTraining_Wrong;
			}
		}

		/// <summary>
		/// Each call builds a fresh tooltip component to carry the checkbox's translated hint.
		/// </summary>
		private void SetTooltips()
		{
			if (toolTip1 == null)
			{
				toolTip1 = ToolTipFactory.CreateWithDefaultLayout();
			}

			var toolTipControl = ToolTipFactory.CreateWithDefaultLayout();

			toolTipControl.SetToolTip(chkShowDecisionForTraining, TranslationService.Translate(TranslationKeys.Pflichtfeld_für_Quote_Regelfelder));
		}

		/// <summary>
		/// Reloads the field and the recognition result, and rebuilds the context menus of both
		/// value panels.
		/// </summary>
		private void InitializeControls()
		{
			lblRecSourceIcon.Image = null;
			IFieldService service = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
			_field = service.TryGetFieldByInternalName(FieldName);
			_recognitionResult = null;

			if (_field != null)
			{
				SetVisibility(TrainingSession.Instance.ChosenDoctype);

				var statService = IoC_Kernel.Kernel.Instance.Get<IStatisticService>();
				var chosenSupplier = TrainingSession.Instance.CurrentSupplierInTraining;

				// The statistic flag is read only when both a supplier and a learning file are
				// present; otherwise the checkbox keeps its previous state.
				if (chosenSupplier != null && TrainingSession.Instance.LearningFile != null)
				{
					chkShowDecisionForTraining.Checked = statService.IsEnabledForStatistic(_field.Id, chosenSupplier.Id, TrainingSession.Instance.LearningFile.LearningToolDoctypeId);
				}

				if (TrainingSession.Instance.LearningFile != null)
				{
					var learningFile = TrainingSession.Instance.LearningFile;

					// Looks for a result in this order: an entry keyed by the field id, then the
					// first entry with the same internal name that has an exported result, then
					// the recognition document's final result. If none applies, the result stays
					// null.
					if (learningFile.Fields.TryGetValue(_field.Id, out var resultData))
					{
						_recognitionResult = resultData.ExportedResult;
					}
					else if (learningFile.Fields.Any(f => f.Value.InternalFieldName == _field.InternalName && f.Value.ExportedResult != null))
					{
						// Takes the first entry with this internal name that has a result.
						_recognitionResult = learningFile.Fields.First(f => f.Value.InternalFieldName == _field.InternalName && f.Value.ExportedResult != null).Value.ExportedResult;
					}
					else if (learningFile.RecognitionDocument != null)
					{
						_recognitionResult = learningFile.RecognitionDocument.GetFinalResultByInternalName(_field.InternalName);
					}
				}
			}

			// Prefers the display value of the internal value row and falls back to the raw
			// recognized text.
			tbRecognizedValue.Text = _recognitionResult?.InternalValueRow?.DisplayValue ?? _recognitionResult?.Text;
			var editMenu = new ContextMenuStrip();
			var itemText = TranslationService.Translate(valreza.Translation.TranslationKeys.Stammdaten_anzeigen);

			// The master-data entry is offered only when a recognized value is shown; the synonym
			// entry is always present.
			if (!string.IsNullOrEmpty(tbRecognizedValue.Text))
			{
				editMenu.Items.Add(new ToolStripMenuItem(itemText, null, RecognizedMasterDataDetailsClicked));
			}

			var mnuEditSynonyms = new ToolStripMenuItem(TranslationService.Translate(TranslationKeys.Synonyms_Edit), null, mnuEditSynonyms_Click);

			editMenu.Items.Add(mnuEditSynonyms);
			this.panelRecognizedValue.ContextMenuStrip = editMenu;

			// The completed box and its master-data menu are filled only when the completion value
			// is a value row; otherwise the box is emptied.
			if (_recognitionResult?.CompletionInternalValue is IValueRow completionDoctype)
			{
				this.tbCompletedValue.Text = completionDoctype.DisplayValue;
				var completedMenu = new ContextMenuStrip();
				completedMenu.Items.Add(new ToolStripMenuItem(itemText, null, CompletedMasterDataDetailsClicked));
				this.panelCompletedValue.ContextMenuStrip = completedMenu;
			}
			else
			{
				this.tbCompletedValue.Text = string.Empty;
			}

		}


		/// <summary>
		/// Opens the details dialog only when the recognized internal value is a value row;
		/// otherwise the click does nothing.
		/// </summary>
		private void RecognizedMasterDataDetailsClicked(object sender, EventArgs e)
		{
			if (_recognitionResult?.InternalValue is IValueRow value)
			{
				var dialog = new ValueListRowDetailsDialog();
				dialog.Initialize(_field, value);
				dialog.ShowDialog();
			}
		}

		private void CompletedMasterDataDetailsClicked(object sender, EventArgs e)
		{
			if (_recognitionResult?.CompletionInternalValue is IValueRow value)
			{
				var dialog = new ValueListRowDetailsDialog();
				dialog.Initialize(_field, value);
				dialog.ShowDialog();
			}
		}

		/// <summary>
		/// Returns before the null check when Changed is set, so pending edits are not overwritten.
		/// The finally block re-enables events even if a step throws.
		/// </summary>
		public void Initialize(LearningFile learningFile, TrainControlMode mode)
		{
			if (Changed)
			{
				return;
			}

			if (learningFile == null)
			{
				throw new ArgumentNullException(nameof(learningFile));
			}

			SetTooltips();


			Translate();

			try
			{
				_eventController.DisableEvents();

				this.Enabled = true;
				// Runs after Translate, so a doctype-specific display name replaces the plain
				// field name in both captions.
				InitializeCompletionBehavior();
				InitializeControls();
				ColorControls();

				if (TrainingSession.Instance.DoctypeFieldElementControl != null)
				{
					// Removing the handler before adding it keeps repeated Initialize calls from
					// subscribing twice.
					TrainingSession.Instance.DoctypeFieldElementControl.DoctypeChanged -= DoctypeFieldElementControl_DoctypeChanged;
					TrainingSession.Instance.DoctypeFieldElementControl.DoctypeChanged += DoctypeFieldElementControl_DoctypeChanged;
				}

				Initialized = true;
			}
			finally
			{
				_eventController.EnableEvents();
			}
		}

		private void DoctypeFieldElementControl_DoctypeChanged(object sender, DoctypeChangedEventArgs e)
		{
			SetVisibility(e.NewDoctype);
		}

		/// <summary>
		/// With no doctype, the profile's relevant fields are used instead. The control is visible
		/// only if the field exists, is among those fields, is marked for training and the session
		/// shows rule fields.
		/// </summary>
		public void SetVisibility(Doctype doctype)
		{
			IProfileService profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
			var fields = doctype?.ActiveFields ?? profileService.GetRelevantFieldsForProfile(WorkingObject.Instance.ChosenProfile);
			var field = GetField();

			Visible = field != null && fields.Any(x => x.Id == field.Id) && field.ShowInTraining && TrainingSession.Instance.ShowRuleFields;
		}

		/// <summary>
		/// Resets flags and text but keeps _field and _recognitionResult, so coloring or menu
		/// handlers still see the last result until the next Initialize.
		/// </summary>
		public void ClearData()
		{
			Initialized = false;
			_eventsSetted = false;
			_ocrError = false;
			_notOnDocument = false;
			_completionWrong = false;

			CannotTrain = true;
			_recognitionError = false;
			RemoveFixedValue = false;
			lblRecSourceIcon.Image = null;
			tbRecognizedValue.Text = "";
			tbCompletedValue.Text = "";
		}

		/// <summary>
		/// Drops the cached field so the next GetField looks it up again, and blanks both text
		/// boxes.
		/// </summary>
		public void Dispose()
		{
			_field = null;
			tbRecognizedValue.Text = "";
			tbCompletedValue.Text = "";
		}

		private void Control_Enter(object sender, EventArgs e)
		{
			OnFieldElementControlActivated(e);
		}

		public bool Changed { get; set; }

		public void LoadItems(OcrItem[] ocrItems, Rectangle? selectedRegion)
		{
		}

		private void Control_GotFocus(object sender, EventArgs e)
		{
			OnFieldElementControlActivated(e);
		}

		private void Control_Click(object sender, EventArgs e)
		{
			OnFieldElementControlActivated(e);
		}

		private void tbRecognizedValue_Click(object sender, EventArgs e)
		{
			OnFieldElementControlActivated(e);
		}

		/// <summary>
		/// Writes only while events are enabled and a field is loaded. The flag passed is the
		/// inverse of Checked, so a checked box stores the field as not ignored. Failures go to
		/// HandleException.
		/// </summary>
		private void chkIgnoreStat_CheckedChanged(object sender, System.EventArgs e)
		{
			if (!_eventController.AreEventsEnabled)
			{
				return;
			}

			try
			{
				if (!(sender is CheckEdit checkEdit) || _field == null)
				{
					return;
				}

				var supplierId = TrainingSession.Instance.CurrentSupplierInTraining.Id;

				IStatisticService service = IoC_Kernel.Kernel.Instance.Get<IStatisticService>();
				service.SetIgnoringField(new List<int>() { _field.Id }, supplierId, TrainingSession.Instance.ClientId, WorkingObject.Instance.ChosenProfile.Id,
					!TrainingSession.Instance.DisableRecognitionOnTrainingAction, -1, !checkEdit.Checked);
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}
		}

		/// <summary>
		/// Reads the doctype from the completion session rather than the training session. A
		/// missing display setting is logged and leaves the captions unchanged.
		/// </summary>
		private void InitializeCompletionBehavior()
		{
			var doctype = CompletionSession.Instance.ChosenDoctype;

			if (doctype != null)
			{
				var beService = IoC_Kernel.Kernel.Instance.Get<ICompletionFieldBehaviorService>();
				var field = GetField();

				if (field != null)
				{
					DoctypeDisplaySettingContainer settingContainer = beService.GetSettingContainer(field.Id);
					DoctypeDisplaySetting setting = settingContainer[doctype.Id];

					if (setting != null)
					{
						InternalSetCaptionLabel(setting.DisplayName);
						lblFieldCaption.Text = setting.DisplayName;
					}
					else
					{
						_log.Error("DoctypeDisplaySetting not set for " + field.DisplayName + " / " + field.InternalName);
					}
				}
			}
		}

		public void OnDoctypeChanged()
		{
			InitializeCompletionBehavior();
		}

		private void mnuEditSynonyms_Click(object sender, EventArgs e)
		{
			EditSynonyms();
		}

		/// <summary>
		/// The wait cursor covers only the dialog's initialization and is restored before the modal
		/// dialog opens.
		/// </summary>
		private void EditSynonyms()
		{
			var dialog = new SynonymEditingForm();

			try
			{
				this.Cursor = Cursors.WaitCursor;
				dialog.Initialize(FieldName);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}

			dialog.ShowDialog();
		}

		public string GroupName
		{
			get
			{
				return "Address";
			}
		}

		public string GetHeadline()
		{
			return headlineLabel.Text;
		}

		public void ShowCaption()
		{
			panCaption.Visible = true;
		}

		public void HideCaption()
		{
			panCaption.Visible = false;
		}

		public void ShowFieldCaption()
		{
			lblFieldCaption.Visible = true;
		}

		public void HideFieldCaption()
		{
			lblFieldCaption.Visible = false;
		}

		public void ShowRecognizedLabel()
		{
			lblRecognized.Visible = true;
		}

		public void HideRecognizedLabel()
		{
			lblRecognized.Visible = false;
		}

		public void ShowRecordedLabel()
		{
			lblRecorded.Visible = true;
		}

		public void HideRecordedLabel()
		{
			lblRecorded.Visible = false;
		}

		/// <summary>
		/// Sets the headline and locks it against the internal caption updates.
		/// </summary>
		public void SetCaptionLabel(string labelText)
		{
			headlineLabel.Text = labelText;
			_captionLabelFixed = true;
		}

		private void InternalSetCaptionLabel(string labelText)
		{
			if (_captionLabelFixed)
			{
			}
			else
				headlineLabel.Text = labelText;

		}

		/// <summary>
		/// Passing false also enables tbCompletedValue, which the designer creates disabled.
		/// </summary>
		public void ShowAsReadonly(bool showAsReadonly)
		{
			this.tbRecognizedValue.Enabled = !showAsReadonly;
			this.tbCompletedValue.Enabled = !showAsReadonly;
		}

		#region IControl

		/// <summary>
		/// The explicit interface members below forward directly to the Control base members.
		/// </summary>
		bool IFieldElementControl.Focus()
		{
			return base.Focus();
		}

		bool IFieldElementControl.Enabled
		{
			get => base.Enabled;
			set => base.Enabled = value;
		}

		bool IControl.IsDisposed => base.IsDisposed;

		int IControl.TabIndex
		{
			get => base.TabIndex;
			set => base.TabIndex = value;
		}

		bool IControl.TabStop
		{
			get => base.TabStop;
			set => base.TabStop = value;
		}

		Point IControl.Location
		{
			get => base.Location;
			set => base.Location = value;
		}

		Region IControl.Region
		{
			get => base.Region;
			set => base.Region = value;
		}

		int IControl.Top
		{
			get => base.Top;
			set => base.Top = value;
		}

		int IControl.Width
		{
			get => base.Width;
			set => base.Width = value;
		}

		int IControl.Height
		{
			get => base.Height;
			set => base.Height = value;
		}

		int IControl.Bottom => base.Bottom;

		int IControl.Left
		{
			get => base.Left;
			set => base.Left = value;
		}

		Control IControl.TopLevelControl => base.TopLevelControl;

		bool IControl.UseWaitCursor
		{
			get => base.UseWaitCursor;
			set => base.UseWaitCursor = value;
		}

		bool IControl.Visible
		{
			get => base.Visible;
			set => base.Visible = value;
		}

		bool IControl.IsHandleCreated => base.IsHandleCreated;

		string IControl.Name
		{
			get => base.Name;
			set => base.Name = value;
		}

		Control IControl.Parent
		{
			get => base.Parent;
			set => base.Parent = value;
		}

		Padding IControl.Margin
		{
			get => base.Margin;
			set => base.Margin = value;
		}

		#endregion
	}
}
