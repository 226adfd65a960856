/*
 * Converts between the string names of line item types and TableLineType values, and looks up
 * table definitions by name. Its static constructor builds its own table registry in the same way
 * as TableDefinitionHelper, so the instances held here are separate objects. GetTableLineType
 * needs both the line item name and the table's InternalName, while GetLineItemTypeInternalName
 * drops the table, so a round trip only works when the caller still knows which table the value
 * belongs to.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.FieldDefinitions
{
	public static class TableLineTypeHelper
	{
		/// <summary>
		/// Filled once on first use of the class and only read afterwards.
		/// </summary>
		private static readonly List<TableDefinition> _allTableDefinitions;

		static TableLineTypeHelper()
		{
			_allTableDefinitions = null;
			var tableDefinitionTypes = System.Reflection.Assembly.GetExecutingAssembly().GetTypes().Where(type => type.IsClass && type.Namespace != null && type.Namespace.StartsWith("valreza.FieldDefinitions.Tables"));
			_allTableDefinitions = new List<TableDefinition>();
			foreach (Type tableDefinitionType in tableDefinitionTypes)
			{
				// Every class found is instantiated and kept only if it derives from
				// TableDefinition; one without a public parameterless constructor makes
				// CreateInstance throw and the class fail to initialize.
				if (Activator.CreateInstance(tableDefinitionType) is TableDefinition tableDefinitionInstance)
				{
					_allTableDefinitions.Add(tableDefinitionInstance);
				}
			}
		}

		/// <summary>
		/// Helper function.
		/// </summary>
		public static TableDefinition GetTableDefinition(this string internalName)
		{
			// Matching ignores case, so "invoice line items" resolves to the
			// InvoiceCreditNoteTable instance; no match returns null.
			return _allTableDefinitions.FirstOrDefault(tableDefinition => string.Equals(tableDefinition.InternalName, internalName, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Helper function.
		/// </summary>
		public static TableLineType GetTableLineType(this string internalNameOfLineItemType, string internalNameOfTable)
		{
			// The four global types depend on the line item name alone and match for any table
			// name, including null.
			if (internalNameOfLineItemType == "Start") return TableLineType.GlobalStart;
			if (internalNameOfLineItemType == "Headline") return TableLineType.GlobalHeadline;
			if (internalNameOfLineItemType == "Footer") return TableLineType.GlobalFooter;
			if (internalNameOfLineItemType == "End") return TableLineType.GlobalEnd;
			// All remaining checks compare both names exactly and case-sensitively against the
			// tables' InternalName values; "BlockData" maps to a BlockHeadline value, so
			// ("BlockData", "Avis Line Items") gives AvisBlockHeadline.
			if (internalNameOfLineItemType == "BlockData" && internalNameOfTable == "Invoice Line Items") return TableLineType.InvoiceBlockHeadline;
			if (internalNameOfLineItemType == "Data" && internalNameOfTable == "Invoice Line Items") return TableLineType.InvoiceData;
			if (internalNameOfLineItemType == "BlockSum" && internalNameOfTable == "Invoice Line Items") return TableLineType.InvoiceBlockSum;
			if (internalNameOfLineItemType == "BlockData" && internalNameOfTable == "Delivery note Line Items") return TableLineType.DeliveryNoteBlockHeadline;
			if (internalNameOfLineItemType == "Data" && internalNameOfTable == "Delivery note Line Items") return TableLineType.DeliveryNoteData;
			if (internalNameOfLineItemType == "BlockSum" && internalNameOfTable == "Delivery note Line Items") return TableLineType.DeliveryNoteBlockSum;
			if (internalNameOfLineItemType == "BlockData" && internalNameOfTable == "Avis Line Items") return TableLineType.AvisBlockHeadline;
			if (internalNameOfLineItemType == "Data" && internalNameOfTable == "Avis Line Items") return TableLineType.AvisData;
			if (internalNameOfLineItemType == "BlockSum" && internalNameOfTable == "Avis Line Items") return TableLineType.AvisBlockSum;
			if (internalNameOfLineItemType == "BlockData" && internalNameOfTable == "RequestForPayment Line Items") return TableLineType.RequestForPaymentBlockHeadline;
			if (internalNameOfLineItemType == "Data" && internalNameOfTable == "RequestForPayment Line Items") return TableLineType.RequestForPaymentData;
			if (internalNameOfLineItemType == "BlockSum" && internalNameOfTable == "RequestForPayment Line Items") return TableLineType.RequestForPaymentBlockSum;
			if (internalNameOfLineItemType == "BlockData" && internalNameOfTable == "Order Line Items") return TableLineType.OrderBlockHeadline;
			if (internalNameOfLineItemType == "Data" && internalNameOfTable == "Order Line Items") return TableLineType.OrderData;
			if (internalNameOfLineItemType == "BlockSum" && internalNameOfTable == "Order Line Items") return TableLineType.OrderBlockSum;
			if (internalNameOfLineItemType == "BlockData" && internalNameOfTable == "Statement Of Account Line Items") return TableLineType.AccountStatementBlockHeadline;
			if (internalNameOfLineItemType == "Data" && internalNameOfTable == "Statement Of Account Line Items") return TableLineType.AccountStatementData;
			if (internalNameOfLineItemType == "BlockSum" && internalNameOfTable == "Statement Of Account Line Items") return TableLineType.AccountStatementBlockSum;
			if (internalNameOfLineItemType == "BlockData" && internalNameOfTable == "Order Confirmation Line Items") return TableLineType.OrderConfirmationBlockHeadline;
			if (internalNameOfLineItemType == "Data" && internalNameOfTable == "Order Confirmation Line Items") return TableLineType.OrderConfirmationData;
			if (internalNameOfLineItemType == "BlockSum" && internalNameOfTable == "Order Confirmation Line Items") return TableLineType.OrderConfirmationBlockSum;
			// The accounting and commodities tables only have a Data type, so ("BlockData",
			// "AccountingTable") falls through to None.
			if (internalNameOfLineItemType == "Data" && internalNameOfTable == "AccountingTable") return TableLineType.AccountingData;
			if (internalNameOfLineItemType == "Data" && internalNameOfTable == "CommoditiesManagementDelivered") return TableLineType.CommoditiesManagementDeliveredData;
			// Reached for any unmatched pair, including a null or differently cased name, and for
			// "Undefined" from GetLineItemTypeInternalName.
			return TableLineType.None;
		}

		/// <summary>
		/// Helper function.
		/// </summary>
		public static string GetLineItemTypeInternalName(this TableLineType tableLineType)
		{
			// Reverses GetTableLineType for the line item part only: every table-specific value
			// collapses to "BlockData", "Data" or "BlockSum".
			switch (tableLineType)
			{
				// Global values map back to the same names that GetTableLineType checks first, so
				// they round-trip without a table name.
				case TableLineType.GlobalStart:
					return "Start";
				case TableLineType.GlobalHeadline:
					return "Headline";
				case TableLineType.GlobalFooter:
					return "Footer";
				case TableLineType.GlobalEnd:
					return "End";
				// Example round trip: InvoiceBlockHeadline gives "BlockData", and
				// GetTableLineType("BlockData", "Invoice Line Items") gives InvoiceBlockHeadline
				// again.
				case TableLineType.InvoiceBlockHeadline:
				case TableLineType.DeliveryNoteBlockHeadline:
				case TableLineType.AvisBlockHeadline:
				case TableLineType.RequestForPaymentBlockHeadline:
				case TableLineType.OrderBlockHeadline:
				case TableLineType.AccountStatementBlockHeadline:
				case TableLineType.OrderConfirmationBlockHeadline:
					return "BlockData";
				case TableLineType.InvoiceData:
				case TableLineType.DeliveryNoteData:
				case TableLineType.AvisData:
				case TableLineType.RequestForPaymentData:
				case TableLineType.OrderData:
				case TableLineType.AccountStatementData:
				case TableLineType.OrderConfirmationData:
				// AccountingData and CommoditiesManagementDeliveredData have no block values, so
				// they appear only in this group.
				case TableLineType.AccountingData:
				case TableLineType.CommoditiesManagementDeliveredData:
					return "Data";
				case TableLineType.InvoiceBlockSum:
				case TableLineType.DeliveryNoteBlockSum:
				case TableLineType.AvisBlockSum:
				case TableLineType.RequestForPaymentBlockSum:
				case TableLineType.OrderBlockSum:
				case TableLineType.AccountStatementBlockSum:
				case TableLineType.OrderConfirmationBlockSum:
					return "BlockSum";
				// None and any value not listed give "Undefined", which GetTableLineType turns
				// back into None.
				default:
					return "Undefined";
			}
		}
	}
}
