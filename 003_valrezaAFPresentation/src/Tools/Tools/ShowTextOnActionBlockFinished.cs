/*
 * Shows a fixed text in a Windows Forms message box once the object is disposed.
 */
namespace valreza.AF.Presentation.Tools.Tools
{
    public class ShowTextOnActionBlockFinished: IOnActionBlockFinished
    {
        private readonly string _text;

        public ShowTextOnActionBlockFinished(string text)
        {
            _text = text;
        }
        public void Dispose()
        {
            // The box is modal, so Dispose returns only after the user closes it.
            System.Windows.Forms.MessageBox.Show(_text);
        }
    }
}
