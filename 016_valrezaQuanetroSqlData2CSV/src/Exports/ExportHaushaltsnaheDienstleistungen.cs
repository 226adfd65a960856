/*
 * Exports Valreza_HaushaltsnaheDienstleistungen.csv: ProgID, Wert and Beschreibung of the
 * TZ0940_PRGParameter rows whose ProgID is one of the four listed, under the headers Schlüssel,
 * DienstleistungText and Beschriftung.
 */
using System.Data.SqlClient;

namespace valreza.Quanetro.SqlData2CSV.Exports;

public class ExportHaushaltsnaheDienstleistungen : ExportBase
{
  public ExportHaushaltsnaheDienstleistungen(SqlConnection dbConnection, string exportExportPath) : base(dbConnection, exportExportPath)
  {
    ExportFileName = "Valreza_HaushaltsnaheDienstleistungen";
    SqlCommandText = @"SELECT [Schlüssel] =		   dbo.TZ0940_PRGParameter.ProgID
	 , [Dienstleistung Text] = dbo.TZ0940_PRGParameter.Wert
	 , [Beschriftung] =		   dbo.TZ0940_PRGParameter.Beschreibung
FROM TZ0940_PRGParameter
WHERE ProgID IN (6059, 6060, 6061, 6062)";
  }
}
