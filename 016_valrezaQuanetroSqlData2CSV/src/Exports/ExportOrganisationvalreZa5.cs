using System.Data.SqlClient;

namespace valreza.Quanetro.SqlData2CSV.Exports {
    /// <summary>
    /// Exports one row per property whose administration end date lies in the future or is unset,
    /// so properties already handed over are left out. The left join on the ledger level adds no
    /// columns; ledger levels are grouped per property, so each property appears once.
    /// </summary>
    public class ExportOrganisationvalreZa5 : ExportBase {
        public ExportOrganisationvalreZa5(SqlConnection dbConnection, string exportExportPath) : base(dbConnection, exportExportPath) {
            // Base name of the target file; the export path comes from the constructor argument.
            ExportFileName = "Valreza_FirmaOrganisationsebene5";
            SqlCommandText = @"SELECT [Nummer] =						dbo.TA0200_Objekt.ObjektNr
	 , [Firma Organisationseinheit 3] = dbo.TA0010_Mandant.MandantNr
	 , [Firma Organisationseinheit 4] = dbo.TA0100_Kreis.KreisLFN
	 , [Firma Organisationseinheit 5] = dbo.TA0200_Objekt.ObjektLFN
	 , [Beschriftung] =					dbo.TA0200_Objekt.ObjektAlpha
	 , [Firma] =						dbo.TA0200_Objekt.ObjektBezeichnung
	 , [Anrede] =						NULL
	 , [Titel] =						NULL
	 , [Vorname] =						NULL
	 , [Nachname] =						NULL
	 , [Straße] =						dbo.TA0200_Objekt.ObjektStr
	 , [PLZ] =							dbo.TA0200_Objekt.ObjektPlz
	 , [Ort] =							dbo.TA0200_Objekt.ObjektOrt
	 , [Land] =							dbo.TA0200_Objekt.ObjektLand
	 , [Email] =						NULL
FROM dbo.TA0200_Objekt
INNER JOIN dbo.TA0100_Kreis
	ON dbo.TA0100_Kreis.KreisLFN = dbo.TA0200_Objekt.KreisLFN
INNER JOIN dbo.TA0010_Mandant
	ON dbo.TA0010_Mandant.MandantLFN = dbo.TA0100_Kreis.MandantLFN
LEFT JOIN (SELECT FibuEbeneLFN = MIN(FibuEbeneLFN)
				, ObjektLFN
	FROM dbo.TF0010_FibuEbene
	GROUP BY ObjektLFN) FibuEbene
	ON FibuEbene.ObjektLFN = dbo.TA0200_Objekt.ObjektLFN
WHERE dbo.TA0200_Objekt.ObjektVerwaltungsende > GETDATE()
OR dbo.TA0200_Objekt.ObjektVerwaltungsende IS NULL";
        }
    }
}
