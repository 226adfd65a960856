using System;
using System.Text;


namespace valreza.ImportExport.Import
{
  /// <summary>
  /// Common settings for file-based master data repositories: the path prefix, mapping file
  /// extension, encoding and the missing-file behaviour.
  /// </summary>
  public abstract class RemoteObjectFileRepositoryBase
  {
    #region c

    protected string _tablePrefix;
    #endregion

    #region p

    private static readonly valreza.AF.Common.Logging.ILog _log = valreza.AF.Common.Logging.LogManager.GetLogger(typeof(RemoteObjectFileRepositoryBase));

    private bool _ignoreNonExistingSources;

    private string _mappingFileExtension;

    #endregion

    #region ctors


    protected RemoteObjectFileRepositoryBase()
    {
    }

    #endregion

    #region IRemoteObjectRepository Members


    public bool IgnoreNonExistingSources
    {
      get
      {
        return _ignoreNonExistingSources;
      }
      set
      {
        _ignoreNonExistingSources = value;
      }
    }

    /// <summary>
    /// extension of mapping file
    /// </summary>
    public string MappingFileExtension
    {
      // An empty or whitespace value falls back to ".mapping".
      get
      {
        if (string.IsNullOrWhiteSpace(_mappingFileExtension))
          return ".mapping";
        else
          return _mappingFileExtension;
      }
      set
      {
        _mappingFileExtension = value;
      }
    }

    private Encoding _encoding = Encoding.Default;

    public Encoding Encoding
    {
      get
      {
        return _encoding;
      }
      set
      {
        _encoding = value;
      }
    }
    /// <summary>
    /// Column name of datasource which should be used to sync with CreatedOn and CreatedOnTimeInTicks col
    /// </summary>
    /// <remarks>if not set default values are used
    /// now = DateTime.Now</remarks>
    public string CreatedColumnName { get; set; }

    /// <summary>
    /// Column name of datasource which should be used to sync with UpdatedOn and UpdatedOnTimeInTicks col
    /// </summary>
    /// <remarks>if not set default values are used
    /// now = DateTime.Now</remarks>
    public string UpdatedColumnName { get; set; }

    /// <summary>
    /// Prefix used internally
    /// </summary>
    /// <value>The source prefix.</value>
    public string SourcePrefix
    {
      get
      {
        // An empty prefix is replaced by the default import path, which is stored back and logged
        // on first read.
        if (string.IsNullOrWhiteSpace(_tablePrefix))
        {
          _tablePrefix = @"c:\valreza\masterdata\";
          _log.InfoFormat("Use default Import Path: '{0}'", _tablePrefix);
        }
        return _tablePrefix;
      }
      set
      {
        _tablePrefix = value;
      }
    }

    #endregion
  }
}
