/*
 * Builds the tax code export query: one row per tax code, with its text, rate and key.
 */
using System.Data.SqlClient;

namespace valreza.Quanetro.SqlData2CSV.Exports {
    public class ExportSteuerschluessel : ExportBase {
        public ExportSteuerschluessel(SqlConnection dbConnection, string exportExportPath) : base(dbConnection, exportExportPath) {
            ExportFileName = "Valreza_Steuerschluessel";
            // Without a join or WHERE clause, every row of the tax code table is exported, and
            // organisation level 3 is always NULL.
            SqlCommandText = @"SELECT [Schlüssel] =					dbo.TF0003_AllgSteuerCode.AllgSteuerCode
	 , [Beschriftung] =					dbo.TF0003_AllgSteuerCode.AllgSteuerText
	 , [Firma Organisationseinheit 3] = NULL
	 , [Steuersatz] =					dbo.TF0003_AllgSteuerCode.AllgSteuerSatz
	 , [Suchtexte] =					NULL
	 , [ExportWert] =					dbo.TF0003_AllgSteuerCode.AllgSteuerCodeLFN

FROM dbo.TF0003_AllgSteuerCode";
        }
    }
}
