/*
 * Runs a line-item quality check over a folder and shows the outcome on three tabs. The run button
 * builds a new manager, gives it the config from the settings tab, checks that config and runs the
 * check on its input folder. It then hands the manager to the settings tab, the count control and
 * the detail control. The sort button copies the files a run marked correct into a chosen folder,
 * with one subfolder per checked directory.
 */
using valreza.LineItemQs.Manager;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using valreza.AF.Common.Extensions;
using valreza.Learning.Domain.ValueObjects.Profiles;
using valreza.CaptureThis.Common.Presentation;
using valreza.AF.Presentation.Forms;
using valreza.QualityAssurance.LineItems.Manager;

namespace valreza.LineItemQs
{
    public partial class LineItemQsControl : ControlBase
    {

        private LineItemQsManager _currentManager = null;
        /// <summary>
        /// Setting a manager also caches its config; setting null keeps whatever config was cached
        /// before.
        /// </summary>
        public LineItemQsManager CurrentManager
        {
            get { return _currentManager; }
            set
            {
                _currentManager = value;
                if(_currentManager != null)
                {
                    _currentLineItemConfig = _currentManager.LineItemConfig;
                }
            }
        }

        /// <summary>
        /// Config that CheckConfig validates and whose InputDir the run uses.
        /// </summary>
        private LineItemConfig _currentLineItemConfig = null;
        public LineItemQsControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Needs CurrentManager set; the detail control gets the manager before its own
        /// InitializeControls call.
        /// </summary>
        private void InitializeControls()
        {
            qsCountControlComplete.QsResult = CurrentManager.QsResult;
            lineItemQsDetailControl1.CurrentManager = CurrentManager;
            lineItemQsDetailControl1.InitializeControls();
        }


        /// <summary>
        /// A missing config throws here, so the run stops before RunQsForFolder and the message
        /// appears in the click handler's message box.
        /// </summary>
        private void CheckConfig()
        {
            if (_currentLineItemConfig == null)
            {
                throw new Exception("Konfiguration fehlerhaft oder nicht vorhanden");
            }
            _currentLineItemConfig.Check();
        }

        private void btnRunQs_Click(object sender, EventArgs e)
        {
            try
            {
                
                // The config is read fresh from the settings tab on every run, after the new
                // manager, whose setter takes over the manager's (still empty) config.
                CurrentManager = new LineItemQsManager();
                _currentLineItemConfig = lineItemQsConfiguration1.LineItemConfig;
                CurrentManager.LineItemConfig = _currentLineItemConfig;
                CurrentManager.TableQs = new InvoiceTableQs();
                CurrentManager.TableCreator = new DBTableCreator();
                

                CurrentManager.CreateCeGoldenFileConfig(); 

                CheckConfig();
                

                CurrentManager.RunQsForFolder(_currentLineItemConfig.InputDir );
                // The settings tab and the result controls receive the manager only after the run
                // returns without throwing.
                lineItemQsConfiguration1.Manager = CurrentManager;

                InitializeControls();
            }
            catch(Exception ex)
            {
                // CurrentManager has already been replaced by this point, so after a failed run
                // the sort button works on that new manager.
                MessageBoxAdapter.Show(ex.Message);
            }
            
             
        }

        private void btnSortOutGood_Click(object sender, EventArgs e)
        {
            int count = 0;
            if (CurrentManager == null)
            {
                MessageBoxAdapter.Show("Bitte QS starten oder laden.");
                return;
            }
            var fld = new FolderBrowserDialog();
            if (fld.ShowDialog()==DialogResult.OK)
            {
                var result = CurrentManager.QsResult;
                foreach (KeyValuePair<string, LineItemQsResult> directoryResult in result.DirectoryResults)
                {
                    // Directory results with null or empty CorrectFiles are skipped, so no
                    // subfolder is created for them.
                    if (directoryResult.Value.CorrectFiles != null && directoryResult.Value.CorrectFiles.Count > 0)
                    {
                        count += directoryResult.Value.CorrectFiles.Count;
   
                        // The target is the selected path plus the result's Folder, e.g. D:\Out
                        // and Batch1 give D:\Out\Batch1.
                        if (!Directory.Exists(fld.SelectedPath + "\\" + directoryResult.Value.Folder))
                        {
                            Directory.CreateDirectory(fld.SelectedPath + "\\" + directoryResult.Value.Folder);
                        }
                        foreach (var file in directoryResult.Value.CorrectFiles)
                        {
                            CoreExtensions.CopyFilesTo(file, fld.SelectedPath + "\\" + directoryResult.Value.Folder, true, true);
                        }
                            
                }
                }
                // Shown whenever a folder was picked, even if no directory had correct files.
                MessageBoxAdapter.Show("Alle fertig kopiert.");
            }
        }
    }
}
