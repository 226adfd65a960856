namespace valreza.Quanetro.CsvData2Sql.Entities
{
   /// <summary>
   /// Rows go to table valreza_Kreditoren. The class is internal, which reflection over its public
   /// properties still handles. Up to five bank accounts are stored as numbered column groups, plus
   /// five workflow-step users. Every property becomes both a required CSV header and a table
   /// column, so adding one needs both.
   /// </summary>
   internal class Kreditoren
    {
        public string Bankleitzahl { get; set; }
        public string Bankleitzahl2 { get; set; }
        public string Bankleitzahl3 { get; set; }
        public string Bankleitzahl4 { get; set; }
        public string Bankleitzahl5 { get; set; }
        public string Email { get; set; }
        public string Fax { get; set; }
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
        public string Name { get; set; }
        public string Nummer { get; set; }
        public string Nummer2 { get; set; }
        public string Ort { get; set; }
        public string PLZ { get; set; }
        public string Steuernummer { get; set; }
        public string Straße { get; set; }
        public string Telefon { get; set; }
        public string UmsatzsteuerId { get; set; }
        public string Workflowschritt1Benutzer { get; set; }
        public string Workflowschritt2Benutzer { get; set; }
        public string Workflowschritt3Benutzer { get; set; }
        public string Workflowschritt4Benutzer { get; set; }
        public string Workflowschritt5Benutzer { get; set; }
    }
}
