namespace valreza.LearningTool.UI.BaseClasses
{
    /// <summary>
    /// Klasse, um für model-view-viewmodel sichtbare Strings, die an einer Listbox gebunden werden sollen, bearbeitbar zu machen und in der View anzeigen zu können.
    /// https://stackoverflow.com/questions/5970188/is-it-possible-to-databind-a-dictionary-not-its-values-just-keys-to-a-dropdownl/5973052#5973052
    /// </summary>
    public class TranslatedListBoxEntry
    {
        /// <summary>
        /// Held apart from Key: the list box shows this text while the bound value stays the key.
        /// </summary>
        private readonly string _translation;

        public string Key { get; set; } // This will be the actual value

        public TranslatedListBoxEntry(string value, string translation)
        {
            Key = value;
            _translation = translation;
        }

        public override string ToString()
        {
            // The list box shows an item by calling ToString, so this controls the text the user
            // sees.
            return _translation;  // We display the translated string
        }
    }
}
