namespace valreza.Quanetro.CsvData2Sql.Entities
{
    /// <summary>
    /// Rows go to table valreza_Steuerschluessel. Steuersatz is kept as text, so no number parsing
    /// happens.
    /// </summary>
    internal class Steuerschluessel
    {
        public string Beschriftung { get; set; }
        public string ExportWert { get; set; }
        public string FirmaOrganisationseinheit3 { get; set; }
        public string Schlüssel { get; set; }
        public string Steuersatz { get; set; }
        public string Suchtexte { get; set; }
    }
}
