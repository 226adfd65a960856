namespace valreza.AF.Presentation.Controls
{
    /// <summary>
    /// Which dialog FileOrFolderTextbox's button opens.
    /// </summary>
    public enum ButtonClickBehavior
    {
        OpenFile,
        FolderBrowser,
        SaveFile
    }
}
