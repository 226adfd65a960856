/*
 * Holds the settings for one station: a station id and seven permission flags. Each flag is
 * settable and starts true, so a new instance allows every action and filter.
 */
namespace valreza.Completion.DocumentMonitor.Controls
{
  public class StationInitializationContainer
  {
    /// <summary>
    /// The backing fields start true, so a caller only has to switch off what a station forbids;
    /// StationId keeps the int default 0.
    /// </summary>
    private bool _allowStationFilter = true;
    private bool _allowStopDocuments = true;
    private bool _allowDeleteDocuments = true;
    private bool _allowMoveDocuments = true;
    private bool _allowStateFilter = true;
    private bool _canOpenDocument = true;
    private bool _allowActivateDocuments = true;

    public int StationId { get; set; }
    public bool AllowStationFilter
    {
      get { return _allowStationFilter; }
      set { _allowStationFilter = value; }
    }

    public bool AllowStopDocuments
    {
      get { return _allowStopDocuments; }
      set { _allowStopDocuments = value; }
    }

    public bool AllowDeleteDocuments
    {
      get { return _allowDeleteDocuments; }
      set { _allowDeleteDocuments = value; }
    }

    public bool AllowMoveDocuments
    {
      get { return _allowMoveDocuments; }
      set { _allowMoveDocuments = value; }
    }

    public bool AllowStateFilter
    {
      get { return _allowStateFilter; }
      set { _allowStateFilter = value; }
    }

    public bool CanOpenDocument
    {
      get { return _canOpenDocument; }
      set { _canOpenDocument = value; }
    }

    public bool AllowActivateDocuments
    {
      get { return _allowActivateDocuments; }
      set { _allowActivateDocuments = value; }
    }
  }
}
