/*
 * An item with display text and its associated drop-down action.
 */
namespace valreza.CaptureThis.Common.Presentation
{
    public interface IActionItem
    {
        string Text { get; }
        IDropDownAction DropDownAction { get; }
    }
}
