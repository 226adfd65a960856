/*
 * Exports Valreza_DEBITOREN.csv from dbo.TA0160_Adresse. Nummer is AdresseDebNr and Nummer 2 is
 * AdressenLFN, followed by name, address, phone, fax and email from vAdressenKommunikation, tax
 * data and one set of bank fields. The remaining IBAN, Kontonummer, Bankleitzahl, Workflowschritt
 * and Firma Organisationseinheit 3 columns are constant NULL, so they appear in the header but
 * stay empty. The WHERE clause requires a debtor number, AdressenDeb = 1 and AnschriftArtLFN = 0.
 * Its last condition, 1 = 0, is false for every row, so as written the query returns no rows and
 * Export leaves an empty file.
 */
using System.Data.SqlClient;

namespace valreza.Quanetro.SqlData2CSV.Exports;

public class ExportDebitoren : ExportBase
{
  public ExportDebitoren(SqlConnection dbConnection, string exportExportPath)
    : base(dbConnection, exportExportPath)
  {
    ExportFileName = "Valreza_DEBITOREN";
    SqlCommandText = @"SELECT [Nummer] =						dbo.TA0160_Adresse.AdresseDebNr
	 , [Nummer 2] =						dbo.TA0160_Adresse.AdressenLFN
	 , [Firma Organisationseinheit 3] = NULL
	 , [Name] =							dbo.TA0160_Adresse.AdressenAlpha
	 , [Straße] =						dbo.TA0160_Adresse.AdressenStr
	 , [PLZ] =							dbo.TA0160_Adresse.AdressenPLZ
	 , [Ort] =							dbo.TA0160_Adresse.AdressenOrt
	 , [Land] =							dbo.TA0160_Adresse.AdressenLand
	 , [Telefon] =						dbo.vAdressenKommunikation.AdressenTelFirma
	 , [Fax] =							dbo.vAdressenKommunikation.AdressenFax
	 , [Email] =							dbo.vAdressenKommunikation.AdressenEMAIL
	 , [UmsatzsteuerId] =				dbo.TA0160_Adresse.AdresseKredUstID
	 , [Steuernummer] =					dbo.TA0160_Adresse.Steuernummer
	 , [IBAN] =							dbo.TA0160_Adresse.IBAN
	 , [Kontonummer] =					dbo.TA0160_Adresse.AdressenKonto
	 , [Bankleitzahl] =					dbo.TA0160_Adresse.AdressenBLZ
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
	 , [Workflowschritt 1 Benutzer] =   NULL
	 , [Workflowschritt 2 Benutzer] =   NULL
	 , [Workflowschritt 3 Benutzer] =   NULL
	 , [Workflowschritt 4 Benutzer] =   NULL
	 , [Workflowschritt 5 Benutzer] =   NULL
FROM dbo.TA0160_Adresse
LEFT OUTER JOIN dbo.vAdressenKommunikation
	ON dbo.vAdressenKommunikation.AdressenLFN = dbo.TA0160_Adresse.AdressenLFN
WHERE (dbo.TA0160_Adresse.AdresseDebNr IS NOT NULL)
AND (dbo.TA0160_Adresse.AdressenDeb = 1)
AND (dbo.vAdressenKommunikation.AnschriftArtLFN = 0)
AND (1 = 0) /* !! */";
  }
}
