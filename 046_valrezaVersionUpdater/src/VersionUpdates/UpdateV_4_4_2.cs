/*
 * Brings line item types to a fixed set of standard types and registers a user-defined field type,
 * each only where missing. ExecuteUpdate loads every line item type with its fields and names
 * blank internal names "Data". It appends absent standard types in memory, gives BlockData and
 * BlockSum default fields only when just created, and saves every type. It then attaches BlockData
 * and BlockSum to the "Invoice Line Items" table and marks "AccountingTable" as ignored for
 * statistics. A "Custom" field type is added last if none exists.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Learning.Core.IServices;

namespace valreza.VersionUpdater.VersionUpdates
{
	[Version(4,4,2,0,0)]
	[VersionDescription("Positionsdatenerweiterung")]
	public class UpdateV_4_4_2 : VersionUpdaterBase
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof (UpdateV_4_4_2));

		public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
		{
            UpdateDefaultLineItemTypes(serviceFactory);
            AddUserDefinedFieldType();


			return new StandardVersionUpdateResult() { Success = true };
		}

	    static void UpdateDefaultLineItemTypes(IServiceFactory serviceFactory)
	    {
	        var lineItemTypeService = serviceFactory.Get<ILineItemTypeService>();
	        var fieldService = serviceFactory.Get<IFieldService>();
	        var lineItemService = serviceFactory.Get<ILineItemService>();

	        var allLineItemTypes = lineItemTypeService.GetLineItemTypes();

	        foreach (var type in allLineItemTypes)
	        {
	            lineItemTypeService.LoadFields(type);
	            // A blank internal name counts as "Data"; since this runs before Add("Data", ...),
	            // an unnamed existing type stops a second Data type from being created.
	            if (String.IsNullOrWhiteSpace(type.InternalName))
	            {
	                type.InternalName = "Data";
	            }
	        }

	        // Each Add call appends a type only if no entry has that internal name; for example,
	        // with existing names {"Data", "Footer"}, Headline, BlockData and BlockSum are
	        // appended with Id 0 while the Data and Footer calls change nothing.
	        Add("Headline", "Tabellenkopf", allLineItemTypes);
	        // Default fields are added only when BlockData is new, so an existing BlockData keeps
	        // its field set; each field is looked up by internal name and skipped when not found.
	        if (Add("BlockData", "Überschriftenzeile", allLineItemTypes))
	        {
	            var blockDataFieldsNeeded = allLineItemTypes.First(x => x.InternalName == "BlockData");
	            var field = fieldService.GetFieldByInternalName("Description");
	            if (field != null)
	                blockDataFieldsNeeded.Fields.Add(field.Id, field);
	            field = fieldService.GetFieldByInternalName("DeliveryNoteNumber");
	            if (field != null)
	                blockDataFieldsNeeded.Fields.Add(field.Id, field);
	            field = fieldService.GetFieldByInternalName("OrderNo");
	            if (field != null)
	                blockDataFieldsNeeded.Fields.Add(field.Id, field);
	        }
	        Add("Data", "Positionsdaten", allLineItemTypes);
	        // Same pattern as BlockData: TotalPrice and TotalPriceGross go only to a freshly
	        // created BlockSum.
	        if (Add("BlockSum", "Summenzeile", allLineItemTypes))
	        {
	            var blockSumFieldNeeded = allLineItemTypes.First(x => x.InternalName == "BlockSum");
	            var field = fieldService.GetFieldByInternalName("TotalPrice");
	            if (field != null)
	                blockSumFieldNeeded.Fields.Add(field.Id, field);
	            field = fieldService.GetFieldByInternalName("TotalPriceGross");
	            if (field != null)
	                blockSumFieldNeeded.Fields.Add(field.Id, field);
	        }

	        Add("Footer", "Tabellenfuß", allLineItemTypes);

	        foreach (var type in allLineItemTypes)
	        {
	            lineItemTypeService.InsertOrUpdate(type);
	        }

	        // Runs after the types are saved; membership is checked by Id, so a type already on
	        // the table is not added twice.
	        var invoiceTable = lineItemService.GetTableByInternalName("Invoice Line Items");
	        if (invoiceTable != null)
	        {
	            var blockDataType = allLineItemTypes.FirstOrDefault(x => x.InternalName == "BlockData");
	            if (blockDataType != null)
	            {
	                if (!invoiceTable.Types.Any(x => x.Id == blockDataType.Id))
	                    invoiceTable.Types.Add(blockDataType);
	            }

	            var blockSumType = allLineItemTypes.FirstOrDefault(x => x.InternalName == "BlockSum");
	            if (blockSumType != null)
	            {
	                if (!invoiceTable.Types.Any(x => x.Id == blockSumType.Id))
	                    invoiceTable.Types.Add(blockSumType);
	            }
	            

                lineItemService.Update(invoiceTable);
	        }

            //Globales Ignorieren von Buchhaltungstabellen
	        var accountingTable = lineItemService.GetTableByInternalName("AccountingTable");
	        // Without an accounting table this step is skipped; otherwise the ignore flag is set
	        // both on its table configuration, fetched or created with two null arguments, and
	        // through the global setting.
	        if (accountingTable != null)
	        {
	            var tablesStatisticConfigurationService = serviceFactory.Get<ITablesStatisticConfigurationService>();
	            var tableConfig = tablesStatisticConfigurationService.GetOrCreateTablesStatisticConfiguration(accountingTable.Id, null, null);
	            tableConfig.IgnoreForStatistic = true;
	            tablesStatisticConfigurationService.InsertOrUpdate(tableConfig);
	            tablesStatisticConfigurationService.SetGlobalIgnoreForStatistic(accountingTable.Id, true);
	        }
	    }

        /// <summary>
        /// Returns true only when a new LineItemType was appended; the caller's list is changed in
        /// place and nothing is saved here.
        /// </summary>
        static bool Add(string internalName, string name, List<LineItemType> allLineItemTypes)
	    {
	        bool created = false;
	        if (!allLineItemTypes.Any(x => x.InternalName == internalName))
	        {
	            allLineItemTypes.Add(new LineItemType()
	                {Id = 0,InternalName = internalName, Name = name});
                created = true;
	        }
	        return created;
	    }

		public override string Module => "CaptureThis.Core";

	    /// <summary>
	    /// Resolves the service from the static kernel, not the factory passed to ExecuteUpdate.
	    /// Creates the "Custom" text-category type only when lookup by that internal name returns
	    /// null, so repeated runs add nothing.
	    /// </summary>
	    private void AddUserDefinedFieldType()
	    {
	        var fieldTypeService = IoC_Kernel.Kernel.Instance.Get<IFieldTypeService>();
	        var customFieldType = fieldTypeService.GetFieldTypeByInternalName("Custom");
	        if (customFieldType == null)
	        {
	            var userDefinedType = new SpecialFormatFieldType()
	                {
	                    Id = -1,
	                    Category = FieldTypeCategory.GetCategory(FieldTypeCategory.FieldTypeCategoryEnum.Text),
	                    InternalName = "Custom"
	                };
	            userDefinedType.Name = "Benutzerdefiniert";
	            var specialFormat = new SpecialFormat() {Name = userDefinedType.Name, InternalName = userDefinedType.InternalName};
	            // The matching special format is attached only when AssignedSpecialFormats is
	            // non-null after construction.
	            if (userDefinedType.AssignedSpecialFormats != null)
	                userDefinedType.AssignedSpecialFormats.Add(specialFormat);
	            fieldTypeService.InsertOrUpdateFieldtype(userDefinedType);
	        }
	    }
	}
}
