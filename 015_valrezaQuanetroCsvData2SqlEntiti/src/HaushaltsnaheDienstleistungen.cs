namespace valreza.Quanetro.CsvData2Sql.Entities
{
  /// <summary>
  /// Rows go to table valreza_HaushaltsnaheDienstleistungen; the column name Schlüssel includes the
  /// umlaut.
  /// </summary>
  public  class HaushaltsnaheDienstleistungen
    {
        public string Beschriftung { get; set; }
        public string DienstleistungText { get; set; }
        public string Schlüssel { get; set; }
    }
}
