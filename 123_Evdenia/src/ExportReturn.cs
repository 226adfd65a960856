using System.Text;

namespace Evdenia
{
    /// <summary>
    /// The bytes of an exported file and the encoding they were written in.
    /// </summary>
    public class ExportReturn
    {
        public byte[] bytarr;
        public Encoding enc;
    }
}
