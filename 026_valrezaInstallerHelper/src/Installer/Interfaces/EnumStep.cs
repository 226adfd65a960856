namespace valreza.Installer.Interfaces.Enums
{
    /// <summary>
    /// Steps (tabs) of the installer assistant, in the order they are shown.
    /// </summary>
    public enum EnumStep
    {
        Start,
        Product,
        Download,
        Database,
        Install,
        Finish
    }
}
