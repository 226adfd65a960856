/*
 * Collects quality statistics for header fields while documents are processed. Results are grouped
 * per folder and also into one overall result. For each ColumnFieldRelation in HeaderConfig,
 * AddResult takes the recognition, completion and optional older recognition values of one file.
 * It records them as an AnalyzingResult in both the folder's FolderResult and the overall one.
 * GetFolderResult and ToDataTable then read a folder's statistics back, falling back to the
 * overall result for unknown folders.
 */
using System.Collections.Generic;
using System.Data;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.QA;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.ValueObjects.Profiles;
using System;
using System.Linq;

namespace valreza.Learning.Domain.ValueObjects.QA
{
    [Serializable]
    public class HeaderQsResult
    {
        private List<string> correctFiles = new List<string>();
        public List<string> CorrectFiles
        {
            get { return correctFiles; }
            set { correctFiles = value; }
        }

        private List<string> missingCompletion = new List<string>();
        public List<string> MissingCompletion
        {
            get { return missingCompletion; }
            set { missingCompletion = value; }
        }
        /// <summary>
        /// Unlike the other two lists, this one starts as null, so callers must check it before
        /// use.
        /// </summary>
        private List<string> wrongFiles = null;
        public List<string> WrongFiles
        {
            get { return wrongFiles; }
            set { wrongFiles = value; }
        }

        private FolderResult mainResult = null;
        public FolderResult MainResult
        {
            get { return mainResult; }
            set { mainResult = value; }
        }

        private Dictionary<string, FolderResult> folderResults = null;
        public Dictionary<string, FolderResult> FolderResults
        {
            get { return folderResults; }
            set { folderResults = value; }
        }
        //Config
        private HeaderConfig headerConfig = null;
        public HeaderConfig HeaderConfig
        {
            get { return headerConfig; }
            set { headerConfig = value; }
        }

        public HeaderQsResult() : base()
        {
            this.Initialize();
        }

        /// <summary>
        /// Replaces any existing folder map and overall result. Calling it again discards
        /// everything gathered so far.
        /// </summary>
        public void Initialize()
        {
            this.folderResults = new Dictionary<string, FolderResult>();
            this.mainResult = new FolderResult();
            mainResult.FolderName = "Gesamtstatistik";
        }

        public bool AddResult(RecognitionResultSetBase recognition, RecognitionResultSetBase completion, RecognitionResultSetBase recognitionProduction, string folder, string fileName)
        {
            FolderResult folderResult = null;
            // The overall result is read once at the start, so every field in this call goes into
            // the same object.
            FolderResult main = mainResult;
            //FolderResults
            if (this.folderResults == null)
                this.folderResults = new Dictionary<string, FolderResult>();
            //check if we already have a statistic for that folder
            if (!this.folderResults.ContainsKey(folder))
            {
                // A folder seen for the first time gets its own FolderResult, and later calls for
                // the same folder keep adding to it.
                folderResult = new FolderResult();
                folderResult.FolderName = folder;
                this.folderResults.Add(folder, folderResult);
            }
            else
            {
                folderResult = this.folderResults[folder];
            }
            // The folder entry has already been created at this point, so a file without
            // completion data still leaves an empty bucket for its folder.
            if (completion == null)
            {
                return false;
            }

            RecognitionResult completionResult = null;
            RecognitionResult recognitionResult = null;
            RecognitionResult recognitionProductionResult = null;
            // HeaderConfig must be assigned before AddResult is called, because its
            // ColumnFieldRelations decide which fields are read.
            foreach (ColumnFieldRelation rel in headerConfig.ColumnFieldRelations)
            {
                AnalyzingResult result = new AnalyzingResult();
                result.FileName = fileName;
                result.Folder = folder;
                completionResult = completion.GetResult(rel.Fieldname);
                recognitionResult = recognition.GetResult(rel.Fieldname);
                // Reset on every pass, so a missing older recognition set cannot leave the
                // previous field's value behind.
                recognitionProductionResult = null;
                if (recognitionProduction != null)
                {
                    recognitionProductionResult = recognitionProduction.GetResult(rel.Fieldname);
                }

                // The three label strings are the keys the values are stored under. ToDataTable
                // later reads by the "Nacherfassung" key, so changing a label breaks that lookup.
                result.AddValue("Erkennung", recognitionResult);
                result.AddValue("Nacherfassung", completionResult);
                result.AddValue("Alte Erkennung", recognitionProductionResult);
                folderResult.AddResult(result, rel.Fieldname);
                // The same AnalyzingResult object is added to both the folder result and the
                // overall result.
                main.AddResult(result, rel.Fieldname);
            }
            return false;
        }
        /// <summary>
        /// saves a statistic for the fieldname
        /// </summary>
        /// <param name="fieldName"></param>
        public void Save(string fieldName, string path)
        {
            return;
        }
        /// <summary>
        /// saves the Statistic
        /// </summary>
        public void Save(string path)
        {
            return;
        }
        /// <summary>
        /// Loads a stat from the path
        /// </summary>
        /// <param name="path"></param>
        public static HeaderQsResult Load(string path)
        {
            return null;
        }

        /// <summary>
        /// returns the folder specific results
        /// </summary>
        /// <param name="folder"></param>
        public FolderResult GetFolderResult(string folder)
        {
            // An unknown folder name returns the overall result rather than null.
            if (folderResults.ContainsKey(folder))
                return folderResults[folder];
            else
                return mainResult;
        }

        /// <summary>
        /// returns the result as datatable
        /// </summary>
        /// <param name="headerConfig"></param>
        /// <param name="folder"></param>
        /// <returns></returns>
        public DataTable ToDataTable(HeaderConfig headerConfig, string folder)
        {
            // Uses the headerConfig parameter, not the instance field, to shape the table.
            FolderResult ret = this.GetFolderResult(folder);
            return ret.ToDatatable("Nacherfassung", headerConfig);
        }
    }
}
