/*
 * Shows a profile's settings as a group of checkbox controls on an admin tab, with translated
 * captions, and loads and saves them through a button bar. The host calls Initialize with a
 * profile, which hands that profile to each ICustomSettingControl child found by GetListOfControls
 * and then loads their values. Saving asks each child to save and then writes the profile back
 * through the profile service resolved from the IoC kernel, while cancel and refresh reload the
 * children. The explicit IControl members at the end pass straight through to the base Control.
 */
using valreza.AF.Common;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.WinForms.ProfileCustomSettings;
using valreza.Translation;
using Ninject;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;

namespace valreza.Jalretor.WebServiceClients.Configuration
{
	[Programmability("Dunkelschaltung")]
	public class DarkProcessingAdminControl : ControlBase, IAdminTab
	{
		/// <summary>
		/// Holds Initializing only while Initialize runs and Initialized once it has finished;
		/// before the first call it keeps the enum's default value.
		/// </summary>
		private InitializationState _initializationState;
		/// <summary>
		/// Set only by Initialize. Save hands this same instance to the profile service after the
		/// children have saved.
		/// </summary>
		private Learning.Domain.Entities.Profiles.Profile _profile;
		private ContentManagementControl contentManagementControl1;
		private CustomSettingCheckBoxControl _header_Trained;
		private CustomSettingCheckBoxControl _header_Accounts;
		private System.Windows.Forms.Label lblPositionData;
		private CustomSettingCheckBoxControl _header_CostCenter;
		private CustomSettingCheckBoxControl _lineItems_CostCenter;
		private CustomSettingCheckBoxControl _lineItems_Accounts;
		private System.Windows.Forms.Label lblheaderData;
		private CustomSettingCheckBoxControl _p14_Ok;
		/// <summary>
		/// Translate overwrites this with the translated text, and the setter lets the host replace
		/// it.
		/// </summary>
		private string _tabPageName = "Dunkelschaltung";
		private System.ComponentModel.IContainer components = null;

		#region Constructors

		public DarkProcessingAdminControl()
		{
			InitializeComponent();

			// The buttons are chosen and the captions translated only at run time, outside the
			// designer and outside Visual Studio.
			if (!DesignMode && !DebugTools.IsVisualStudio)
			{
				// These three actions are exactly the ones the click handler acts on.
				this.contentManagementControl1.ViewButtons(ContentManagementControl.Action.save | ContentManagementControl.Action.cancel | ContentManagementControl.Action.refresh);

				Translate();
			}
		}

		#endregion

		#region Public methodes

		public void Translate()
		{
			// Each caption is passed as both the lookup key and the fallback text, so the text set
			// in InitializeComponent serves as the key.
			this._tabPageName = TranslationService.Translate(this._tabPageName, this._tabPageName);

			_header_Accounts.Description = TranslationService.Translate(_header_Accounts.Description, _header_Accounts.Description);
			_header_Trained.Description = TranslationService.Translate(_header_Trained.Description, _header_Trained.Description);
			_header_CostCenter.Description = TranslationService.Translate(_header_CostCenter.Description, _header_CostCenter.Description);
			_lineItems_CostCenter.Description = TranslationService.Translate(_lineItems_CostCenter.Description, _lineItems_CostCenter.Description);
			_lineItems_Accounts.Description = TranslationService.Translate(_lineItems_Accounts.Description, _lineItems_Accounts.Description);
			lblheaderData.Text = TranslationService.Translate(lblheaderData.Text, lblheaderData.Text);

			// This checkbox uses a constant from TranslationKeys as its key instead, with its
			// current description as the fallback.
			var pk14Description = TranslationService.Translate(TranslationKeys.ACCOUNTING_DARKPROCESSING_P14, _p14_Ok.Description);
			this._p14_Ok.Description = pk14Description;
			lblPositionData.Text = TranslationService.Translate(lblPositionData.Text, lblPositionData.Text);

		}
		#endregion

		#region Private methodes

		private void contentManagementControl1_MenuButtonClicked(object sender, ContentManagementControl.MenuButtonClickedEventArgs e)
		{
			// Any other action matches no case and does nothing.
			switch (e.clickedButton)
			{
				case ContentManagementControl.Action.save:
					this.Save();
					break;

				case ContentManagementControl.Action.cancel:
				// Cancel and refresh both throw away unsaved edits by asking each child to load
				// its value again.
				case ContentManagementControl.Action.refresh:
					this.Load();
					break;
			}
		}

		private void Load()
		{
			foreach (ICustomSettingControl customSettingControl in this.GetListOfControls<ICustomSettingControl>())
			{
				customSettingControl.Load();
			}
		}

		private void Save()
		{
			// All children save first and the profile is written once afterwards, so one Update
			// carries every change.
			foreach (ICustomSettingControl customSettingControl in this.GetListOfControls<ICustomSettingControl>())
			{
				customSettingControl.Save();
			}

			// The service is looked up in the kernel on every save rather than stored in a field.
			IoC_Kernel.Kernel.Instance.Get<IProfileService>().Update(this._profile);
		}

		#endregion

		#region Polymorphic members
		public InitializationState InitializationState
		{
			get
			{
				return this._initializationState;
			}
		}

		public string TabPageName
		{
			get
			{
				return this._tabPageName;
			}
            set
			{
				this._tabPageName = value;
			}
		}

		public CustomTabVisibility CustomTabVisibility => CustomTabVisibility.ProfileAdmin;
		public void Initialize(Profile profile)
		{
			// A null profile is rejected before any state changes, so the tab keeps its previous
			// profile.
			if (profile == null) throw new ArgumentNullException("profile");

			this._initializationState = InitializationState.Initializing;
			this._profile = profile;

			// The children must receive the profile before Load runs, because Load asks each of
			// them to read its value.
			foreach (ICustomSettingControl customSettingControl in this.GetListOfControls<ICustomSettingControl>())
			{
				customSettingControl.Initialize(this._profile);
			}

			this.Load();

			this._initializationState = InitializationState.Initialized;
		}

		#endregion

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container only on an explicit dispose and then always lets the
            // base class clean up.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Builds the layout: a button bar docked at the top but created hidden and 10 pixels high,
        /// two bold underlined section labels, and checkboxes stacked beneath them, each with a
        /// KeyName and a German description that Translate later uses as its key.
        /// </summary>
        private void InitializeComponent()
        {
            this.contentManagementControl1 = new ContentManagementControl();
            this.lblPositionData = new System.Windows.Forms.Label();
            this._header_Accounts = new CustomSettingCheckBoxControl();
            this._header_Trained = new CustomSettingCheckBoxControl();
            this._header_CostCenter = new CustomSettingCheckBoxControl();
            this._lineItems_CostCenter = new CustomSettingCheckBoxControl();
            this._lineItems_Accounts = new CustomSettingCheckBoxControl();
            this.lblheaderData = new System.Windows.Forms.Label();
            this._p14_Ok = new CustomSettingCheckBoxControl();
            this.SuspendLayout();
            // 
            // contentManagementControl1
            // 
            this.contentManagementControl1.CancelEnabled = false;
            this.contentManagementControl1.CopyEnabled = false;
            this.contentManagementControl1.DeleteEnabled = false;
            this.contentManagementControl1.Dock = System.Windows.Forms.DockStyle.Top;
            this.contentManagementControl1.Location = new Point(0, 0);
            this.contentManagementControl1.Name = "contentManagementControl1";
            this.contentManagementControl1.NewEnabled = false;
            this.contentManagementControl1.ObjectName = "";
            this.contentManagementControl1.SaveEnabled = true;
            this.contentManagementControl1.Size = new Size(1037, 10);
            this.contentManagementControl1.TabIndex = 0;
            this.contentManagementControl1.Visible = false;
            this.contentManagementControl1.MenuButtonClicked += new ContentManagementControl.MenuButtonClickedEventHandler(this.contentManagementControl1_MenuButtonClicked);
            // 
            // lblPositionData
            // 
            this.lblPositionData.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPositionData.Location = new Point(4, 158);
            this.lblPositionData.Name = "lblPositionData";
            this.lblPositionData.Size = new Size(359, 23);
            this.lblPositionData.TabIndex = 9;
            this.lblPositionData.Text = "Positionsdaten";
            // 
            // _header_Accounts
            // 
            this._header_Accounts.AutoSize = true;
            this._header_Accounts.Description = "Sachkonten zu Endbeträgen vorhanden";
            this._header_Accounts.KeyName = "ACCOUNTING_DARKPROCESSING_HEADER_ACCOUNTS";
            this._header_Accounts.Location = new Point(4, 95);
            this._header_Accounts.Name = "_header_Accounts";
            this._header_Accounts.Size = new Size(359, 22);
            this._header_Accounts.TabIndex = 4;
            // 
            // _header_Trained
            // 
            this._header_Trained.AutoSize = true;
            this._header_Trained.Description = "Rechnungsdaten komplett trainiert";
            this._header_Trained.KeyName = "ACCOUNTING_DARKPROCESSING_HEADER_TRAINED";
            this._header_Trained.Location = new Point(4, 21);
            this._header_Trained.Name = "_header_Trained";
            this._header_Trained.Size = new Size(359, 22);
            this._header_Trained.TabIndex = 1;
            // 
            // _header_CostCenter
            // 
            this._header_CostCenter.AutoSize = true;
            this._header_CostCenter.Description = "Kostenstellen zu Endbeträgen vorhanden";
            this._header_CostCenter.KeyName = "ACCOUNTING_DARKPROCESSING_HEADER_COSTCENTRES";
            this._header_CostCenter.Location = new Point(4, 117);
            this._header_CostCenter.Name = "_header_CostCenter";
            this._header_CostCenter.Size = new Size(359, 22);
            this._header_CostCenter.TabIndex = 16;
            // 
            // _lineItems_CostCenter
            // 
            this._lineItems_CostCenter.AutoSize = true;
            this._lineItems_CostCenter.Description = "Einzelpositionen vollständig mit Kostenstellen";
            this._lineItems_CostCenter.KeyName = "ACCOUNTING_DARKPROCESSING_LINEITEMS_COSTCENTRES";
            this._lineItems_CostCenter.Location = new Point(7, 204);
            this._lineItems_CostCenter.Name = "_lineItems_CostCenter";
            this._lineItems_CostCenter.Size = new Size(359, 22);
            this._lineItems_CostCenter.TabIndex = 18;
            // 
            // _lineItems_Accounts
            // 
            this._lineItems_Accounts.AutoSize = true;
            this._lineItems_Accounts.Description = "Einzelpositionen vollständig mit Sachkonten";
            this._lineItems_Accounts.KeyName = "ACCOUNTING_DARKPROCESSING_LINEITEMS_ACCOUNTS";
            this._lineItems_Accounts.Location = new Point(7, 182);
            this._lineItems_Accounts.Name = "_lineItems_Accounts";
            this._lineItems_Accounts.Size = new Size(359, 22);
            this._lineItems_Accounts.TabIndex = 17;
            // 
            // lblheaderData
            // 
            this.lblheaderData.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblheaderData.Location = new Point(4, 70);
            this.lblheaderData.Name = "lblheaderData";
            this.lblheaderData.Size = new Size(359, 23);
            this.lblheaderData.TabIndex = 19;
            this.lblheaderData.Text = "Kopfdaten";
            // 
            // _p14_Ok
            // 
            this._p14_Ok.AutoSize = true;
            this._p14_Ok.Description = "Die Paragraph 14 Prüfung liefert keinen Fehler";
            this._p14_Ok.KeyName = "ACCOUNTING_DARKPROCESSING_P14";
            this._p14_Ok.Location = new Point(4, 45);
            this._p14_Ok.Name = "_p14_Ok";
            this._p14_Ok.Size = new Size(359, 22);
            this._p14_Ok.TabIndex = 20;
            // 
            // DarkProcessingAdminControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._p14_Ok);
            this.Controls.Add(this.lblheaderData);
            this.Controls.Add(this._lineItems_CostCenter);
            this.Controls.Add(this._lineItems_Accounts);
            this.Controls.Add(this._header_CostCenter);
            this.Controls.Add(this.lblPositionData);
            this.Controls.Add(this._header_Accounts);
            this.Controls.Add(this._header_Trained);
            this.Controls.Add(this.contentManagementControl1);
            this.Name = "DarkProcessingAdminControl";
            this.Size = new Size(1037, 590);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Each explicit IControl member reads or writes the matching base Control member, so the
        /// interface and the control always report the same values.
        /// </summary>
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
    }
}
