/*
 * Exports Valreza_Kreditoren.csv from dbo.TA0160_Adresse, with Nummer taken from AdressenLFN and
 * Nummer 2 from AdresseKredNr. These are followed by name, address with Ort before PLZ,
 * communication data from vAdressenKommunikation, tax data and one set of bank fields. The further
 * IBAN, Kontonummer, Bankleitzahl, Workflowschritt and Firma Organisationseinheit 3 columns are
 * constant NULL and come out empty. The only filter tests AnschriftArtLFN = 0 on the left-joined
 * view. Because NULL never equals 0, an address is written only when it has such a
 * vAdressenKommunikation row, and once for each such row.
 */
using System.Data.SqlClient;

namespace valreza.Quanetro.SqlData2CSV.Exports;

public class ExportKreditoren : ExportBase
{
  public ExportKreditoren(SqlConnection dbConnection, string exportExportPath)
    : base(dbConnection, exportExportPath)
  {
    ExportFileName = "Valreza_Kreditoren";
    SqlCommandText = @"SELECT [Nummer] =						dbo.TA0160_Adresse.AdressenLFN
	 , [Nummer 2] =						dbo.TA0160_Adresse.AdresseKredNr
	 , [Firma Organisationseinheit 3] = NULL
	 , [Name] =							dbo.TA0160_Adresse.AdressenAlpha
	 , [Straße] =						dbo.TA0160_Adresse.AdressenStr
	 , [Ort] =							dbo.TA0160_Adresse.AdressenOrt
	 , [PLZ] =							dbo.TA0160_Adresse.AdressenPLZ
	 , [Land] =							dbo.TA0160_Adresse.AdressenLand
	 , [Telefon] =						dbo.vAdressenKommunikation.AdressenTelFirma
	 , [Fax] =							dbo.vAdressenKommunikation.AdressenFax
	 , [Email] =						dbo.vAdressenKommunikation.AdressenEMAIL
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
WHERE (dbo.vAdressenKommunikation.AnschriftArtLFN = 0)";
  }
}
