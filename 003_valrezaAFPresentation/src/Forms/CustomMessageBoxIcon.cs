namespace valreza.AF.Presentation.Forms
{
    /// <summary>
    /// The icon that frmMessageBox shows beside its text.
    /// </summary>
    public enum CustomMessageBoxIcon
    {
        Information,
        Question,
        Confirm,
        Warning,
        Error
    }
}
