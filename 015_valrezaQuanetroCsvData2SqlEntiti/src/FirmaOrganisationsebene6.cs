namespace valreza.Quanetro.CsvData2Sql.Entities
{
    /// <summary>
    /// Rows go to table valreza_FirmaOrganisationsebene6, carrying unit keys 3 to 6. Property names
    /// must match the CSV headers and the table columns exactly.
    /// </summary>
    public class FirmaOrganisationsebene6
    {
        public string Anrede { get; set; }
        public string Beschriftung { get; set; }
        public string Email { get; set; }
        public string Firma { get; set; }
        public string FirmaOrganisationseinheit3 { get; set; }
        public string FirmaOrganisationseinheit4 { get; set; }
        public string FirmaOrganisationseinheit5 { get; set; }
        public string FirmaOrganisationseinheit6 { get; set; }        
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
