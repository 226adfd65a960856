using System.Windows.Forms;

namespace valreza.AF.Presentation
{
    /// <summary>
    /// The Form members that callers reach through the interface.
    /// </summary>
    public interface IForm
    {
        string Name { get; }
        string AccessibleName { get; }
        bool Disposing { get; }
        bool IsDisposed { get; }
        void Show();
        void Close();
        DialogResult ShowDialog();
        Control.ControlCollection Controls { get; }
        void Hide();
    }
}
