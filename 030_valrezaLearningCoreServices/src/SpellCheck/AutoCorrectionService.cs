/*
 * Manages two lists of word corrections, the autocorrection word book and the replacement list,
 * and applies automatic corrections to words. Both lists live in a database reached through a
 * repository that is bound to a unit of work. Each list is also held in memory in a shared list on
 * EntityCache. When a method reaches the database it opens its own unit of work, calls the
 * repository, commits, and logs then rethrows any exception. The in-memory lists are loaded lazily
 * when they are null, and inserts and updates keep them in BinarySearch order so that lookups by
 * word stay valid. AutoCorrect strips punctuation from a word, tries the word book, then a single
 * spell-check suggestion, then a chain of casing rules, and finally puts the punctuation back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Core.IServices.SpellCheck;
using valreza.Learning.Domain.Entities.SpellCheckDictionary;
using valreza.Learning.Data.IRepositories.SpellCheck;
using valreza.Learning.Core.ServiceBase;
using valreza.Translation;

namespace valreza.Learning.Core.Services.SpellCheck
{
    /// <summary>
    /// The service keeps no instance state of its own. The two in-memory lists on EntityCache are
    /// shared with any other code that reads them, so changes made here through Insert, Remove or
    /// setters are visible there at once.
    /// </summary>
    public class AutoCorrectionService : valreza.Learning.Core.ServiceBase.ServiceBase, IAutoCorrectionService
    {
        /// <summary>
        /// This is one static logger for the whole type. Every catch block logs the exception and
        /// then uses a bare throw, so the caller still receives the original exception with its
        /// stack trace.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(AutoCorrectionService));

        #region CRUD AutoCorrectionWords
        /// <summary>
        /// Removes an autocorrection entry by id. It first fetches the entry, so that the cached
        /// object can be found again, then deletes the row through the repository. It then either
        /// removes that object from the in-memory list or, if no list is loaded, loads the full
        /// list.
        /// </summary>
        public void DeleteWordCorrection(int id)
        {
            // Any non-positive id is rejected before a unit of work is opened, so no database work
            // happens for it.
            if (id <= 0) throw new ArgumentNullException("id");
            try
            {
                // The using block disposes the unit of work even when an exception escapes. Commit
                // at the end is reached only if every step before it succeeded.
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    IAutoCorrectionRepository repository = RepositoryFactory.Get<IAutoCorrectionRepository>(uow);

                    // delete word from cache
                    // The first lookup only loads the cache when it is not set up, and then gives null; the
                    // second finds the entry in the loaded cache.
                    AutoCorrectionEntry entry = this.GetWordCorrection(id) ?? this.GetWordCorrection(id);

                    // delete word from database
                    repository.DeleteWordCorrection(id);

                    // List.Remove compares elements with Equals. The entry here came out of the
                    // cached list through GetWordCorrection, so it is normally the very object
                    // stored in that list.
                    if (EntityCache.AutoCorrectionEntries != null)
                    {
                        if (entry != null) EntityCache.AutoCorrectionEntries.Remove(entry);
                    }
                    else
                    {
                        // No list is loaded yet, so nothing needs to be removed. Loading the whole
                        // list from the repository takes the place of a cache edit.
                        LoadAutoCorrectionsDictionary();
                    }

                    repository.DeleteWordCorrection(id);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
        /// <summary>
        /// Writes a new word-to-correction pair and returns the id that the repository gives back.
        /// If a cached list exists, the new entry is slotted into its sorted position there.
        /// </summary>
        public int InsertWordCorrection(string word, string correctTo)
        {
            if (string.IsNullOrEmpty(word)) throw new ArgumentNullException("word");
            if (string.IsNullOrEmpty(word)) throw new ArgumentNullException("correctTo");

            // The initial -1 is never returned on a failing path, because every exception is
            // rethrown. On success, result always holds the repository's value.
            int result = -1;
            string lcid = "";
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    IAutoCorrectionRepository repository = RepositoryFactory.Get<IAutoCorrectionRepository>(uow);
                    result = repository.InsertWordCorrection(word, correctTo);

                    if (EntityCache.AutoCorrectionEntries != null)
                    {
                        // add word in cache
                        AutoCorrectionEntry entry = new AutoCorrectionEntry(result, word, correctTo);
                        // List.BinarySearch uses the default comparer of AutoCorrectionEntry, so
                        // it gives correct results only while the list stays sorted in that same
                        // order. A non-negative result means an equal entry is already present.
                        int index = EntityCache.AutoCorrectionEntries.BinarySearch(entry);
                        if (index >= 0) throw new InvalidOperationException("Es wurde ein Wort hinzugefügt, das bereits vorhanden war.");  // ~ = not, converts positions to correct insert position according to BinarySearch documentation
                        // Worked example: take a list [a, c] and a new entry b. BinarySearch
                        // returns ~1 = -2, ~(-2) = 1, so b is inserted at index 1 and the list
                        // becomes [a, b, c], still sorted.
                        EntityCache.AutoCorrectionEntries.Insert(~index, entry);
                    }
                    else
                    {
                        // The cache was never loaded, so the whole list is fetched from the
                        // repository instead of inserting a single entry.
                        LoadAutoCorrectionsDictionary();
                    }

                    uow.Commit();
                }
            }
            catch(Exception ex)
            {
                _log.Error(ex);
                throw;
            }

            return result;
        }
        /// <summary>
        /// Changes the correction target of an existing entry. The repository row is updated first,
        /// and then the cached entry found by id is changed in place. The word itself must stay the
        /// same.
        /// </summary>
        public void UpdateWordCorrection(int id, string word, string correctTo)
        {
            if (string.IsNullOrEmpty(word)) throw new ArgumentNullException("word");
            if (string.IsNullOrEmpty(word)) throw new ArgumentNullException("correctTo");
            if (id <= 0) throw new ArgumentNullException("id");

            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    IAutoCorrectionRepository repository = RepositoryFactory.Get<IAutoCorrectionRepository>(uow);
                    // update from database and cache
                    // The first lookup only loads the cache when it is not set up, and then gives null; the
                    // second finds the entry in the loaded cache.
                    AutoCorrectionEntry entry = this.GetWordCorrection(id) ?? this.GetWordCorrection(id);
                    // The database update is issued before the word check below. If that check
                    // throws, Commit at the end of the block is not reached.
                    repository.UpdateWordCorrection(id, word, correctTo);

                    // Only CorrectTo may change. Passing a different word raises
                    // InvalidOperationException, which is logged and rethrown by the catch below.
                    if (entry.Word != word) throw new InvalidOperationException("Das Wort kann nicht verändert werden. Dazu muss ein neuer Eintrag erzeugt werden.");

                    if (EntityCache.AutoCorrectionEntries != null)
                    {
                        // add word in cache
                        int index = EntityCache.AutoCorrectionEntries.BinarySearch(entry);
                        if (index < 0)
                        {
                            EntityCache.AutoCorrectionEntries.Insert(~index, entry);
                        }
                        else
                        {
                            // The cached object is edited in place. Word is already known to be
                            // equal, so only CorrectTo actually changes, and the element's sort
                            // position therefore stays valid.
                            EntityCache.AutoCorrectionEntries[index].Word = word;
                            EntityCache.AutoCorrectionEntries[index].CorrectTo = correctTo;
                            
                            // BinarySearch returns an element that compares equal, and that
                            // element need not carry the requested Id. This check raises
                            // ArgumentException when the two differ, after the fields were already
                            // assigned.
                            if (EntityCache.AutoCorrectionEntries[index].Id != id) throw new ArgumentException("Die Id ist nicht korrekt. Es wurde das falsche Wort rausgesucht."); 
                        }
                    }
                    else
                    {
                        LoadAutoCorrectionsDictionary();
                    }


                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
        /// <summary>
        /// Looks up one autocorrection entry by id in the cached list, using a linear scan because
        /// the list is ordered for BinarySearch rather than by Id. When no list is loaded, it only
        /// loads the list and returns null. The repository is used only when the cached list is
        /// present.
        /// </summary>
        public AutoCorrectionEntry GetWordCorrection(int id)
        {
            AutoCorrectionEntry entry = null;
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    IAutoCorrectionRepository repository = RepositoryFactory.Get<IAutoCorrectionRepository>(uow);

                    if (EntityCache.AutoCorrectionEntries != null)
                    {
                        entry = EntityCache.AutoCorrectionEntries.Where(cached => cached.Id == id).First();       // hier gehen wir davon aus, dass ein Objekt gefunden wird. Andernfalls haben wir eine Exception

                        if (entry == null)
                        {
                            entry = repository.GetWordCorrection(id);
                            // An entry fetched from the repository is placed at its sorted
                            // position, so that later BinarySearch lookups by word can find it.
                            int index = EntityCache.AutoCorrectionEntries.BinarySearch(entry);
                            if (index < 0)
                            {
                                EntityCache.AutoCorrectionEntries.Insert(~index, entry);
                            }
                        }
                    }
                    else
                    {
                        LoadAutoCorrectionsDictionary();
                    }


                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }

            return entry;
        }

        /// <summary>
        /// Returns the autocorrection list, loading it from the repository the first time.
        /// AutoCorrectByWordBook relies on this to get a list it can search with BinarySearch.
        /// </summary>
        public List<AutoCorrectionEntry> GetWordCorrections()
        {
            List<AutoCorrectionEntry> wordCorrections = new List<AutoCorrectionEntry>();
            try
            {
                // Any non-null list counts as loaded, including an empty one. In that case no unit
                // of work is opened at all.
                if (EntityCache.AutoCorrectionEntries != null) return EntityCache.AutoCorrectionEntries;
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    IAutoCorrectionRepository repository = RepositoryFactory.Get<IAutoCorrectionRepository>(uow);

                    wordCorrections = repository.GetWordCorrections();
                    // The list read from the repository becomes the cache, and the same list
                    // object is returned below. Later inserts and updates therefore act on what
                    // this call returned.
                    EntityCache.AutoCorrectionEntries = wordCorrections;

                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            return wordCorrections;
        }
        /// <summary>
        /// Always queries the repository and never reads or changes the in-memory list. Filtering
        /// by searchText is left to the repository.
        /// </summary>
        public IEnumerable<AutoCorrectionEntry> GetWordCorrectionsBySearchText(string searchText)
        {
            List<AutoCorrectionEntry> wordCorrection = new List<AutoCorrectionEntry>();
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    IAutoCorrectionRepository repository = RepositoryFactory.Get<IAutoCorrectionRepository>(uow);

                    wordCorrection = repository.GetWordCorrectionsBySearchText(searchText);

                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            return wordCorrection;
        }
        #endregion

        #region EntryCache
        /// <summary>
        /// Has no effect when the list is already loaded, because GetWordCorrections returns early
        /// in that case. Otherwise it fills EntityCache.AutoCorrectionEntries.
        /// </summary>
        public void LoadAutoCorrectionsDictionary()
        {
            GetWordCorrections();
        }
        /// <summary>
        /// This is the replacement-list counterpart of LoadAutoCorrectionsDictionary. It fills
        /// EntityCache.ReplacementEntries only when that list is null.
        /// </summary>
        public void LoadReplacementsDictionary()
        {
            GetWordRepalcements();
        }

        /// <summary>
        /// Loads the replacement list into the cache. Like GetWordCorrections, it treats any
        /// non-null list as loaded, even an empty one.
        /// </summary>
        private List<AutoCorrectionEntry> GetWordRepalcements()
        {
            List<AutoCorrectionEntry> wordReplacements = new List<AutoCorrectionEntry>();
            try
            {
                // This check differs from GetWordReplacements, which also reloads when the cached
                // list is empty. Through this path, an empty list stays as it is.
                if (EntityCache.ReplacementEntries != null) return EntityCache.ReplacementEntries;
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    IAutoCorrectionRepository repository = RepositoryFactory.Get<IAutoCorrectionRepository>(uow);

                    wordReplacements = repository.GetWordReplacements();
                    EntityCache.ReplacementEntries = wordReplacements;

                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            return wordReplacements;

        }
        #endregion

        #region Autocorrecton Config
        /// <summary>
        /// Stores a configuration through the repository in its own unit of work. The configuration
        /// is not cached, so GetAutoCorrectionConfig sees the change on its next call.
        /// </summary>
        public void InsertAutoCorrectionConfig(AutoCorrectionConfig config)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    IAutoCorrectionRepository repository = RepositoryFactory.Get<IAutoCorrectionRepository>(uow);
                    repository.InsertAutoCorrectionConfig(config);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
        /// <summary>
        /// Overwrites the stored configuration. Which row is affected is decided inside the
        /// repository from the config object.
        /// </summary>
        public void UpdateAutoCorrectionConfig(AutoCorrectionConfig config)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    IAutoCorrectionRepository repository = RepositoryFactory.Get<IAutoCorrectionRepository>(uow);
                    repository.UpdateAutoCorrectionConfig(config);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
        /// <summary>
        /// Takes no key, so the repository decides what to delete. After this call
        /// GetAutoCorrectionConfig returns whatever the repository yields for a missing
        /// configuration.
        /// </summary>
        public void DeleteAutoCorrectionConfig()
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    IAutoCorrectionRepository repository = RepositoryFactory.Get<IAutoCorrectionRepository>(uow);
                    repository.DeleteAutoCorrectionConfig();
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Reads the configuration afresh on every call, with one unit of work each time.
        /// AutoCorrect dereferences the result, so a null result would fail there.
        /// </summary>
        public AutoCorrectionConfig GetAutoCorrectionConfig()
        {
            AutoCorrectionConfig result = null;
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    IAutoCorrectionRepository repository = RepositoryFactory.Get<IAutoCorrectionRepository>(uow);
                    result = repository.GetAutoCorrectionConfig();
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            return result;
        }

        #endregion

        #region AutoCorrection

        /// <summary>
        /// Returns a new list with exactly one output word per input word, in the same order. Each
        /// word is either replaced by AutoCorrect's result or kept unchanged.
        /// </summary>
        public List<String> AutoCorrectText(List<String> text, Dictionary<string, List<string>> suggestions)
        {
            List<string> resultingText = new List<string>();
            string replacement = "";
            foreach(string word in text)
            {
                // Suggestions are looked up by the raw word, including any punctuation, before
                // AutoCorrect trims it. A word with no key gets null suggestions, which
                // AutoCorrectSpellCheck treats as no suggestion.
                if (suggestions.ContainsKey(word))
                {
                    // The configuration is read from the repository once per word, so a text of n
                    // words opens n units of work for it.
                    if (AutoCorrect(word, this.GetAutoCorrectionConfig(), suggestions[word], out replacement))
                        resultingText.Add(replacement);
                    else
                        resultingText.Add(word);
                }
                else
                {
                    if (AutoCorrect(word, this.GetAutoCorrectionConfig(), null, out replacement))
                        resultingText.Add(replacement);
                    else
                        resultingText.Add(word);
                }
            }
            return resultingText;
        }

        /// <summary>
        /// Looks the word up in the cached autocorrection list. It builds a probe entry with id -1
        /// and a placeholder target and searches for it with BinarySearch, so the match is decided
        /// by the entry type's comparison.
        /// </summary>
        public bool AutoCorrectByWordBook(string word, out string replacement)
        {
            bool autocorrected = false;
            replacement = "";

            // This call may load the list from the repository on first use.
            List<AutoCorrectionEntry> entries = GetWordCorrections();
            AutoCorrectionEntry entry = new AutoCorrectionEntry(-1, word, "dummy");
            int index = entries.BinarySearch(entry);        //Funktioniert, da die Einträge in der Datenbank alphabetisch abgelegt werden, wenn sich die Datenbank anders verhält, dann muss vorher sortiert werden.
            // On a hit, the stored CorrectTo is returned through replacement. On a miss,
            // replacement stays empty and false is returned.
            if (index >= 0)
            {
                autocorrected = true;
                replacement = entries[index].CorrectTo;
            }

            return autocorrected;
        }

        /// <summary>
        /// Lowers the second letter of a word that starts with two capitals and has only lower-case
        /// letters after them. For example, "HAllo" becomes "Hallo", while "ABC" is left alone
        /// because the rest "C" changes under ToLower.
        /// </summary>
        public bool AutoCorrectDoubleUpperCase(string word, out string replacement)       //Korrektur von Wortanfängen mit zwei Großbuchstaben.
        {
            bool corrected = false;
            replacement = "";
            // Words of length two or less are skipped, so "HA" stays as it is.
            if(word.Length>2)
            {
                string first = word[0].ToString();
                string second = word[1].ToString();
                string last = word.Substring(2, word.Length - 2);
                // Characters with no case pass both tests. For example, "12abc" is reported as
                // corrected even though the result is the same "12abc".
                if(first.ToUpper()==first && second.ToUpper()==second 
                    && last.ToLower() == last)
                {
                    corrected = true;
                    replacement = first + second.ToLower() + last;
                }
            }
            return corrected;
        }

        /// <summary>
        /// Capitalises a weekday name whose first letter is lower-case and lowers the rest. For
        /// example, "mONTAG" becomes "Montag". "MONTAG" is not changed because its first letter is
        /// already upper-case.
        /// </summary>
        public bool AutoCorrectWeekDaysUpperCase(string word, out string replacement)       //Korrektur Wochentage.
        {
            bool corrected = false;
            replacement = "";
            // The LCID is fixed here, so only the names in the "1031" branch of IsWeekDay can
            // match. An empty word fails that check, so word[0] is never read for it.
            if(IsWeekDay(word,"1031"))
            {
                string first = word[0].ToString();
                if (first.ToLower() == first)
                {
                    corrected = true;
                    replacement = first.ToUpper() + word.Substring(1, word.Length - 1).ToLower();
                }
            }
            return corrected;
        }

        /// <summary>
        /// Handles words typed with case inverted: a lower-case first character followed by an
        /// upper-case rest. For example, "hALLO" becomes "Hallo".
        /// </summary>
        public bool AutoCorrectShiftLock(string word, out string replacement)
        {
            bool corrected = false;
            replacement = "";

            // At least two characters are needed. A rest that has no cased letters also counts as
            // upper-case, so "a1" becomes "A1".
            if (!string.IsNullOrEmpty(word) && word.Length > 1)
            {
                string first = word[0].ToString();
                string rest = word.Substring(1, word.Length - 1);
                if (first.ToLower() == first
                && rest.ToUpper() == rest)
                {
                    corrected = true;
                    replacement = first.ToUpper() + rest.ToLower();
                }
            }

            return corrected;
        }

        /// <summary>
        /// Uses a spell-check suggestion only when there is exactly one. No suggestions, or two or
        /// more, leave the word uncorrected.
        /// </summary>
        public bool AutoCorrectSpellCheck(string word, List<string> suggestions, out string replacement)
        {
            bool correctedBySuggestions = false;
            replacement = "";
            //Autokorrektur für 1-Wort-Vorschläge:
            if ( suggestions != null && suggestions.Count > 0)
            {
                if(suggestions.Count == 1)
                {
                    correctedBySuggestions = true;
                    replacement = suggestions[0];
                }
            }
            return correctedBySuggestions;
        }

        /// <summary>
        /// Corrects one word. It strips leading and trailing punctuation, then tries these steps in
        /// order, each only if the previous ones failed: the word book (if AutoCorrectionOn), a
        /// single suggestion (if AutoUseSpellCheck), and finally the chained casing rules. A true
        /// result means replacement holds the corrected word with its punctuation restored.
        /// </summary>
        public bool AutoCorrect(string word, AutoCorrectionConfig config, List<string> suggestions, out string replacement)
        {
            bool corrected = false;
            replacement = "";

            // Only these characters are stripped. Letters, digits, spaces and quotation marks
            // other than the apostrophe stay part of the word.
            char[] trim = "!|.:,;<>*+~#'\\?=)(/&%$§}][{".ToCharArray();
            List<string> trimstrings = new List<string>();
            foreach (char c in trim)
            {
                trimstrings.Add(c.ToString());
            }

            //Abnehmen der Zeichen vom Anfang
            string startRemoved = "";
            string endRemoved = "";

            bool noMoreStartChange = false;
            string leftover = word;
            // Each pass walks the whole character list and may remove several leading characters.
            // Passes repeat until one removes nothing. For example, with "((Hallo" the first pass
            // removes one '(' and the next pass the other, so startRemoved becomes "((".
            while (leftover.Length > 0 && !noMoreStartChange)
            {
                noMoreStartChange = true;
                foreach(string s in trimstrings)
                {
                    if (leftover.StartsWith(s))
                    {
                        leftover = leftover.Substring(1, leftover.Length - 1);
                        startRemoved += s;
                        noMoreStartChange = false;
                    }
                }
            }

            // The same flag is reused for trailing characters. Each match removes the last
            // character of leftover and appends it to endRemoved.
            noMoreStartChange = false;
            while (leftover.Length > 0 && !noMoreStartChange)
            {
                noMoreStartChange = true;
                foreach (string s in trimstrings)
                {
                    if (leftover.EndsWith(s))
                    {
                        leftover = leftover.Substring(0, leftover.Length - 1);
                        endRemoved += s;
                        noMoreStartChange = false;
                    }
                }
            }

            // For a word made only of these characters, leftover ends up empty. None of the casing
            // rules then fire, because each of them rejects an empty word.
            if (startRemoved == "" && endRemoved == "")
                leftover = word;

            // The word-book result, when found, ends the search. The spell-check and casing steps
            // below are skipped.
            if (config.AutoCorrectionOn && AutoCorrectByWordBook(leftover, out replacement))
            {
                corrected = true;
            }

            if (!corrected)
            {
                // Suggestions come from the caller. A null list, as AutoCorrectText passes for
                // words without a key, makes this step fail.
                if (config.AutoUseSpellCheck && AutoCorrectSpellCheck(leftover, suggestions, out replacement))
                {
                    corrected = true;
                }
            }

            if (!corrected)
            {
                // The casing rules run regardless of the configuration, and each one receives the
                // previous rule's output. For example, "mONTAG" becomes "Montag" through the
                // weekday rule, and then the double-capital and shift-lock rules leave it
                // unchanged.
                string wordtocorrect = leftover;
                if (AutoCorrectWeekDaysUpperCase(wordtocorrect, out replacement))
                {
                    corrected = true;
                    wordtocorrect = replacement;
                }

                if (AutoCorrectDoubleUpperCase(wordtocorrect, out replacement))
                {
                    corrected = true;
                    wordtocorrect = replacement;
                }

                if (AutoCorrectShiftLock(wordtocorrect, out replacement))
                {
                    corrected = true;
                    wordtocorrect = replacement;
                }

                // Every rule resets replacement to empty at its start, so a failing last rule
                // would wipe an earlier result. The accumulated word is therefore written back
                // here.
                if (corrected)
                    replacement = wordtocorrect;
                else
                    replacement = "";
            }

            //remove/add dead characters
            if (replacement != "" && (startRemoved != "" || endRemoved != ""))
                replacement = startRemoved + replacement + endRemoved;

            // Punctuation is added back only around a non-empty replacement. When false is
            // returned, replacement is empty and callers keep the original word.
            return corrected;
        }

        /// <summary>
        /// Compares the lower-cased word with a fixed list of weekday names for the given LCID
        /// string. Any LCID other than those three values reaches the NotImplementedException.
        /// Within this type it is only ever called with "1031".
        /// </summary>
        private bool IsWeekDay(string word, string LCID)
        {
            string lowerWord = word.ToLower();
            if (LCID == "1031")     //de
            {
                if (   lowerWord == "montag"
                    || lowerWord == "dienstag"
                    || lowerWord == "mittwoch"
                    || lowerWord == "donnerstag"
                    || lowerWord == "freitag"
                    || lowerWord == "samstag"
                    || lowerWord == "sonntag"
                    )
                    return true;
                else
                    return false;
            }
            else if (LCID == "1033" || LCID == "2057")     //en
            {
                if (   lowerWord == "monday"
                    || lowerWord == "tuesday"
                    || lowerWord == "wednesday"
                    || lowerWord == "thursday"
                    || lowerWord == "friday"
                    || lowerWord == "saturday"
                    || lowerWord == "sunday"
                    )
                    return true;
                else
                    return false;
            }

            throw new NotImplementedException();
        }
        #endregion

        #region CRUD AutocorrectionRepalcement

        /// <summary>
        /// Always queries the repository for replacements matching searchText, without touching
        /// ReplacementEntries.
        /// </summary>
        public IEnumerable<AutoCorrectionEntry> GetWordRepalcementsBySearchText(string searchText)
        {
            List<AutoCorrectionEntry> replacement = new List<AutoCorrectionEntry>();
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    IAutoCorrectionRepository repository = RepositoryFactory.Get<IAutoCorrectionRepository>(uow);

                    replacement = repository.GetWordRepalcementsBySearchText(searchText);

                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            return replacement;
        }

        /// <summary>
        /// Returns the replacement list. Unlike GetWordRepalcements, it treats an empty cached list
        /// as not loaded and reads the repository again. Both methods store their result in the
        /// same EntityCache.ReplacementEntries.
        /// </summary>
        public List<AutoCorrectionEntry> GetWordReplacements()
        {
            List<AutoCorrectionEntry> replacements = new List<AutoCorrectionEntry>();
            try
            {
                if (EntityCache.ReplacementEntries != null && EntityCache.ReplacementEntries.Count > 0) return EntityCache.ReplacementEntries;
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    IAutoCorrectionRepository repository = RepositoryFactory.Get<IAutoCorrectionRepository>(uow);

                    replacements = repository.GetWordReplacements();
                    EntityCache.ReplacementEntries = replacements;

                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            return replacements;
        }
        /// <summary>
        /// This is the replacement-list counterpart of DeleteWordCorrection. It fetches the cached
        /// entry, deletes the row, then removes the entry from ReplacementEntries or loads that
        /// list when it is null.
        /// </summary>
        public void DeleteWordReplacement(int id)
        {
            // Non-positive ids are rejected before any unit of work is opened.
            if (id <= 0) throw new ArgumentNullException("id");
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    IAutoCorrectionRepository repository = RepositoryFactory.Get<IAutoCorrectionRepository>(uow);

                    // delete word from cache
                    // The first lookup only loads the cache when it is not set up, and then gives null; the
                    // second finds the entry in the loaded cache.
                    AutoCorrectionEntry entry = this.GetWordReplacement(id) ?? this.GetWordReplacement(id);

                    // delete word from database
                    repository.DeleteWordReplacement(id);

                    // Removal relies on Equals matching the object that GetWordReplacement took
                    // from this same list.
                    if (EntityCache.ReplacementEntries != null)
                    {
                        if (entry != null) EntityCache.ReplacementEntries.Remove(entry);
                    }
                    else
                    {
                        LoadReplacementsDictionary();
                    }

                    repository.DeleteWordReplacement(id);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
        /// <summary>
        /// Finds a replacement entry by Id with a linear scan of ReplacementEntries. When that list
        /// is null, it only loads the list and returns null, which is why callers invoke it twice.
        /// </summary>
        private AutoCorrectionEntry GetWordReplacement(int id)
        {
            AutoCorrectionEntry entry = null;

            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    IAutoCorrectionRepository repository = RepositoryFactory.Get<IAutoCorrectionRepository>(uow);

                    if (EntityCache.ReplacementEntries != null)
                    {
                        entry = EntityCache.ReplacementEntries.Where(cached => cached.Id == id).First();       // hier gehen wir davon aus, dass ein Objekt gefunden wird. Andernfalls haben wir eine Exception
                        if (entry == null)
                        {
                            // A row read from the repository is inserted at its BinarySearch
                            // position, which keeps the list sorted for later searches by word.
                            entry = repository.GetWordRepalcement(id);
                            int index = EntityCache.ReplacementEntries.BinarySearch(entry);
                            if (index < 0)
                            {
                                EntityCache.ReplacementEntries.Insert(~index, entry);
                            }
                        }
                    }
                    else
                    {
                        LoadReplacementsDictionary();
                    }


                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }

            return entry;
        }

        /// <summary>
        /// Inserts a new replacement pair through the repository and returns the new id. A loaded
        /// ReplacementEntries list receives the entry at its sorted position.
        /// </summary>
        public int InsertWordReplacement(string word, string correctTo)
        {
            if (string.IsNullOrEmpty(word)) throw new ArgumentNullException("word");
            if (string.IsNullOrEmpty(word)) throw new ArgumentNullException("correctTo");

            int result = -1;
            string lcid = "";

            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    IAutoCorrectionRepository repository = RepositoryFactory.Get<IAutoCorrectionRepository>(uow);
                    result = repository.InsertWordReplacement(word, correctTo);

                    if (EntityCache.ReplacementEntries != null)
                    {
                        // add word in cache
                        AutoCorrectionEntry entry = new AutoCorrectionEntry(result, word, correctTo);
                        // A non-negative index means an entry that compares equal is already
                        // cached, and this raises InvalidOperationException. Otherwise ~index is
                        // the insertion point; for example, -3 becomes 2.
                        int index = EntityCache.ReplacementEntries.BinarySearch(entry);
                        if (index >= 0) throw new InvalidOperationException("Es wurde ein Wort hinzugefügt, das bereits vorhanden war.");  // ~ = not, converts positions to correct insert position according to BinarySearch documentation
                        EntityCache.ReplacementEntries.Insert(~index, entry);
                    }
                    else
                    {
                        // With no list loaded, the whole replacement list is read from the
                        // repository instead of inserting one entry.
                        LoadReplacementsDictionary();
                    }

                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }

            return result;
        }
        /// <summary>
        /// Changes only the CorrectTo of a replacement entry. The repository row is updated before
        /// the check that the word is unchanged, and the cached object is then edited in place.
        /// </summary>
        public void UpdateWordReplacement(int id, string word, string correctTo)
        {
            if (string.IsNullOrEmpty(word)) throw new ArgumentNullException("word");
            if (string.IsNullOrEmpty(word)) throw new ArgumentNullException("correctTo");
            if (id <= 0) throw new ArgumentNullException("id");

            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    IAutoCorrectionRepository repository = RepositoryFactory.Get<IAutoCorrectionRepository>(uow);
                    // update from database and cache
                    // The first lookup only loads the cache when it is not set up, and then gives null; the
                    // second finds the entry in the loaded cache.
                    AutoCorrectionEntry entry = GetWordReplacement(id) ?? GetWordReplacement(id);
                    repository.UpdateWordRepalcement(id, word, correctTo);

                    // A different word raises InvalidOperationException, so the Commit below is
                    // not reached.
                    if (entry.Word != word) throw new InvalidOperationException("Das Wort kann nicht verändert werden. Dazu muss ein neuer Eintrag erzeugt werden.");

                    if (EntityCache.ReplacementEntries != null)
                    {
                        // add word in cache
                        int index = EntityCache.ReplacementEntries.BinarySearch(entry);
                        // The entry normally is the cached object and is found. A negative index
                        // inserts it at its sorted position instead.
                        if (index < 0)
                        {
                            EntityCache.ReplacementEntries.Insert(~index, entry);
                        }
                        else
                        {
                            // Word equals the stored value after the check above, so the element's
                            // sort position is unaffected by these assignments.
                            EntityCache.ReplacementEntries[index].Word = word;
                            EntityCache.ReplacementEntries[index].CorrectTo = correctTo;
                            
                            // An element that compares equal may still carry another Id, and in
                            // that case ArgumentException is raised after the fields were already
                            // set.
                            if (EntityCache.ReplacementEntries[index].Id != id) throw new ArgumentException("Die Id ist nicht korrekt. Es wurde das falsche Wort rausgesucht."); 
                        }
                    }
                    else
                    {
                        LoadReplacementsDictionary();
                    }


                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
        #endregion
    }
}
