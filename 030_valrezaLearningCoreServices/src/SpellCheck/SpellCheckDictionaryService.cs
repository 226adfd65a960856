using System;
using System.IO;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Core.IServices.SpellCheck;
using valreza.Learning.Data.IRepositories.SpellCheck;
using valreza.Learning.Domain.Entities.SpellCheckDictionary;

namespace valreza.Learning.Core.Services.SpellCheck
{
    /// <summary>
    /// The user dictionary of the spell check (SpellCheckDictionaryLex table). The loaded dictionary
    /// is kept in the entity cache's provider, and its words are written to the lexicon file
    /// (one word a line) that the text boxes of the completion load as custom dictionary.
    /// </summary>
    public class SpellCheckDictionaryService : ServiceBase.ServiceBase, ISpellCheckDictionaryService
    {
        public void DeleteWord(int id)
        {
            DeleteWord(id, out _);
        }

        public void DeleteWord(int id, out SpellCheckDictionaryObject spellCheckDictionary)
        {
            Change(repository => repository.DeleteWord(id));
            spellCheckDictionary = UpdateSpellCheckDictionary();
        }

        public int InsertWord(string word)
        {
            return InsertWord(word, out _);
        }

        public int InsertWord(string word, out SpellCheckDictionaryObject spellCheckDictionary)
        {
            int id = 0;
            Change(repository => id = repository.InsertWord(word));
            spellCheckDictionary = UpdateSpellCheckDictionary();
            return id;
        }

        public void UpdateWord(int id, string word)
        {
            UpdateWord(id, word, out _);
        }

        public void UpdateWord(int id, string word, out SpellCheckDictionaryObject spellCheckDictionary)
        {
            Change(repository => repository.UpdateWord(id, word));
            spellCheckDictionary = UpdateSpellCheckDictionary();
        }

        /// <summary>
        /// Deleting by word leaves the change date as it is in the repository, so it is set here
        /// for the other sessions to reload.
        /// </summary>
        public void DeleteWord(string word)
        {
            Change(repository =>
            {
                repository.DeleteWord(word);
                repository.InsertOrUpdateLastChangeDate(DateTime.Now);
            });
            UpdateSpellCheckDictionary();
        }

        public SpellCheckDictionaryObject UpdateSpellCheckDictionary()
        {
            return UpdateSpellCheckDictionary(out _);
        }

        /// <summary>
        /// Reloads the dictionary when none is loaded or the stored change date differs from the
        /// loaded one, and writes its lexicon file anew (an empty dictionary has none).
        /// </summary>
        public SpellCheckDictionaryObject UpdateSpellCheckDictionary(out bool updateNeeded)
        {
            var provider = GetDictionaryProvider();
            using (IUnitOfWork unitOfWork = CreateUnitOfWork())
            {
                var repository = RepositoryFactory.Get<ISpellCheckDictionaryRepository>(unitOfWork);
                var loaded = provider.SpellCheckDictionary;
                updateNeeded = loaded == null || loaded.LastChangeOn != repository.GetLastChangeDate();
                if (updateNeeded)
                {
                    string deletePath;
                    var dictionary = repository.GetSpellCheckDictionary(out deletePath);
                    if (File.Exists(deletePath))
                        File.Delete(deletePath);
                    if (dictionary.LexPath != null)
                        File.WriteAllLines(dictionary.LexPath, dictionary.OrderedWords);
                    provider.SpellCheckDictionary = dictionary;
                }
                unitOfWork.Commit();
            }
            return provider.SpellCheckDictionary;
        }

        public SpellCheckDictionaryProvider GetDictionaryProvider()
        {
            return EntityCache.SpellCheckDictionaryProvider;
        }

        public SpellCheckDictionaryObject Get()
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork())
            {
                var result = RepositoryFactory.Get<ISpellCheckDictionaryRepository>(unitOfWork).GetSpellCheckDictionary();
                unitOfWork.Commit();
                return result;
            }
        }

        public SpellCheckDictionaryObject SearchWords(string text)
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork())
            {
                var result = RepositoryFactory.Get<ISpellCheckDictionaryRepository>(unitOfWork).SearchWords(text);
                unitOfWork.Commit();
                return result;
            }
        }

        private void Change(Action<ISpellCheckDictionaryRepository> change)
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork())
            {
                change(RepositoryFactory.Get<ISpellCheckDictionaryRepository>(unitOfWork));
                unitOfWork.Commit();
            }
        }
    }
}
