/*
 * Declares data access for auto-correction: word corrections and word replacements, each pairing a
 * word with the text it corrects to, plus one auto-correction configuration record. Insert methods
 * return an int, and updates, deletes and single lookups take an int id.
 */
using valreza.Learning.Domain.Entities.SpellCheckDictionary;
using System.Collections.Generic;
using System.Data;

namespace valreza.Learning.Data.IRepositories.SpellCheck
{
    public interface IAutoCorrectionRepository : valreza.AF.Data.Repositories.IRepository
    {
        int InsertWordCorrection(string word, string correctTo);
        void UpdateWordCorrection(int id, string word, string correctTo);
        void DeleteWordCorrection(int id);

        List<AutoCorrectionEntry> GetWordCorrections();

        List<AutoCorrectionEntry> GetWordCorrectionsBySearchText(string searchText);

        AutoCorrectionEntry GetWordCorrection(int id);

        /// <summary>
        /// This overload builds entries from an IDataReader that the caller passes in, rather than
        /// from a query of its own.
        /// </summary>
        List<AutoCorrectionEntry> GetWordCorrections(IDataReader reader);

        int InsertAutoCorrectionConfig(AutoCorrectionConfig config);
        void UpdateAutoCorrectionConfig(AutoCorrectionConfig config);
        /// <summary>
        /// This delete takes no id, and the matching get returns a single object.
        /// </summary>
        void DeleteAutoCorrectionConfig();
        AutoCorrectionConfig GetAutoCorrectionConfig();
        /// <summary>
        /// The search text is typed as object here, whereas the correction search takes a string.
        /// </summary>
        List<AutoCorrectionEntry> GetWordRepalcementsBySearchText(object searchText);
        List<AutoCorrectionEntry> GetWordReplacements();
        void DeleteWordReplacement(int id);
        AutoCorrectionEntry GetWordRepalcement(int id);
        int InsertWordReplacement(string word, string correctTo);
        void UpdateWordRepalcement(int id, string word, string correctTo);
    }
}
