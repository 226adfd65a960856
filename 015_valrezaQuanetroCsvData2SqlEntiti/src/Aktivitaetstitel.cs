namespace valreza.Quanetro.CsvData2Sql.Entities
{
   /// <summary>
   /// Rows go to table valreza_Aktivitaetstitel; each property name must match both a CSV header
   /// and a column.
   /// </summary>
   public class Aktivitaetstitel
    {
        public string  Beschriftung { get; set; }

        public string Anzahl { get; set; }
    }
}
