using System.Collections.Generic;
using System.Windows.Forms;

namespace valreza.AF.Presentation.ShortCuts
{
    /// <summary>
    /// The application's shortcuts, bound in the kernel; key events are handed to Handle.
    /// </summary>
    public interface IShortCutList : IList<ShortCut>
    {
        void AddRange(IEnumerable<ShortCut> items);
        bool Handle(KeyEventArgs e, object context);
        bool Handle(PreviewKeyDownEventArgs e, object context);
        bool Handle(Keys keys, object context);
        string GetShortCutText();
        void RemoveDuplicates();
    }
}
