/*
 * An admin control for first-time setup of factual checks. Its six checkboxes choose comparisons
 * with orders, deliveries and jobs, and with their positions. The initialise button reads them
 * through AutoInit, which adds check fields and key number fields to document types and to invoice
 * line item types. The check and save buttons both run CheckDoctypes. For a post distributor
 * product, it removes fields and tables that are not allowed and returns a text report. Save then
 * closes the hosting form with OK and cancel closes it with Cancel; the check-all box sets all six
 * options at once.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Ninject;

using valreza.AF.Common.Tools;
using valreza.AF.Presentation;
using valreza.AF.Presentation.Forms;

using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Presentation.Layout;
using valreza.CaptureThis.Common.Recognition;

using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.LearningTool.UI.Admin.Controls
{
	/// <summary>
	/// Must be hosted on a form, because the save and cancel handlers set DialogResult on
	/// ParentForm and close it.
	/// </summary>
	public class InitialConfigurationControl : ControlBaseWithServices
	{
		#region [ - Private member variables and constructor - ]

		/// <summary>
		/// To register UI events for helping on bug reproduction
		/// </summary>
		private readonly EventController _eventController;

		/// <summary>
		/// Both doctype buttons are shown only to the root user; see the constructor.
		/// </summary>
		private DevExpress.XtraEditors.SimpleButton checkDoctypesButton;
		private DevExpress.XtraEditors.SimpleButton initDoctypesButton;
		private CheckBox _chkCheckOrdersEnabled;
		private Label lblCheckOrdersEnabled;
		private Label _lblCheckOrdersInfo;
		private ToolTip toolTip;
		private Label _prototype;
		private GroupBox _factualCheckGroupBox;
		private DevExpress.XtraEditors.SimpleButton saveButton;
		private DevExpress.XtraEditors.SimpleButton cancelButton;
		private Label lblCheckOrderPositionsEnabled;
		private CheckBox _chkCheckOrderPositionsEnabled;
		/// <summary>
		/// Master checkbox; its handler copies its state to the six option boxes, but changing a
		/// single box does not update it.
		/// </summary>
		private CheckBox _chkCheckAll;
		private CheckBox _chkCheckJobPositionsEnabled;
		private CheckBox _chkCheckJobsEnabled;
		private Label lblCheckJobsEnabled;
		private Label lblCheckJobPositionsEnabled;
		private CheckBox _chkCheckDeliveryPositionsEnabled;
		private CheckBox _chkCheckDeliveriesEnabled;
		private Label lblCheckDeliveriesEnabled;
		private Label lblCheckDeliveryPositionsEnabled;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Constructor, which initializes all needed Controls
		/// </summary>
		public InitialConfigurationControl()
		{
			// Must run first, because the rest of the constructor sets properties on the controls
			// it creates.
			InitializeComponent();

			// Profile, IoC kernel and login lookups run only outside design mode and outside the
			// Visual Studio check; otherwise _eventController stays null and no translation is
			// applied.
			if (!DesignMode && !DebugTools.IsVisualStudio)
			{
				_eventController = new EventController(this, "InitialConfigurationControl");

				var profile = WorkingObject.Instance.ChosenProfile;
				bool isPostDistributorProduct = profile.IsPostDistributorProduct();
				var learningSettings = AF.Common.IoC_Kernel.Kernel.Instance.Get<CaptureThis.Common.Workflow.LearningSettings>();
				bool areLineItemsEnabled = learningSettings.AreLineItemsEnabled;

				LayoutContainer container = LayoutContainer.CurrentLayoutContainer;

				bool isRootUser = Learning.Domain.Entities.Login.CurrentUserHelper.IsCurrentUserRoot;
				// The designer hides checkDoctypesButton but leaves initDoctypesButton visible, so
				// at runtime both buttons follow the root user flag.
				checkDoctypesButton.Visible = isRootUser;
				initDoctypesButton.Visible = isRootUser;

				ToolTipLayoutUpdater.SetDefaultLayout(toolTip);
				
				// Apply translations to the UI
				Translate();
			}
		}

		#endregion [ - Private member variables and constructor - ]

		private void Translate()
		{
			// Only the check button gets a translated caption; every other control keeps its
			// designer text.
			checkDoctypesButton.Text = TranslationService.Translate(Translation.TranslationKeys.Pruefen);
		}

		#region UI events


		private void initDoctypesButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Runs before the confirmation message, so the message appears only if every
				// doctype and line item type was processed without an exception.
				AutoInit();

				MessageBoxAdapter.Show("Dokumenttypen wurden aktualisiert", null, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
			}
			catch (System.Exception exception)
			{
				this.HandleException(exception, false);
			}
		}

		/// <summary>
		/// Takes a snapshot of the six option boxes and looks up the OrderNo, DeliveryNoteNumber
		/// and JobNumber fields once. It then updates every doctype, followed by the line item
		/// types named Positionsdaten or Rechnungszeilen or with internal name "Invoice Line
		/// Items".
		/// </summary>
		private void AutoInit()
		{
			var doctypeService = AF.Common.IoC_Kernel.Kernel.Instance.Get<Learning.Core.IServices.IDoctypeService>();
			var fieldService = AF.Common.IoC_Kernel.Kernel.Instance.Get<Learning.Core.IServices.IFieldService>();

			// Passed unchanged as the first argument of every GetFactualCheckFields call below.
			bool addFields = false;

			bool checkDeliveriesEnabled = _chkCheckDeliveriesEnabled.Checked;
			bool checkDeliveryPositionsEnabled = _chkCheckDeliveryPositionsEnabled.Checked;
			bool checkOrdersEnabled = _chkCheckOrdersEnabled.Checked;
			bool checkOrderPositionsEnabled = _chkCheckOrderPositionsEnabled.Checked;
			bool checkJobsEnabled = _chkCheckJobsEnabled.Checked;
			bool checkJobPositionsEnabled = _chkCheckJobPositionsEnabled.Checked;

			// Looked up once and reused as the field to add for every doctype and line item type
			// that lacks it.
			var field_Ord = fieldService.GetFieldByInternalName("OrderNo");
			var field_Del = fieldService.GetFieldByInternalName("DeliveryNoteNumber");
			var field_Job = fieldService.GetFieldByInternalName("JobNumber");


			var doctypes = doctypeService.GetDoctypes();

			foreach (var doctype in doctypes)
			{
				// Presence is tested on ActiveFields before anything is added in this iteration.
				var hasJobNumberFields = doctype.ActiveFields.Any(x => x.InternalName == "JobNumber");
				var hasOrderNoFields = doctype.ActiveFields.Any(x => x.InternalName == "OrderNo");
				var hasDeliveryNoteNumberFields = doctype.ActiveFields.Any(x => x.InternalName == "DeliveryNoteNumber");

				// Every doctype gets at least these two fields, including doctypes that match
				// neither branch below.
				var factualCheckFields = new List<string> { "FactualCheckStatus", "FactualCheckText" };

				if (doctype.InternalName.IsInvoice() == true ||
				    doctype.InternalName.IsCreditNote() == true)
				{
					// The mapper result is filtered to drop any name containing "Text". The two
					// base entries are added unfiltered, so FactualCheckText stays while a mapped
					// name such as "XText" is dropped.
					factualCheckFields.AddRange(InternalNameFieldMapper.GetFactualCheckFields(addFields, checkOrdersEnabled, checkOrderPositionsEnabled, checkDeliveriesEnabled,
						checkDeliveryPositionsEnabled, checkJobsEnabled, checkJobPositionsEnabled).Where(x => !x.Contains("Text")));
					
					// Checking either order option is enough. For example, with orders off, order
					// positions on and no active OrderNo, the OrderNo field is added.
					if ((checkOrdersEnabled || checkOrderPositionsEnabled) && hasOrderNoFields == false)
					{
						doctype.AddField(field_Ord);
					}

					if ((checkDeliveriesEnabled || checkDeliveryPositionsEnabled) && hasDeliveryNoteNumberFields == false)
					{
						doctype.AddField(field_Del);
					}

					if ((checkJobsEnabled || checkJobPositionsEnabled) && hasJobNumberFields == false)
					{
						doctype.AddField(field_Job);
					}
				}
				else if (doctype.InternalName == "Auftragsbestätigung" ||
						 doctype.InternalName == "Bestellung" ||
						 doctype.InternalName == "Lieferschein")
				{
					// These three doctypes always get the order and order-position check fields,
					// whatever the checkboxes say.
					factualCheckFields.AddRange(InternalNameFieldMapper.GetFactualCheckFields(addFields, true, true, false, false, false, false).Where(x => !x.Contains("Text")));
				}

				foreach (var fieldToAdd in factualCheckFields)
				{
					// Names the field service does not resolve to a field are skipped.
					var field = fieldService.GetFieldByInternalName(fieldToAdd);
					if (field != null)
					{
						// A one-element list is passed so that only the current doctype receives
						// the field.
						VersionUpdater.VersionUpdates.CreateFieldHelper.AddFieldToDoctypes(field, doctypeService, new List<Learning.Domain.Entities.Doctypes.Doctype> { doctype });
					}
				}
			}


			var lineItemTypeService = AF.Common.IoC_Kernel.Kernel.Instance.Get<Learning.Core.IServices.ILineItemTypeService>();
			// Only line item types with InternalName "Data" or "Invoice Line Items" are considered;
			// the name checks below narrow this to invoice line tables.
			var itemTypes = lineItemTypeService.GetLineItemTypes().Where(x => x.InternalName == "Data" || x.InternalName == "Invoice Line Items").ToList();

			foreach (var itemType in itemTypes)
			{
				// "Data" types pass only with one of the two display names, while "Invoice Line
				// Items" types always pass.
				if (itemType.Name == "Positionsdaten" || 
				    itemType.Name == "Rechnungszeilen" ||
				    itemType.InternalName == "Invoice Line Items")
				{
					// Fields are loaded only when the dictionary is empty, so the ContainsKey and
					// key-field checks below see the stored fields.
					if (itemType.Fields.Any() == false)
					{
						lineItemTypeService.LoadFields(itemType);
					}

					var factualCheckFields = new List<string> { "FactualCheckStatus", "FactualCheckText" };
					// Set on any addition so that the line item type is persisted only when it
					// changed.
					bool add = false;

					factualCheckFields.AddRange(InternalNameFieldMapper.GetFactualCheckFields(addFields, checkOrdersEnabled, checkOrderPositionsEnabled, checkDeliveriesEnabled,
						checkDeliveryPositionsEnabled, checkJobsEnabled, checkJobPositionsEnabled).Where(x => !x.Contains("Text")));

					foreach (var fieldToAdd in factualCheckFields)
					{
						var field = fieldService.GetFieldByInternalName(fieldToAdd);
						if (field != null)
						{
							// Fields are keyed by field Id, and this test keeps an already present
							// field from being added twice.
							if (itemType.Fields.ContainsKey(field.Id) == false)
							{
								itemType.AddField(field);
								add = true;
							}
						}
					}

					// Checked after the loop above, so a key field added there is not added again.
					var hasJobNumberFields = itemType.Fields.Values.Any(x => x.InternalName == "JobNumber");
					var hasOrderNoFields = itemType.Fields.Values.Any(x => x.InternalName == "OrderNo");
					var hasDeliveryNoteNumberFields = itemType.Fields.Values.Any(x => x.InternalName == "DeliveryNoteNumber");

					if ((checkOrdersEnabled || checkOrderPositionsEnabled) && hasOrderNoFields == false)
					{
						itemType.AddField(field_Ord);
						add = true;
					}

					if ((checkDeliveriesEnabled || checkDeliveryPositionsEnabled) && hasDeliveryNoteNumberFields == false)
					{
						itemType.AddField(field_Del);
						add = true;
					}

					if ((checkJobsEnabled || checkJobPositionsEnabled) && hasJobNumberFields == false)
					{
						itemType.AddField(field_Job);
						add = true;
					}

					if (add == true)
					{
						lineItemTypeService.Update(itemType);
					}
				}
			}
		}

		private void checkDoctypesButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				var result = CheckDoctypes();

				MessageBoxAdapter.Show(result, null, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
			}
			catch (System.Exception exception)
			{
				this.HandleException(exception, false);
			}
		}

		/// <summary>
		/// Builds a report with a heading per changed doctype and one line per change. It returns
		/// "Alles ok!" when nothing changed, which is always the case when the profile is not a
		/// post distributor product.
		/// </summary>
		private static string CheckDoctypes()
		{
			var myResult = new StringBuilder();

			var doctypeService = AF.Common.IoC_Kernel.Kernel.Instance.Get<Learning.Core.IServices.IDoctypeService>();

			var doctypes = doctypeService.GetDoctypes();

			var profile = WorkingObject.Instance.ChosenProfile;
			bool isPostDistributorProduct = profile.IsPostDistributorProduct();

			var fieldService = AF.Common.IoC_Kernel.Kernel.Instance.Get<Learning.Core.IServices.IFieldService>();
			var allFields = fieldService.GetFields();

			if (isPostDistributorProduct == true)
			{
				// From here on, a field is allowed only if its Id appears in this reduced list.
				allFields = allFields.Where(x => x.IsValidForPostDistributorProduct()).ToList();
			}

			var creator = new Learning.Core.Services.Doctypes.StandardDoctypeCreator();

			foreach (var doctype in doctypes)
			{
				var changed = false;
				var myDocType = new StringBuilder();

				myDocType.AppendLine($"{doctype.DisplayName}:");

				if (isPostDistributorProduct == true)
				{
					bool found = false;
					foreach (var doctypeActiveField in doctype.ActiveFields)
					{
						// Each active field whose Id is not in the allowed list is removed from
						// the doctype through the service and reported.
						if (allFields.Any(x => x.Id == doctypeActiveField.Id) == false)
						{
							myDocType.AppendLine($"* {doctypeActiveField.DisplayName} wurde entfernt! (Nicht im Postverteiler erlaubt!)");
							doctypeService.RemoveFieldFromDoctype(doctypeActiveField.Id, doctype.Id);
							found = true;
						}
					}

					// Any active table causes all tables of the doctype to be deleted.
					if (doctype.ActiveTableIds.Any() == true)
					{
						myDocType.AppendLine($"* Tabellen wurden entfernt!");
						doctypeService.DeleteAllDoctypeTablesForDoctype(doctype.Id);
						found = true;
					}

					if (found == true)
					{
						changed = true;
					}
				}


				// Only changed doctypes are added to the report and updated, so their heading
				// lines appear only next to at least one change line.
				if (changed == true)
				{
					myResult.Append(myDocType);
					doctypeService.Update(doctype);
				}
			}

			var result = myResult.ToString();

			// An empty builder means no doctype changed.
			if (string.IsNullOrWhiteSpace(result))
			{
				result = "Alles ok!";
			}

			return result;
		}

        #endregion UI events

		private void cancelButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				// DialogResult is set before Close so that the caller of the dialog receives
				// Cancel.
				ParentForm.DialogResult = DialogResult.Cancel;
				ParentForm.Close();
			}
			catch (System.Exception exception)
			{
				this.HandleException(exception, false);
			}
		}

		private void saveButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Runs the same cleanup as the check button. If it throws, Close is never reached
				// and the form stays open.
				var result = CheckDoctypes();

				MessageBoxAdapter.Show(result, null, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);

				ParentForm.DialogResult = DialogResult.OK;
				ParentForm.Close();
			}
			catch (System.Exception exception)
			{
				this.HandleException(exception, false);
			}
		}

		private void _chkCheckAll_CheckedChanged(object sender, System.EventArgs e)
		{
			try
			{
				// Unchecking the master box clears all six options; checking it sets all six.
				var newValue = _chkCheckAll.Checked;
				_chkCheckDeliveriesEnabled.Checked = newValue;
				_chkCheckDeliveryPositionsEnabled.Checked = newValue;
				_chkCheckOrdersEnabled.Checked = newValue;
				_chkCheckOrderPositionsEnabled.Checked = newValue;
				_chkCheckJobsEnabled.Checked = newValue;
				_chkCheckJobPositionsEnabled.Checked = newValue;
			}
			catch (System.Exception exception)
			{
				this.HandleException(exception, false);
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			// components holds the tooltip created in InitializeComponent.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.checkDoctypesButton = new DevExpress.XtraEditors.SimpleButton();
			this.initDoctypesButton = new DevExpress.XtraEditors.SimpleButton();
			this._chkCheckOrdersEnabled = new System.Windows.Forms.CheckBox();
			this.lblCheckOrdersEnabled = new System.Windows.Forms.Label();
			this._lblCheckOrdersInfo = new System.Windows.Forms.Label();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this._prototype = new System.Windows.Forms.Label();
			this._factualCheckGroupBox = new System.Windows.Forms.GroupBox();
			this.lblCheckOrderPositionsEnabled = new System.Windows.Forms.Label();
			this._chkCheckOrderPositionsEnabled = new System.Windows.Forms.CheckBox();
			this.saveButton = new DevExpress.XtraEditors.SimpleButton();
			this.cancelButton = new DevExpress.XtraEditors.SimpleButton();
			this.lblCheckDeliveryPositionsEnabled = new System.Windows.Forms.Label();
			this.lblCheckDeliveriesEnabled = new System.Windows.Forms.Label();
			this._chkCheckDeliveriesEnabled = new System.Windows.Forms.CheckBox();
			this._chkCheckDeliveryPositionsEnabled = new System.Windows.Forms.CheckBox();
			this._chkCheckJobPositionsEnabled = new System.Windows.Forms.CheckBox();
			this._chkCheckJobsEnabled = new System.Windows.Forms.CheckBox();
			this.lblCheckJobsEnabled = new System.Windows.Forms.Label();
			this.lblCheckJobPositionsEnabled = new System.Windows.Forms.Label();
			this._chkCheckAll = new System.Windows.Forms.CheckBox();
			this._factualCheckGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// checkDoctypesButton
			// 
			this.checkDoctypesButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.checkDoctypesButton.Location = new System.Drawing.Point(354, 539);
			this.checkDoctypesButton.Name = "checkDoctypesButton";
			this.checkDoctypesButton.Size = new System.Drawing.Size(87, 23);
			this.checkDoctypesButton.TabIndex = 29;
			this.checkDoctypesButton.Text = "Überprüfen";
			this.checkDoctypesButton.Visible = false;
			this.checkDoctypesButton.Click += new System.EventHandler(this.checkDoctypesButton_Click);
			// 
			// initDoctypesButton
			// 
			this.initDoctypesButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.initDoctypesButton.Location = new System.Drawing.Point(261, 539);
			this.initDoctypesButton.Name = "initDoctypesButton";
			this.initDoctypesButton.Size = new System.Drawing.Size(87, 23);
			this.initDoctypesButton.TabIndex = 30;
			this.initDoctypesButton.Text = "Initialisieren";
			this.initDoctypesButton.Click += new System.EventHandler(this.initDoctypesButton_Click);
			// 
			// _chkCheckOrdersEnabled
			// 
			this._chkCheckOrdersEnabled.AutoSize = true;
			this._chkCheckOrdersEnabled.Location = new System.Drawing.Point(215, 42);
			this._chkCheckOrdersEnabled.Name = "_chkCheckOrdersEnabled";
			this._chkCheckOrdersEnabled.Size = new System.Drawing.Size(15, 14);
			this._chkCheckOrdersEnabled.TabIndex = 31;
			this._chkCheckOrdersEnabled.UseVisualStyleBackColor = true;
			// 
			// lblCheckOrdersEnabled
			// 
			this.lblCheckOrdersEnabled.AutoSize = true;
			this.lblCheckOrdersEnabled.Location = new System.Drawing.Point(11, 39);
			this.lblCheckOrdersEnabled.Name = "lblCheckOrdersEnabled";
			this.lblCheckOrdersEnabled.Size = new System.Drawing.Size(131, 13);
			this.lblCheckOrdersEnabled.TabIndex = 32;
			this.lblCheckOrdersEnabled.Text = "Abgleich mit Bestellungen:";
			// 
			// _lblCheckOrdersInfo
			// 
			this._lblCheckOrdersInfo.Image = Properties.Resources._109_AllAnnotations_Info_16x16_72;
			this._lblCheckOrdersInfo.Location = new System.Drawing.Point(236, 39);
			this._lblCheckOrdersInfo.Name = "_lblCheckOrdersInfo";
			this._lblCheckOrdersInfo.Size = new System.Drawing.Size(21, 21);
			this._lblCheckOrdersInfo.TabIndex = 33;
			this._lblCheckOrdersInfo.Visible = false;
			// 
			// toolTip
			// 
			this.toolTip.AutomaticDelay = 30;
			this.toolTip.AutoPopDelay = 10000;
			this.toolTip.InitialDelay = 30;
			this.toolTip.ReshowDelay = 200;
			this.toolTip.ShowAlways = true;
			// 
			// _prototype
			// 
			this._prototype.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._prototype.BackColor = System.Drawing.Color.Yellow;
			this._prototype.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._prototype.ForeColor = System.Drawing.Color.Red;
			this._prototype.Location = new System.Drawing.Point(328, 0);
			this._prototype.Name = "_prototype";
			this._prototype.Size = new System.Drawing.Size(298, 42);
			this._prototype.TabIndex = 34;
			this._prototype.Text = "Achtung: Dies ist ein Prototyp für das einfachere Einrichten von CaptureThis!.\r\nBitte nicht ohne Anleitung verwenden!\r\n";
			// 
			// _factualCheckGroupBox
			// 
			this._factualCheckGroupBox.Controls.Add(this._chkCheckAll);
			this._factualCheckGroupBox.Controls.Add(this._chkCheckJobPositionsEnabled);
			this._factualCheckGroupBox.Controls.Add(this._chkCheckJobsEnabled);
			this._factualCheckGroupBox.Controls.Add(this.lblCheckJobsEnabled);
			this._factualCheckGroupBox.Controls.Add(this.lblCheckJobPositionsEnabled);
			this._factualCheckGroupBox.Controls.Add(this._chkCheckDeliveryPositionsEnabled);
			this._factualCheckGroupBox.Controls.Add(this._chkCheckDeliveriesEnabled);
			this._factualCheckGroupBox.Controls.Add(this.lblCheckDeliveriesEnabled);
			this._factualCheckGroupBox.Controls.Add(this.lblCheckDeliveryPositionsEnabled);
			this._factualCheckGroupBox.Controls.Add(this.lblCheckOrderPositionsEnabled);
			this._factualCheckGroupBox.Controls.Add(this._chkCheckOrderPositionsEnabled);
			this._factualCheckGroupBox.Controls.Add(this.lblCheckOrdersEnabled);
			this._factualCheckGroupBox.Controls.Add(this._lblCheckOrdersInfo);
			this._factualCheckGroupBox.Controls.Add(this._chkCheckOrdersEnabled);
			this._factualCheckGroupBox.Location = new System.Drawing.Point(3, 13);
			this._factualCheckGroupBox.Name = "_factualCheckGroupBox";
			this._factualCheckGroupBox.Size = new System.Drawing.Size(305, 380);
			this._factualCheckGroupBox.TabIndex = 35;
			this._factualCheckGroupBox.TabStop = false;
			this._factualCheckGroupBox.Text = "Sachliche Prüfung";
			// 
			// lblCheckOrderPositionsEnabled
			// 
			this.lblCheckOrderPositionsEnabled.AutoSize = true;
			this.lblCheckOrderPositionsEnabled.Location = new System.Drawing.Point(11, 67);
			this.lblCheckOrderPositionsEnabled.Name = "lblCheckOrderPositionsEnabled";
			this.lblCheckOrderPositionsEnabled.Size = new System.Drawing.Size(149, 13);
			this.lblCheckOrderPositionsEnabled.TabIndex = 35;
			this.lblCheckOrderPositionsEnabled.Text = "Abgleich mit Bestellpositionen:";
			// 
			// _chkCheckOrderPositionsEnabled
			// 
			this._chkCheckOrderPositionsEnabled.AutoSize = true;
			this._chkCheckOrderPositionsEnabled.Location = new System.Drawing.Point(215, 70);
			this._chkCheckOrderPositionsEnabled.Name = "_chkCheckOrderPositionsEnabled";
			this._chkCheckOrderPositionsEnabled.Size = new System.Drawing.Size(15, 14);
			this._chkCheckOrderPositionsEnabled.TabIndex = 34;
			this._chkCheckOrderPositionsEnabled.UseVisualStyleBackColor = true;
			// 
			// saveButton
			// 
			this.saveButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.saveButton.Location = new System.Drawing.Point(539, 539);
			this.saveButton.Name = "saveButton";
			this.saveButton.Size = new System.Drawing.Size(87, 23);
			this.saveButton.TabIndex = 36;
			this.saveButton.Text = "Übernehmen";
			this.saveButton.Click += new System.EventHandler(this.saveButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cancelButton.Location = new System.Drawing.Point(446, 539);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(87, 23);
			this.cancelButton.TabIndex = 37;
			this.cancelButton.Text = "Abbrechen";
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// lblCheckDeliveryPositionsEnabled
			// 
			this.lblCheckDeliveryPositionsEnabled.AutoSize = true;
			this.lblCheckDeliveryPositionsEnabled.Location = new System.Drawing.Point(11, 124);
			this.lblCheckDeliveryPositionsEnabled.Name = "lblCheckDeliveryPositionsEnabled";
			this.lblCheckDeliveryPositionsEnabled.Size = new System.Drawing.Size(144, 13);
			this.lblCheckDeliveryPositionsEnabled.TabIndex = 36;
			this.lblCheckDeliveryPositionsEnabled.Text = "Abgleich mit Lieferpositionen:";
			// 
			// lblCheckDeliveriesEnabled
			// 
			this.lblCheckDeliveriesEnabled.AutoSize = true;
			this.lblCheckDeliveriesEnabled.Location = new System.Drawing.Point(11, 99);
			this.lblCheckDeliveriesEnabled.Name = "lblCheckDeliveriesEnabled";
			this.lblCheckDeliveriesEnabled.Size = new System.Drawing.Size(126, 13);
			this.lblCheckDeliveriesEnabled.TabIndex = 37;
			this.lblCheckDeliveriesEnabled.Text = "Abgleich mit Lieferungen:";
			// 
			// _chkCheckDeliveriesEnabled
			// 
			this._chkCheckDeliveriesEnabled.AutoSize = true;
			this._chkCheckDeliveriesEnabled.Location = new System.Drawing.Point(215, 99);
			this._chkCheckDeliveriesEnabled.Name = "_chkCheckDeliveriesEnabled";
			this._chkCheckDeliveriesEnabled.Size = new System.Drawing.Size(15, 14);
			this._chkCheckDeliveriesEnabled.TabIndex = 38;
			this._chkCheckDeliveriesEnabled.UseVisualStyleBackColor = true;
			// 
			// _chkCheckDeliveryPositionsEnabled
			// 
			this._chkCheckDeliveryPositionsEnabled.AutoSize = true;
			this._chkCheckDeliveryPositionsEnabled.Location = new System.Drawing.Point(215, 124);
			this._chkCheckDeliveryPositionsEnabled.Name = "_chkCheckDeliveryPositionsEnabled";
			this._chkCheckDeliveryPositionsEnabled.Size = new System.Drawing.Size(15, 14);
			this._chkCheckDeliveryPositionsEnabled.TabIndex = 39;
			this._chkCheckDeliveryPositionsEnabled.UseVisualStyleBackColor = true;
			// 
			// _chkCheckJobPositionsEnabled
			// 
			this._chkCheckJobPositionsEnabled.AutoSize = true;
			this._chkCheckJobPositionsEnabled.Location = new System.Drawing.Point(215, 181);
			this._chkCheckJobPositionsEnabled.Name = "_chkCheckJobPositionsEnabled";
			this._chkCheckJobPositionsEnabled.Size = new System.Drawing.Size(15, 14);
			this._chkCheckJobPositionsEnabled.TabIndex = 43;
			this._chkCheckJobPositionsEnabled.UseVisualStyleBackColor = true;
			// 
			// _chkCheckJobsEnabled
			// 
			this._chkCheckJobsEnabled.AutoSize = true;
			this._chkCheckJobsEnabled.Location = new System.Drawing.Point(215, 156);
			this._chkCheckJobsEnabled.Name = "_chkCheckJobsEnabled";
			this._chkCheckJobsEnabled.Size = new System.Drawing.Size(15, 14);
			this._chkCheckJobsEnabled.TabIndex = 42;
			this._chkCheckJobsEnabled.UseVisualStyleBackColor = true;
			// 
			// lblCheckJobsEnabled
			// 
			this.lblCheckJobsEnabled.AutoSize = true;
			this.lblCheckJobsEnabled.Location = new System.Drawing.Point(11, 156);
			this.lblCheckJobsEnabled.Name = "lblCheckJobsEnabled";
			this.lblCheckJobsEnabled.Size = new System.Drawing.Size(116, 13);
			this.lblCheckJobsEnabled.TabIndex = 41;
			this.lblCheckJobsEnabled.Text = "Abgleich mit Aufträgen:";
			// 
			// lblCheckJobPositionsEnabled
			// 
			this.lblCheckJobPositionsEnabled.AutoSize = true;
			this.lblCheckJobPositionsEnabled.Location = new System.Drawing.Point(11, 181);
			this.lblCheckJobPositionsEnabled.Name = "lblCheckJobPositionsEnabled";
			this.lblCheckJobPositionsEnabled.Size = new System.Drawing.Size(157, 13);
			this.lblCheckJobPositionsEnabled.TabIndex = 40;
			this.lblCheckJobPositionsEnabled.Text = "Abgleich mit Auftragspositionen:";
			// 
			// _chkCheckAll
			// 
			this._chkCheckAll.AutoSize = true;
			this._chkCheckAll.Location = new System.Drawing.Point(215, 23);
			this._chkCheckAll.Name = "_chkCheckAll";
			this._chkCheckAll.Size = new System.Drawing.Size(15, 14);
			this._chkCheckAll.TabIndex = 44;
			this._chkCheckAll.UseVisualStyleBackColor = true;
			this._chkCheckAll.CheckedChanged += new System.EventHandler(this._chkCheckAll_CheckedChanged);
			// 
			// InitialConfigurationControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.saveButton);
			this.Controls.Add(this._prototype);
			this.Controls.Add(this._factualCheckGroupBox);
			this.Controls.Add(this.checkDoctypesButton);
			this.Controls.Add(this.initDoctypesButton);
			this.MinimumSize = new System.Drawing.Size(629, 286);
			this.Name = "InitialConfigurationControl";
			this.Size = new System.Drawing.Size(629, 567);
			this._factualCheckGroupBox.ResumeLayout(false);
			this._factualCheckGroupBox.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion
	}
}
