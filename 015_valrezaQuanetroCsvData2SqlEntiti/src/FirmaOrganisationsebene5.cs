namespace valreza.Quanetro.CsvData2Sql.Entities
{
    /// <summary>
    /// Rows go to table valreza_FirmaOrganisationsebene5, carrying unit keys 3 to 5. Property names
    /// must match the CSV headers and the table columns.
    /// </summary>
    public class FirmaOrganisationsebene5
    {
        public string Anrede { get; set; }
        public string Beschriftung { get; set; }
        public string Email { get; set; }
        public string Firma { get; set; }
        public string FirmaOrganisationseinheit3 { get; set; }
        public string FirmaOrganisationseinheit4 { get; set; }
        public string FirmaOrganisationseinheit5 { get; set; }
        public string Land { get; set; }
        public string Nachname { get; set; }
        public string Nummer { get; set; }
        public string Ort { get; set; }
        public string PLZ { get; set; }
        public string Straße { get; set; }
        public string Titel { get; set; }
        public string Vorname { get; set; }
    }
}
