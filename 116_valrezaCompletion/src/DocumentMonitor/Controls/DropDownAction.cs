/*
 * Plain holder that pairs a caption with a DropdownActionFunc, and is used by ActionItem menu
 * entries.
 */
namespace valreza.Completion.DocumentMonitor.Controls
{
    internal class DropDownAction
    {
        private string _text;
        private DropdownActionFunc _function;
        /// <summary>
        /// Returns Text so that controls which show items through ToString display the caption.
        /// </summary>
        public override string ToString()
        {
            return Text;
        }

        public string Text
        {
            get => _text;
            set => _text = value;
        }

        public DropdownActionFunc Function
        {
            get => _function;
            set => _function = value;
        }
    }
}
