/*
 * Covers IAutoCorrectionRepository: one auto-correction config, plus two separate lists of
 * entries, word corrections and word replacements. Each list can be read whole, by id or by search
 * text, and inserted, updated or deleted by id. All seventeen members throw
 * NotImplementedException, so no entry or config is read or written. The constructor only hands
 * the unit of work to RepositoryBase.
 */
using System.Collections.Generic;
using System.Data;
using System;
using System.Data.SqlClient;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Data.IRepositories.SpellCheck;
using valreza.Learning.Domain.Entities.SpellCheckDictionary;

namespace valreza.Learning.Data.Repositories.Web.SpellCheck
{
    /// <summary>
    /// class for auto correction repository
    /// </summary>
    public class AutoCorrectionRepositoryWeb : RepositoryBase, IAutoCorrectionRepository
    {
        /// <summary>
        /// Static logger created with this class's type, shared by every instance and unused by the
        /// members below.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(AutoCorrectionRepositoryWeb));

        #region ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="AutoCorrectionRepositoryWeb"/> class.
        /// </summary>
        /// <param name="unitOfWork">The unit of work.</param>
        public AutoCorrectionRepositoryWeb(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        { }
        #endregion

        public void DeleteAutoCorrectionConfig()
        {
            throw new NotImplementedException();
        }

        public void DeleteWordCorrection(int id)
        {
            throw new NotImplementedException();
        }

        public void DeleteWordReplacement(int id)
        {
            throw new NotImplementedException();
        }

        public AutoCorrectionConfig GetAutoCorrectionConfig()
        {
            throw new NotImplementedException();
        }

        public AutoCorrectionEntry GetWordCorrection(int id)
        {
            throw new NotImplementedException();
        }

        public List<AutoCorrectionEntry> GetWordCorrections()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// This overload takes an IDataReader supplied by the caller instead of producing one. It
        /// still throws before reading anything, so the reader's position is left as the caller set
        /// it.
        /// </summary>
        public List<AutoCorrectionEntry> GetWordCorrections(IDataReader reader)
        {
            throw new NotImplementedException();
        }

        public List<AutoCorrectionEntry> GetWordCorrectionsBySearchText(string searchText)
        {
            throw new NotImplementedException();
        }

        public AutoCorrectionEntry GetWordRepalcement(int id)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// searchText is typed object here, while GetWordCorrectionsBySearchText takes a string.
        /// Any value therefore compiles at call sites of this method.
        /// </summary>
        public List<AutoCorrectionEntry> GetWordRepalcementsBySearchText(object searchText)
        {
            throw new NotImplementedException();
        }

        public List<AutoCorrectionEntry> GetWordReplacements()
        {
            throw new NotImplementedException();
        }

        public int InsertAutoCorrectionConfig(AutoCorrectionConfig config)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Word corrections and word replacements are inserted through separate methods with the
        /// same word and correctTo parameters. Calling the wrong one compiles without complaint.
        /// </summary>
        public int InsertWordCorrection(string word, string correctTo)
        {
            throw new NotImplementedException();
        }

        public int InsertWordReplacement(string word, string correctTo)
        {
            throw new NotImplementedException();
        }

        public void UpdateAutoCorrectionConfig(AutoCorrectionConfig config)
        {
            throw new NotImplementedException();
        }

        public void UpdateWordCorrection(int id, string word, string correctTo)
        {
            throw new NotImplementedException();
        }

        public void UpdateWordRepalcement(int id, string word, string correctTo)
        {
            throw new NotImplementedException();
        }
    }
}
