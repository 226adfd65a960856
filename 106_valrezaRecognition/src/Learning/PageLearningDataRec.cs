using System;
using System.Collections.Generic;
using System.Data;
using valreza.AF.Common.Recognition;
using valreza.Recognition.LineItems.Learning;
using valreza.Recognition.Learning.Table;

namespace valreza.Recognition.Learning 
{
    /// <summary>
    /// This class is the top level of the structure that contains all saved data from the checked fields
    /// Information in this instance is at the page level
    /// </summary>
    [Serializable()]
    public class PageLearningDataRec 
    {
        /// <summary>
        /// Set only through the constructor; FileName and Page are read-only afterwards.
        /// </summary>
        private string fileName;
        private int page;
        public List<LineItemSerializationData> LineItemCaches
        {
            get
            {
                return lineItemCaches;
            }
            set
            {
                lineItemCaches = value;
            }
        }
        /// <summary>
        /// The filename of the PDF from which the data have been extracted
        /// </summary>
        public string FileName
        {
            get { return fileName; }
        }

        /// <summary>
        /// the page of the PDF from which the data have been extracted as 1-based index (the first page has the value 1)
        /// </summary>
        public int Page
        {
            get { return page; }
        }

        private List<FieldLearningDataRec> fields;
        /// <summary>
        /// Contains all field data in FieldLearningDataRec format
        /// <see cref="FieldLearningDataRec"/>
        /// </summary>
        public List<FieldLearningDataRec> Fields
        {
            get { return fields; }
        }

        private string identifier;

        /// <summary>
        /// Identifier of the current file, supplier id or current file data
        /// </summary>
        public string Identifier
        {
            get { return identifier; }
            set { identifier = value; }
        }

        private string lineItemIdentifier;
        /// <summary>
        /// Line item identifier
        /// </summary>
        public string LineItemIdentifier
        {
            get { return lineItemIdentifier; }
            set { lineItemIdentifier = value; }
        }
        /// <summary>
        /// Starts as an empty list, but the setter can replace it with null; SaveToDatabase checks
        /// for null before using it.
        /// </summary>
        private List<LineItemSerializationData> lineItemCaches = new List<LineItemSerializationData>();
        /// <summary>
        /// Initializes a new instance from the PDF file name and page number
        /// </summary>
        /// <param name="fileName">fileName</param>
        /// <param name="page">page as 1-based index (the first page has the value 1)</param>
        public PageLearningDataRec(string fileName, int page):this(fileName,page,null)
        {      
        }


        /// <summary>
        /// Initializes a new instance from the PDF file name, page number and identifier 
        /// (for better differentiation in case that a user has multiple templates for same file)
        /// </summary>
        /// <param name="fileName">fileName</param>
        /// <param name="page">page as 1-based index (the first page has the value 1)</param>
        /// <param name="identifier">identifier may be null</param>
        public PageLearningDataRec(string fileName, int page, string identifier)
        {
            // Fields always starts empty and is filled by callers through the Fields getter before
            // SaveToDatabase is called.
            this.fileName = fileName;
            this.page = page;
            this.identifier = identifier;
            fields = new List<FieldLearningDataRec>();            
        }

        /// <summary>
        /// called at the end of the learning process to save the training information for the file to the database
        /// </summary>
        /// <param name="connection">Database connection</param>
        public void SaveToDatabase(IDbConnection connection)
        {
            if (connection == null)
                throw new ArgumentNullException("connection");

            // The connection is opened here when it is not already open, before the identifier
            // check below. A call that fails on the identifier therefore still leaves the
            // connection open.
            if (connection.State != ConnectionState.Open)
                connection.Open();
            // Every saved record is keyed by identifier, so an empty identifier is rejected. The
            // exception names "identifier" even though it is a field, not a parameter.
            if (string.IsNullOrEmpty(identifier))
                throw new ArgumentNullException("identifier");           
            
            foreach (FieldLearningDataRec f in fields)
            {
                // Only fields that already have an id greater than zero in the database are saved.
                // Any other field is skipped without notice.
                if (LearningDBAdapter.GetFieldId(f.FieldName, connection) > 0)
                {
                    //The field has been learned
                    if (!string.IsNullOrEmpty(f.CustomValidator))
                    {
                            // The alignment is taken from the keyword region relative to the value
                            // region, so KeywordRegion must not be null for any field that gets
                            // this far.
                            LearningFieldInternal.AddLearningFieldRegex(f.FieldName, f.FieldValueRegex,
                            f.FieldValueRegion, f.Keyword, f.Offset, f.KeywordRegion, identifier, f.KeywordRegion.GetAlignment(f.FieldValueRegion),
                            f.CustomValidator, page, f.Addition, connection);
                    }
                    else
                    {
                            // When there is no custom validator, an empty string is stored in its
                            // place, never null.
                            LearningFieldInternal.AddLearningFieldRegex(f.FieldName, f.FieldValueRegex,
                            f.FieldValueRegion, f.Keyword, f.Offset, f.KeywordRegion, identifier,
                            f.KeywordRegion.GetAlignment(f.FieldValueRegion), "", page, f.Addition, connection);                        
                    }                  
                }
            }
            if (!string.IsNullOrEmpty(lineItemIdentifier) && lineItemCaches != null)
            {
                foreach(var cache in lineItemCaches)
                {
                }
            }
        }
    }
}
