namespace valreza.Learning.WinForms.CustomSettings
{
    /// <summary>
    /// Standard sender and event-argument signature for notifying a custom setting change.
    /// </summary>
    public delegate void CustomSettingChangedEventHandler(object sender, CustomSettingChangedEventArgs e);
}
