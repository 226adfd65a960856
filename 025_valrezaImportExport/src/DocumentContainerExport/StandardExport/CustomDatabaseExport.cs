using System;
using System.Collections.Generic;

using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices.Programmability;
using System.Collections;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport
{
  /// <summary>
  /// Der Exporter schreibt in die Tabelle "CUSTOM_EXPORT".
  /// </summary>
  [Programmability("Konfigurierter Database Export -> CUSTOMSETTING.CUSTOM_DB_EXPORT_CONFIG_FILES", 999999)]
  public class CustomDatabaseExport : StandardDatabaseExportBase, IPreExportFileProcessing
  {
    /// <summary>
    /// Liefert eine Liste an Konfigurationsfiles. die zum Export angewandt werden sollen. 
    /// </summary>
    protected override ICollection<string> GetConfigFiles(Profile profile)
    {
      // Without a profile there is nothing to read the file list from, so a null profile fails
      // right away.
      if (profile == null) throw new ArgumentNullException(nameof(profile));
        var result = profile.GetCustomSettingValues(ProfileCustomSettingConstants.CUSTOM_DB_EXPORT_CONFIG_FILES, Array.Empty<string>());
      // An empty list stops the export with OperationCanceledException instead of exporting with
      // no configuration; the empty-array default makes a missing setting land here too.
      if (result.Length == 0)
        throw new OperationCanceledException("Keine Konfigurationsdateien angegeben!");
      // Each entry of the custom setting is returned as one config file, in the order the profile
      // holds them.
      return result;
    }

    /// <summary>
    /// Liefert den Tabellennamen
    /// </summary>
    protected override string TableName => "CUSTOM_EXPORT";
  }
}
