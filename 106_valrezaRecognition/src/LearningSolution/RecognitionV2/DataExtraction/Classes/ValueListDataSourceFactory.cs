/*
 * Builds a ValueListDataSource whose search cache comes from the value list of a field, found by
 * the field's internal name.
 */
using System.Linq;
using valreza.AF.Common.IoC_Kernel;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Recognition.LearningSolution.RecognitionV2.DataExtraction.ConcreteClasses;
using valreza.Recognition.LearningSolution.RecognitionV2.DataExtraction.Interfaces;
using Ninject;

namespace valreza.Recognition.LearningSolution.RecognitionV2.DataExtraction.Classes
{
    public static class ValueListDataSourceFactory
    {
        public static IDataSource Create(string key, string internalFieldName)
        {
            // Both services are resolved from the shared Ninject kernel.
            var fieldService = Kernel.Instance.Get<IFieldService>();
            var valueListService = Kernel.Instance.Get<IValueListService>();
            var field = fieldService.GetFieldByInternalName(internalFieldName);
            // Only the field's first value list is used; First throws if the field has none.
            var dbSearchCache = valueListService.CreateDatabaseSearchCache(field.ValueLists.First(), false);
            var ds = new ValueListDataSource(key) { DatabaseSearchCache = dbSearchCache };
            return ds;
        }
    }
}
