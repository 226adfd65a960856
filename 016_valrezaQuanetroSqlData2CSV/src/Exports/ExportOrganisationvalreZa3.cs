/*
 * Exports Valreza_FirmaOrganisationsebene3.csv from the rows of dbo.TA0010_Mandant. Nummer and
 * Firma Organisationseinheit 3 both carry MandantNr, Nummer 2 carries MandantLFN, and Beschriftung
 * and Firma come from the Mandant itself. Salutation, name, postal, email, tax and bank fields
 * come from the TA0160_Adresse row referenced by the Mandant's AdressenLFN, and Titel from
 * TZ0916_Titel through AdressenTitel1LFN. Bankleitzahl is filled from BicSWift. Every join is a
 * left join, so a Mandant without address or title still appears with empty cells. The IBAN,
 * Kontonummer and Bankleitzahl columns 2 to 5 are constant NULL.
 */
using System.Data.SqlClient;

namespace valreza.Quanetro.SqlData2CSV.Exports;

public class ExportOrganisationvalreZa3 : ExportBase
{
  public ExportOrganisationvalreZa3(SqlConnection dbConnection, string exportExportPath) : base(dbConnection, exportExportPath)
  {
    ExportFileName = "Valreza_FirmaOrganisationsebene3";
    SqlCommandText = @"SELECT [Nummer] =						dbo.TA0010_Mandant.MandantNr
	 , [Nummer 2] =						dbo.TA0010_Mandant.MandantLFN
	 , [Firma Organisationseinheit 3] = dbo.TA0010_Mandant.MandantNr
	 , [Beschriftung] =					dbo.TA0010_Mandant.MandantAlpha
	 , [Firma] =						dbo.TA0010_Mandant.MandantBezeichnung
	 , [Anrede] =						dbo.TA0160_Adresse.AdressenAnschrift
	 , [Titel] =						dbo.TZ0916_Titel.Titel
	 , [Vorname] =						dbo.TA0160_Adresse.AdressenvName1
	 , [Nachname] =						dbo.TA0160_Adresse.AdressenName1
	 , [Straße] =						dbo.TA0160_Adresse.AdressenStr
	 , [PLZ] =							dbo.TA0160_Adresse.AdressenPLZ
	 , [Ort] =							dbo.TA0160_Adresse.AdressenOrt
	 , [Land] =							dbo.TA0160_Adresse.AdressenLand
	 , [Email] =						dbo.TA0160_Adresse.AdressenEMAIL
	 , [UmsatzsteuerId] =				dbo.TA0160_Adresse.AdresseKredUstID
	 , [Steuernummer] =					dbo.TA0160_Adresse.Steuernummer
	 , [IBAN] =							dbo.TA0160_Adresse.IBAN
	 , [Kontonummer] =					dbo.TA0160_Adresse.AdressenKonto
	 , [Bankleitzahl] =					dbo.TA0160_Adresse.BicSWift
	 , [IBAN 2] =						NULL
	 , [Kontonummer 2] =				NULL
	 , [Bankleitzahl 2] =				NULL
	 , [IBAN 3] =						NULL
	 , [Kontonummer 3] =				NULL
	 , [Bankleitzahl 3] =				NULL
	 , [IBAN 4] =						NULL
	 , [Kontonummer 4] =				NULL
	 , [Bankleitzahl 4] =				NULL
	 , [IBAN 5] =						NULL
	 , [Kontonummer 5] =				NULL
	 , [Bankleitzahl 5] =				NULL
FROM dbo.TA0010_Mandant
LEFT JOIN (SELECT FibuEbeneLFN
				, MandantLFN
	FROM dbo.TF0010_FibuEbene
	WHERE TF0010_FibuEbene.KreisLFN = 0
	AND TF0010_FibuEbene.ObjektLFN = 0) FibuEbene
	ON FibuEbene.MandantLFN = TA0010_Mandant.MandantLFN
LEFT JOIN dbo.TA0160_Adresse
	ON dbo.TA0160_Adresse.AdressenLFN = TA0010_Mandant.AdressenLFN
LEFT JOIN TZ0916_Titel
	ON dbo.TA0160_Adresse.AdressenTitel1LFN = dbo.TZ0916_Titel.TitelLFN";
  }
}
