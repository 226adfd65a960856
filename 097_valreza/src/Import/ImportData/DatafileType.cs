using System;

namespace valreza.Import.ImportData
{
    /// <summary>
    /// Serializable, so reordering or removing members can change stored values.
    /// </summary>
    [Serializable]
    public enum DatafileType
    {
        /// <summary>
        /// Unbekannter Dateityp
        /// </summary>
        Unknown,
        /// <summary>
        /// Text Datei
        /// </summary>
        Text,
        /// <summary>
        /// Csv Datei
        /// </summary>
        Csv,
        /// <summary>
        /// XML Datei
        /// </summary>
        Xml,
        /// <summary>
        /// Datendatei im GDV Format (als_dokument.gdv)
        /// </summary>
        Gdv,
        /// <summary>  
        /// EDI, GEDIS und UN Nachrichten
        /// </summary>
        Edi,

        /// <summary>
        /// AS400 Datei, als GDV gleiches Format nur im EBCDIC code
        /// </summary>
        As400,
        /// <summary>
        /// For custom user implementations
        /// </summary>
        Custom
    }
}
