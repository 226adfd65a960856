/*
 * Declares two table maintenance calls on top of IService; forceUpdate defaults to false, so a
 * bare call does not force.
 */
using valreza.AF.Core.Services;

namespace valreza.Learning.Core.IServices
{
    public interface ITableStandardizer:IService
    {
        void AddOrUpdateTablesToStandardTableDefinitions(bool forceUpdate = false);

        void RemoveNonAllowedTablesFromDoctypes();
    }
}
