namespace valreza.Learning.Domain.ValueObjects.Recognition.ValueLists
{
    /// <summary>
    /// A column searched by the full-text recognition, normalized by its own settings.
    /// </summary>
    public interface IFullTextSearchColumnConfiguration : ITextNormalizationContainer
    {
        void Initialize();

        string ColumnName { get; set; }

        int MinimumWordLength { get; set; }

        bool Mandatory { get; set; }

        bool IsRelevant(string ocrItemText);
    }
}
