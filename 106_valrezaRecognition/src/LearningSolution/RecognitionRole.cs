namespace valreza.Recognition.LearningSolution
{
    /// <summary>
    /// Doctype ids with a fixed role when a value is formatted for display: INVALID stands for no
    /// doctype, so the field's first doctype display setting is used.
    /// </summary>
    public static class RecognitionRole
    {
        public const int INVALID = -1;
    }
}
