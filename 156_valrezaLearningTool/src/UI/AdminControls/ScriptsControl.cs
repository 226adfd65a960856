/*
 * Lists the script objects of the script service, adds files chosen in a dialog as scripts,
 * deletes the selected script, and calls UpdateScriptAtClient for the chosen profile. Initialize
 * stores the working object and binds the list; Add and Delete call it again with the same object
 * so the list shows the service's current scripts. Errors go to HandleException.
 */
using System;
using System.Windows.Forms;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Recognition;
using Ninject;

namespace valreza.LearningTool.UI.Admin.Controls
{
    /// <summary>
    /// The admin tab "Skripte": the script files stored in the database (<see cref="IScriptService"/>);
    /// a script file is uploaded or deleted, and the chosen profile's scripts are fetched anew.
    /// </summary>
    public class ScriptsControl : ControlBase
    {
        private readonly ListBox lstScripts = new ListBox { Dock = DockStyle.Fill, DisplayMember = nameof(Script.Name) };
        private readonly FlowLayoutPanel buttonPanel = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
        private readonly Button btnAdd = new Button { Text = "Hinzufügen", AutoSize = true };
        private readonly Button btnDelete = new Button { Text = "Löschen", AutoSize = true };
        private readonly Button btnUpdate = new Button { Text = "Skripte aktualisieren", AutoSize = true };
        /// <summary>
        /// Set by Initialize and reused by the reload after Add and Delete and by the update
        /// button; while it is null, the update button does nothing.
        /// </summary>
        private WorkingObject _workingObject;

        public ScriptsControl()
        {
            buttonPanel.Controls.AddRange(new Control[] { btnAdd, btnDelete, btnUpdate });
            Controls.Add(lstScripts);
            Controls.Add(buttonPanel);
            btnAdd.Click += BtnAdd_Click;
            btnDelete.Click += BtnDelete_Click;
            btnUpdate.Click += BtnUpdate_Click;
        }

        private IScriptService ScriptService => Kernel.Instance.Get<IScriptService>();

        public void Initialize(WorkingObject workingObject)
        {
            _workingObject = workingObject;
            try
            {
                lstScripts.DataSource = ScriptService.GetAllScriptObjects();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void BtnAdd_Click(object sender, EventArgs e)
        {
            try
            {
                // Several files can be chosen at once; each is passed to AddScriptFromFile in the
                // order the dialog returns them.
                using (var dialog = new OpenFileDialog { Multiselect = true })
                {
                    if (dialog.ShowDialog(this) != DialogResult.OK) return;
                    // If one file throws, the files before it have already been passed to the
                    // service, the rest are skipped, and the list is not reloaded.
                    foreach (var fileName in dialog.FileNames)
                    {
                        ScriptService.AddScriptFromFile(fileName);
                    }
                }
                Initialize(_workingObject);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void BtnDelete_Click(object sender, EventArgs e)
        {
            try
            {
                if (!(lstScripts.SelectedItem is Script script)) return;
                // The script is deleted by its Id, without confirmation.
                ScriptService.DeleteScript(script.Id);
                Initialize(_workingObject);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void BtnUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                var profile = _workingObject?.ChosenProfile;
                // Nothing happens without a working object or a chosen profile.
                if (profile != null) ScriptService.UpdateScriptAtClient(profile, true);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }
    }
}
