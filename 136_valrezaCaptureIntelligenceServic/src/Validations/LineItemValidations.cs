/*
 * Validates recognized line item tables in two ways, each exposed as a CI validation method. The
 * first checks each row's quantity, unit price, optional discount and total price against each
 * other. The second checks the total price column against the document's net amount. Both entry
 * points accept one table or a list of tables, skip any table without a linked structure, and walk
 * the structure's types to find columns by internal name. The column names found are written into
 * two shared validator instances before each run, so those instances carry state from one call and
 * one type to the next.
 */
using System.Linq;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.Recognition;
using System.Collections.Generic;

namespace valreza.CaptureIntelligence.Services.Validations
{
    public class LineItemValidations : CaptureIntelligenceBase
    {
        /// <summary>
        /// Created once per instance and reused for every type and table; its column properties are
        /// overwritten before each Validate call rather than reset.
        /// </summary>
        public readonly PriceCalculationValidation _priceCalculationValidation = new PriceCalculationValidation();
        public readonly ColumnAmountValidator _columnAmountValidator = new ColumnAmountValidator();

        /// <summary>
        /// Stores the service in CiClassBase, which CheckAmount passes on to the column amount
        /// validator.
        /// </summary>
        public LineItemValidations(CiClassBaseService ciClassBase)
        {
            CiClassBase = ciClassBase;
        }

        [CiMainMethod(CiType.Validation)]
        [CiMethodValidity(new[] { CiMethodValidity.LineItems })]
        [CiCategory("Positionsdaten")]
        [CiDescription("Validiert Menge,Einzelpreis,Rabatt,Gesamtpreis")]
        [CiArgument("table", "table", "table", CiFormulaValidity.Full, true)]
        public void ZEILENNBETRÄGE(object table)
        {
            // Accepts either a single table or a List of tables; any other argument type, or null,
            // does nothing.
            if (table is LineItemDataTable)
            {
                var item = table as LineItemDataTable;
                var t = (LineItemTable)item.LinkedLineItemTable;
                // A table that is not linked to a structure has no column metadata, so it is
                // skipped.
                if (t != null)
                     Validate(item, t);
            }
            else if (table is List<LineItemDataTable>)
            {
                var items = table as List<LineItemDataTable>;
                foreach (var i in items)
                {
                    var t = (LineItemTable)i.LinkedLineItemTable;
                    if (t != null)
                    {
                        Validate(i, t);
                    }
                }
            }
        }

        /// <summary>
        /// For each type of the structure, maps the internal names UnitPrice, Quantity, TotalPrice
        /// and Discount to that type's column names. A type lacking any of the first three is
        /// skipped, while Discount is optional. The whole table is validated once per qualifying
        /// type, so a structure with two such types runs the price check twice with different
        /// column names.
        /// </summary>
        private void Validate(LineItemDataTable item, LineItemTable t)
        {
            foreach (var type in t.Types)
            {
                var unitPriceField = type.Fields.Values.FirstOrDefault(c => c.InternalName == "UnitPrice");
                var discountField = type.Fields.Values.FirstOrDefault(c => c.InternalName == "Discount");
                var totalPriceField = type.Fields.Values.FirstOrDefault(c => c.InternalName == "TotalPrice");
                var quantityField = type.Fields.Values.FirstOrDefault(c => c.InternalName == "Quantity");
                if (unitPriceField != null && quantityField != null && totalPriceField != null)
                {
                    _priceCalculationValidation.UnitPriceColumn = unitPriceField.Name;
                    _priceCalculationValidation.TotalPriceColumn = totalPriceField.Name;
                    _priceCalculationValidation.QuantityColumn = quantityField.Name;
                    // DiscountColumn is cleared for a type without a discount column.
                    if (discountField != null)
                    {
                        _priceCalculationValidation.DiscountColumn = discountField.Name;
                    }
                    else
                    {
                        _priceCalculationValidation.DiscountColumn = null;
                    }
                    _priceCalculationValidation.Validate(item);
                }
            }
        }

        [CiMainMethod(CiType.Validation)]
        [CiMethodValidity(new[] { CiMethodValidity.LineItems })]
        [CiCategory("Positionsdaten")]
        [CiDescription("Validiert den Gesamtpreis gegen den Netto Preis")]
        [CiArgument("table", "table", "table", CiFormulaValidity.Full, true)]
        public void GESAMTPREIS(object table)
        {
            // Same dispatch as ZEILENNBETRÄGE: a single table or a list, skipping tables without a
            // linked structure.
            if (table is LineItemDataTable)
            {
                var t = (LineItemTable)(table as LineItemDataTable).LinkedLineItemTable;
                if (t != null)
                {
                    CheckAmount(table as LineItemDataTable, t);
                }
            }
            else if ( table is List<LineItemDataTable>)
            {
                var items = table as List<LineItemDataTable>;
                foreach (var i in items)
                {
                    var t = (LineItemTable)i.LinkedLineItemTable;
                    if (t != null)
                    {
                        CheckAmount(i, t);
                    }
                }    
            }
            
        }

        /// <summary>
        /// Pairs each type's TotalPrice column with the field whose internal name is Net. That
        /// field is taken from all fields of IFieldService rather than from the type, and is looked
        /// up again for every type. If either is missing, that type is not checked.
        /// </summary>
        private void CheckAmount(LineItemDataTable item, LineItemTable t)
        {
            IFieldService _fieldService = base.ServiceFactory.Get<IFieldService>();
            foreach (var type in t.Types)
            {
                var totalPriceField = type.Fields.Values.FirstOrDefault(c => c.InternalName == "TotalPrice");
                var netField = _fieldService.GetFields().FirstOrDefault(c => c.InternalName == "Net");
                if (totalPriceField != null && netField != null)
                {
                    // Both names are overwritten before every call, so no value from a previous
                    // type or table reaches this run.
                    _columnAmountValidator.ColumnName = totalPriceField.Name;
                    _columnAmountValidator.Fieldname = netField.Name;
                    _columnAmountValidator.Validate(item, CiClassBase);
                }
            }
        }
    }
}
