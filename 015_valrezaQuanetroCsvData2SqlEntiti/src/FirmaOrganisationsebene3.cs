namespace valreza.Quanetro.CsvData2Sql.Entities
{
   /// <summary>
   /// Rows go to table valreza_FirmaOrganisationsebene3. Holds up to five bank accounts as numbered
   /// column groups. Straße is used verbatim as a column name and header, so its spelling must
   /// match in both.
   /// </summary>
   public class FirmaOrganisationsebene3
    {
        public string Anrede { get; set; }
        public string Bankleitzahl { get; set; }
        public string Bankleitzahl2 { get; set; }
        public string Bankleitzahl3 { get; set; }
        public string Bankleitzahl4 { get; set; }
        public string Bankleitzahl5 { get; set; }
        public string Beschriftung { get; set; }
        public string Email { get; set; }
        public string Firma { get; set; }
        public string FirmaOrganisationseinheit3 { get; set; }
        public string IBAN { get; set; }
        public string IBAN2 { get; set; }
        public string IBAN3 { get; set; }
        public string IBAN4 { get; set; }
        public string IBAN5 { get; set; }
        public string Kontonummer { get; set; }
        public string Kontonummer2 { get; set; }
        public string Kontonummer3 { get; set; }
        public string Kontonummer4 { get; set; }
        public string Kontonummer5 { get; set; }
        public string Land { get; set; }
        public string Nachname { get; set; }
        public string Nummer { get; set; }
        public string Nummer2 { get; set; }
        public string Ort { get; set; }
        public string PLZ { get; set; }
        public string Steuernummer { get; set; }
        public string Straße { get; set; }

        public string Titel { get; set; }
        public string UmsatzsteuerId { get; set; }        
        public string Vorname { get; set; }
    }
}
