/*
 * Plain serializable records for fingerprint test results: a FingerprintResult holds the tallies
 * of correct, wrong and unmatched checks for one fingerprint file, its per-folder results and the
 * related recognition fingerprint, and each FolderResult lists the matched and unmatched entries
 * of one folder. Both types only store data and build short display names from their paths.
 */
using System;
using System.Collections.Generic;
using System.IO;

using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.LearningTool.Fingerprint.FingerprintResults
{
    [Serializable]
    public class FingerprintResult
    {
        private string filename;
        private int correct;
        private int wrong;
        private int noMatch;
        private FolderResult folderResult;

        /// <summary>
        /// Starts as an empty list, so callers can add folder results without a null check unless
        /// the setter replaces it with null.
        /// </summary>
        private List<FolderResult> folderResults = new List<FolderResult>();
        private Learning.Domain.Entities.Recognition.Fingerprint learningFp;
        
        /// <summary>
        /// Gibt den Namen des fingerprints zurück.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Builds "parent folder\file name without extension", for example
            // "C:\fp\Supplier\a.fp" gives "Supplier\a"; Filename needs a directory part, as a null
            // directory makes the DirectoryInfo constructor throw.
            var dir = Path.GetDirectoryName(this.filename);
            var dirInfo = new DirectoryInfo(dir);
            var file = Path.GetFileNameWithoutExtension(this.filename);
            return dirInfo.Name + @"\" + file;
        }

        public string Filename
        {
            get { return this.filename; }
            set { this.filename = value; }
        }

        public int Correct
        {
            get { return this.correct; }
            set { this.correct = value; }
        }

        public int Wrong
        {
            get { return this.wrong; }
            set { this.wrong = value; }
        }

        public int NoMatch
        {
            get { return this.noMatch; }
            set { this.noMatch = value; }
        }

        public FolderResult FolderResult
        {
            get { return this.folderResult; }
            set { this.folderResult = value; }
        }

        public List<FolderResult> FolderResults
        {
            get { return this.folderResults; }
            set { this.folderResults = value; }
        }


        public Learning.Domain.Entities.Recognition.Fingerprint LearningFp
        {
            get { return this.learningFp; }
            set { this.learningFp = value; }
        }
    }


    [Serializable]
    public class FolderResult
    {
        private string folderName;
        /// <summary>
        /// Both lists start empty; their entries are plain strings, with no rule here about what
        /// each string holds.
        /// </summary>
        List<string> matches = new List<string>();
        List<string> noMatches = new List<string>();

        /// <summary>
        /// Returns only the last folder segment, for example "C:\scans\Invoices" gives "Invoices".
        /// </summary>
        public override string ToString()
        {
            var dir = new DirectoryInfo(this.folderName);
            return dir.Name;
        }

        public string FolderName
        {
            get { return this.folderName; }
            set { this.folderName = value; }
        }


        public List<string> Matches
        {
            get { return this.matches; }
            set { this.matches = value; }
        }

        public List<string> NoMatches
        {
            get { return this.noMatches; }
            set { this.noMatches = value; }
        }
    }
}
