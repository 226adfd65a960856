namespace valreza.Quanetro.CsvData2Sql.Entities
{
    /// <summary>
    /// Rows go to table valreza_Sachkonten. Steuerschlüssel is a column name with an umlaut and
    /// must match the header exactly.
    /// </summary>
    internal class Sachkonten
    {
        public string Beschriftung { get; set; }
        public string ExportWert { get; set; }
        public string FirmaOrganisationseinheit3 { get; set; }
        public string FirmaOrganisationseinheit4 { get; set; }
        public string FirmaOrganisationseinheit5 { get; set; }
        public string Konto { get; set; }
        public string Kostenstelle { get; set; }
        public string Steuerschlüssel { get; set; }
        public string Suchtexte { get; set; }        
    }
}
