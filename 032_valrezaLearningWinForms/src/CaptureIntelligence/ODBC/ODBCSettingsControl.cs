/*
 * Lists all ODBC settings from IODBCSettingService in a list box and shows the selected one in an
 * ODBCSettingControl for editing. The ContentManagementControl buttons trigger create, copy, save,
 * cancel and delete; each calls the service and then LoadData, which rebinds the list from GetAll.
 * Selection changes call UpdateControls, which passes the selected setting to the editor and
 * enables delete, copy and save only while one is selected. While DebugTools.IsVisualStudio is
 * true, nothing is loaded at Load.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation;
using valreza.CaptureIntelligence.Services;
using valreza.CaptureIntelligence.Services.ODBC;
using valreza.Learning.Domain.Entities.CI.ODBC;

namespace valreza.Learning.WinForms.CaptureIntelligence.ODBC
{
    public partial class ODBCSettingsControl : valreza.CaptureThis.Common.Presentation.ControlBase
    {
        public ODBCSettingsControl()
        {
            InitializeComponent();
        }

        private void odbcSettingsListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateControls();
        }

        private void UpdateControls()
        {
            // With nothing selected, the editor is given null, which clears its boxes, and is then
            // hidden.
            bool odbcSettingSelected = SelectedODBCSetting != null;
            _odbcSettingControl.ODBCSetting = SelectedODBCSetting;
            _odbcSettingControl.Visible = odbcSettingSelected;

            contentManagementControl1.DeleteEnabled = odbcSettingSelected;
            contentManagementControl1.CopyEnabled = odbcSettingSelected;
            contentManagementControl1.SaveEnabled = odbcSettingSelected;
        }

        /// <summary>
        /// The ODBCSetting that is selected within the list box
        /// </summary>
        private ODBCSetting SelectedODBCSetting
        {
            get { return odbcSettingsListBox.SelectedItem as ODBCSetting; }
        }

        private void Save()
        {
            // Reading the editor's property first copies the typed text into the setting, so
            // Update stores the edited values.
            var odbcSetting = _odbcSettingControl.ODBCSetting;
            if (odbcSetting != null)
            {
                var service = Kernel.Instance.Get<IODBCSettingService>();
                service.Update(odbcSetting);
            }

            LoadData();
        }

        private void contentManagementControl1_MenuButtonClicked(object sender, ContentManagementControl.MenuButtonClickedEventArgs e)
        {
            try
            {
                // Any exception from an action, including the NotImplementedException for an
                // unknown button, is passed to the IExceptionHandler resolved from the kernel
                // rather than leaving the event handler.
                switch (e.clickedButton)
                {
                    case ContentManagementControl.Action.createNew:
                        CreateNew();
                        break;
                    case ContentManagementControl.Action.copy:
                        Copy();
                        break;
                    case ContentManagementControl.Action.save:
                        Save();
                        break;
                    case ContentManagementControl.Action.cancel:
                        Cancel();
                        break;
                    case ContentManagementControl.Action.delete:
                        Delete();
                        break;
                    default:
                        throw new NotImplementedException("Dieser Button wurde noch nicht implementiert");
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void HandleException(Exception ex)
        {
            Kernel.Instance.Get<IExceptionHandler>().HandleException(ex);
        }

        private void Delete()
        {
            if (SelectedODBCSetting != null)
            {
                ODBCSettingService.Delete(SelectedODBCSetting);
            }
            LoadData();
        }

        private void Cancel()
        {
            // Clearing the selection and reloading never reads the editor's property, so text
            // typed since the last save is not written into the setting.
            odbcSettingsListBox.SelectedItem = null;
            LoadData();
        }

        private void Copy()
        {
            // Copy is enabled only while a setting is selected; the clone's Id is set to -1 in
            // place of the source's Id before it is inserted.
            var odbcSetting = (ODBCSetting)SelectedODBCSetting.Clone();
            odbcSetting.Id = -1;
            ODBCSettingService.Insert(odbcSetting);
            LoadData();
        }

        private void CreateNew()
        {
            var odbcSetting = new ODBCSetting() { ConnectionString = "Undefined", Description = "Beschreibung" };
            ODBCSettingService.Insert(odbcSetting);
            LoadData();
        }

        private void ODBCSettingsControl_Load(object sender, EventArgs e)
        {
            if(!DebugTools.IsVisualStudio) LoadData();
        }

        /// <summary>
        /// The <see cref="IODBCSettingService"/>
        /// </summary>
        public IODBCSettingService ODBCSettingService
        {
            get {
                // Returns null while IsVisualStudio is true; otherwise it resolves the service
                // from the kernel on first use and caches it in _odbcSettingService.
                if (DebugTools.IsVisualStudio) return null;
                else return _odbcSettingService ?? (_odbcSettingService = Kernel.Instance.Get<IODBCSettingService>()); }
        }
        private IODBCSettingService _odbcSettingService;

        private void LoadData()
        {
            IList<ODBCSetting> odbcSettings = ODBCSettingService.GetAll();

            odbcSettingsListBox.DataSource = odbcSettings;

            // An empty list has no selection to change, so UpdateControls is called directly to
            // clear and hide the editor and disable the buttons.
            if (odbcSettings.Count == 0) UpdateControls();
        }
    }
}
