/*
 * String constants naming document export sources, used as plain values with no behaviour of their
 * own.
 */
namespace valreza.CaptureThis.Common.Recognition
{
    public class DocumentExportSource
    {
        public const string Erfassung = "Erfassung";

        public const string EMPTY = "";

        public const string Volldurchlauf = "Volldurchlauf";

        public const string Dokumentmonitor = "Dokumentmonitor";

    }
}
