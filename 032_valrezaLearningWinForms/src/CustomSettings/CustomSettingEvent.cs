/*
 * Declares three event handler delegates, each taking a sender and its own event-args type for
 * setting, rule condition or output mapping changes.
 */
namespace valreza.Learning.WinForms.CustomSettings
{
    public delegate void CustomSettingChangedEventHandler(object sender, CustomSettingChangedEventArgs e);

    public delegate void RuleConditionChangedEventHandler(object sender, RuleConditionChangedEventArgs e);

    public delegate void OutputMappingChangedEventHandler(object sender, OutputMappingChangedEventArgs e);
}
