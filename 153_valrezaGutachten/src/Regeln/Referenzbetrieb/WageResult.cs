/*
 * Carries one wage class number with a decimal count and reduction, and no logic.
 */
namespace valreza.Gutachten.Regeln.Referenzbetrieb
{
    public class WageResult
    {
        public int WageClass { get; set; }
        public decimal Count { get; set; }
        public decimal Reduction { get; set; }
    }
}
