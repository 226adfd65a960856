/*
 * Exports Valreza_Aktivitaetstitel.csv: for each Beschriftung in dbo.Valreza_Aktivitaeten, the
 * number of distinct Nummer values carrying it, since the inner grouping counts each
 * Nummer/Beschriftung pair once.
 */
using System.Data.SqlClient;

namespace valreza.Quanetro.SqlData2CSV.Exports;

public class ExportAktivitaetstitel : ExportBase
{
  public ExportAktivitaetstitel(SqlConnection dbConnection, string exportExportPath)
    : base(dbConnection, exportExportPath)
  {
    ExportFileName = "Valreza_Aktivitaetstitel";
    SqlCommandText = @"SELECT sub.Beschriftung, COUNT(sub.Nummer) AS Anzahl
FROM (SELECT Nummer, Beschriftung FROM dbo.Valreza_Aktivitaeten GROUP BY Nummer, Beschriftung) AS sub
GROUP BY sub.Beschriftung";
  }
}
