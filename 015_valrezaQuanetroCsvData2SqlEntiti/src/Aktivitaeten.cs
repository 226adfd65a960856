namespace valreza.Quanetro.CsvData2Sql.Entities
{
    /// <summary>
    /// Rows go to table valreza_Aktivitaeten. All fields are kept as strings, so dates such as
    /// ErstelltAm and numbers are inserted as text exactly as exported. Property names must match
    /// the CSV headers and the table columns.
    /// </summary>
    public class Aktivitaeten
    {
        public string AdresseDebNr { get; set; }
        public string AdresseKredNr { get; set; }
        public string AdressenName1 { get; set; }
        public string AdressenvName1 { get; set; }
        public string AdressNr { get; set; }

        public string AktivitaetStatus { get; set; }
        public string Beschriftung { get; set; }
        public string Einheittext { get; set; }
        public string ErstelltAm { get; set; }        
        public string FirmaOrganisationseinheit3 { get; set; }
        public string FirmaOrganisationseinheit4 { get; set; }
        public string FirmaOrganisationseinheit5 { get; set; }
        public string FirmaOrganisationseinheit6 { get; set; }
        public string FirmaOrganisationseinheit7 { get; set; }
        public string KreisBezeichnung { get; set; }
        public string KreisNr { get; set; }
        public string MandantBezeichnung { get; set; }
        public string MandantNr { get; set; }

        public string MietEigAdressenName { get; set; }
        public string MietEigAdressenvName { get; set; }
        public string MietEigNr { get; set; }
        public string Nummer { get; set; }
        public string ObjektBezeichnung { get; set; }
        public string ObjektNR { get; set; }
    }
}
