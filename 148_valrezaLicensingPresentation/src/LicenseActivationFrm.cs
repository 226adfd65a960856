/*
 * Windows Forms dialog that hosts a QLM web activation control and reports a successful activation
 * to its caller. The constructor builds the designer layout and then replaces the control's
 * placeholder product, version and key values with those from the settings object. When the
 * control reports activation, the form sets DialogResult to OK, raises KeyObject with the key and
 * computer values the control holds, and closes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using QlmLicenseLib;
using QlmControls;
using valreza.Data;

namespace valreza.Licensing.Presentation
{
	/// <summary>
	/// Summary description for LicenseActivationFrm.
	/// </summary>
	public class LicenseActivationFrm : valreza.CaptureThis.Common.Presentation.FormBaseWithServices
	{
		private QlmWebBasicActivationControl qlmWebBasicActivationControl1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public LicenseActivationFrm(LicenseInitializationSettings settings)
		{
			// A null settings object throws before any control is created.
			if (settings == null) throw new ArgumentNullException("settings");

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// These assignments must follow InitializeComponent, which creates the control and
			// fills it with the designer defaults they overwrite.
			qlmWebBasicActivationControl1.QlmWebServiceUrl = QLM.LicenseValidator.QlmWebServiceUrl;
			qlmWebBasicActivationControl1.QlmMajorVersion = settings.MajorVersion;
			qlmWebBasicActivationControl1.QlmMinorVersion = settings.MinorVersion;
			qlmWebBasicActivationControl1.QlmPublicKey = settings.PublicKey;
			qlmWebBasicActivationControl1.QlmWebCommunicationEncryptionKey = settings.CommunicationKey;
			qlmWebBasicActivationControl1.QlmEncryptionKey = settings.EncryptionKey;
			qlmWebBasicActivationControl1.QlmGUID = settings.PersistenceKey;
			qlmWebBasicActivationControl1.QlmProductName = settings.Product;
			qlmWebBasicActivationControl1.QlmProductID = settings.ProductId;
		}

		#region KeyObject
		/// <summary>
		/// Carries the three strings read from the activation control at the moment of activation.
		/// </summary>
		public class KeyObjectEventArgs : System.EventArgs
		{
			private string arg1;
			public string ActivationKey {
				get { return arg1;}
				set { arg1 = value;}
			}

			private string _computerKey;
			public string ComputerKey {
				get { return _computerKey; }
				set { _computerKey = value; }
			}

			private string _computerID;
			public string ComputerID {
				get { return _computerID; }
				set { _computerID = value; }
			}
		}

		public delegate void KeyObjectEventHandler(object sender, KeyObjectEventArgs e);
		public event KeyObjectEventHandler KeyObject;

		/// <summary>
		/// Nothing is raised when no handler is attached.
		/// </summary>
		private void OnKeyObject(string ActivationKey, string ComputerKey, string ComputerID)
		{
			if (KeyObject!=null)
			{
				KeyObjectEventArgs e = new KeyObjectEventArgs();
				e.ActivationKey = ActivationKey;
				e.ComputerKey = ComputerKey;
				e.ComputerID = ComputerID;
				KeyObject(this, e);
			}
		}
		#endregion

		#region control
		private void qlmWebBasicActivationControl1_QlmActivate(ELicenseStatus status, string message)
		{
			// Setting OK first lets a caller of ShowDialog see success, and handlers run before
			// Close while the form is still open.
			this.DialogResult = DialogResult.OK;
			OnKeyObject(qlmWebBasicActivationControl1.QlmActivationKey, qlmWebBasicActivationControl1.QlmComputerKey, qlmWebBasicActivationControl1.QlmComputerID);
			this.Close();
		}
		#endregion


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The components container is disposed only on an explicit Dispose, never from a
			// finalizer.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LicenseActivationFrm));
			this.qlmWebBasicActivationControl1 = new QlmControls.QlmWebBasicActivationControl();
			this.SuspendLayout();
			//
			// qlmWebBasicActivationControl1
			//
			this.qlmWebBasicActivationControl1.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(205)), ((System.Byte)(228)), ((System.Byte)(255)));
			this.qlmWebBasicActivationControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.qlmWebBasicActivationControl1.Location = new System.Drawing.Point(0, 0);
			this.qlmWebBasicActivationControl1.Name = "qlmWebBasicActivationControl1";
			this.qlmWebBasicActivationControl1.QlmActivationKey = "";
			this.qlmWebBasicActivationControl1.QlmCloseButtonVisible = true;
			this.qlmWebBasicActivationControl1.QlmComputerID = "";
			this.qlmWebBasicActivationControl1.QlmComputerKey = "";
			this.qlmWebBasicActivationControl1.QlmEncryptionKey = "DemoKey";
			this.qlmWebBasicActivationControl1.QlmEvaluationHaveKeyRadioButtonText = "I have a license key";
			this.qlmWebBasicActivationControl1.QlmEvaluationLicenseKey = "";
			this.qlmWebBasicActivationControl1.QlmEvaluationTrialChecked = false;
			this.qlmWebBasicActivationControl1.QlmEvaluationTrialHelpText = "";
			this.qlmWebBasicActivationControl1.QlmEvaluationTrialRadioButtonText = "I want to evaluate the software";
			this.qlmWebBasicActivationControl1.QlmEvaluationVisible = false;
			this.qlmWebBasicActivationControl1.QlmFormBackColor = System.Drawing.Color.LightGray;
			this.qlmWebBasicActivationControl1.QlmFormBackColor2 = System.Drawing.Color.WhiteSmoke;
			this.qlmWebBasicActivationControl1.QlmGUID = "{00000000-0000-0000-0000-000000000000}";
			this.qlmWebBasicActivationControl1.QlmHeaderBackColor = System.Drawing.Color.Silver;
			this.qlmWebBasicActivationControl1.QlmHeaderBackColor2 = System.Drawing.Color.White;
			this.qlmWebBasicActivationControl1.QlmLicenseType = QlmControls.QlmBaseControl.LicenseType.LicenseFiles;
			this.qlmWebBasicActivationControl1.QlmLogoFont = new System.Drawing.Font("Calibri", 13F);
			this.qlmWebBasicActivationControl1.QlmLogoImage = ((System.Drawing.Image)(resources.GetObject("qlmWebBasicActivationControl1.QlmLogoImage")));
			this.qlmWebBasicActivationControl1.QlmLogoText = "VALREZA License Activation";
			this.qlmWebBasicActivationControl1.QlmMajorVersion = 2;
			this.qlmWebBasicActivationControl1.QlmMinorVersion = 1;
			this.qlmWebBasicActivationControl1.QlmProductID = 1;
			this.qlmWebBasicActivationControl1.QlmProductName = "CaptureThis";
			this.qlmWebBasicActivationControl1.QlmProxyButtonVisible = true;
			this.qlmWebBasicActivationControl1.QlmPublicKey = "YOUR_PUBLIC_KEY";
			this.qlmWebBasicActivationControl1.QlmStoreKeysLocation = QlmLicenseLib.EStoreKeysTo.RegistryMachine;
			this.qlmWebBasicActivationControl1.QlmStoreKeysOptions = QlmLicenseLib.EStoreKeysOptions.Overwrite;
			this.qlmWebBasicActivationControl1.QlmValidateCertificate = true;
			this.qlmWebBasicActivationControl1.QlmVersion = "5.0.00";
			this.qlmWebBasicActivationControl1.QlmWebCommunicationEncryptionKey = "YOUR_COMMUNICATION_KEY";
			this.qlmWebBasicActivationControl1.QlmWebServiceUrl = QLM.LicenseValidator.QlmWebServiceUrl;
			this.qlmWebBasicActivationControl1.Size = new System.Drawing.Size(523, 414);
			this.qlmWebBasicActivationControl1.TabIndex = 0;
			this.qlmWebBasicActivationControl1.QlmClose += new QlmControls.QlmWebBasicActivationControl.QlmCloseHandler(this.qlmWebBasicActivationControl1_QlmClose_1);
			this.qlmWebBasicActivationControl1.QlmActivate += new QlmControls.QlmWebBasicActivationControl.QlmActivateHandler(this.qlmWebBasicActivationControl1_QlmActivate);
			//
			// LicenseActivationFrm
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(205)), ((System.Byte)(228)), ((System.Byte)(255)));
			this.ClientSize = new System.Drawing.Size(523, 414);
			this.Controls.Add(this.qlmWebBasicActivationControl1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "LicenseActivationFrm";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Text = "Lizenz Aktivierung";
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Closes the form without setting DialogResult to OK and without raising KeyObject.
		/// </summary>
		private void qlmWebBasicActivationControl1_QlmClose_1()
		{
			this.Close();
		}

	}
}
