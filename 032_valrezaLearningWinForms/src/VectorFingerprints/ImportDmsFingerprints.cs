/*
 * A WinForms control with two import buttons. The parameter button reads one .DMSPARAMV2 file into
 * a DmsParametersV2. It loads the stored DMS fingerprints through the manager and keeps those
 * whose runtime type is exactly DmsVectorFingerprintV2. It then writes the parameters onto each of
 * them and saves them. The folder button only shows a translated notice. LoadFromFolder,
 * CheckForUpdate and GetUpdateId match .DMSFPV2 files against stored fingerprints by name.
 * Initialize has to run before anything that reaches _manager.
 */
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Fingerprints;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Fingerprints;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Translation;
using valreza.VectorFingerprints.Services;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace valreza.Learning.WinForms.VectorFingerprints
{
    public partial class ImportDmsFingerprints : ControlBaseWithServices
    {
        private int _profileId;
        public int ProfileId
        {
            get { return _profileId; }
            set { _profileId = value; }
        }
        private Domain.Entities.Profiles.Profile _clonedProfile;
        public Domain.Entities.Profiles.Profile ClonedProfile
        {
            get { return _clonedProfile; }
            set { _clonedProfile = value; }
        }
        /// <summary>
        /// Stays null until Initialize or the setter supplies it, and every database access in this
        /// control dereferences it.
        /// </summary>
        private IMainManager _manager = null;
        public IMainManager Manager
        {
            get { return _manager; }
            set { _manager = value; }
        }
        private string _nichtVerfuegbar;
        private string _captionHinweis;

        public ImportDmsFingerprints()
        {
            InitializeComponent();

            // In the designer or under Visual Studio the translation service is skipped, so the
            // two message strings stay null there.
            if (DesignMode || DebugTools.IsVisualStudio) return;

            Translate();
        }

        public void Translate()
        {
            _nichtVerfuegbar = TranslationService.Translate(TranslationKeys.Funktionalitaet_nicht_zur_Verfuegung, "Diese Funktionalität steht derzeit nicht zur Verfügung.");
            _captionHinweis = TranslationService.Translate(TranslationKeys.Hinweis, "Hinweis");
        }

        /// <summary>
        /// Only displays the notice text and caption prepared by Translate. No import happens.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            MessageBox.Show(_nichtVerfuegbar, _captionHinweis);
        }


        /// <summary>
        /// Sets the manager, profile id and cloned profile in one call. The parameter import needs
        /// at least the manager set first.
        /// </summary>
        public void Initialize(IMainManager manager, int profileId, Domain.Entities.Profiles.Profile clonedProfile)
        {
            _manager = manager;
            _profileId = profileId;
            _clonedProfile = clonedProfile;
        }


        /// <summary>
        /// Scans the DMS records in order and returns the FingerprintId of the first whose DmsName
        /// equals fp.Name by exact, case-sensitive comparison. It returns -1 when nothing matches,
        /// including for an empty list.
        /// </summary>
        public int GetUpdateId(DmsVectorFingerprintV2 fp, List<DmsFingerprint> dmsFpsFromDB)
        {
            foreach (DmsFingerprint dmsFp in dmsFpsFromDB)
            {
                if (dmsFp.DmsName == fp.Name)
                    return dmsFp.FingerprintId;
            }
            return -1;
        }
        /// <summary>
        /// Fetches the fingerprint behind each DMS record by its FingerprintId and returns only
        /// those implementing IDmsVectorFingerprint. The out list still holds every DMS record, so
        /// the two lists can differ in length.
        /// </summary>
        public List<IDmsVectorFingerprint> GetDmsVectorFingerprintsFromDB(out List<DmsFingerprint> dmsFpsDB)
        {
            List<IDmsVectorFingerprint> fpsFromDB = new List<IDmsVectorFingerprint>();
            List<DmsFingerprint> dmsFpsFromDB = _manager.DmsFingerprintService.GetDmsFingerprints();
            foreach (DmsFingerprint dmsFp in dmsFpsFromDB)
            {
                if (_manager.FingerprintService.GetFingerprint(dmsFp.FingerprintId) is IDmsVectorFingerprint)
                {
                    fpsFromDB.Add((IDmsVectorFingerprint)(_manager.FingerprintService.GetFingerprint(dmsFp.FingerprintId)));
                }
            }
            dmsFpsDB = dmsFpsFromDB;
            return fpsFromDB;
        }
        /// <summary>
        /// Moves every loaded fingerprint whose name already exists in the database out of the
        /// caller's loadedFPs, leaving only new ones there. With database names {A,B} and loaded
        /// {A,C}, the overwrite candidates are {A} and loadedFPs becomes {C}. If there are
        /// candidates, a dialog lets the user choose: OK returns the selection, anything else sets
        /// cancel and returns null. With no candidates the result is an empty list.
        /// </summary>
        public List<DmsVectorFingerprintV2> CheckForUpdate(List<IDmsVectorFingerprint> fpsFromDB, List<DmsVectorFingerprintV2> loadedFPs, out bool cancel)
        {
            List<DmsVectorFingerprintV2> fpsUpdate = new List<DmsVectorFingerprintV2>();
            List<DmsVectorFingerprintV2> fpsNotUpdate = new List<DmsVectorFingerprintV2>();
            List<string> nameOfDBFps = new List<string>();
            foreach (IFingerprint fp in fpsFromDB)
            {
                nameOfDBFps.Add(fp.Name);
            }

            foreach (DmsVectorFingerprintV2 loadFP in loadedFPs)
            {
                if (nameOfDBFps.Contains(loadFP.Name))
                    fpsUpdate.Add(loadFP);
            }
            // Removal happens in a second loop because changing loadedFPs while enumerating it
            // would throw.
            foreach (DmsVectorFingerprintV2 fp in fpsUpdate)
            {
                loadedFPs.Remove(fp);
            }

            if (fpsUpdate.Count > 0)
            {
                frmFingerprintOverwrite _form = new frmFingerprintOverwrite();
                _form.Initialize(fpsUpdate);
                if (_form.ShowDialog() == DialogResult.OK)
                {
                    cancel = false;
                    return _form.SelectedFingerprints;
                }
                else
                {
                    cancel = true;
                    return null;
                }
            }
            else
            {
                cancel = false;
                return fpsUpdate;
            }

        }
        public List<DmsVectorFingerprintV2> LoadFromFolder(string folder)
        {
            List<DmsVectorFingerprintV2> fpsFromFolder = new List<DmsVectorFingerprintV2>();
            List<string> filesFromFolder = new List<string>();

            // GetFiles is not recursive, and the case-sensitive suffix test skips a file named
            // with lowercase .dmsfpv2.
            foreach (string file in System.IO.Directory.GetFiles(folder))
            {
                if (file.EndsWith(".DMSFPV2"))
                    filesFromFolder.Add(file);
            }
            foreach (string filePath in filesFromFolder)
            {
                fpsFromFolder.Add(DmsVectorFingerprintV2Service.Create(filePath));
            }

            return fpsFromFolder;
        }

        private void btnImportParameters_Click_1(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "Fingerprint-Parameter|*.DMSPARAMV2";
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                DmsParametersV2 fingerprintParameter = DmsVectorFingerprintV2Service.CreateDmsParametersV2(openFileDialog.FileName);

                List<DmsFingerprint> dmsFpsFromDB = null;
                List<IDmsVectorFingerprint> fpsFromDB = GetDmsVectorFingerprintsFromDB(out dmsFpsFromDB);

                List<IDmsVectorFingerprint> vectorfpsFromDB = new List<IDmsVectorFingerprint>();

                foreach (IDmsVectorFingerprint fp in fpsFromDB)
                {
                    // Comparing the exact type excludes subclasses and any other
                    // IDmsVectorFingerprint implementation.
                    if (fp.GetType() == typeof(Domain.Entities.Fingerprints.DmsVectorFingerprintV2))
                    {
                        vectorfpsFromDB.Add(fp);
                    }
                }

                // Every matching fingerprint gets the one parameter set read from the file and is
                // saved by its own Update call.
                foreach(IDmsVectorFingerprint fp in vectorfpsFromDB)
                {
                    fp.Param = fingerprintParameter;
                    _manager.FingerprintService.Update(fp);
                }
            }
        }
    }
}
