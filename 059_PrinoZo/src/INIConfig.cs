/*
 * Holds the text encoding for reading and writing key=value files, defaulting to Encoding.Default.
 */
using System.Text;

namespace PrinoZo
{
    public class INIConfig
    {
        private Encoding _encoding = Encoding.Default;
        public Encoding Encoding
        {
            get { return _encoding; }
            set { _encoding = value; }
        }
    }
}
