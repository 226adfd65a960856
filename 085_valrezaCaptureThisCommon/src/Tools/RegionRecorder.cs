/*
 * Collects debug records of page regions with context labels into one process-wide container that
 * can be saved to a binary file, loaded back and replayed. A static constructor decides once
 * whether recording is on: only on a machine DebugTools.IsDeveloperPC accepts and when the command
 * line has the EnableRecordRegions argument. Record, Save, Load and Clear carry
 * Conditional("DEBUG"), so calls to them are dropped from callers compiled without DEBUG, while
 * Replay stays callable.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.ImageViewer;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Serialization;
using valreza.AF.Common.Tools;

namespace valreza.CaptureThis.Common.Tools
{
  public class RegionRecorder
  {
    private static readonly ILog _log = LogManager.GetLogger( typeof( RegionRecorder ) );
    private static readonly RegionRecorder _instance = new RegionRecorder();
    /// <summary>
    /// Set only in the static constructor, so the switch can't change while the process runs.
    /// </summary>
    private static readonly bool _enableRecordRegions;

    private RegionRecorder()
    {
    }

    static RegionRecorder()
    {
      _enableRecordRegions = false;
      var isDeveloperPC = DebugTools.IsDeveloperPC();
      if ( isDeveloperPC )
      {
        // Check Args
        if ( Environment.GetCommandLineArgs().ArgumentExists( "EnableRecordRegions" ) )
        {
          DebugCTTools.WriteLine4Debug( "Region Recording enabled", true );
          _enableRecordRegions = true;
        }
        else
        {
          DebugCTTools.WriteLine4Debug( "Use '...*.exe /EnableRecordRegions ...' to enable Region Recording", true );
          _enableRecordRegions = false;
        }
      }
    }

    //---------------------------------------------------------------------------

    [Serializable]
    public class RegionRecordContainer
    {
      /// <summary>
      /// Starting capacity only; the list grows past 100 items.
      /// </summary>
      private List<RegionRecordItem> _items = new List<RegionRecordItem>( 100 );

      /// <summary>
      /// Exposes the live list rather than a copy, so callers can see and change stored records
      /// directly.
      /// </summary>
      public ICollection<RegionRecordItem> Items
      {
        get
        {
          return _items;
        }
      }

      public void Add( RegionRecordItem regionRecordItem )
      {
        _items.Add( regionRecordItem );
      }

      /// <summary>
      /// Appends the other container's items as the same object references.
      /// </summary>
      public void AddRange( RegionRecordContainer container )
      {
        _items.AddRange( container._items );
      }

      public void Clear()
      {
        _items.Clear();
      }
    }

    //---------------------------------------------------------------------------

    [Serializable]
    public class RegionRecordItem : HighlightRegion
    {
      public int Index { get; set; }

      public DateTime TimeStamp { get; set; }

      public string LogEntryType { get; set; }

      public string MainContext { get; set; }

      public string SubContext { get; set; }

      public string Message { get; set; }

      public int? Line { get; set; }

      public int? RuleId { get; set; }

      public override string ToString()
      {
        return string.Format( "{0}, {1}>{2}", TimeStamp, MainContext, SubContext );
      }
    }

    //---------------------------------------------------------------------------

    public static RegionRecorder Instance
    {
      get { return _instance; }
    }

    private RegionRecordContainer _data = new RegionRecordContainer();

    private static bool EnableRecordRegions
    {
      get
      {
        return _enableRecordRegions;
      }
    }

    //---------------------------------------------------------------------------

    [System.Diagnostics.Conditional( "DEBUG" )]
    public void Record( int page,
      Rectangle region,
      string mainContext,
      string subContext,
      Color color,
      int? ruleId = null )
    {
      Record( "DEBUG", page, region, mainContext, subContext, color, ruleId );
    }

    [System.Diagnostics.Conditional( "DEBUG" )]
    public void Record( string logEntryType,
      int page,
      Rectangle region,
      string mainContext,
      string subContext,
      Color color,
      int? ruleId = null )
    {
      // Passes no line number and builds the message as '[main].[sub]', the same text used for the
      // item's Name.
      Record( logEntryType, page, null, region, mainContext, subContext, string.Format( "[{0}].[{1}]",mainContext, subContext), color, ruleId );
    }

    [System.Diagnostics.Conditional( "DEBUG" )]
    public void Record( string logEntryType,
      int page,
      int? line,
      Rectangle region,
      string mainContext,
      string subContext,
      string message,
      Color color,
      int? ruleId = null )
    {
      // When recording is off this returns before any allocation, so a DEBUG-build call costs only
      // this check.
      if ( EnableRecordRegions == false ) return; 

      RegionRecordItem recordRegionItem = new RegionRecordItem();
      // Null or whitespace entry types fall back to "DEBUG".
      recordRegionItem.LogEntryType = !string.IsNullOrWhiteSpace( logEntryType) ? logEntryType : "DEBUG";
      // Index is the item count before adding, giving 0, 1, 2 and so on; after Load it continues
      // from the loaded count.
      recordRegionItem.Index = _data.Items.Count;
      recordRegionItem.TimeStamp = DateTime.Now;

      recordRegionItem.Page = page;
      recordRegionItem.Line = line;
      recordRegionItem.RuleId = ruleId;

      recordRegionItem.Region = region;
      recordRegionItem.RegionColor = color;

      recordRegionItem.Name = string.Format( "[{0}].[{1}]", mainContext, subContext );
      recordRegionItem.Message = message;

      recordRegionItem.MainContext = mainContext;
      recordRegionItem.SubContext = subContext;

      _data.Add( recordRegionItem );
    }

    //---------------------------------------------------------------------------

    [System.Diagnostics.Conditional( "DEBUG" )]
    public void Save( string fileName )
    {
      if ( EnableRecordRegions == false ) return;
      
      try
      {
        // Write failures are logged and not rethrown.
        BinarySerializer.Serialize( _data, fileName );
        DebugCTTools.WriteLine4Debug( string.Format( "Create: {0} with {1} Items", fileName, _data.Items.Count() ), true );
      }
      catch ( Exception ex )
      {
        _log.Error( ex );
      }
    }

    // Replay

    [System.Diagnostics.Conditional( "DEBUG" )]
    public void Load( string fileName )
    {
      // Load ignores the enable switch and doesn't catch, so a missing or unreadable file throws
      // to the caller; the loaded container then replaces the current one.
      Clear();
      RegionRecordContainer container = BinarySerializer.Deserialize<RegionRecordContainer>( fileName );
      _data = container;
    }

    [System.Diagnostics.Conditional( "DEBUG" )]
    public void Clear()
    {
      // Replaces the container instead of emptying it, so an Items collection returned earlier by
      // Replay keeps its old records.
      _data = new RegionRecordContainer();
    }

    public IEnumerable<RegionRecordItem> Replay()
    {
      return _data.Items;
    }
  }
}
