/*
 * Highlights items that expose regions, registers controls with a data source name and a jump
 * action, and can reset the jump history.
 */
using System.Windows.Forms;
using valreza.CompletionV2.Common.HighLighting.Jumps;

namespace valreza.Learning.Core.IServices.Completion
{
    public interface IHighlightController
    {
        void Highlight(ICanBeHighlighted canBeHighlighted);
        void ResetJumpHistory();

        void AddControl(Control control, string datasourceName, HighlightJumpActionBase highlightAction);
    }
}
