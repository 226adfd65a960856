/*
 * Delegate signatures for the events about a panel's controls being removed or added.
 */
namespace valreza.AF.Presentation
{
    public delegate void PanelControlRemovedEventHandler(object sender, PanelControlRemovedEventArgs e);

    public delegate void PanelControlAddedEventHandler(object sender, PanelControlAddedEventArgs e);
}
