/*
 * Makes sure a normalized-values table exists for nine value lists named here. Both services are
 * resolved once from the shared Ninject kernel and handed to the per-list method. That method
 * looks each list up by name and asks the normalized-values service to create the table for the
 * list's Id. Lists that are not found are skipped without error.
 */
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;

namespace valreza.VersionUpdater.Helper
{
    public static class ValueListNormalizedValuesHelper
    {
        public static void CreateValueListNormalizedValuesTablesIfNotExist()
        {
            var valueListNormalizedValuesService = Kernel.Instance.Get<IValueListNormalizedValuesService>();
            var valueListService = Kernel.Instance.Get<IValueListService>();

            // The calls run in sequence and nothing is caught here, so an exception for one list
            // stops the lists after it.
            CreateValueListNormalizedValuesTableIfNotExist("ReceiverOrganizationvalreZa2_ValueList", valueListService, valueListNormalizedValuesService);
            CreateValueListNormalizedValuesTableIfNotExist("ReceiverOrganizationvalreZa3_ValueList", valueListService, valueListNormalizedValuesService);
            CreateValueListNormalizedValuesTableIfNotExist("ReceiverOrganizationvalreZa4_ValueList", valueListService, valueListNormalizedValuesService);
            CreateValueListNormalizedValuesTableIfNotExist("ReceiverOrganizationvalreZa5_ValueList", valueListService, valueListNormalizedValuesService);
            CreateValueListNormalizedValuesTableIfNotExist("ReceiverOrganizationvalreZa6_ValueList", valueListService, valueListNormalizedValuesService);
            CreateValueListNormalizedValuesTableIfNotExist("ReceiverOrganizationvalreZa7_ValueList", valueListService, valueListNormalizedValuesService);
            CreateValueListNormalizedValuesTableIfNotExist("ReceiverOfGoods_ValueList", valueListService, valueListNormalizedValuesService);
            CreateValueListNormalizedValuesTableIfNotExist("SenderOfGoods_ValueList", valueListService, valueListNormalizedValuesService);
            CreateValueListNormalizedValuesTableIfNotExist("ReceiverOfInvoice_ValueList", valueListService, valueListNormalizedValuesService);
        }

        /// <summary>
        /// The table is requested by the list's Id; the name is used only for the lookup. A null
        /// lookup result leaves the database untouched, so the method also runs on systems that
        /// lack some of these lists.
        /// </summary>
        private static void CreateValueListNormalizedValuesTableIfNotExist(string valueListName, IValueListService valueListService, IValueListNormalizedValuesService valueListNormalizedValuesService)
        {
            IValueList receiverOrganizationvalreZa2ValueList = valueListService.GetValueListByName(valueListName, true);
            if (receiverOrganizationvalreZa2ValueList != null)
            {
                valueListNormalizedValuesService.CreateTableIfNotExist(receiverOrganizationvalreZa2ValueList.Id);
            }
        }
    }
}
