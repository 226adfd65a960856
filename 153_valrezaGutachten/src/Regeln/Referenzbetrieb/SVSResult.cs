/*
 * Groups wage results for classes 1 to 3, a paint result and a paint material reduction. The
 * constructor creates every WageResult, so none of them starts out null.
 */
namespace valreza.Gutachten.Regeln.Referenzbetrieb
{
    public class SVSResult
    {
        public WageResult Class1Result { get; set; }
        public WageResult Class2Result { get; set; }
        public WageResult Class3Result { get; set; }
        public WageResult PaintResult { get; set; }
        public decimal PaintMaterialReduction { get; set; }

        public SVSResult()
        {
            Class1Result = new WageResult() { WageClass = 1 };
            Class2Result = new WageResult() { WageClass = 2 };
            Class3Result = new WageResult() { WageClass = 3 };
            // No WageClass is set for paint, so it keeps the int default of 0, apart from classes
            // 1 to 3.
            PaintResult = new WageResult();
        }
    }
}
