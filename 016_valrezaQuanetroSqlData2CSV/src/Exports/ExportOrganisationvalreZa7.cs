/*
 * Builds the level 7 export query: one row per tenant or owner record, placed under its mandant,
 * district, property and unit as levels 3 to 6, with its own key as level 7. Name, salutation,
 * address and email come from the linked address row.
 */
using System.Data.SqlClient;

namespace valreza.Quanetro.SqlData2CSV.Exports {
    public class ExportOrganisationvalreZa7 : ExportBase {
        public ExportOrganisationvalreZa7(SqlConnection dbConnection, string exportExportPath) : base(dbConnection, exportExportPath) {
            ExportFileName = "Valreza_FirmaOrganisationsebene7";
            // The label joins first name, a space and last name, so "Anna" and "Meier" give "Anna
            // Meier". With default SQL Server settings, a NULL part makes the whole label NULL.
            // The plain JOIN on the address drops records that have no address, while the LEFT
            // JOIN leaves Titel NULL when no title matches.
            SqlCommandText = @"SELECT [Nummer] =						dbo.TA0300_MietEig.MietEigNr
	 , [Firma Organisationseinheit 3] = dbo.TA0010_Mandant.MandantNr
	 , [Firma Organisationseinheit 4] = dbo.TA0100_Kreis.KreisLFN
	 , [Firma Organisationseinheit 5] = dbo.TA0200_Objekt.ObjektLFN
	 , [Firma Organisationseinheit 6] = dbo.TA0310_MietEigEinheit.EinheitLFN
	 , [Firma Organisationseinheit 7] = dbo.TA0300_MietEig.MietEigLFN
	 , [Beschriftung] =					(dbo.TA0160_Adresse.AdressenvName1 + ' ' + dbo.TA0160_Adresse.AdressenName1)
	 , [Firma] =						NULL
	 , [Anrede] =						dbo.TA0160_Adresse.AdressenAnschrift
	 , [Titel] =						dbo.TZ0916_Titel.Titel
	 , [Vorname] =						dbo.TA0160_Adresse.AdressenvName1
	 , [Nachname] =						dbo.TA0160_Adresse.AdressenName1
	 , [Straße] =						dbo.TA0160_Adresse.AdressenStr
	 , [PLZ] =							dbo.TA0160_Adresse.AdressenPLZ
	 , [Ort] =							dbo.TA0160_Adresse.AdressenOrt
	 , [Land] =							dbo.TA0160_Adresse.AdressenLand
	 , [Email] =						dbo.TA0160_Adresse.AdressenEMAIL
FROM dbo.TA0300_MietEig
INNER JOIN dbo.TA0310_MietEigEinheit
	ON TA0300_MietEig.EinheitLFN = TA0310_MietEigEinheit.EinheitLFN
INNER JOIN dbo.TA0200_Objekt
	ON TA0200_Objekt.ObjektLFN = TA0310_MietEigEinheit.ObjektLFN
INNER JOIN dbo.TA0100_Kreis
	ON TA0100_Kreis.KreisLFN = TA0200_Objekt.KreisLFN
INNER JOIN dbo.TA0010_Mandant
	ON TA0010_Mandant.MandantLFN = TA0100_Kreis.MandantLFN
JOIN dbo.TA0160_Adresse
	ON dbo.TA0160_Adresse.AdressenLFN = TA0300_MietEig.AdressenLFN
LEFT JOIN dbo.TZ0916_Titel
	ON dbo.TA0160_Adresse.AdressenTitel1LFN = dbo.TZ0916_Titel.TitelLFN";
        }
    }
}
