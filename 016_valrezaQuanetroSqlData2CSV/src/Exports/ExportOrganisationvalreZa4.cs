/*
 * Exports Valreza_FirmaOrganisationsebene4.csv from dbo.TA0100_Kreis. Nummer is Kreis, Firma
 * Organisationseinheit 3 is the MandantNr of its Mandant, and Firma Organisationseinheit 4 is its
 * KreisLFN. These are followed by KreisBeschreibung, KreisText and the salutation, name, postal
 * and email fields of the Kreis's TA0160_Adresse row with its TZ0916_Titel. The Mandant join is an
 * inner join, so a Kreis without a matching Mandant is left out. Address and title are left joins
 * and leave cells empty when missing.
 */
using System.Data.SqlClient;

namespace valreza.Quanetro.SqlData2CSV.Exports;

public class ExportOrganisationvalreZa4 : ExportBase
{
  public ExportOrganisationvalreZa4(SqlConnection dbConnection, string exportExportPath) : base(dbConnection, exportExportPath)
  {
    ExportFileName = "Valreza_FirmaOrganisationsebene4";
    SqlCommandText = @"SELECT [Nummer] =						dbo.TA0100_Kreis.Kreis
	 , [Firma Organisationseinheit 3] = dbo.TA0010_Mandant.MandantNr
	 , [Firma Organisationseinheit 4] = dbo.TA0100_Kreis.KreisLFN
	 , [Beschriftung] =					dbo.TA0100_Kreis.KreisBeschreibung
	 , [Firma] =						dbo.TA0100_Kreis.KreisText
	 , [Anrede] =						dbo.TA0160_Adresse.AdressenAnschrift
	 , [Titel] =						dbo.TZ0916_Titel.Titel
	 , [Vorname] =						dbo.TA0160_Adresse.AdressenvName1
	 , [Nachname] =						dbo.TA0160_Adresse.AdressenName1
	 , [Straße] =						dbo.TA0160_Adresse.AdressenStr
	 , [PLZ] =							dbo.TA0160_Adresse.AdressenPLZ
	 , [Ort] =							dbo.TA0160_Adresse.AdressenOrt
	 , [Land] =							dbo.TA0160_Adresse.AdressenLand
	 , [Email] =						dbo.TA0160_Adresse.AdressenEMAIL
FROM dbo.TA0100_Kreis
JOIN dbo.TA0010_Mandant
	ON TA0100_Kreis.MandantLFN = dbo.TA0010_Mandant.MandantLFN
LEFT JOIN (SELECT FibuEbeneLFN
				, KreisLFN
	FROM dbo.TF0010_FibuEbene
	WHERE dbo.TF0010_FibuEbene.ObjektLFN = 0) FibuEbene
	ON FibuEbene.KreisLFN = TA0100_Kreis.KreisLFN
LEFT JOIN dbo.TA0160_Adresse
	ON dbo.TA0100_Kreis.AdressenLFN = dbo.TA0160_Adresse.AdressenLFN
LEFT JOIN dbo.TZ0916_Titel
	ON dbo.TA0160_Adresse.AdressenTitel1LFN = dbo.TZ0916_Titel.TitelLFN";
  }
}
