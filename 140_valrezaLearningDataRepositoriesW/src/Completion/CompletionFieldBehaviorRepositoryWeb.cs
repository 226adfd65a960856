/*
 * Provides document-type display setting containers through ICompletionFieldBehaviorRepository by
 * reading them from WebConnection.Proxy. GetSettingContainers returns the proxy's complete list in
 * one call. Nothing is cached, so each call reaches the proxy again.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Data.IRepositories.Completion;
using valreza.Learning.Domain.Entities.FieldBehaviour;

namespace valreza.Learning.Data.Repositories.Web.Completion
{
    public partial class CompletionFieldBehaviorRepositoryWeb : RepositoryBase, ICompletionFieldBehaviorRepository
    {
        // ReSharper disable once InconsistentNaming
        private static readonly ILog Log = LogManager.GetLogger(typeof(CompletionFieldBehaviorRepositoryWeb));

        /// <summary>
        /// Passes the unit of work to RepositoryBase only. The proxy read does not use it.
        /// </summary>
        public CompletionFieldBehaviorRepositoryWeb(IUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        public void InsertSettingContainer(DoctypeDisplaySettingContainer container)
        {
            
        }

        /// <summary>
        /// This call takes no field or table filter, so any narrowing to one field or table happens
        /// on the returned list.
        /// </summary>
        public List<DoctypeDisplaySettingContainer> GetSettingContainers()
        {
            return WebConnection.Proxy.GetSettingContainers();
        }


        public int DeleteAllSettingContainerForField(int fieldId)
        {
            throw new NotImplementedException();
        }

        public int DeleteSettingContainer(DoctypeDisplaySettingContainer container)
        {
            throw new NotImplementedException();
        }

        public int DeleteSettingContainer(int fieldId, int? tableId)
        {
            throw new NotImplementedException();
        }

        public DoctypeDisplaySettingContainer GetSettingContainer(int id)
        {
            throw new NotImplementedException();
        }

        public void UpdateSettingContainer(DoctypeDisplaySettingContainer container)
        {
            throw new NotImplementedException();
        }
    }
}
