/*
 * Bundles what one cost table needs: the destination for calculation rows, the source and
 * destination for line items, the total amount field, two column lists and the general field list.
 * MappingFactory fills an instance in two stages, with the shared table settings first and the
 * line-item columns afterwards.
 */
using System.Collections.Generic;

namespace valreza.Gutachten
{
    public class FieldAndTableMapping
    {
        public NameMapping TotalAmountMapping { get => totalAmountMapping; set => totalAmountMapping = value; }
        public NameMapping LineItemTableMapping { get => lineItemTableMapping; set => lineItemTableMapping = value; }
        public NameMapping CalculationTableMapping { get => calculationTableMapping; set => calculationTableMapping = value; }
        public List<ColumnMapping> ColumnMappingsForLineItems { get => columnMappingsForLineItems; set => columnMappingsForLineItems = value; }
        public List<ColumnMapping> ColumnMappingForCalculation { get => columnMappingForCalculation; set => columnMappingForCalculation = value; }
        public List<NameMapping> FieldMappings { get => fieldMappings; set => fieldMappings = value; }

		private NameMapping totalAmountMapping;
        private NameMapping lineItemTableMapping;
        private NameMapping calculationTableMapping;
        private List<ColumnMapping> columnMappingsForLineItems;
        private List<ColumnMapping> columnMappingForCalculation;
        private List<NameMapping> fieldMappings;
		/// <summary>
		/// Only the Arbeitslohn and Lackierung builders set this; for the other tables it stays
		/// null.
		/// </summary>
		private string zeitbasisDestinationName;

		public string ZeitbasisDestinationName { get => zeitbasisDestinationName; set => zeitbasisDestinationName = value; }
	}
}
