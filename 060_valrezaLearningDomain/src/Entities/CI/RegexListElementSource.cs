using System.Collections.Generic;


namespace valreza.Learning.Domain.Entities.CI
{
    /// <summary>
    /// Contains all types for RE List Sources
    /// </summary>
    public enum RegexListElementSource
    {
        /// <summary>
        /// Values are implicit from 0 upward. Inserting a member in between shifts every stored
        /// value after it.
        /// </summary>
        Standard = 0,
        Import,
        Training,
        ///<summary>The RegexList content gets automatically extracted from a regex field</summary>
        User,

        ///<summary>The synonyms list gets a specidif sorting</summary>
        Synonyms,
        Extraction,
        Validation,
        DIALOG = User,
        // used by the learning services (030)
        ImportedFile = 7,
        ValueListValues = 8,
        ValueListValuesWithSynonyms = 9,
        // used by the version updater (046)
        ValueListColumns = 10,
        ValueListSearchWordColumns = 11
    }
}
