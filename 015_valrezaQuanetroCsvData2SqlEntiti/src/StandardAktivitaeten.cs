namespace valreza.Quanetro.CsvData2Sql.Entities
{
    /// <summary>
    /// Rows go to table valreza_StandardAktivitaeten, which is the first file imported. Property
    /// names must match headers and columns.
    /// </summary>
    internal class StandardAktivitaeten
    {
        public string AktivitaetBez { get; set; }
        public string AktivitaetId { get; set; }
        public string ErstelltVon { get; set; }
        public string KategorieBez { get; set; }
        public string KategorieId { get; set; }
    }
}
