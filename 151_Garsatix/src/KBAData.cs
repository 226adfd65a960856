/*
 * Holds an Hsn and Tsn pair, printed as "Hsn, Tsn".
 */
namespace Garsatix {
    public class KBAData {
        public string Hsn { get; set; }

        public string Tsn { get; set; }

        public override string ToString() {
            return Hsn + ", " + Tsn;
        }
    }
}
