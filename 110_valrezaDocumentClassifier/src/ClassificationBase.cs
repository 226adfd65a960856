/*
 * Provides the shared state for a classification run on one working file: the folders for
 * classification and errors, the file itself, the current page and page count, test mode, OCR
 * results, settings and a classifier matrix. A child object takes its context from a parent
 * through PreSetRecognitionObjects and drops most of it again through PostSetRecognitionObjects,
 * so those two calls bracket the work on the child. When classification fails, HandleException
 * logs the error, moves the working file into an error folder that is derived from or checked
 * against the classification folder, and clears WorkingFile.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common.PageOcr;
using System.IO;
using valreza.DocumentClassifier.Configuration;
using valreza.DocumentClassifier.NeuronalNetwork;
using valreza.AF.Common;
using System.Xml.Serialization;
using valreza.AF.Common.Logging;

namespace valreza.DocumentClassifier
{
    [Serializable()]
    public abstract class ClassificationBase : IClassificationBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ClassificationBase));
        private Classifier matrix = null;

        /// <summary>
        /// Every instance returns the same process-wide FeatureManager2 singleton, so feature data
        /// is shared by all classification objects rather than held per instance.
        /// </summary>
        public FeatureManager2 ParentManager
        {
            get
            {
                return FeatureManager2.Instance;
            }
        }

        public Classifier Matrix
        {
            get
            {
                return matrix;
            }
            set
            {
                matrix = value;
            }
        }

        int pageCount = 0;
        public int PageCount
        {
            get {return pageCount; }
            set {pageCount = value;
            }
        }

        bool loadAttachedDoctype = false;
        string doctypeConfigurationFile = null;
        /// <summary>
        /// Copies the parent's folders, working file, test mode, page and page count, and keeps a
        /// reference to the parent. Call it before working on this object so that HandleException
        /// and the folder checks see the parent's paths.
        /// </summary>
        public void PreSetRecognitionObjects(IClassificationBase parent)
        {
            this.classificationDir = parent.ClassificationDir;
            this.doctypeConfigurationFile = parent.DoctypeConfigurationFile;
            this.errorDir = parent.ErrorDir;
            
            
            this.workingFile = parent.WorkingFile;
            this.testMode = parent.Testmode;
            
            this.parent = parent;
            this.page = parent.Page;
            pageCount = parent.PageCount;
        }
        /// <summary>
        /// Clears the folders, working file, test mode flag and parent reference set by
        /// PreSetRecognitionObjects, but leaves page and pageCount as they were.
        /// </summary>
        public void PostSetRecognitionObjects()
        {
            this.classificationDir = null;
            this.doctypeConfigurationFile = null;
            this.errorDir = null;
            this.workingFile = null;
            this.testMode = false;
            this.parent = null;

        }

        IClassificationBase parent;
        public IClassificationBase Parent
        {
            get
            {
                return parent;
            }
            set
            {
                parent = value;
            }
        }


        bool testMode = false;
        public bool Testmode
        {
            get
            {
                return testMode;
            }
            set
            {
                testMode = value;
            }
        }

        int page = 0;
        public int Page
        {
            get
            {
                return page;
            }
            set
            {
                page = value;
            }
        }

        /// <summary>
        /// Makes sure errorDir names an existing folder. If it is empty, it is derived from
        /// classificationDir: "C:\Scan\" becomes "C:\Scan\Error" because the trailing backslash is
        /// trimmed first, and the folder is created when missing. With no usable classificationDir,
        /// a DirectoryNotFoundException is thrown.
        /// </summary>
        private void CheckErrorDir()
        {
            if (string.IsNullOrEmpty(errorDir))
            {
                if (!string.IsNullOrEmpty(classificationDir) && Directory.Exists(classificationDir))
                {
                    errorDir = classificationDir.TrimEnd('\\') + "\\Error";

                    if (!Directory.Exists(errorDir))
                    {
                        Directory.CreateDirectory(errorDir);
                    }
                }
                else
                {
                    throw new DirectoryNotFoundException("Fehler beim initialisieren des Errorverzeichnises. Klassifizierungsverzeichnis nicht vorhanden:" + classificationDir);
                }
            }
            else if (!Directory.Exists(errorDir))
            { 
                // An explicitly set errorDir is never created here; it must already exist, or the
                // exception carries its path.
                throw new DirectoryNotFoundException(errorDir);
            }
        }

        /// <summary>
        /// Called after a classification failure for the current WorkingFile. Afterwards
        /// WorkingFile is always null, whether or not the move worked.
        /// </summary>
        public void HandleException(Exception ex)
        {
            try
            {
                _log.Error("Fehler bei der Klassifizierung von " + this.WorkingFile, ex);
                // Only with a classification or error folder is the file moved to the error
                // folder; without one (a matrix file alone) the error is only logged.
                if ((!string.IsNullOrEmpty(classificationDir) || !string.IsNullOrEmpty(errorDir))
                    && !string.IsNullOrEmpty(this.WorkingFile) && File.Exists(this.WorkingFile))
                {
                    CheckErrorDir();
                    // The file keeps its name inside the error folder. File.Move throws if a file
                    // of that name is already there, and that exception reaches the caller through
                    // the catch below.
                    File.Move(this.WorkingFile, Path.Combine(errorDir, Path.GetFileName(this.WorkingFile)));
                }
                
            }
            catch (Exception exc)
            {
                
                throw exc;
            }
            finally
            {
                // Clearing in finally means a later call on the same object will not try to move
                // the file again, even after a failed move.
                this.WorkingFile = null;
            }
        }

        string classificationDir = null;
        public string ClassificationDir
        {
            get
            {
                return classificationDir;
            }
            set
            {
                classificationDir = value;
            }
        }

        string errorDir = null;
        public string ErrorDir
        {
            get
            {
                return errorDir;
            }
            set
            {
                errorDir = value;
            }
        }

        string workingFile = null;
        public string WorkingFile
        {
            get
            {
                return workingFile;
            }
            set
            {
                workingFile = value;
            }
        }

        MultiPageResultReader ocrResults = null;
        public MultiPageResultReader OcrResults
        {
            get
            {
                return ocrResults;
            }
            set
            {
                ocrResults = value;
            }
        }

        string defaultDoctype = null;
        public string DefaultDoctype
        {
            get
            {
                return defaultDoctype;
            }
            set
            {
                defaultDoctype = value;
            }
        }


        public List<string> LoadDoctypes()
        {
            return null;
        }

        public string DoctypeConfigurationFile
        {
            get
            {
                return doctypeConfigurationFile;
            }
            set
            {
                doctypeConfigurationFile = value;
            }
        }

        string settingsFile = null;
        public string SettingsFile
        {
            get
            {
                return settingsFile;
            }
            set
            {
                settingsFile = value;
            }
        }

        FuzzyFileConfigurationContainer settings = null;
        public FuzzyFileConfigurationContainer Settings
        {
            get
            {
                return settings;
            }
            set
            {
                settings = value;
            }
        }

        public Doctype GetDoctypeConfiguration(string name)
        {
            return new Doctype();
        }
        protected ClassificationBase()
        {
            
        }
    }
}
