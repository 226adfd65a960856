using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.ApplicationService;
using valreza.Learning.Domain.Database;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.ValueLists;

namespace valreza.Learning.Data.Repositories.Web
    {
    public partial class ValueListRepositoryWeb : RepositoryBase, IValueListRepository
        {
        private string nvarcharLength = "1000";

        #region Constructor

        public ValueListRepositoryWeb(valreza.AF.Data.UnitOfWork.IUnitOfWork unitOfWork)
            : base(unitOfWork)
            {
            }

        #endregion

        #region Metadata IValueListRepository Members

        public IValueList GetValueList(int valueListId)
            {
            return WebConnection.Proxy.GetValueList(valueListId);
            }

        public List<IValueList> GetValueLists()
            {
            return WebConnection.Proxy.GetValueLists();
            }

        public List<ValueListColumn> GetListColumns(int listId)
            {
            return WebConnection.Proxy.GetListColumns(listId);
            }

        #endregion

        #region IValueListRepository Members

        public bool ValueTableExists(valreza.Learning.Domain.Entities.Recognition.ValueLists.ValueList list)
            {
            return WebConnection.Proxy.ValueTableExists(list);
            }

        public List<ValueListRow> GetListValues(valreza.Learning.Domain.Entities.Recognition.ValueLists.ValueList list)
            {
            return WebConnection.Proxy.GetListValues(list);
            }

        /// <summary>
        /// Decides whether a client's cached copy of a list must be reloaded. A null description
        /// skips the cache settings and is never stamped.
        /// </summary>
        public bool MustReloadValueList(DateTime lastChangeOn, int valueListId, ValueListDescription description, int rowsInCache, int clientId)
            {
            Boolean result = false;

            // These early exits run before the rowsInCache test, so with caching on and checks
            // disabled or not due, even a negative row count returns false.
            if (description != null)
                {
                if (description.CacheData)
                    {
                    if (!description.CheckForCacheUpdate)
                        {
                        return false;
                        }

                    if (!description.IsCacheCheckRequired)
                        {
                        return false;
                        }
                    }
                }

            // A negative count reloads without asking the service and leaves LastCacheCheckRun
            // unchanged, so the next call still checks.
            if (rowsInCache < 0)
                {
                // Forces to load the valuelist
                return true;
                }

            result = WebConnection.Proxy.MustReloadValueList(lastChangeOn, valueListId, description, rowsInCache, clientId);

            // The stamp is set only after the proxy call returns; if the call throws, the check is
            // not recorded and will run again.
            if (description != null)
                {
                // Local time is used for the stamp.
                description.LastCacheCheckRun = DateTime.Now;
                }

            return result;
            }

        public List<ValueListRow> GetListValuesFromDatabase(valreza.Learning.Domain.Entities.Recognition.ValueLists.ValueList valueList, ValueListDescription valueListDescription)
            {
            return WebConnection.Proxy.GetListValuesFromDatabase(valueList, valueListDescription);
            }

        private static readonly ILog _log = LogManager.GetLogger(typeof(ValueListRepositoryWeb));

        #endregion
        }
    }
