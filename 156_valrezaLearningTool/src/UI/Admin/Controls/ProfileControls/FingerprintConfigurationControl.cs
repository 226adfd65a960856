/*
 * Edits a profile's vector fingerprint settings: a default parameter set loaded from a file, and a
 * flag for using parameters from the fingerprint when it has them. Initialize copies the profile's
 * values into the checkbox, the name label and _param. The Load button replaces _param only after
 * a file parses. ApplyChanges writes _param and the checkbox back into the profile, so changes
 * stay in the control until it is called after Initialize.
 */
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Fingerprints;
using valreza.CaptureThis.Common.Workflow;
using valreza.Learning.Domain.Entities.Fingerprints;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Licensing;
using valreza.Translation;
using valreza.VectorFingerprints.Services;
using Ninject;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace valreza.LearningTool.UI.Admin.Controls.ProfileControls;

public class FingerprintConfigurationControl : valreza.CaptureThis.Common.Presentation.ControlBase
{
	private Profile _profile;

	/// <summary>
	/// Pending default parameter set; it can differ from the profile's until ApplyChanges copies it
	/// over, and null means none is loaded.
	/// </summary>
	private DmsParametersV2 _param = null;

	private System.Windows.Forms.Panel panel1;

	private DevExpress.XtraEditors.SimpleButton btnLoad;

	private System.Windows.Forms.Label lbParamName;

	private System.Windows.Forms.Label label2;

	private DevExpress.XtraEditors.CheckEdit chkUseFromFpIfAvailable;

	private System.Windows.Forms.Label label1;

	private System.ComponentModel.IContainer components = null;

	/// <summary>
	/// Setting this replaces the pending set without updating the name label.
	/// </summary>
	public DmsParametersV2 Param
	{
		get
		{
			return _param;
		}
		set
		{
			_param = value;
		}
	}

	public Profile Profile
	{
		get
		{
			return _profile;
		}
		set
		{
			_profile = value;
		}
	}

	public FingerprintConfigurationControl()
	{
		InitializeComponent();
	}

	public void Initialize(Profile profile)
	{
		// A null profile only resets the display and clears _param; the previously stored _profile
		// stays in place.
		if (profile != null)
		{
			_profile = profile;
			// Creating the configuration here changes the profile itself, even if ApplyChanges is
			// never called.
			if (profile.VectorFingerprintConfig == null)
			{
				profile.VectorFingerprintConfig = new VectorFingerprintConfiguration();
			}
			chkUseFromFpIfAvailable.Checked = profile.VectorFingerprintConfig.UseParameterFromFingerprintIfAvailable;
			if (profile.VectorFingerprintConfig.DefaultParam != null)
			{
				lbParamName.Text = profile.VectorFingerprintConfig.DefaultParam.Name;
				_param = profile.VectorFingerprintConfig.DefaultParam;
			}
			else
			{
				lbParamName.Text = base.TranslationService.Translate(TranslationKeys.Keine_Parameter_geladen, "keine Parameter geladen");
				_param = null;
			}
		}
		else
		{
			chkUseFromFpIfAvailable.Checked = false;
			lbParamName.Text = base.TranslationService.Translate(TranslationKeys.Keine_Parameter_geladen, "keine Parameter geladen");
			_param = null;
		}
		Translate();
	}

	private void Translate()
	{
		base.TranslationService.Translate(label1);
		base.TranslationService.Translate(label2);
		base.TranslationService.Translate(lbParamName);
		base.TranslationService.Translate(chkUseFromFpIfAvailable);
		base.TranslationService.Translate(btnLoad);
	}

	public void ApplyChanges()
	{
		// Requires an earlier Initialize call with a non-null profile, because _profile is used
		// directly; the check covers only a missing configuration object.
		if (_profile.VectorFingerprintConfig == null)
		{
			_profile.VectorFingerprintConfig = new VectorFingerprintConfiguration();
		}
		// A null _param clears the default set stored in the profile.
		_profile.VectorFingerprintConfig.DefaultParam = _param;
		_profile.VectorFingerprintConfig.UseParameterFromFingerprintIfAvailable = chkUseFromFpIfAvailable.Checked;
	}

	private void btnLoad_Click(object sender, EventArgs e)
	{
		OpenFileDialog openFileDialog = new OpenFileDialog();
		openFileDialog.Filter = "Fingerprint Parameter | *.DMSPARAMV2";
		if (openFileDialog.ShowDialog() == DialogResult.OK)
		{
			DmsParametersV2 dmsParametersV = null;
			try
			{
				// Any exception from reading the file is caught below; _param and the label keep
				// their old values when loading fails or the dialog is cancelled.
				dmsParametersV = DmsVectorFingerprintV2Service.CreateDmsParametersV2(openFileDialog.FileName);
			}
			catch (Exception ex)
			{
				dmsParametersV = null;
				string text = base.TranslationService.Translate(TranslationKeys.Fehler_beim_laden_der_Parameter);
				// Exception details are added only when the DmsTraining feature is licensed;
				// otherwise the user sees only the translated summary.
				if (valreza.Licensing.Extensions.FeatureAvailable(valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<LearningSettings>().AvailableFeatures, Features.DmsTraining))
				{
					text = text + Environment.NewLine + Environment.NewLine + base.TranslationService.Translate(TranslationKeys.Fehlermeldung) + Environment.NewLine + ex.Message;
				}
				MessageBoxAdapter.Show(text, base.TranslationService.Translate(TranslationKeys.Fehler_beim_Laden), MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
			}
			// Only a successfully created set replaces the pending one, and its name is shown at
			// once.
			if (dmsParametersV != null)
			{
				_param = dmsParametersV;
				lbParamName.Text = _param.Name;
			}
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
			panel1 = new System.Windows.Forms.Panel();
			btnLoad = new DevExpress.XtraEditors.SimpleButton();
			lbParamName = new System.Windows.Forms.Label();
			label2 = new System.Windows.Forms.Label();
			chkUseFromFpIfAvailable = new DevExpress.XtraEditors.CheckEdit();
			label1 = new System.Windows.Forms.Label();
			panel1.SuspendLayout();
			SuspendLayout();
			// 
			// panel1
			// 
			panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			panel1.Controls.Add(btnLoad);
			panel1.Controls.Add(lbParamName);
			panel1.Controls.Add(label2);
			panel1.Controls.Add(chkUseFromFpIfAvailable);
			panel1.Controls.Add(label1);
			panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			panel1.Location = new System.Drawing.Point(0, 0);
			panel1.Name = "panel1";
			panel1.Size = new System.Drawing.Size(349, 289);
			panel1.TabIndex = 0;
			// 
			// btnLoad
			// 
			btnLoad.Location = new System.Drawing.Point(107, 89);
			btnLoad.Name = "btnLoad";
			btnLoad.Size = new System.Drawing.Size(102, 39);
			btnLoad.TabIndex = 4;
			btnLoad.Text = "Parameter laden";
			btnLoad.Click += new System.EventHandler(btnLoad_Click);
			// 
			// lbParamName
			// 
			lbParamName.AutoSize = true;
			lbParamName.Location = new System.Drawing.Point(115, 31);
			lbParamName.Name = "lbParamName";
			lbParamName.Size = new System.Drawing.Size(125, 13);
			lbParamName.TabIndex = 3;
			lbParamName.Text = "keine Parameter geladen";
			// 
			// label2
			// 
			label2.AutoSize = true;
			label2.Location = new System.Drawing.Point(20, 31);
			label2.Name = "label2";
			label2.Size = new System.Drawing.Size(89, 13);
			label2.TabIndex = 2;
			label2.Text = "Parameter-Name:";
			// 
			// chkUseFromFpIfAvailable
			// 
			chkUseFromFpIfAvailable.AutoSize = true;
			chkUseFromFpIfAvailable.Location = new System.Drawing.Point(23, 66);
			chkUseFromFpIfAvailable.Name = "chkUseFromFpIfAvailable";
			chkUseFromFpIfAvailable.Size = new System.Drawing.Size(280, 17);
			chkUseFromFpIfAvailable.TabIndex = 1;
			chkUseFromFpIfAvailable.Text = "Parameter aus Fingerprint verwenden, falls vorhanden";
			// 
			// label1
			// 
			label1.AutoSize = true;
			label1.Location = new System.Drawing.Point(4, 4);
			label1.Name = "label1";
			label1.Size = new System.Drawing.Size(121, 13);
			label1.TabIndex = 0;
			label1.Text = "Fingerprint Konfiguration";
			// 
			// FingerprintConfigurationControl
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			Controls.Add(panel1);
			Name = "FingerprintConfigurationControl";
			Size = new System.Drawing.Size(349, 289);
			panel1.ResumeLayout(false);
			panel1.PerformLayout();
			ResumeLayout(false);

    }


    #endregion
}
