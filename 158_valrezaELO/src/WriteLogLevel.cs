namespace valreza.ELO
{
    /// <summary>
    /// The log types that the processing log takes (ExportBase.WriteLog's logtype).
    /// </summary>
    public static class WriteLogLevel
    {
        public const string Debug = "Debug";
        public const string Info = "Info";
    }
}
