namespace valreza.SplitThis.DocumentProcessing.Profiles
{
    /// <summary>
    /// One element of the export name: its type and, for free text or the first/last characters of
    /// the barcode, its value.
    /// </summary>
    public class NamePart
    {
        public PartType Type { get; set; }

        public string Value { get; set; }

        public override string ToString()
        {
            return Type.ToString();
        }
    }
}
