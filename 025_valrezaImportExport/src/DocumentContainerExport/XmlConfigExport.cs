/*
 * Abstract base that gives the normalization and profile exporters an IgnoreDate flag.
 */
namespace valreza.ImportExport.DocumentContainerExport
{
    public abstract class XmlConfigExport
    {
        public bool IgnoreDate { get; set; }
    }
}
