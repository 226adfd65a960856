/*
 * Lets a profile choose which organization address types (client, creditor, debitor) serve as
 * invoice receivers for orders, stored as one ';'-separated custom setting. Initialize loads the
 * setting into three checkboxes and a working list while _initializationState is Initializing, so
 * CheckedChanged handlers raised during the load save nothing. After that, each checkbox change
 * adds or removes its type in the list, rewrites the whole setting on the profile and raises
 * SettingsChanged. A master checkbox enables the group, and clearing it clears all three types.
 */
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Workflow;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Translation;
using DevExpress.XtraPrinting;
using Iesi.Collections.Generic;
using Ninject;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace valreza.LearningTool.UI.Admin.Controls.ProfileControls;

public class InvoiceAddressesRecognitionControl : valreza.CaptureThis.Common.Presentation.ControlBase
{
	/// <summary>
	/// Blocks Save and OnSettingsChanged so that checkbox updates made while loading are not
	/// written back.
	/// </summary>
	private InitializationState _initializationState;

	private Profile _profile;

	/// <summary>
	/// Working copy of the selected types; Save joins it with ';', so checking Client and then
	/// Debitor stores their two values in that order with one separator.
	/// </summary>
	private List<string> _receiverOfInvoiceSettings = new List<string>();

	private DevExpress.XtraEditors.CheckEdit activateInvoiceAddressForOrders;

	private DevExpress.XtraEditors.CheckEdit chkReceiverCompany;

	private DevExpress.XtraEditors.CheckEdit chkReceiverCreditors;

	private DevExpress.XtraEditors.CheckEdit chkReceiverDebitors;

	private System.Windows.Forms.GroupBox gpReceiverData;

	private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;

	private System.Windows.Forms.Label infoIcon;

	private System.Windows.Forms.Label infoText;

	private System.Windows.Forms.GroupBox grpPersonalAccountsReceiver;

	private System.ComponentModel.IContainer components = null;

	public InvoiceAddressesRecognitionControl()
	{
		InitializeComponent();
		// Texts are translated only at run time, not in the designer or inside Visual Studio.
		if (!base.DesignMode && !valreza.AF.Common.Tools.DebugTools.IsVisualStudio)
		{
			Translate();
		}
	}

	public void Translate()
	{
		gpReceiverData.Text = base.TranslationService.Translate(TranslationKeys.Empfaengerdaten);
		activateInvoiceAddressForOrders.Text = base.TranslationService.Translate(TranslationKeys.Rechnungsempfaenger_fuer_Bestellungen_aktivieren);
		chkReceiverCompany.Text = base.TranslationService.Translate(TranslationKeys.Firmen);
		chkReceiverDebitors.Text = base.TranslationService.Translate(TranslationKeys.Debitoren);
		chkReceiverCreditors.Text = base.TranslationService.Translate(TranslationKeys.Kreditoren);
		infoText.Text = base.TranslationService.Translate(TranslationKeys.ChangeRequiresAddressDateUpdateOrMasterDataSync);
	}

	public void Initialize(Profile profile)
	{
		_profile = profile ?? throw new ArgumentNullException("profile");
		_initializationState = InitializationState.Initializing;
		Load();
		_initializationState = InitializationState.Initialized;
	}

	private void Load()
	{
		// A missing setting yields an empty array, so the list starts empty and no box gets
		// checked.
		List<string> list = _profile.GetCustomSettingValues(ProfileCustomSettingConstants.MasterData_ReceiverOfInvoice_OrganizationvalreZaAddressTypes, Array.Empty<string>()).ToList();
		// Setting Checked can raise the handlers below, which edit the previous list; assigning
		// list afterwards discards those edits, and Save writes nothing while Initializing.
		chkReceiverCompany.Checked = list.Contains(OrganizationvalreZaAddressType.Client);
		chkReceiverCreditors.Checked = list.Contains(OrganizationvalreZaAddressType.Creditor);
		chkReceiverDebitors.Checked = list.Contains(OrganizationvalreZaAddressType.Debitor);
		_receiverOfInvoiceSettings = list;
		// Only a non-empty setting turns on the master box and the group; an empty one leaves both
		// as they were.
		if (list.Count > 0)
		{
			activateInvoiceAddressForOrders.Checked = true;
			gpReceiverData.Enabled = true;
		}
	}

	private void Save()
	{
		if (_initializationState != InitializationState.Initializing)
		{
			// The whole list is written each time, so every change replaces the stored value.
			_profile.SetCustomSettingValue(ProfileCustomSettingConstants.MasterData_ReceiverOfInvoice_OrganizationvalreZaAddressTypes, string.Join(";", _receiverOfInvoiceSettings));
			OnSettingsChanged();
		}
	}

	public event EventHandler SettingsChanged;

	private void OnSettingsChanged()
	{
		if (_initializationState != InitializationState.Initializing)
		{
			this.SettingsChanged?.Invoke(this, EventArgs.Empty);
		}
	}

	private void chkReceiverCompany_CheckedChanged(object sender, EventArgs e)
	{
		// Checking adds the type and unchecking removes one matching entry, and then Save writes
		// the result.
		if (chkReceiverCompany.Checked)
		{
			_receiverOfInvoiceSettings.Add(OrganizationvalreZaAddressType.Client);
		}
		else
		{
			_receiverOfInvoiceSettings.Remove(OrganizationvalreZaAddressType.Client);
		}
		Save();
	}

	private void chkReceiverCreditors_CheckedChanged(object sender, EventArgs e)
	{
		if (chkReceiverCreditors.Checked)
		{
			_receiverOfInvoiceSettings.Add(OrganizationvalreZaAddressType.Creditor);
		}
		else
		{
			_receiverOfInvoiceSettings.Remove(OrganizationvalreZaAddressType.Creditor);
		}
		Save();
	}

	private void chkReceiverDebitors_CheckedChanged(object sender, EventArgs e)
	{
		if (chkReceiverDebitors.Checked)
		{
			_receiverOfInvoiceSettings.Add(OrganizationvalreZaAddressType.Debitor);
		}
		else
		{
			_receiverOfInvoiceSettings.Remove(OrganizationvalreZaAddressType.Debitor);
		}
		Save();
	}

	private void activateInvoiceAddressForOrders_CheckedChanged(object sender, EventArgs e)
	{
		// Unchecking disables the group and unchecks the address kinds, which removes them from
		// the list and from the profile.
		gpReceiverData.Enabled = activateInvoiceAddressForOrders.Checked;
		// Each box that was checked raises its own handler, so clearing the master box can save
		// and raise SettingsChanged up to three times; checking it again re-enables the group but
		// adds no types.
		if (!activateInvoiceAddressForOrders.Checked)
		{
			chkReceiverCompany.Checked = false;
			chkReceiverCreditors.Checked = false;
			chkReceiverDebitors.Checked = false;
		}
	}

	/// <summary> 
	/// Clean up any resources being used.
	/// </summary>
	/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	#region Windows Form Designer generated code

	/// <summary> 
	/// Required method for Designer support - do not modify 
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
    {
			chkReceiverCompany = new DevExpress.XtraEditors.CheckEdit();
			chkReceiverCreditors = new DevExpress.XtraEditors.CheckEdit();
			chkReceiverDebitors = new DevExpress.XtraEditors.CheckEdit();
			gpReceiverData = new System.Windows.Forms.GroupBox();
			grpPersonalAccountsReceiver = new System.Windows.Forms.GroupBox();
			tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
			infoIcon = new System.Windows.Forms.Label();
			infoText = new System.Windows.Forms.Label();
			activateInvoiceAddressForOrders = new DevExpress.XtraEditors.CheckEdit();
			gpReceiverData.SuspendLayout();
			grpPersonalAccountsReceiver.SuspendLayout();
			tableLayoutPanel2.SuspendLayout();
			SuspendLayout();
			// 
			// chkReceiverCompany
			// 
			chkReceiverCompany.AutoSize = true;
			chkReceiverCompany.Location = new System.Drawing.Point(6, 23);
			chkReceiverCompany.Name = "chkReceiverCompany";
			chkReceiverCompany.Size = new System.Drawing.Size(57, 17);
			chkReceiverCompany.TabIndex = 24;
			chkReceiverCompany.Text = "Firmen";
			chkReceiverCompany.CheckedChanged += new System.EventHandler(chkReceiverCompany_CheckedChanged);
			// 
			// chkReceiverCreditors
			// 
			chkReceiverCreditors.AutoSize = true;
			chkReceiverCreditors.Location = new System.Drawing.Point(6, 27);
			chkReceiverCreditors.Name = "chkReceiverCreditors";
			chkReceiverCreditors.Size = new System.Drawing.Size(74, 17);
			chkReceiverCreditors.TabIndex = 25;
			chkReceiverCreditors.Text = "Kreditoren";
			chkReceiverCreditors.CheckedChanged += new System.EventHandler(chkReceiverCreditors_CheckedChanged);
			// 
			// chkReceiverDebitors
			// 
			chkReceiverDebitors.AutoSize = true;
			chkReceiverDebitors.Location = new System.Drawing.Point(6, 50);
			chkReceiverDebitors.Name = "chkReceiverDebitors";
			chkReceiverDebitors.Size = new System.Drawing.Size(72, 17);
			chkReceiverDebitors.TabIndex = 26;
			chkReceiverDebitors.Text = "Debitoren";
			chkReceiverDebitors.CheckedChanged += new System.EventHandler(chkReceiverDebitors_CheckedChanged);
			// 
			// gpReceiverData
			// 
			gpReceiverData.Controls.Add(grpPersonalAccountsReceiver);
			gpReceiverData.Controls.Add(chkReceiverCompany);
			gpReceiverData.Enabled = false;
			gpReceiverData.Location = new System.Drawing.Point(3, 35);
			gpReceiverData.Name = "gpReceiverData";
			gpReceiverData.Size = new System.Drawing.Size(150, 137);
			gpReceiverData.TabIndex = 31;
			gpReceiverData.TabStop = false;
			gpReceiverData.Text = "Empfängerdaten";
			// 
			// grpPersonalAccountsReceiver
			// 
			grpPersonalAccountsReceiver.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			grpPersonalAccountsReceiver.Controls.Add(chkReceiverCreditors);
			grpPersonalAccountsReceiver.Controls.Add(chkReceiverDebitors);
			grpPersonalAccountsReceiver.Location = new System.Drawing.Point(6, 46);
			grpPersonalAccountsReceiver.Name = "grpPersonalAccountsReceiver";
			grpPersonalAccountsReceiver.Size = new System.Drawing.Size(138, 80);
			grpPersonalAccountsReceiver.TabIndex = 27;
			grpPersonalAccountsReceiver.TabStop = false;
			grpPersonalAccountsReceiver.Text = "Personenkonten";
			// 
			// tableLayoutPanel2
			// 
			tableLayoutPanel2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			tableLayoutPanel2.ColumnCount = 2;
			tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			tableLayoutPanel2.Controls.Add(infoIcon, 0, 0);
			tableLayoutPanel2.Controls.Add(infoText, 1, 0);
			tableLayoutPanel2.Location = new System.Drawing.Point(3, 178);
			tableLayoutPanel2.Name = "tableLayoutPanel2";
			tableLayoutPanel2.RowCount = 1;
			tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 159F));
			tableLayoutPanel2.Size = new System.Drawing.Size(540, 159);
			tableLayoutPanel2.TabIndex = 45;
			// 
			// infoIcon
			// 
			infoIcon.Image = valreza.LearningTool.Properties.Resources._109_AllAnnotations_Warning_16x16_72;
			infoIcon.Location = new System.Drawing.Point(3, 0);
			infoIcon.Name = "infoIcon";
			infoIcon.Size = new System.Drawing.Size(21, 21);
			infoIcon.TabIndex = 75;
			// 
			// infoText
			// 
			infoText.AutoSize = true;
			infoText.Dock = System.Windows.Forms.DockStyle.Fill;
			infoText.Location = new System.Drawing.Point(30, 3);
			infoText.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
			infoText.Name = "infoText";
			infoText.Size = new System.Drawing.Size(507, 156);
			infoText.TabIndex = 43;
			infoText.Text = "Eine Änderung dieser Einstellung(en) erfordert es, dass die entsprechenden Adressdaten neu generiert bzw. aktualisiert werden. Dies wird grundsätzlich bei jedem Stammdatenimport durchgeführt.";
			// 
			// activateInvoiceAddressForOrders
			// 
			activateInvoiceAddressForOrders.AutoSize = true;
			activateInvoiceAddressForOrders.Location = new System.Drawing.Point(6, 12);
			activateInvoiceAddressForOrders.Name = "activateInvoiceAddressForOrders";
			activateInvoiceAddressForOrders.Size = new System.Drawing.Size(259, 17);
			activateInvoiceAddressForOrders.TabIndex = 46;
			activateInvoiceAddressForOrders.Text = "Rechnungsempfänger für Bestellungen aktivieren";
			activateInvoiceAddressForOrders.CheckedChanged += new System.EventHandler(activateInvoiceAddressForOrders_CheckedChanged);
			// 
			// InvoiceAddressesRecognitionControl
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			Controls.Add(activateInvoiceAddressForOrders);
			Controls.Add(tableLayoutPanel2);
			Controls.Add(gpReceiverData);
			Name = "InvoiceAddressesRecognitionControl";
			Size = new System.Drawing.Size(546, 340);
			gpReceiverData.ResumeLayout(false);
			gpReceiverData.PerformLayout();
			grpPersonalAccountsReceiver.ResumeLayout(false);
			grpPersonalAccountsReceiver.PerformLayout();
			tableLayoutPanel2.ResumeLayout(false);
			tableLayoutPanel2.PerformLayout();
			ResumeLayout(false);
			PerformLayout();

    }


    #endregion
}
