using valreza.AF.Core.Services;
using valreza.Learning.Domain.Entities.SpellCheckDictionary;

namespace valreza.Learning.Core.IServices.SpellCheck
{
    /// <summary>
    /// Interface of service that provides functionality for managing 
    /// database objects of type <see cref="SpellCheckDictionaryProvider"/> and <see cref="SpellCheckDictionaryObject"/>.
    /// </summary>
    public interface ISpellCheckDictionaryService : IService
    {
        /// <summary>
        /// Deletes a dictionary word from the database according to the given id.
        /// </summary>
        /// <param name="id">Id of the word to delete.</param>
        void DeleteWord(int id);


        /// <summary>
        /// Deletes a dictionary word from the database according to the given id.
        /// </summary>
        /// <param name="id">Id of the word to delete.</param>
        /// <param name="spellCheckDictionary">A new pivotList object if <paramref name="id"/> != 0.</param>
        void DeleteWord(int id, out SpellCheckDictionaryObject spellCheckDictionary);


        /// <summary>
        /// Inserts a new dictonary word into the database.
        /// </summary>
        /// <param name="word">The word to be saved.</param>
        /// <returns><see cref="int"/> - Id of reaceStored spellCheckDictionary.</returns>
        int InsertWord(string word);


        /// <summary>
        /// Inserts a new dictonary word into the database.
        /// </summary>
        /// <param name="word">The word to be saved.</param>
        /// <param name="spellCheckDictionary">A new <see cref="SpellCheckDictionaryObject"/> object if <paramref name="word"/> is not zero.</param>
        /// <returns><see cref="int"/> - Id of reaceStored spellCheckDictionary.</returns>
        int InsertWord(string word, out SpellCheckDictionaryObject spellCheckDictionary);


        /// <summary>
        /// Updates the spell check dictionary in recognition.
        /// </summary>
        /// <returns><see cref="SpellCheckDictionaryObject"/> - Object that contains updated <see cref="SpellCheckDictionaryProvider"/> object.</returns>
        SpellCheckDictionaryObject UpdateSpellCheckDictionary();


        /// <summary>
        /// Updates the spell check dictionary in recognition.
        /// </summary>
        /// <param name="updateNeeded">Flag if there is an update avaibale.</param>
        /// <returns><see cref="SpellCheckDictionaryObject"/> - Object that contains updated <see cref="SpellCheckDictionaryProvider"/> object.</returns>
        SpellCheckDictionaryObject UpdateSpellCheckDictionary(out bool updateNeeded);


        /// <summary>
        /// Gets all dictionary words in one <see cref="SpellCheckDictionaryProvider"/> object.
        /// </summary>
        /// <returns>The dictionary as <see cref="SpellCheckDictionaryProvider"/> object.</returns>
        SpellCheckDictionaryProvider GetDictionaryProvider();


        /// <summary>
        /// Updates a dictonary word into the database.
        /// </summary>
        /// <param name="id">The id of word to update.</param>
        /// <param name="word">The word to update.</param>
        void UpdateWord(int id, string word);


        /// <summary>
        /// Updates a dictonary word into the database.
        /// </summary>
        /// <param name="id">The id of word to update.</param>
        /// <param name="word">The word to update.</param>
        /// <param name="spellCheckDictionary">A new spellCheckDictionary object if id is not zero.</param>
        void UpdateWord(int id, string word, out SpellCheckDictionaryObject spellCheckDictionary);


        /// <summary>
        /// Gets all dictionary words in one <see cref="SpellCheckDictionaryProvider"/> object.
        /// </summary>
        /// <returns>The dictionary as <see cref="SpellCheckDictionaryProvider"/> object.</returns>
        SpellCheckDictionaryObject Get();

        /// <summary>
        /// deletes a word from the spell check dictionary
        /// </summary>
        /// <param name="word"></param>
        void DeleteWord(string word);

        /// <summary>
        /// Searches for words that must match the given text. Text can contain placeholder characters.
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        SpellCheckDictionaryObject SearchWords(string text);
    }
}
