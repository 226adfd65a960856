/*
 * Event data pairing a ClickedLabel with a list of file names; both can be replaced after
 * construction.
 */
using System;
using System.Collections.Generic;

namespace valreza.LineItemQs
{
    public class LabelClickedEventArgs : EventArgs
    {
        private List<string> files;
        private ClickedLabel label;

        public LabelClickedEventArgs(ClickedLabel label, List<string> files)
        {
            this.label = label;
            // Keeps the caller's list reference, so later changes to that list show through Files;
            // it may be null.
            this.files = files;
        }

        public List<string> Files
        {
            get { return files; }
            set { files = value; }
        }

        public ClickedLabel Label
        {
            get { return label; }
            set { label = value; }
        }
    }
}
