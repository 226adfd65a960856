/*
 * An admin tab, shown to super users, that displays and manages an HTML system report. On load it
 * shows the report stored in app settings under the key "_HtmlSystemReport_". The create button
 * builds a fresh report from the config edited in the property grid. The export button saves the
 * report to a file the user chooses, and the open button writes it to the temp Reports folder and
 * launches it. Every display path goes through the Html property, whose setter updates the browser
 * and its visibility. Export and open first build a report when the browser is empty.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Presentation.SplashScreen;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.App;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.SystemReport.Domain;
using valreza.Translation;
using valreza.Translation.Service;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation;
using valreza.SystemReport.Services;
using valreza.CaptureThis.Common.Extensions;

namespace valreza.SystemReport.UI
{
    [Programmability("System-Report", 199)]
    public class SystemReportAdminUserControl : ControlBaseWithServices, IAdminTab, ICustomTab
    {
        /// <summary>
        /// Set by Initialize and read by CreateReport and both file buttons through DisplayName, so
        /// Initialize must be called before any button is used.
        /// </summary>
        private Profile _profile;


        private string _html;
        /// <summary>
        /// Created on first use and then reused, so edits made in the property grid carry over to
        /// every later report build.
        /// </summary>
        private HtmlSystemReportConfig _htmlSystemReportConfig;

        public SystemReportAdminUserControl()
        {
            InitializeComponent();

            // Runs after InitializeComponent because configPropertyGrid only exists from that
            // point; the call puts the config into the grid straight away.
            HtmlSystemReportConfig config = GetHtmlSystemReportConfig();
        }

        public string TabPageName => "System-Report";

        public CustomTabVisibility CustomTabVisibility => CustomTabVisibility.SuperUser;

        public void Initialize(Profile profile)
        {
            _profile = profile;
        }

        public void Translate()
        {
        }

        private void SystemReportAdminUserControl_VisibleChanged(object sender, EventArgs e)
        {
        }
        private void SystemReportAdminUserControl_Load(object sender, EventArgs e)
        {
            try
            {
                ShowReportInHtmlControl();
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        }

        public string Html
        {
            get
            {
                // When nothing has been assigned yet, falls back to whatever document the browser
                // currently holds.
                if (string.IsNullOrWhiteSpace(_html))
                {
                    _html = webBrowserControl.DocumentText;
                }

                return _html;
            }
            set
            {
                _html = value;
                webBrowserControl.DocumentText = _html;
                // The browser stays hidden while there is no report text, which also happens when
                // no stored report is found on load.
                webBrowserControl.Visible = !string.IsNullOrWhiteSpace(_html);
            }
        }

        private void ShowReportInHtmlControl()
        {
            var appSettingsService = IoC_Kernel.Kernel.Instance.Get<IAppSettingsService>();
            // Only the first entry with this key is used; if none exists, appSetting is null and
            // Html becomes null.
            AppSetting appSetting = appSettingsService.GetSettings().AppSettingsList.FirstOrDefault(x => x.Key == "_HtmlSystemReport_");
            Html = appSetting?.Value;
        }

        private void createReportButton_Click(object sender, EventArgs e)
        {
            try
            {
                CreateReport();

            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        }

        /// <summary>
        /// Exceptions from path building or report creation go up to the calling click handler,
        /// which passes them to HandleException, while the finally block still closes the splash
        /// screen.
        /// </summary>
        private void CreateReport()
        {
            try
            {
                var sw = new Stopwatch();
                sw.Start();

                var dirPath = CaptureThisPathHelper.GetFullTempDirPath("Reports");
                // Spaces become underscores and special characters are stripped here. The export
                // and open handlers instead put the raw DisplayName into their file names.
                string profileName = _profile.DisplayName.Replace(" ", "_").RemoveSpecialCharsAndWhitespaces();
                string fileName = $"Report_{profileName}_{DateTime.Now.ToStringByDefaultLogFormat()}.html";
                string fullPath = System.IO.Path.Combine(dirPath, fileName);

                ITranslationService translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
                string bitteWarten = translationService.Translate(TranslationKeys.Bitte_warten_Sie_einen_Moment);
                // The splash screen is shown before the factory call, which runs on the UI thread
                // until the report is finished.
                LoadingSplashScreen.ShowSplashScreen();
                LoadingSplashScreen.SetStatus(bitteWarten);

                // Returns the shared config, so the FileName set on the next line stays on the
                // instance the grid displays.
                HtmlSystemReportConfig config = GetHtmlSystemReportConfig();
                config.FileName = fullPath;
                var htmlSystemReportFactory = new HtmlSystemReportFactory();
                var html = htmlSystemReportFactory.Create(config);
                
                // The timer is stopped before the browser is updated, so the reported time covers
                // only path setup and report creation.
                sw.Stop();

                Html = html;

                var ts = IoC_Kernel.Kernel.Instance.Get<ILearningToolSession>();
                ts.ShowMessage($"Report in {sw.Elapsed.ConvertToHumanReadableTimeDuration()} erstellt",
                    showStayOnTop: false, useLogger: false);

            }
            finally
            {
                LoadingSplashScreen.CloseForm(false);
            }
        }

        /// <summary>
        /// Creates the config the first time, then rebinds the grid to the same instance on every
        /// call and returns it through the grid's SelectedObject.
        /// </summary>
        private HtmlSystemReportConfig GetHtmlSystemReportConfig()
        {
            if (_htmlSystemReportConfig == null)
            {
                _htmlSystemReportConfig = new HtmlSystemReportConfig
                {
                    SaveToAppSettings = true
                };



            }

            configPropertyGrid.SelectedObject = _htmlSystemReportConfig;
            return configPropertyGrid.SelectedObject as HtmlSystemReportConfig;
        }


       
        #region Related to TabPage Dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
        private  DevExpress.XtraEditors.SimpleButton createReportButton;
        private System.Windows.Forms.WebBrowser webBrowserControl;
        private DevExpress.XtraEditors.SimpleButton saveReportButton;
        private System.Windows.Forms.PropertyGrid configPropertyGrid;
        private DevExpress.XtraEditors.SimpleButton openReportButton;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Places the three buttons in a top flow panel and a split container below it, with the
        /// config grid on the left and the initially hidden browser on the right.
        /// </summary>
        private void InitializeComponent()
        {
            this.createReportButton = new DevExpress.XtraEditors.SimpleButton();
            this.webBrowserControl = new System.Windows.Forms.WebBrowser();
            this.saveReportButton = new DevExpress.XtraEditors.SimpleButton();
            this.configPropertyGrid = new System.Windows.Forms.PropertyGrid();
            this.openReportButton = new DevExpress.XtraEditors.SimpleButton();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // createReportButton
            // 
            this.createReportButton.Location = new System.Drawing.Point(3, 3);
            this.createReportButton.Name = "createReportButton";
            this.createReportButton.Size = new System.Drawing.Size(180, 37);
            this.createReportButton.TabIndex = 0;
            this.createReportButton.Text = "Report erstellen / aktualisieren";
            this.createReportButton.Click += new System.EventHandler(this.createReportButton_Click);
            // 
            // webBrowserControl
            // 
            this.webBrowserControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowserControl.Location = new System.Drawing.Point(0, 0);
            this.webBrowserControl.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowserControl.Name = "webBrowserControl";
            this.webBrowserControl.Size = new System.Drawing.Size(780, 674);
            this.webBrowserControl.TabIndex = 1;
            this.webBrowserControl.Visible = false;
            // 
            // saveReportButton
            // 
            this.saveReportButton.Location = new System.Drawing.Point(189, 3);
            this.saveReportButton.Name = "saveReportButton";
            this.saveReportButton.Size = new System.Drawing.Size(180, 37);
            this.saveReportButton.TabIndex = 2;
            this.saveReportButton.Text = "Report exportieren";
            this.saveReportButton.Click += new System.EventHandler(this.saveReportButton_Click);
            // 
            // configPropertyGrid
            // 
            this.configPropertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.configPropertyGrid.Location = new System.Drawing.Point(0, 0);
            this.configPropertyGrid.Name = "configPropertyGrid";
            this.configPropertyGrid.Size = new System.Drawing.Size(389, 674);
            this.configPropertyGrid.TabIndex = 22;
            // 
            // openReportButton
            // 
            this.openReportButton.Location = new System.Drawing.Point(375, 3);
            this.openReportButton.Name = "openReportButton";
            this.openReportButton.Size = new System.Drawing.Size(192, 37);
            this.openReportButton.TabIndex = 23;
            this.openReportButton.Text = "Report im Standard Browser öffnen";
            this.openReportButton.Click += new System.EventHandler(this.openReportButton_Click);
            // 
            // splitContainer1
            // 
            this.splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 48);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.configPropertyGrid);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.webBrowserControl);
            this.splitContainer1.Size = new System.Drawing.Size(1181, 678);
            this.splitContainer1.SplitterDistance = 393;
            this.splitContainer1.TabIndex = 24;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.createReportButton);
            this.flowLayoutPanel1.Controls.Add(this.saveReportButton);
            this.flowLayoutPanel1.Controls.Add(this.openReportButton);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(1181, 48);
            this.flowLayoutPanel1.TabIndex = 25;
            // 
            // SystemReportAdminUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Name = "SystemReportAdminUserControl";
            this.Size = new System.Drawing.Size(1181, 726);
            this.Load += new System.EventHandler(this.SystemReportAdminUserControl_Load);
            this.VisibleChanged += new System.EventHandler(this.SystemReportAdminUserControl_VisibleChanged);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private void saveReportButton_Click(object sender, EventArgs e)
        {
            try
            {
                // The check reads the browser's DocumentText, not _html, so an empty browser
                // triggers a build even when _html holds text.
                if (string.IsNullOrWhiteSpace(webBrowserControl.DocumentText))
                {
                    CreateReport();
                }
                var path = GetDirPath();
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.Filter = "HTML files|*.HTML|All Files (*.*)|*.*";
                saveFileDialog.FilterIndex = 0;
                string fileName = $"Report_{_profile.DisplayName}_{DateTime.Now.ToStringByDefaultLogFormat()}.html";
                // The suggested file name combines the directory from GetDirPath with the profile
                // name and a timestamp; RestoreDirectory returns the working directory to where it
                // was after the dialog closes.
                saveFileDialog.FileName = System.IO.Path.Combine(path, fileName);
                saveFileDialog.InitialDirectory = path;
                saveFileDialog.RestoreDirectory = true;
                DialogResult dialogResult = saveFileDialog.ShowDialog();
                if (dialogResult == DialogResult.OK)
                {
                    string filePath = saveFileDialog.FileName;
                    // Writes the Html property, which can fall back to the browser's current
                    // document.
                    System.IO.File.WriteAllText(filePath, Html);
                    var ts = IoC_Kernel.Kernel.Instance.Get<ILearningToolSession>();
                    string message = $"Saved in {filePath}";
                    ts.ShowMessage(message, showStayOnTop: false, useLogger: false);
                }
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        }

        /// <summary>
        /// Defaults to the desktop and uses the application root only when that directory exists
        /// and does not begin with a backslash, so a root such as \\server\share falls back to the
        /// desktop.
        /// </summary>
        private static string GetDirPath()
        {
            string path = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            var root = CaptureThisPathHelper.GetRootDir();
            if (System.IO.Directory.Exists(root) && !root.StartsWith(@"\"))
            {
                path = root;
            }

            return path;
        }

        private void openReportButton_Click(object sender, EventArgs e)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(webBrowserControl.DocumentText))
                {
                    CreateReport();
                }

                var dirPath = CaptureThisPathHelper.GetFullTempDirPath("Reports");
                // A new timestamped file is written on every click, so repeated opens leave
                // separate copies in the temp Reports folder.
                string fileName = $"Report_{_profile.DisplayName}_{DateTime.Now.ToStringByDefaultLogFormat()}.html";
                string fullPath = System.IO.Path.Combine(dirPath, fileName);
                System.IO.File.WriteAllText(fullPath, Html);
                // Hands the written file to Process.Start so that the system's associated program
                // opens it.
                Process.Start(fullPath);
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        }
    }
}
