/*
 * Loads two kinds of lists from a remote service connection into DataTables and answers key
 * lookups from those tables. The two lists are the sources named by the PROJEKTE and
 * KOSTENSTELLEN2 constants. GetData builds a connection from the profile's custom settings for the
 * given client and blocks until the async fetch finishes. It then fills a table and caches it per
 * source name, replacing any earlier table for that name. GetKeysForClient only reads that cache,
 * so it has to run after GetData for the same source name on the same instance, otherwise it
 * returns an empty list. Unknown source names give null from GetData and an exception from
 * GetKeysForClient.
 */
namespace valreza.DatexAmadeus.CommonDataExchange;

using System;
using System.Collections.Generic;
using System.Data;
using valreza.AF.Common.Logging;
using valreza.DatexAmadeus.Shared;
using valreza.ImportExport.ExternalDataImport.Model;
using valreza.ImportExport.Import;
using valreza.ImportExport.RemoteObjectRepository;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.CaptureThis.Common.Profiles;

/// <summary>
/// Repository to get Data from Amadeus
/// </summary>
public class AmadeusRepository : IRemoteObjectRepository
{
    private static readonly ILog _log = LogManager.GetLogger(typeof(AmadeusRepository));
    private readonly Profile _profile;
    /// <summary>
    /// Keyed by source name; each successful GetData call for a handled source overwrites the
    /// entry, and GetKeysForClient reads from here.
    /// </summary>
    private readonly Dictionary<string, DataTable> _dataTablesBySourceName = new Dictionary<string, DataTable>();

    public string SourcePrefix { get; set; }
    public string SourcePostfix { get; set; }
    public string MappingFileExtension { get; set; }
    public bool EnableDifferenceSync { get; set; } = false;

    public AmadeusRepository(Profile profile)
    {
        // A null profile fails at construction instead of at the first settings read in
        // CreateServiceConnection.
        _profile = profile ?? throw new ArgumentNullException(nameof(profile));
    }

    /// <summary>
    /// Reads the settings on every call, so every GetData call builds its own connection; the user
    /// number is read as int, and the client external number is passed to the Mandant lookup.
    /// </summary>
    private DatexAmadeusServiceConnection CreateServiceConnection(string clientExternalNumber)
    {
        var url = _profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.Amadeus_Url);
        var username = _profile.GetCustomSettingValue<int>(ProfileCustomSettingConstants.Amadeus_UserNumber);
        var password = _profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.Amadeus_UserPassword);
        var mandant = _profile.GetCustomSettingValueForClientOrGlobal<int>(ProfileCustomSettingConstants.Amadeus_Mandant, clientNumber: clientExternalNumber);

        var service = new DatexAmadeusServiceConnection(url, username, password, mandant);
        return service;
    }

    /// <inheritdoc />
    /// <code>dateTimeFromLastRun</code> kann verwendet werden für DifferenceSync, sofern von der Datenquelle unterstützt.
    public DataTable GetData(string sourceName, string clientExternalNumber, DateTime dateTimeFromLastRun, bool isGlobal)
    {
        DateTime? lastChangeOnValueInDataSource = null;
        // Delegates with a local ref value, so callers of this overload never see any change
        // timestamp.
        return GetData(sourceName, clientExternalNumber, dateTimeFromLastRun, isGlobal, ref lastChangeOnValueInDataSource);
    }

    /// <inheritdoc />
    public DataTable GetData(string sourceName, string clientExternalNumber, DateTime dateTimeFromLastRun, bool isGlobal, ref DateTime? lastChangeOnValueInDataSource)
    {
        // The string == comparison is ordinal, so the source name must match the constant exactly,
        // including case.
        if (sourceName == TableViewOrFileNames.PROJEKTE)
        {
            _log.Info($"Load {sourceName} for {clientExternalNumber}");
            var service = CreateServiceConnection(clientExternalNumber);
            var dataTable = new DataTable(TableViewOrFileNames.PROJEKTE);
            // Columns added without a type are string columns, so ProjectNumber and SearchCode are
            // stored as their string forms.
            dataTable.Columns.Add("Projekt");
            dataTable.Columns.Add("Beschriftung");
            var projectsTask = service.GetProjects();
            // Wait blocks the calling thread until the fetch completes; a failed fetch surfaces
            // here as an AggregateException and nothing is cached.
            projectsTask.Wait();
            var projects0 = projectsTask.Result;
            foreach (var newProject in projects0)
            {
                dataTable.Rows.Add(newProject.ProjectNumber,newProject.SearchCode);
            }
            _dataTablesBySourceName[TableViewOrFileNames.PROJEKTE] = dataTable;
            return dataTable;
        }
        else if (sourceName == TableViewOrFileNames.KOSTENSTELLEN2)
        {
            _log.Info($"Load {sourceName} for {clientExternalNumber}");
            var service = CreateServiceConnection(clientExternalNumber);
            var dataTable = new DataTable(TableViewOrFileNames.KOSTENSTELLEN2);
            dataTable.Columns.Add("Kostenstelle");
            dataTable.Columns.Add("Beschriftung");
            dataTable.Columns.Add("ExportWert");
            dataTable.Columns.Add("Projekt");
            var tradesTask = service.GetTrades();
            tradesTask.Wait();
            var trades = tradesTask.Result;
            foreach (var newTrade in trades)
            {
                // Values are positional in column order: TradeId becomes the key column
                // Kostenstelle, and TradeNumber goes to ExportWert.
                dataTable.Rows.Add(newTrade.TradeId, newTrade.TradeDescription, newTrade.TradeNumber, newTrade.ProjectNumber);
            }
            _dataTablesBySourceName[TableViewOrFileNames.KOSTENSTELLEN2] = dataTable;
            return dataTable;
        }
        // Any other source name yields null rather than an empty table, so callers must check for
        // it.
        return null;
    }

    /// <inheritdoc />
    public List<string> GetKeysForClient(string sourceName, string clientExternalNumber, bool isGlobal, params string[] keyColumnNames)
    {
        var keys = new List<string>();
        // No table was loaded for this source on this instance yet, so the result is an empty
        // list.
        if (!_dataTablesBySourceName.ContainsKey(sourceName))
            return keys;

        var dataTable = _dataTablesBySourceName[sourceName];
        string keyValueColumnName;

        if (sourceName == TableViewOrFileNames.PROJEKTE)
        {
            keyValueColumnName = "Projekt";
        }
        else if (sourceName == TableViewOrFileNames.KOSTENSTELLEN2)
        {
            keyValueColumnName = "Kostenstelle";
        }
        else throw new NotSupportedException($"{sourceName} is not supported for GetKeysForClient(...)");

        foreach (DataRow row in dataTable.Rows)
        {
            // A DBNull cell gives an empty string, so missing keys appear as "" entries instead of
            // being skipped; a KOSTENSTELLEN2 row whose TradeId was 17 yields "17".
            var key = row[keyValueColumnName]?.ToString() ?? "";
            keys.Add(key);
        }
        return keys;
    }

    /// <inheritdoc />
    public DataTable GetData(BaseDatasourceRowImportModel baseDatasourceRow)
    {
        // Ignores its argument and returns an empty table with no columns.
        return new DataTable();
    }

    /// <inheritdoc />
    public List<string> GetAllImportSourceNames()
    {
        return new List<string>();
    }

    #region IDisposable

    /// <inheritdoc />
    public void Dispose()
    {
    }

    #endregion
}
