using valreza.Learning.Domain.Entities.SpellCheckDictionary;
using System.Collections.Generic;

namespace valreza.Learning.Core.IServices.SpellCheck
{
    /// <summary>
    /// Interface of service that provides functionality for managing 
    /// database objects of type <see cref="AutoCorrectionConfig"/>,
    /// and <see cref="AutoCorrectionEntry"/>.
    /// </summary>
    public interface IAutoCorrectionService
    {
        /// <summary>
        /// Inserts a new word correction entry into the database.
        /// </summary>
        /// <param name="word">The word to be corrected.</param>
        /// <param name="correctTo">The correction for the word.</param>
        /// <returns>Id of reated entry.</returns>
        int InsertWordCorrection(string word, string correctTo);


        /// <summary>
        /// Updates an existing word correction entry in the database according to the given word id.
        /// </summary>
        /// <param name="id">Id of the word correction entry to update.</param>
        /// <param name="word">The word to be corrected.</param>
        /// <param name="correctTo">The correction for the word.</param>
        void UpdateWordCorrection(int id, string word, string correctTo);
        

        /// <summary>
        /// Deletes a word correction entry from the database by Id.
        /// </summary>
        /// <param name="id">Id of the word correction entry to delete.</param>
        void DeleteWordCorrection(int id);


        /// <summary>
        /// Gets all database objects of type <see cref="AutoCorrectionEntry"/>>.
        /// </summary>
        /// <returns>All available dictionary word correction entries.</returns>
        List<AutoCorrectionEntry> GetWordCorrections();


        /// <summary>
        /// Gets specific database object of type <see cref="AutoCorrectionEntry"/> filered by Id.
        /// </summary>
        /// <param name="id">Id of specific object to filter for.</param>
        AutoCorrectionEntry GetWordCorrection(int id);


        /// <summary>
        /// Loads all available dictionary entries of type <see cref="AutoCorrectionEntry"/>.
        /// </summary>
        void LoadAutoCorrectionsDictionary();


        /// <summary>
        /// Inserts new entry of type <see cref="AutoCorrectionConfig"/> into database.
        /// </summary>
        /// <param name="config">Config to insert.</param>
        void InsertAutoCorrectionConfig(AutoCorrectionConfig config);


        /// <summary>
        /// Updates an existing config into database.
        /// </summary>
        /// <param name="config">Config to update.</param>
        void UpdateAutoCorrectionConfig(AutoCorrectionConfig config);


        /// <summary>
        /// Deletes an existing config from database.
        /// </summary>
        void DeleteAutoCorrectionConfig();


        /// <summary>
        /// Gets all available autocorrection configs from database.
        /// </summary>
        /// <returns>All autocorrection configs availabel in database.</returns>
        AutoCorrectionConfig GetAutoCorrectionConfig();


        /// <summary>
        /// Applies automatic word replacements to recognized texts.
        /// </summary>
        /// <param name="text">The recognized words to check for word replacements.</param>
        /// <param name="suggestions">Possibly replacements.</param>
        /// <returns>All replaced words.</returns>
        List<string> AutoCorrectText(List<string> text, Dictionary<string, List<string>> suggestions);

        /// <summary>
        /// Finds a replacement for a given word using a dictionary.
        /// </summary>
        /// <param name="word">The word to process.</param>
        /// <param name="replacement">The found replacement for the given word.</param>
        /// <returns>true if something is replaced; otherwise, false</returns>
        bool AutoCorrectByWordBook(string word, out string replacement);

        /// <summary>
        /// Converts all words with 2 consecutive uppercase characters into a uppercase first-letter-upper-case-all-other-lower-case word combination.
        /// </summary>
        /// <param name="word">The word to process.</param>
        /// <param name="replacement">The converted word.</param>
        /// <returns>true if something is replaced; otherwise, false</returns>
        bool AutoCorrectDoubleUpperCase(string word, out string replacement);

        /// <summary>
        /// Capital letters in Weekdays.
        /// </summary>
        /// <param name="word">The word to process.</param>
        /// <param name="replacement">The converted word.</param>
        /// <returns>true if something is replaced; otherwise, false</returns>
        bool AutoCorrectWeekDaysUpperCase(string word, out string replacement);

        /// <summary>
        /// Corrects capital letter lock: cAPS LOCK
        /// </summary>
        /// <param name="word">The word to process.</param>
        /// <param name="replacement">The converted word.</param>
        /// <returns>true if something is replaced; otherwise, false</returns>
        bool AutoCorrectShiftLock(string word, out string replacement);

        /// <summary>
        /// Correct Oo to O, etc.
        /// </summary>
        /// <param name="word">The word to process.</param>
        /// <param name="suggestions">Possibly replacements.</param>
        /// <param name="replacement">The converted word.</param>
        /// <returns>true if something is replaced; otherwise, false</returns>
        bool AutoCorrectSpellCheck(string word, List<string> suggestions, out string replacement);

        /// <summary>
        /// Correct the word and return a bool if corrected and out the correction
        /// </summary>
        /// <param name="word">original word</param>
        /// <param name="replacement">correction</param>
        /// <returns>bool if corrected</returns>
        bool AutoCorrect(string word, AutoCorrectionConfig config, List<string> suggestions, out string replacement);

        /// <summary>
        /// Gets all word corrections by checking if the given word is a substring of the substring column.
        /// </summary>
        /// <param name="word">the word to match</param>
        /// <returns>list of correctionRows which substring is this word</returns>
        IEnumerable<AutoCorrectionEntry> GetWordCorrectionsBySearchText(string word);

        /// <summary>
        /// Gets all word replacements by checking if the given word is a substring of the substring column.
        /// </summary>
        /// <param name="word">the word to match</param>
        /// <returns>list of replacement rows which substring is this word</returns>
        IEnumerable<AutoCorrectionEntry> GetWordRepalcementsBySearchText(string word);

        /// <summary>
        /// Get the word replacements from database
        /// </summary>
        /// <returns></returns>
        List<AutoCorrectionEntry> GetWordReplacements();

        /// <summary>
        /// Deletes a entry from word replacements.
        /// </summary>
        /// <param name="id"></param>
        void DeleteWordReplacement(int id);

        /// <summary>
        /// Inserts a entry to word replacements.
        /// </summary>
        /// <param name="word"></param>
        /// <param name="replacement"></param>
        /// <returns></returns>
        int InsertWordReplacement(string word, string replacement);

        /// <summary>
        /// Updates a entry to word replacements.
        /// </summary>
        void UpdateWordReplacement(int id, string word, string replacement);
    }
}
