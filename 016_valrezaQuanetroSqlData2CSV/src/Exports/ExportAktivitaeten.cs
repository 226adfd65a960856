/*
 * Exports activities to Valreza_Aktivitaeten.csv, each joined with the Mandant, Kreis, Objekt,
 * MietEigEinheit, MietEig and Adresse rows named by its tblAktivitaetZuordnung row, plus the
 * status of its contact. Contact, assignment and status are inner joins, so an activity lacking
 * any of them is left out. The dbo tables are left joins and give empty cells when nothing
 * matches.
 */
using System.Data.SqlClient;

namespace valreza.Quanetro.SqlData2CSV.Exports;

public class ExportAktivitaeten : ExportBase
{
  public ExportAktivitaeten(SqlConnection dbConnection, string exportExportPath)
    : base(dbConnection, exportExportPath)
  {
    ExportFileName = "Valreza_Aktivitaeten";
    // The filter keeps only contacts with KontaktNr 0, activities not marked deleted and statuses
    // whose StatusTyp is not 5. The last condition keeps rows whose ObjektVerwaltungsende lies
    // after the server's current time or is NULL. Since TA0200_Objekt is left-joined, an
    // assignment with no matching object also yields NULL there and is kept. TA0160_Adresse is
    // joined twice: as MietEigAdresse through TA0300_MietEig, and directly through the assignment.
    // DISTINCT collapses identical rows produced by the joins.
    SqlCommandText = @"SELECT DISTINCT [Nummer] =						 Navi.tblAktivitaet.AktivitaetNr
			  , [Beschriftung] = Navi.tblAktivitaet.AktivitaetBez
			  , [ErstelltAm] = Navi.tblAktivitaet.ErstelltAm
			  , [MandantNr] = dbo.TA0010_Mandant.MandantNr
			  , [MandantBezeichnung] = dbo.TA0010_Mandant.MandantBezeichnung
			  , [KreisNr] = dbo.TA0100_Kreis.Kreis
			  , [KreisBezeichnung] = dbo.TA0100_Kreis.KreisText
			  , [ObjektNR] = dbo.TA0200_Objekt.ObjektNR
			  , [ObjektBezeichnung] = dbo.TA0200_Objekt.ObjektBezeichnung
			  , [Einheittext] = dbo.TA0310_MietEigEinheit.Einheittext
			  , [MietEigNr] = dbo.TA0300_MietEig.MietEigNr
			  , [AdressNr] = dbo.TA0160_Adresse.AdressenLFN
			  , [AdresseKredNr] = dbo.TA0160_Adresse.AdresseKredNr
			  , [AdresseDebNr] = dbo.TA0160_Adresse.AdresseDebNr
			  , [MietEigAdressenvName] = MietEigAdresse.AdressenvName1
			  , [MietEigAdressenName] = MietEigAdresse.AdressenName1
			  , [AdressenvName1] = dbo.TA0160_Adresse.AdressenvName1
			  , [AdressenName1] = dbo.TA0160_Adresse.AdressenName1
			  , [AktivitaetStatus] = Navi.dicStatus.[Status]
			  , [Firma Organisationseinheit 3] = dbo.TA0010_Mandant.MandantNr
			  , [Firma Organisationseinheit 4] = dbo.TA0100_Kreis.KreisLFN
			  , [Firma Organisationseinheit 5] = dbo.TA0200_Objekt.ObjektLFN
			  , [Firma Organisationseinheit 6] = dbo.TA0310_MietEigEinheit.EinheitLFN
			  , [Firma Organisationseinheit 7] = dbo.TA0300_MietEig.MietEigLFN
FROM Navi.tblAktivitaet
INNER JOIN Navi.tblKontakt
	ON Navi.tblAktivitaet.AktivitaetId = Navi.tblKontakt.AktivitaetId
INNER JOIN Navi.tblAktivitaetZuordnung
	ON Navi.tblAktivitaet.AktivitaetId = Navi.tblAktivitaetZuordnung.AktivitaetId
INNER JOIN Navi.dicStatus
	ON Navi.tblKontakt.KontaktStatusId = Navi.dicStatus.StatusId
LEFT OUTER JOIN dbo.TA0010_Mandant
	ON Navi.tblAktivitaetZuordnung.MandantLFN = dbo.TA0010_Mandant.MandantLFN
LEFT OUTER JOIN dbo.TA0100_Kreis
	ON Navi.tblAktivitaetZuordnung.KreisLFN = dbo.TA0100_Kreis.KreisLFN
LEFT OUTER JOIN dbo.TA0200_Objekt
	ON Navi.tblAktivitaetZuordnung.ObjektLFN = dbo.TA0200_Objekt.ObjektLFN
LEFT OUTER JOIN dbo.TA0310_MietEigEinheit
	ON Navi.tblAktivitaetZuordnung.EinheitLFN = dbo.TA0310_MietEigEinheit.EinheitLFN
LEFT OUTER JOIN dbo.TA0300_MietEig
	ON Navi.tblAktivitaetZuordnung.MietEigLFN = dbo.TA0300_MietEig.MietEigLFN
LEFT OUTER JOIN dbo.TA0160_Adresse AS MietEigAdresse
	ON dbo.TA0300_MietEig.AdressenLFN = MietEigAdresse.AdressenLFN
LEFT OUTER JOIN dbo.TA0160_Adresse
	ON Navi.tblAktivitaetZuordnung.AdressenLFN = dbo.TA0160_Adresse.AdressenLFN
WHERE(Navi.tblKontakt.KontaktNr = 0)
AND(Navi.tblAktivitaet.IsDeleted = 0)
AND(Navi.dicStatus.StatusTyp <> 5)
AND(dbo.TA0200_Objekt.ObjektVerwaltungsende > GETDATE()
OR dbo.TA0200_Objekt.ObjektVerwaltungsende IS NULL)";
  }
}
