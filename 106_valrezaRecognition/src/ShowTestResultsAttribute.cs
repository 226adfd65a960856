/*
 * Attaches a fixed tab text and a first-in-window flag to a property or field. It may appear only
 * once per member, is not inherited, and both values are read-only after construction.
 */
using System;

namespace valreza.Recognition
{
    [AttributeUsageAttribute(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public class ShowTestResultsAttribute : Attribute
    {
        private string tabText;
        private bool firstInWindow;

        public ShowTestResultsAttribute(string tabText, bool first = false)
        {
            this.tabText = tabText;
            this.firstInWindow = first;
        }

        public bool FirstInWindow
        {
            get { return firstInWindow; }
        }

        public string TabText
        {
            get { return tabText; }
        }
    }
}
