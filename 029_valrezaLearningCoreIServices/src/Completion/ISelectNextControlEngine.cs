/*
 * Manages a jump order over controls. Controls are added with a jump index, and the engine moves
 * to the next control, the first one or a given one, while tracking the current control.
 */
using System.Windows.Forms;

namespace valreza.Learning.Core.IServices.Completion
{
    public interface ISelectNextControlEngine
    {
        void Add(int jumpIndex, Control control);

        /// <summary>
        /// GetNextControl only finds the target. SelectNextControl with the same arguments performs
        /// the move and returns a bool.
        /// </summary>
        Control GetNextControl(Control currentControl, bool justValid);

        bool SelectNextControl(Control currentControl, bool justValid);

        bool SelectNextControl(Control currentControl);


        bool SelectAndShowControl(Control control);

        Control GetFirstControl(bool onlyNonSafe);

        void Clear();
        bool SelectNextControl(bool onlyNonSafe, Form parentForm = null);


        bool ResetToFirstControl(bool onlyNonSafe = true);

        void Reset();

        bool SetCurrentControl(Control control);

        bool HasCurrentControl { get; }

        Control CurrentControl { get; }

        void Remove(Control control);

        void IgnoreNextEventsForXSeconds(int seconds);

        Control GetCurrentTabPage();
    }
}
