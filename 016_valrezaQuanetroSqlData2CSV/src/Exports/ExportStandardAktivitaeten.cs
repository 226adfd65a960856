/*
 * Exports Valreza_StandardAktivitaeten.csv: activities that are not deleted and have AktivitaetNr
 * 0 and IsStandard 1, each with its Navi.tblKategorie row. The inner join drops activities without
 * a category, and both Id columns are cast to VARCHAR(36), so WriteRow writes them as quoted text.
 */
using System.Data.SqlClient;

namespace valreza.Quanetro.SqlData2CSV.Exports;

public class ExportStandardAktivitaeten : ExportBase
{
  public ExportStandardAktivitaeten(SqlConnection dbConnection, string exportExportPath) : base(dbConnection, exportExportPath)
  {
    ExportFileName = "Valreza_StandardAktivitaeten";
    SqlCommandText = @"SELECT CAST(tblAktivitaet.AktivitaetId AS VARCHAR(36)) AktivitaetId
     , tblAktivitaet.AktivitaetBez
     , tblAktivitaet.ErstelltVon
     , CAST(tblKategorie.KategorieId AS VARCHAR(36))   KategorieId
     , tblKategorie.KategorieBez
FROM Navi.tblAktivitaet
         INNER JOIN Navi.tblKategorie
                    ON tblKategorie.KategorieId = tblAktivitaet.KategorieId
WHERE tblAktivitaet.IsDeleted = 0
  AND tblAktivitaet.AktivitaetNr = 0
  AND tblAktivitaet.IsStandard = 1";
  }
}
