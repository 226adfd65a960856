namespace valreza.LearningTool.UI.Admin
{
    /// <summary>
    /// The different types to reset the database
    /// </summary>
    internal enum DBResetStyle
    {
        /// <summary>
        /// Unknown / not initialized
        /// </summary>
        Unknown,
        /// <summary>
        /// Completely (includes DMS data)
        /// </summary>
        Complete,
        /// <summary>
        /// Without DMS data
        /// </summary>
        WithoutDMS
    }
}
