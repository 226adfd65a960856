/*
 * Builds the general-ledger account export query: account number and text, with the mandant
 * reached through the account type and its ledger level, and the tax code key taken from the
 * linked tax code.
 */
using System.Data.SqlClient;

namespace valreza.Quanetro.SqlData2CSV.Exports {
    public class ExportSachkonten : ExportBase {
        public ExportSachkonten(SqlConnection dbConnection, string exportExportPath) : base(dbConnection, exportExportPath) {
            ExportFileName = "Valreza_Sachkonten";
            // Account type, ledger level and mandant are inner joins, so accounts lacking any of
            // them are dropped. Tax code, district and property are left joins, which leave their
            // columns NULL when the account has no such link. ExportWert carries KontoLFN.
            SqlCommandText = @"SELECT [Konto] =						dbo.TF0014_Konto.KontoNr
	 , [Beschriftung] = dbo.TF0014_Konto.KontoText
	 , [Firma Organisationseinheit 3] = dbo.TA0010_Mandant.MandantNr
	 , [Firma Organisationseinheit 4] = dbo.TA0100_Kreis.KreisLFN
	 , [Firma Organisationseinheit 5] = dbo.TA0200_Objekt.ObjektLFN
	 , [Kostenstelle] = NULL
	 , [Steuerschlüssel] = dbo.TF0003_AllgSteuerCode.AllgSteuerCode
	 , [Suchtexte] = NULL
	 , [ExportWert] = dbo.TF0014_Konto.KontoLFN

FROM dbo.TF0014_Konto
LEFT JOIN dbo.TF0003_AllgSteuerCode
	ON TF0003_AllgSteuerCode.AllgSteuerCodeLFN = TF0014_Konto.AllgSteuerCodeLFN
JOIN dbo.TF0012_KontoArt
	ON TF0012_KontoArt.KontoArtLFN = TF0014_Konto.KontoArtLFN
JOIN dbo.TF0010_FibuEbene
	ON dbo.TF0012_KontoArt.FibuEbeneLFN = dbo.TF0010_FibuEbene.FibuEbeneLFN
JOIN dbo.TA0010_Mandant
	ON TF0010_FibuEbene.MandantLFN = dbo.TA0010_Mandant.MandantLFN
LEFT JOIN TA0100_Kreis
	ON KontoKreisLFN = TA0100_Kreis.KreisLFN
LEFT JOIN TA0200_Objekt
	ON KontoObjektLFN = TA0200_Objekt.ObjektLFN";
        }
    }
}
