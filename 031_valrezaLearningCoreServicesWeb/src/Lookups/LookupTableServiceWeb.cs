/*
 * Serves lookup tables to ILookupTableService callers by reading them through WebConnection.Proxy.
 * Each call that reaches the proxy sits in a try block whose catch writes the exception to the
 * class logger and then rethrows it unchanged. Callers therefore still see the original failure,
 * and it is also recorded in the log.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Learning.Core.Services.Web.Lookups
{
    public class LookupTableServiceWeb : ServiceBase.ServiceBase, ILookupTableService
    {
        /// <summary>
        /// Shared by all instances and used only inside catch blocks, to record an exception before
        /// it is passed on.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(LookupTableServiceWeb));

        public bool InitCache(bool forceReload = false)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns the list exactly as the proxy gives it. Nothing is cached here, so every call
        /// goes through the proxy again.
        /// </summary>
        public IList<LookupTable> GetLookupTables()
        {
            try
            {
                return WebConnection.Proxy.GetLookupTables();
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                // The bare throw keeps the original stack trace. Because logging comes first, the
                // error is recorded even if the caller later swallows it.
                throw;
            }
        }

        public void DeleteLookupTable(LookupTable table)
        {
            try
            {
                throw new NotImplementedException();
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public void RefreshLookupTable(LookupTable table)
        {
            try
            {
                throw new NotImplementedException();
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public LookupTable GetLookupTable(int id)
        {
            try
            {
                // The id is passed through unchanged, and this method does not check it. The
                // result for an unknown id depends entirely on the proxy.
                return WebConnection.Proxy.GetLookupTable(id);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public void InsertLookupTable(LookupTable table)
        {
            try
            {
                throw new NotImplementedException();
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public void UpdateLookupTable(LookupTable table)
        {
            try
            {
                throw new NotImplementedException();
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public List<CustomConditionType> GetCustomSettingTypes(int tableIdId)
        {
            try
            {
                throw new NotImplementedException();
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public LookupTable GetLookupTable(string lookupTableInternalName)
        {
            throw new NotImplementedException();
        }

        public bool IsBusinessRuleAreaActive(string lookupTableInternalName)
        {
            throw new NotImplementedException();
        }

        public void SetIsActiveForLookupTable(string lookupTableInternalName, bool isActive, bool keepActive = false)
        {
            throw new NotImplementedException();
        }

        public void HandleSelectedTasks(Profile profile, bool keepActive = false)
        {
            throw new NotImplementedException();
        }
    }
}
