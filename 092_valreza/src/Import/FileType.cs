namespace valreza.Import
{
    /// <summary>
    /// Kind of incoming file, deciding whether contained files are extracted.
    /// </summary>
    public enum FileType
    {
        /// <summary>
        /// Dateityp unbekannt
        /// </summary>
        Unknown,
        /// <summary>
        /// komprimierter bzw. Archive Dateityp, z.B.: ZIP
        /// </summary>
        Archive,
        /// <summary>
        /// EMail gemäß RFC 822, extrahierte Dateien sind alle Email Anhänge
        /// </summary>
        EMail,
        /// <summary>
        /// Normale Eindatei
        /// </summary>
        File,
        /// <summary>
        /// Bilddatei, von der einzelne Seiten exportiert werden
        /// </summary>
        ImageFile
    }
}
