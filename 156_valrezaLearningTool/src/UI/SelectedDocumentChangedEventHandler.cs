/*
 * Delegate type for events reporting a changed selected document.
 */
using valreza.Learning.Domain.ValueObjects.Files;

namespace valreza.LearningTool.UI
{
    public delegate void SelectedDocumentChangedEventHandler(object sender, SelectedDocumentChangedEventArgs e);
}
