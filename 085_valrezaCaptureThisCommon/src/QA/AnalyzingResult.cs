/*
 * Holds the outcome of analyzing one document value: where it was found (page, region, file,
 * folder), identifiers, the found-field count, validity and recognized text, plus a results
 * dictionary of values keyed by internal name. AddValue with a RecognitionResult stores the text
 * in results under the table name and copies validity, text, page and region onto this object, so
 * each call overwrites the single-value properties with the latest result. Valid reads through
 * Validity, which is created on first access, so it never sees a null container.
 */
using System.Collections.Generic;
using System.Drawing;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.CaptureThis.Common.QA
{
    /// <summary>
    /// A result of document analysis process
    /// </summary>
    [System.Serializable]
    public class AnalyzingResult
    {
        private int page;
        /// <summary>
        /// Page of the result
        /// </summary>
        public int Page
        {
            get { return page; }
            set { page = value; }
        }

        private bool correct;
        /// <summary>
        /// Indicator if the result is corrent
        /// </summary>
        public bool Correct
        {
            get { return correct; }
            set { correct = value; }
        }

        private string fileName;
        /// <summary>
        /// File of the result
        /// </summary>
        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        private string folder;
        /// <summary>
        /// Folder of the result
        /// </summary>
        public string Folder
        {
            get { return folder; }
            set { folder = value; }
        }

        private Rectangle region;
        /// <summary>
        /// Region of the result
        /// </summary>
        public Rectangle Region
        {
            get { return region; }
            set { region = value; }
        }

        private System.Guid preLearningIdentifier;
        /// <summary>
        /// Prelearning Guid
        /// </summary>
        public System.Guid PreLearningIdentifier
        {
            get { return preLearningIdentifier; }
            set { preLearningIdentifier = value; }
        }

        private System.Guid dmsIdentifier;
        /// <summary>
        /// DMSOutput Guid
        /// </summary>
        public System.Guid DmsIdentifier
        {
            get { return dmsIdentifier; }
            set { dmsIdentifier = value; }
        }

        private string doctype;
        /// <summary>
        /// Doctype of the result. This information is set, if the QA-analysis process was started with the 
        /// option AnalyzeDoctype.
        /// </summary>
        public string Doctype
        {
            get { return doctype; }
            set { doctype = value; }
        }

        private int foundFields;
        /// <summary>
        /// Number of fields that were sucessfully located in the document
        /// </summary>
        public int FoundFields
        {
            get { return foundFields; }
            set { foundFields = value; }
        }

        private ValidityContainer validity;
        /// <summary>
        /// RevalidationState of the result
        /// </summary>
        public ValidityContainer Validity
        {
            get
            {
                // Created lazily so that Valid and other callers can read State without a null
                // check. A null assigned through the setter is replaced on the next read.
                if (validity == null)
                    validity = new ValidityContainer();

                return validity;
            }
            set { validity = value; }
        }

        /// <summary>
        /// Adds a new tableName and value pair to the result
        /// </summary>
        /// <param name="tableName">tablename iof the value</param>
        /// <param name="result">recognition result of the value</param>
        public void AddValue(string tableName, RecognitionResult result)
        {
            // A null result stores an empty string under tableName and resets the text to empty,
            // the page to 1 and the region to Rectangle.Empty. Validity is left as it was.
            if (result == null)
            {
                AddValue(tableName, "");

                recognition = "";
                this.Page = 1;
                this.region = Rectangle.Empty;
            }
            else
            {
                AddValue(tableName, result.Text);

                // The container from the result is assigned by reference, so later changes to it
                // also show through this object.
                this.validity = result.Validity;
                this.recognition = result.Text;
                this.page = result.Page;
                this.region = result.Region;
            }
        }

        private string recognition;
        /// <summary>
        /// Recognized test that is the result for this value
        /// </summary>
        public string Recognition
        {
            get { return recognition; }
            set { recognition = value; }
        }

        /// <summary>
        /// Indicator if all check on the result are sucessful
        /// </summary>
        public bool Valid
        {
            get
            {
                // Depends on the declared order of ValidityState: every state at or above Safe
                // counts as valid.
                return Validity.State >= ValidityState.Safe;
            }
        }

        /// <summary>
        /// Adds the given value for the given InternalName.
        /// </summary>
        /// <param name="tableName">InternalName</param>
        /// <param name="value">The value to add</param>
        public void AddValue(string tableName, string value)
        {
            // An existing key is overwritten, so the last value added for a name wins. A null
            // tableName throws from the dictionary.
            if (results.ContainsKey(tableName))
            {
                results[tableName] = value;
            }
            else
            {
                results.Add(tableName, value);
            }
        }

        /// <summary>
        /// Container of all results of the document. Key is the given InternalName.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, string> results = new Dictionary<string, string>();
    }
}
