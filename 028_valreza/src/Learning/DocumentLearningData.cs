using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using valreza.AF.Common.Cache;
using valreza.AF.Common.Recognition;
using valreza.AF.Common.Serialization;
using valreza.Recognition.Learning;
using Rectangle = System.Drawing.Rectangle;

namespace valreza.Learning
{	
	/// <summary>
	/// Learning data for one document, written to and read back from a learning.cache file. Pages
	/// is empty for a new instance and is filled by callers.
	/// </summary>
	[Serializable]
	public class DocumentLearningData
  {
    private List<PageLearningData> pages;
    private string fileName;

    /// <summary>
    /// Gets the pages.
    /// </summary>
    /// <value>The pages.</value>
    public List<PageLearningData> Pages
    {
      get { return pages; }
    }

    /// <summary>
    /// Gets the filename.
    /// </summary>
    /// <value>The filename.</value>
    public string FileName
    {
      get { return fileName; }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DocumentLearningData"/> class.
    /// </summary>
    /// <param name="fileName">Name of the file.</param>
    public DocumentLearningData(string fileName)
    {
      this.fileName = fileName;

      pages = new List<PageLearningData>();
    }

    /// <summary>
    /// Reads the learning.cache file in the cache directory for fileName. Returns null when that
    /// file does not exist, so callers must handle null. Deserialization errors are not caught
    /// here.
    /// </summary>
    public static DocumentLearningData Load(string fileName)
    {
      var document = fileName.GetCacheFileDirectory(false) + "\\learning.cache";

      if (File.Exists(document))
        return BinarySerializer.Deserialize<DocumentLearningData>(document);

      return null;
    }

    /// <summary>
    /// Migration: walks every immediate subfolder of %APPDATA%\VALREZA GMBH (not recursive) and
    /// rewrites each learning.cache in place. On fields named "Leistung" it drops the entries whose
    /// keyword is exactly "Hubraum", or contains "ccm" or "Technische Daten".
    /// </summary>
    public static void ConvertToNewVersion()
    {
      var path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\VALREZA GMBH";

      // This call sits outside the per-file try, so a missing base folder throws to the caller.
      // The methods below share this.
      var folders = Directory.GetDirectories(path);

      foreach (var folder in folders)
      {
        var document = folder + "\\learning.cache";

        if (File.Exists(document))
        {
          // Any failure while reading, changing or writing one file is swallowed, so the remaining
          // folders are still processed. A null FieldName or Keyword throws here, and that whole
          // file is skipped.
          try
          {
            var data = BinarySerializer.Deserialize<DocumentLearningData>(document);

            if (data != null)
            {
              foreach (var page in data.pages)
              {
                // Indices are gathered first and removed afterwards, so the forward scan is never
                // disturbed by shifting positions.
                List<int> remove = new List<int>();
                for (int i = 0; i < page.Fields.Count; i++)
                {
                  if (page.Fields[i].FieldName.Equals("Leistung", StringComparison.Ordinal))
                  {
                    if (page.Fields[i].Keyword.Equals("Hubraum") || page.Fields[i].Keyword.Contains("ccm"))
                    {
                      remove.Add(i);
                    }
                    else if (page.Fields[i].Keyword.Contains("Technische Daten"))
                    {
                      remove.Add(i);
                    }
                  }
                }

                // Removal runs from the highest index down. With remove = [1, 3], index 3 goes
                // first and index 1 is still correct. Going forward, removing 1 would shift the
                // old 3 to 2.
                for (int j = remove.Count - 1; j >= 0; j--)
                {
                  page.Fields.RemoveAt(remove[j]);
                }
              }

              // The file is rewritten even when nothing was removed.
              BinarySerializer.Serialize(data, document);
            }
          }
          catch
          {
            
          }
        }
      }
    }

    /// <summary>
    /// Renames fields in every cached learning file using nameMapping. Each field is mapped once,
    /// not chained: with {A→B, B→C}, a field A ends as B. Keys match through the dictionary's own
    /// comparer. A null FieldName or a null mapping throws inside the try, and that file is skipped
    /// silently.
    /// </summary>
    public static void ChangeFieldName(Dictionary<string, string> nameMapping)
    {
      var path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\VALREZA GMBH";

      var folders = Directory.GetDirectories(path);

      foreach (var folder in folders)
      {
        var document = folder + "\\learning.cache";

        if (File.Exists(document))
        {
          try
          {
            var data = BinarySerializer.Deserialize<DocumentLearningData>(document);

            if (data != null)
            {
              foreach (var page in data.pages)
              {
                foreach (var field in page.Fields)
                {
                  if (nameMapping.ContainsKey(field.FieldName))
                  {
                    field.FieldName = nameMapping[field.FieldName];
                  }
                }
              }

              BinarySerializer.Serialize(data, document);
            }
          }
          catch
          {
            
          }
        }
      }
    }

    /// <summary>
    /// Sets Addition on every cached field whose name matches fieldname exactly (ordinal,
    /// case-sensitive). Any existing value is overwritten, and a null addition clears it. Files are
    /// scanned and errors swallowed as in ConvertToNewVersion.
    /// </summary>
    public static void AddAddition(string fieldname, string addition)
    {
      var path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\VALREZA GMBH";

      var folders = Directory.GetDirectories(path);

      foreach (var folder in folders)
      {
        var document = folder + "\\learning.cache";

        if (File.Exists(document))
        {
          try
          {
            var data = BinarySerializer.Deserialize<DocumentLearningData>(document);

            if (data != null)
            {
              foreach (var page in data.pages)
              {
                foreach (var field in page.Fields)
                {
                  if (field.FieldName.Equals(fieldname, StringComparison.Ordinal))
                  {
                    field.Addition = addition;
                  }
                }
              }

              BinarySerializer.Serialize(data, document);
            }
          }
          catch
          {
            
          }
        }
      }
    }
  }

  /// <summary>
  /// One learned field: keyword text and region, value region, value regex, offset and validator.
  /// The constructor and setters accept any value without checks.
  /// </summary>
  [Serializable]
  public class FieldLearningData
  {
    private string fieldValueRegex;
    private Rectangle fieldValueRegion;
    private string keyword;	
    private Rectangle keywordRegion;
    private int offset;
    private string fieldName;
    private FieldType type;
    private string customValidator;
	private string addition;

    public string Addition
    {
      get { return addition; }
      set { addition = value; }
    }

    #region Public properties

    /// <summary>
    /// Gets or sets the field value regex.
    /// </summary>
    /// <value>The field value regex.</value>
    public string FieldValueRegex
    {
      get
      {
        return fieldValueRegex;
      }
      set
      {
        fieldValueRegex = value;
      }
    }

    /// <summary>
    /// Gets or sets the field value region.
    /// </summary>
    /// <value>The field value region.</value>
    public Rectangle FieldValueRegion
    {
      get
      {
        return fieldValueRegion;
      }
      set
      {
        fieldValueRegion = value;
      }
    }

    /// <summary>
    /// Gets or sets the keyword.
    /// </summary>
    /// <value>The keyword.</value>
    public string Keyword
    {
      get
      {
        return keyword;
      }
      set
      {
        keyword = value;
      }
    }

    /// <summary>
    /// Gets or sets the keyword region.
    /// </summary>
    /// <value>The keyword region.</value>
    public Rectangle KeywordRegion
    {
      get
      {
        return keywordRegion;
      }
      set
      {
        keywordRegion = value;
      }
    }


    /// <summary>
    /// Gets or sets the offset.
    /// </summary>
    /// <value>The offset.</value>
    public int Offset
    {
      get
      {
        return offset;
      }
      set
      {
        offset = value;
      }
    }

    /// <summary>
    /// Gets or sets the name of the field.
    /// </summary>
    /// <value>The name of the field.</value>
    public string FieldName
    {
      get
      {
        return fieldName;
      }
      set
      {
        fieldName = value;
      }
    }

    /// <summary>
    /// Gets or sets the type.
    /// </summary>
    /// <value>The type.</value>
    public FieldType Type
    {
      get
      {
        return type;
      }
      set
      {
        type = value;
      }
    }

    /// <summary>
    /// Gets or sets the custom validator.
    /// </summary>
    /// <value>The custom validator.</value>
    public string CustomValidator
    {
      get
      {
        return customValidator;
      }
      set
      {
        customValidator = value;
      }
    }

    #endregion Public properties

    #region Class Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="FieldLearningData"/> class.
    /// </summary>
    /// <param name="fieldValueRegex">The field value regex.</param>
    /// <param name="fieldValueRegion">The field value region.</param>
    /// <param name="keyword">The keyword.</param>
    /// <param name="keywordRegion">The keyword region.</param>
    /// <param name="offset">The offset.</param>
    /// <param name="fieldName">Name of the field.</param>
    /// <param name="type">The type.</param>
    /// <param name="customValidator">The custom validator.</param>
	/// <param name="addition">The addition.</param>
    public FieldLearningData(string fieldValueRegex, Rectangle fieldValueRegion, string keyword, Rectangle keywordRegion, int offset, string fieldName, FieldType type, string customValidator, string addition)
    {
      this.fieldValueRegex = fieldValueRegex;
      this.fieldValueRegion = fieldValueRegion;
      this.keyword = keyword;      
      this.keywordRegion = keywordRegion;
      this.offset = offset;
      this.fieldName = fieldName;
      this.type = type;
      this.customValidator = customValidator;
	  this.addition = addition;
    }

    #endregion Class Constructors

    #region Public Methods

    #region ToString

    /// <summary>
    /// Returns a String that represents the current Object.
    /// </summary>  
    /// <returns></returns>
    public override string ToString()
    {
      // Lists of fields display by field name. A null name returns null.
      return fieldName;
    }
    #endregion

    #endregion
  }

  /// <summary>
  /// Handles learning data for a page
  /// </summary>
  [Serializable]
  public class PageLearningData
  {
    private string fileName;
    private int page;
    private List<FieldLearningData> fields;

    private string identifier;

    public string FileName
    {
      get { return fileName; }
    }

    public int Page
    {
      get { return page; }
    }

    public List<FieldLearningData> Fields
    {
      get { return fields; }
    }

    public string Identifier
    {
      get { return identifier; }
      set { identifier = value; }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PageLearningData"/> class.
    /// </summary>
    /// <param name="fileName">Name of the file.</param>
    /// <param name="page">The page.</param>
    public PageLearningData(string fileName, int page):this(fileName, page, null)
    {
      
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PageLearningData"/> class.
    /// </summary>
    /// <param name="fileName">Name of the file.</param>
    /// <param name="page">The page.</param>
    /// <param name="identifier">The identifier.</param>
    public PageLearningData(string fileName, int page, string identifier)
    {
      this.fileName = fileName;
      this.page = page;
      this.identifier = identifier;

      fields = new List<FieldLearningData>();
    }

    /// <summary>
    /// Saves to db.
    /// </summary>
    /// <param name="connection">The connection.</param>
    /// <exception cref="ArgumentNullException">
    /// connection
    /// or
    /// identifier
    /// </exception>
    public void SaveToDatabase(IDbConnection connection, LearningConfigurationProfile configurationProfile)
    {        
        // Checks
        if (connection == null )
            throw new ArgumentNullException("connection");
        // The connection is opened here if needed and never closed by this method. The caller
        // keeps ownership, also when the identifier check below throws.
        if (connection.State != ConnectionState.Open)
            connection.Open();
        // Every saved row is tied to this identifier, so an empty one is rejected before any field
        // is written.
        if (string.IsNullOrEmpty(identifier))
            throw new ArgumentNullException("identifier");
        // Learning
        foreach (var field in fields)
        {
            // Fields are saved one call each in list order, and this method opens no transaction.
            // Both branches pass the same arguments except the validator: a null or empty
            // CustomValidator is always sent as "". The alignment is derived at save time from the
            // two stored rectangles and is not kept in the cache.
            if (!string.IsNullOrEmpty(field.CustomValidator))
            {
                LearningFieldInternal.AddLearningFieldRegex(
                    field.FieldName,
                    field.FieldValueRegex,
                    field.FieldValueRegion,
                    field.Keyword,
                    field.Offset,
                    field.KeywordRegion,
                    identifier,
					field.KeywordRegion.GetAlignment(field.FieldValueRegion),
                    field.CustomValidator, page,field.Addition,
                configurationProfile,connection
                    );
            }
            else
            {

                LearningFieldInternal.AddLearningFieldRegex(
                    field.FieldName,
                    field.FieldValueRegex,
                    field.FieldValueRegion,
                    field.Keyword,
                    field.Offset,
                    field.KeywordRegion,
                    identifier,
					field.KeywordRegion.GetAlignment(field.FieldValueRegion),"", page,field.Addition, configurationProfile, connection
                    );
            }
        }           
    }
  }
}
