/*
 * Describes one selectable part of an export file name: a display label, the placeholder token and
 * a sample value, plus an Active flag whose setter raises OnActiveStateChanged.
 */
using System;

namespace valreza.BarcodeRecognition
{
    public class ExportNameElement
    {
        public string Name { get; set; }
        public string DisplayName { get; set; }
        private bool active;
        public bool Active
        {
            get
            {
                return active;
            }
            // Every assignment raises the event, even when the value does not change, and the
            // event is sent with a null sender.
            set
            {
                active = value;
                ActiveStateChanged();
            }
        }
        public event EventHandler OnActiveStateChanged;
      

        public string Example { get; set; }

        public ExportNameElement(string displayName, string name, string example)
        {
            DisplayName = displayName;
            Name = name;
            Example = example;
        }

        public ExportNameElement() { }

        private void ActiveStateChanged()
        {
            if (OnActiveStateChanged != null)
                OnActiveStateChanged(null, EventArgs.Empty);
        }
    }
}
