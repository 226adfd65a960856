namespace valreza.Translation
{
    /// <summary>
    /// A key with its translated text: lists show the text, callers read the key. Two entries with
    /// the same key are equal.
    /// </summary>
    public class TranslatedKey
    {
        public TranslatedKey(string key, string text)
        {
            Key = key;
            Text = text;
        }

        public string Key { get; }

        public string Text { get; }

        public override string ToString()
        {
            return Text;
        }

        public override bool Equals(object obj)
        {
            return obj is TranslatedKey other && other.Key == Key;
        }

        public override int GetHashCode()
        {
            return Key?.GetHashCode() ?? 0;
        }
    }
}
