namespace valreza.Nornetix
{
    /// <summary>
    /// Sort positions of the plug-ins in the method lists of their hosts (the sortIndex of
    /// ProgrammabilityAttribute): APPEND_LATE puts a plug-in at the end, with the default index.
    /// </summary>
    public static class PreExportPosition
    {
        public const int APPEND_LATE = 999999;
    }

    /// <summary>See PreExportPosition.</summary>
    public static class PostProcessingPosition
    {
        public const int APPEND_LATE = 999999;
    }

    /// <summary>See PreExportPosition.</summary>
    public static class PreBarcodeDetectionPosition
    {
        public const int APPEND_LATE = 999999;
    }
}
