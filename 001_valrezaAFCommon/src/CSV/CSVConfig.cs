using System.Text;

namespace valreza.AF.Common.CSV
{
    /// <summary>
    /// Einstellungen für CSVtoDataTableConverter. DEFAULT liefert jedes Mal eine neue Instanz,
    /// weil die Aufrufer sie verändern (auch die automatische Erkennung schreibt hinein).
    /// </summary>
    public class CSVConfig
    {
        public static CSVConfig DEFAULT => new CSVConfig();

        public char ColumnSeparator { get; set; } = ';';
        public char QuoteChar { get; set; } = '"';
        public bool AutoDetectColumnSeparator { get; set; }
        public bool AutoDetectQuoteChar { get; set; }
        public bool FirstRowIsHeadline { get; set; } = true;
        public bool AlwaysWriteQuoteForCells { get; set; }
        public Encoding Encoding { get; set; } = Encoding.Default;
        public bool DetectEncoding { get; set; } = true;
    }
}
