/*
 * Lists the learning assemblies held by the assembly service and lets an admin delete one or
 * upload a DLL, with the upload running on a background worker. Initialize fills the list box, and
 * the delete button removes an entry from the service and then from the list. An upload passes
 * through three steps: btnLoadArchive_Click picks the file and asks before an overwrite, DoWork
 * deletes same-named entries and adds the file, and RunWorkerCompleted updates the list. These
 * three steps share state through the four fields below.
 */
using valreza.AF.Common;
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Core.IServices;
using valreza.Translation;
using DevExpress.XtraEditors;
using Ninject;

namespace valreza.LearningTool.UI.Admin.Controls
{
    /// <summary>
    /// Hier kann man Plugins (Meist nur .DLL) hinzufuegen.
    /// Ein Plugin wird asynchron geladen.
    /// </summary>
    public partial class AssembliesControl : ControlBase
    {
        /// <summary>
        /// Path chosen in the file dialog; it is empty when the dialog was not confirmed, which
        /// btnLoadArchive_Click checks before starting the worker.
        /// </summary>
        string _assemblyFile = string.Empty;
        /// <summary>
        /// Set by btnLoadArchive_Click from AssemblyExists and read by DoWork to decide whether
        /// same-named entries are deleted before the add.
        /// </summary>
        bool _assemblyVorhanden = false;
        /// <summary>
        /// Holds the result of AddAssemblyFromFile. DoWork resets it to null first, so
        /// RunWorkerCompleted adds nothing to the list when the add throws.
        /// </summary>
        CaptureThis.Common.Assemblies.LearningAssembly _assemblyToAdd = null;
        /// <summary>
        /// Entries deleted from the service in DoWork and removed from the list box in
        /// RunWorkerCompleted. DoWork replaces it with a new list only when an overwrite was
        /// confirmed.
        /// </summary>
        System.Collections.Generic.List<CaptureThis.Common.Assemblies.LearningAssembly> _assemblyRemove = 
            new System.Collections.Generic.List<CaptureThis.Common.Assemblies.LearningAssembly>();

        public AssembliesControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets the service from the Ninject kernel and replaces the list box content with every
        /// assembly object it returns.
        /// </summary>
        public void Initialize(WorkingObject workingObject)
        {
            IAssemblyService _assemblyService = IoC_Kernel.Kernel.Instance.Get<IAssemblyService>();
            var assemblyObjects = _assemblyService.GetAllAssemblyObjects();

            // Clearing first means a repeated Initialize call does not duplicate entries, and
            // BeginUpdate/EndUpdate let the list repaint once instead of once per item.
            lstArchiveLinks.BeginUpdate();
            lstArchiveLinks.Items.Clear();
            foreach (var assemblyObject in assemblyObjects)
            {
                lstArchiveLinks.Items.Add(assemblyObject);
            }
            lstArchiveLinks.EndUpdate();


            Translate(); //Translation beachten
        }
        void Translate()
        {
            TranslationService.Translate(this.lblAssemblies);
            TranslationService.Translate(this.btnDeleteArchive);
            TranslationService.Translate(this.btnLoadArchive);
        }




        /// <summary>
        /// Shows a single-select open-file dialog and returns the chosen path, or an empty string
        /// for any result other than OK. RestoreDirectory puts the process's current directory back
        /// after the dialog closes.
        /// </summary>
        public string BrowseFile(string title, string filter, string initialDirectory = null)
        {
            using (var dialog = new OpenFileDialog())
            {
                dialog.Title = title;
                dialog.Filter = filter;
                // A null or whitespace start folder falls back to the process's current directory.
                if (string.IsNullOrWhiteSpace(initialDirectory))
                {
                    initialDirectory = Directory.GetCurrentDirectory();
                }
                dialog.InitialDirectory = initialDirectory;
                dialog.RestoreDirectory = true;
                dialog.Multiselect = false;

                return dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : string.Empty;
            }
        }

        /// <summary>
        /// Schaut ob die Assemlby schon im ListBox lstArchiveLinks vorhanden ist.
        /// </summary>
        /// <param name="assemblyname"></param>
        /// <returns></returns>
        private bool AssemblyExists(string assemblyname)
        {
            // Every item is cast to LearningAssembly, and the names are compared exactly; callers
            // pass the file name without extension, so "Plugin.dll" matches an item named
            // "Plugin".
            foreach (CaptureThis.Common.Assemblies.LearningAssembly item in lstArchiveLinks.Items)
            {
                if (item.Name == assemblyname)
                    return true;
            }
            return false;
        }
        private void btnDeleteArchive_Click(object sender, EventArgs e)
        {
            try
            {
                if (lstArchiveLinks.SelectedItem != null)
                {
                    CaptureThis.Common.Assemblies.LearningAssembly la = (CaptureThis.Common.Assemblies.LearningAssembly)lstArchiveLinks.SelectedItem;

                    //Möchten Sie die Assembly löschen?
                    if (MessageBoxAdapter.Show(
                        string.Format(TranslationService.Translate(TranslationKeys.Assembly_löschen_frage, "Sind Sie sicher, dass Sie die Assembly {0} löschen möchten?"), la.Name), 
                        TranslationService.Translate(TranslationKeys.Assembly_löschen_header, "Assembly löschen?"),
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly) == DialogResult.Yes)
                    {
                        IAssemblyService _assemblyService = IoC_Kernel.Kernel.Instance.Get<IAssemblyService>();

                        // The service entry is deleted before the list item is removed, so if
                        // DeleteArchive throws, the catch reports the error and the item stays
                        // listed.
                        _assemblyService.DeleteArchive(la.Id);

                        lstArchiveLinks.Items.Remove(la);
                                              

                    }
                }
                else
                {
                    //Keine Assembly/Script zum Löschen gewählt 
                    MessageBoxAdapter.Show(
                        TranslationService.Translate(TranslationKeys.Assembly_zuerst_auswählen, "Bitte erst eine Assembly auswählen"),
                        TranslationService.Translate(TranslationKeys.Keine_Assembly_Script, "Keine Assembly Script"), 
                        MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);                    
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        private void btnLoadArchive_Click(object sender, EventArgs e)
        {
            try
            {
                _assemblyFile = BrowseFile(
                    TranslationService.Translate(Translation.TranslationKeys.Plugin_DLL, "Plugin/DLL angeben"), 
                    "*.dll|*.dll");
                // An empty path means the dialog was cancelled, so nothing else happens.
                if (!string.IsNullOrEmpty(_assemblyFile))
                {
                    _assemblyVorhanden = AssemblyExists(Path.GetFileNameWithoutExtension(_assemblyFile));

                    if (_assemblyVorhanden)
                    {
                        // The translated question receives a line break as format argument {0}.
                        string msg = string.Format(TranslationService.Translate(Translation.TranslationKeys.Assembly_überschreiben_frage), Environment.NewLine);
                        string caption = TranslationService.Translate(Translation.TranslationKeys.Assembly_überschreiben_header);
                        DialogResult result;
                        result = MessageBoxAdapter.Show(msg, caption, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                        // Cancelling here leaves both the list and the service untouched.
                        if (result != DialogResult.OK)
                            return;
                    }
                    // Disabling the whole control blocks further clicks while the worker runs, and
                    // RunWorkerCompleted enables it again. Refresh paints the marquee bar before
                    // the work starts.
                    this.Enabled = false;
                    Cursor.Current = Cursors.WaitCursor;
                    progressBarAssembly.Visible = true;
                    Refresh();
                    backgroundWorkerAssembly.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        private void lstArchiveLinks_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Wenn ich noch ohne Eintrag bin, dann Delete Button deaktivieren
            this.btnDeleteArchive.Enabled = (lstArchiveLinks.Items.Count > 0
                && lstArchiveLinks.SelectedItem != null);
        }
        /// <summary>
        /// Runs on a worker thread. For an overwrite it collects every listed item whose name
        /// equals the file name without extension and deletes each one from the service, so two
        /// entries named "Plugin" are both deleted. The new file is added afterwards.
        /// </summary>
        private void backgroundWorkerAssembly_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                _assemblyToAdd = null;
                IAssemblyService _assemblyService = IoC_Kernel.Kernel.Instance.Get<IAssemblyService>();
                if (_assemblyVorhanden)
                {
                    _assemblyRemove = new System.Collections.Generic.List<CaptureThis.Common.Assemblies.LearningAssembly>();
                    foreach (CaptureThis.Common.Assemblies.LearningAssembly item in lstArchiveLinks.Items)
                    {
                        if (item.Name == Path.GetFileNameWithoutExtension(_assemblyFile))
                            _assemblyRemove.Add(item);
                    }
                    foreach (CaptureThis.Common.Assemblies.LearningAssembly item in _assemblyRemove)
                    {
                        _assemblyService.DeleteArchive(item.Id);
                    }

                }
                // The old entries are deleted before the new file is added. If the add throws, the
                // handler catches it here, so the worker still completes and _assemblyToAdd stays null.
                _assemblyToAdd = _assemblyService.AddAssemblyFromFile(_assemblyFile);
            }
            catch (Exception ex)
            {
                // The exception is reported here and not passed on, so RunWorkerCompleted still
                // runs with e.Error left null.
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// Runs after DoWork has finished. It first removes from the list the items that DoWork
        /// deleted, then adds the new assembly, so an overwritten name ends up with a single entry.
        /// </summary>
        private void backgroundWorkerAssembly_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                foreach (CaptureThis.Common.Assemblies.LearningAssembly item in _assemblyRemove)
                {
                    lstArchiveLinks.Items.Remove(item);
                }
                Cursor = Cursors.Default;
                // Only an assembly that the add in DoWork returned is listed.
                if (_assemblyToAdd != null)
                    lstArchiveLinks.Items.Add(_assemblyToAdd);
                // Undoes the busy state that btnLoadArchive_Click set up by hiding the marquee bar
                // and enabling the control again.
                progressBarAssembly.Visible = false;

                this.Enabled = true;
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }
    }
}
