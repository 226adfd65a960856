/*
 * Fills the IConversationRepository slot in the web repository set for listing import
 * configurations. It derives from RepositoryBase but, unlike most of its siblings, makes no
 * WebConnection.Proxy call.
 */
using System.Collections.Generic;
using System;
using System.Xml.Serialization;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Import;
using valreza.Learning.Data.IRepositories.Converter;

namespace valreza.Learning.Data.Repositories.Web.Converter
{
    public partial class ConversationRepositoryWeb : RepositoryBase, IConversationRepository
    {
        // ReSharper disable once InconsistentNaming
        private static readonly ILog _log = LogManager.GetLogger(typeof(ConversationRepositoryWeb));

        /// <summary>
        /// The unit of work goes only to RepositoryBase.
        /// </summary>
        public ConversationRepositoryWeb(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        {
        }

        public List<ImportConfiguration> GetConfigurations()
        {
            throw new NotImplementedException();
        }
    }
}
