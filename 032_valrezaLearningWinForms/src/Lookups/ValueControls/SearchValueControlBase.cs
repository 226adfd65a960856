using System.Collections.Generic;
using System.Windows.Forms;
using valreza.CompletionV2.WinForm.Controls;
using valreza.Learning.Domain.ValueObjects.Addresses;

namespace valreza.Learning.WinForms.Lookups.ValueControls
{
    /// <summary>
    /// The clients a value search is pinned to; null searches the clients of the control.
    /// </summary>
    public class ValueControlHelper
    {
        public List<int> FixedClientIds { get; set; }
    }

    /// <summary>
    /// A text input with a search button: the button opens the search form over a value list or
    /// address cache, and the picked row's key becomes the value (its client goes with it).
    /// </summary>
    public abstract class SearchValueControlBase : ValueControlBase
    {
        private readonly TextBox _textBox = new TextBox { Name = "txtValue", Dock = DockStyle.Fill };
        private readonly Button _searchButton = new Button { Name = "btnSearch", Text = "...", Dock = DockStyle.Right, Width = 24 };

        protected SearchValueControlBase()
        {
            Controls.Add(_textBox);
            Controls.Add(_searchButton);
            _textBox.TextChanged += (sender, e) => OnValueChanged(new ValueChangedEventArgs(_textBox.Text));
            _searchButton.Click += (sender, e) => Search();
        }

        public ValueControlHelper ValueControlHelper { get; } = new ValueControlHelper();

        protected override Control InputControl => _textBox;

        /// <summary>
        /// The cache to search; clientIds may be replaced by the clients the cache covers.
        /// </summary>
        protected abstract IDatabaseSearchCacheList GetSearchCache(ref List<int> clientIds);

        protected List<int> GetClientIds()
        {
            if (ValueControlHelper.FixedClientIds != null) return new List<int>(ValueControlHelper.FixedClientIds);
            return ClientId > 0 ? new List<int> { ClientId } : new List<int>();
        }

        private void Search()
        {
            var clientIds = GetClientIds();
            var cache = GetSearchCache(ref clientIds);
            if (cache == null) return;
            using (var form = DatabaseSearchFormWithGrid.Create(cache, clientIds, null, this))
            {
                form.SearchText = _textBox.Text;
                if (form.ShowDialog(this) != DialogResult.OK || form.Key == null) return;
                SetValue(form.Key, CheckType, false);
                OnValueChanged(new ValueChangedEventArgs(form.Key, form.Key, form.ClientIdForKey));
            }
        }
    }
}
