/*
 * Holds a key and its Ctrl, Shift and Alt flags as an IShortCutKey, which ShortCut's first
 * constructor unpacks into its own properties; beyond that it only offers ToString for
 * diagnostics.
 */
using System;
using System.Windows.Forms;

namespace valreza.AF.Presentation.ShortCuts
{
    [Serializable]
    public class ShortCutKey : IShortCutKey
    {
        private Keys _keys;
        private bool _control;
        private bool _shift;
        private bool _alt;

        public ShortCutKey(Keys key, bool control, bool shift, bool alt)
        {
            Control = control;
            Shift = shift;
            Alt = alt;
            Keys = key;
        }

        public Keys Keys
        {
            get { return _keys; }
            set { _keys = value; }
        }

        public bool Control
        {
            get { return _control; }
            set { _control = value; }
        }

        public bool Shift
        {
            get { return _shift; }
            set { _shift = value; }
        }

        public bool Alt
        {
            get { return _alt; }
            set { _alt = value; }
        }

        public override string ToString()
        {
            // Prints raw enum and flag values, for example "Keys: S, Control: True, Shift: False,
            // Alt: False", unlike the localized ShortCut.KeyList.
            return String.Format("Keys: {0}, Control: {1}, Shift: {2}, Alt: {3}", Keys, Control, Shift, Alt);
        }
    }
}
