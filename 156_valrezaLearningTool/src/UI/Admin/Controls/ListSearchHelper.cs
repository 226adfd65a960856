using System;
using System.Collections;
using valreza.AF.Presentation;

namespace valreza.LearningTool.UI.Admin.Controls
{
    /// <summary>
    /// Ctrl+F search in a list: asks for the search text (the last one is offered again) and
    /// returns the index of the next item after the current one that matches, wrapping round at
    /// the end; -1 when nothing matches or the search was cancelled with an empty text.
    /// </summary>
    public class ListSearchHelper
    {
        private readonly string _title;
        private string _lastSearchText = string.Empty;

        public ListSearchHelper(string title)
        {
            _title = title;
        }

        public int Search(int currentIndex, IList items, Func<object, string, bool> matches)
        {
            var searchText = InputBox.ShowDialog(_lastSearchText, _title, _title);
            if (string.IsNullOrEmpty(searchText) || items == null || items.Count == 0)
            {
                return -1;
            }

            _lastSearchText = searchText;
            for (var offset = 1; offset <= items.Count; offset++)
            {
                var index = (Math.Max(currentIndex, -1) + offset) % items.Count;
                if (matches(items[index], searchText))
                {
                    return index;
                }
            }

            return -1;
        }
    }
}
