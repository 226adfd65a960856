/*
 * Shows the scripts and assemblies that the working object's managers hold. The user can delete an
 * entry after confirming, or upload a file from disk that replaces any entry of the same name.
 * Initialize must run first, because it sets _workingObject and fills both lists. An upload is
 * split into three steps: the click handler picks the file, checks the list for a name match and
 * disables the control; a BackgroundWorker's DoWork deletes the matches and adds the file;
 * RunWorkerCompleted then applies those results to the list and re-enables the control. The
 * private fields carry the file path, the overwrite flag and the results from one step to the
 * next.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Windows.Forms;
using valreza.AF.Common;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Assemblies;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Recognition;
using DevExpress.XtraEditors;
using valreza.CaptureThis.Common.Presentation;
using Ninject;

namespace valreza.LearningTool.UI.Admin.Controls
{
    public partial class SonstigeEditingControl : ControlBase
    {
        #region field

        /// <summary>
        /// Null until Initialize or the property setter assigns it; the delete handlers and the
        /// script worker dereference it through MainManager.
        /// </summary>
        private WorkingObject _workingObject;

        #endregion field

        #region Property

        /// <summary>
        /// Setting this property swaps the object without reloading the lists, unlike Initialize.
        /// </summary>
        public WorkingObject WorkingObject
        {
            get { return _workingObject; }
            set { _workingObject = value; }
        }

        #endregion Property

        #region Initialize

        /// <summary>
        /// Both lists are cleared first, so a repeated call reloads them rather than appending
        /// duplicates. The entity objects themselves become the list items, and the handlers later
        /// cast SelectedItem back to Script or LearningAssembly.
        /// </summary>
        public void Initialize(WorkingObject workingObject)
        {
            _workingObject = workingObject;
            lstArchiveLinks.Items.Clear();
            lstScripte.Items.Clear();
            foreach (var script in workingObject.MainManager.ScriptManagement.GetAllScriptObjects())
            {
                lstScripte.Items.Add(script);
            }

            foreach (var archive in workingObject.MainManager.AssemblyManager.GetAllAssemblyObjects())
            {
                lstArchiveLinks.Items.Add(archive);
            }
        }

        #endregion Initialize

        #region private field
        /// <summary>
        /// The click handler sets the path and existence flag before starting the worker, DoWork
        /// reads them, and DoWork writes the ToAdd and Remove fields that the completion handler
        /// reads.
        /// </summary>
        private string _scriptFile = string.Empty;
        private bool scriptVorhanden = false;
        private Script scriptToAdd = null;
        /// <summary>
        /// Starts as an empty list rather than null, so the completion handler's loop can run
        /// before any overwrite has happened.
        /// </summary>
        private List<Script> scriptRemove = new List<Script>();
        private string assemblyFile = string.Empty;
        private bool assemblyVorhanden = false;
        private LearningAssembly assemblyToAdd = null;
        private List<LearningAssembly> assemblyRemove = new List<LearningAssembly>();
        #endregion
        public SonstigeEditingControl()
        {
            this.InitializeComponent();
        }

        #region Events

        private void btnDeleteScript_Click(object sender, EventArgs e)
        {
            try
            {
                if (lstScripte.SelectedItem != null)
                {
                    Script removeScript = (Script)lstScripte.SelectedItem;
                    // The list entry is removed only after DeleteScript returns, so if it throws,
                    // the catch leaves the list unchanged.
                    if (MessageBoxAdapter.Show("Sind Sie sicher, dass Sie das Script " + removeScript.Name + " löschen möchten?", "Script löschen?", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly) == DialogResult.Yes)
                    {
                        _workingObject.MainManager.ScriptManagement.DeleteScript(removeScript.Id);
                        lstScripte.Items.Remove(removeScript);
                    }
                }
                else
                {
                    MessageBoxAdapter.Show("Bitte erst ein Script auswählen", "Kein Profil Script", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                }
            }
            catch (Exception ex)
            {
                base.HandleException(ex, false);
            }
        }

        private void btnLoadScript_Click(object sender, EventArgs e)
        {
            try
            {
                // Cache Scripte Verzeichnis
                string initialDirectory = IoC_Kernel.Kernel.Instance.Get<IScriptService>().GetMainCacheScriptsPath();
                // BrowseFile returns an empty string when the dialog is cancelled, which skips the
                // rest of the upload.
                _scriptFile = BrowseFile("FF-Skript angeben z.B. invoice_learning.xml", "*.xml|*.xml", initialDirectory);
                if (!string.IsNullOrEmpty(_scriptFile))
                {
                    // The match uses the file name with its extension, e.g.
                    // "C:\cache\invoice_learning.xml" is compared as "invoice_learning.xml"
                    // against Script.Name.
                    scriptVorhanden = ScriptExists(Path.GetFileName(_scriptFile));
                    if (scriptVorhanden)
                    {
                        DialogResult result = MessageBoxAdapter.Show("Das Script wurde bereits in die Datenbank geladen.\n\nScript in Datenbank überschreiben?",
                                                                     "Script überschreiben ?", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                        if (result != DialogResult.OK)
                        {
                            MessageBoxAdapter.Show("Upload abgebrochen!", "", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                            return;
                        }
                    }
                    // The control stays disabled until backgroundWorkerScript_RunWorkerCompleted
                    // re-enables it. This blocks a second click while the worker is busy, and
                    // RunWorkerAsync would throw InvalidOperationException in that case.
                    base.Enabled = false;
                    Cursor.Current = Cursors.WaitCursor;
                    progressBarScript.Visible = true;
                    this.Refresh();
                    backgroundWorkerScript.RunWorkerAsync();
                }
            }
            catch (Exception exception)
            {
                // This restores the UI state changed above, in case the exception came after the
                // control was disabled.
                base.Enabled = true;
                this.Cursor = Cursors.Default;
                _scriptFile = string.Empty;
                base.HandleException(exception, false);
            }
        }

        /// <summary>
        /// Only the currently loaded list is searched, using exact, case-sensitive string equality.
        /// </summary>
        private bool ScriptExists(string scriptname)
        {
            foreach (Script item in lstScripte.Items)
            {
                if (item.Name == scriptname) return true;
            }
            return false;
        }

        /// <summary>
        /// The dialog allows a single file; without an initial directory it falls back to the
        /// process's current directory.
        /// </summary>
        public string BrowseFile(string title, string filter, string initialDirectory = null)
        {
            using (OpenFileDialog openFile = new OpenFileDialog())
            {
                openFile.Title = title;
                openFile.Filter = filter;
                // Gibt es initialDirectory nicht, holen wir uns CurrentDirectory
                if (string.IsNullOrWhiteSpace(initialDirectory))
                {
                    initialDirectory = Directory.GetCurrentDirectory();
                }
                openFile.InitialDirectory = initialDirectory;
                // RestoreDirectory makes the dialog put the process's current directory back
                // afterwards, so browsing does not change later fallbacks.
                openFile.RestoreDirectory = true;
                openFile.Multiselect = false;
                return (openFile.ShowDialog() == DialogResult.OK) ? openFile.FileName : string.Empty;
            }
        }

        /// <summary>
        /// Mirrors btnDeleteScript_Click, but deletes through AssemblyManager.DeleteArchive.
        /// </summary>
        private void btnDeleteArchive_Click(object sender, EventArgs e)
        {
            try
            {
                if (lstArchiveLinks.SelectedItem != null)
                {
                    LearningAssembly removeArchive = (LearningAssembly)lstArchiveLinks.SelectedItem;
                    if (MessageBoxAdapter.Show("Sind Sie sicher, dass Sie die Assembly " + removeArchive.Name + " löschen möchten?", "Assembly löschen?", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly) == DialogResult.Yes)
                    {
                        _workingObject.MainManager.AssemblyManager.DeleteArchive(removeArchive.Id);
                        lstArchiveLinks.Items.Remove(removeArchive);
                    }
                }
                else MessageBoxAdapter.Show("Bitte erst eine Assembly auswählen", "Keine Assembly Script", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
            catch (Exception ex)
            {
                base.HandleException(ex, false);
            }
        }

        private void btnLoadArchive_Click(object sender, EventArgs e)
        {
            try
            {
                // No initial directory is passed, so the dialog opens in the current directory.
                assemblyFile = BrowseFile("Plugin/DLL angeben", "*.dll|*.dll");
                if (!string.IsNullOrEmpty(assemblyFile))
                {
                    // Assemblies are matched without the extension, e.g. "C:\plugins\Parser.dll"
                    // is compared as "Parser".
                    assemblyVorhanden = AssemblyExists(Path.GetFileNameWithoutExtension(assemblyFile));
                    if (assemblyVorhanden)
                    {
                        DialogResult result = MessageBoxAdapter.Show("Die Assembly wurde bereits in die Datenbank geladen.\n\nAsselbly in Datenbank überschreiben?",
                                                                     "Assembly überschreiben ?", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                        // Declining the overwrite returns silently, whereas the script upload
                        // shows a cancellation message.
                        if (result != DialogResult.OK) return;
                    }
                    base.Enabled = false;
                    Cursor.Current = Cursors.WaitCursor;
                    progressBarAssembly.Visible = true;
                    this.Refresh();
                    backgroundWorkerAssembly.RunWorkerAsync();
                }
            }
            catch (Exception exception)
            {
                base.HandleException(exception, false);
            }
        }

        private bool AssemblyExists(string assemblyname)
        {
            foreach (LearningAssembly item in lstArchiveLinks.Items)
            {
                if (item.Name == assemblyname) return true;
            }
            return false;
        }

        private void lstArchiveLinks_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The delete button is enabled only while an item is selected; the designer starts it
            // disabled.
            if (lstArchiveLinks.Items.Count == 0 || lstArchiveLinks.SelectedItem == null)
                btnDeleteArchive.Enabled = false;
            else btnDeleteArchive.Enabled = true;
        }

        private void lstScripte_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (lstScripte.Items.Count == 0 || lstScripte.SelectedItem == null)
                btnDeleteScript.Enabled = false;
            else btnDeleteScript.Enabled = true;
        }

        /// <summary>
        /// Exceptions are handled inside DoWork, so RunWorkerCompletedEventArgs.Error is not set.
        /// On failure scriptToAdd stays null, and the completion handler then adds nothing.
        /// </summary>
        private void backgroundWorkerScript_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                scriptToAdd = null;
                if (scriptVorhanden)
                {
                    // Every entry whose name matches is collected, so duplicates in the list are
                    // all deleted, not just the first.
                    scriptRemove = new List<Script>();
                    Script removescript;
                    foreach (var item in lstScripte.Items)
                    {
                        removescript = (Script)item;
                        if (removescript.Name == Path.GetFileName(_scriptFile))
                            scriptRemove.Add(removescript);
                    }
                    foreach (var item in scriptRemove)
                    {
                        removescript = item;
                        _workingObject.MainManager.ScriptManagement.DeleteScript(removescript.Id);
                    }
                }
                // The new script is added only after the old ones are deleted, so the stored name
                // is not duplicated.
                scriptToAdd = _workingObject.MainManager.ScriptManagement.AddScriptFromFile(_scriptFile);
            }
            catch (Exception exception)
            {
                base.HandleException(exception, false);
            }
        }

        /// <summary>
        /// Runs after DoWork. The list is updated here rather than in DoWork, and the Remove calls
        /// come before the Add so the new entry survives.
        /// </summary>
        private void backgroundWorkerScript_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                foreach (var item in scriptRemove)
                {
                    lstScripte.Items.Remove(item);
                }
                this.Cursor = Cursors.Default;
                if (scriptToAdd != null)
                    lstScripte.Items.Add(scriptToAdd);
                progressBarScript.Visible = false;
                base.Enabled = true;
            }
            catch (Exception exception)
            {
                base.HandleException(exception, false);
            }
        }

        private void backgroundWorkerAssembly_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                assemblyToAdd = null;
                // The assembly upload goes through IAssemblyService from the Ninject kernel, while
                // the delete button uses MainManager.AssemblyManager.
                IAssemblyService service = IoC_Kernel.Kernel.Instance.Get<IAssemblyService>();
                if (assemblyVorhanden)
                {
                    // Entries are collected first and deleted in a second loop, so the list is not
                    // changed while being enumerated; the completion handler removes them from the
                    // list later.
                    assemblyRemove = new List<LearningAssembly>();
                    LearningAssembly removeAssembly;
                    foreach (var item in lstArchiveLinks.Items)
                    {
                        removeAssembly = (LearningAssembly)item;
                        if (removeAssembly.Name == Path.GetFileNameWithoutExtension(assemblyFile))
                            assemblyRemove.Add(removeAssembly);
                    }
                    foreach (var item in assemblyRemove)
                    {
                        removeAssembly = item;
                        service.DeleteArchive(removeAssembly.Id);
                    }
                }
                // When the call throws, assemblyToAdd keeps the null set at the start, and the
                // completion handler then skips adding.
                assemblyToAdd = service.AddAssemblyFromFile(assemblyFile);
            }
            catch (Exception exception)
            {
                base.HandleException(exception, false);
            }
        }

        /// <summary>
        /// Same sequence as the script completion handler: remove the replaced entries, add the
        /// uploaded one if any, hide the progress bar and re-enable the control.
        /// </summary>
        private void backgroundWorkerAssembly_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                foreach (var item in assemblyRemove)
                {
                    lstArchiveLinks.Items.Remove(item);
                }
                this.Cursor = Cursors.Default;
                if (assemblyToAdd != null)
                    lstArchiveLinks.Items.Add(assemblyToAdd);
                progressBarAssembly.Visible = false;
                base.Enabled = true;
            }
            catch (Exception exception)
            {
                base.HandleException(exception, false);
            }
        }
        #endregion Events
    }
}
