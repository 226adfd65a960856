/*
 * Builds the level 6 export query: one row per unit, placed under its mandant number, district key
 * and property key as levels 3 to 5, with the unit key as both number and level 6 and the unit
 * text as the label.
 */
using System.Data.SqlClient;

namespace valreza.Quanetro.SqlData2CSV.Exports {
    public class ExportOrganisationvalreZa6 : ExportBase {
        public ExportOrganisationvalreZa6(SqlConnection dbConnection, string exportExportPath) : base(dbConnection, exportExportPath) {
            ExportFileName = "Valreza_FirmaOrganisationsebene6";
            // Inner joins drop any unit that has no property, district or mandant row. There is no
            // end-date filter, so units of handed-over properties still appear.
            SqlCommandText = @"SELECT [Nummer] =						dbo.TA0310_MietEigEinheit.EinheitLFN
	 , [Firma Organisationseinheit 3] = dbo.TA0010_Mandant.MandantNr
	 , [Firma Organisationseinheit 4] = dbo.TA0100_Kreis.KreisLFN
	 , [Firma Organisationseinheit 5] = dbo.TA0200_Objekt.ObjektLFN
	 , [Firma Organisationseinheit 6] = dbo.TA0310_MietEigEinheit.EinheitLFN
	 , [Beschriftung] =					dbo.TA0310_MietEigEinheit.Einheittext
	 , [Firma] =						NULL
	 , [Anrede] =						NULL
	 , [Titel] =						NULL
	 , [Vorname] =						NULL
	 , [Nachname] =						NULL
	 , [Straße] =						NULL
	 , [PLZ] =							NULL
	 , [Ort] =							NULL
	 , [Land] =							NULL
	 , [Email] =						NULL
FROM dbo.TA0310_MietEigEinheit
INNER JOIN dbo.TA0200_Objekt
	ON TA0200_Objekt.ObjektLFN = TA0310_MietEigEinheit.ObjektLFN
INNER JOIN dbo.TA0100_Kreis
	ON TA0100_Kreis.KreisLFN = TA0200_Objekt.KreisLFN
INNER JOIN dbo.TA0010_Mandant
	ON TA0010_Mandant.MandantLFN = TA0100_Kreis.MandantLFN";
        }
    }
}
