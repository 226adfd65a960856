/*
 * Supplies fixed metadata for the CurrencyUnitCalculated field through stateless FieldDefinition
 * overrides. It turns off all four of Configurable, Trainable, Completable and CanBeMandatory. It
 * lists Accounting on both rule sides and three invoice table line types, and it names no document
 * types.
 */
using valreza.FieldDefinitions;
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class CurrencyUnitCalculated : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        public override string FieldCategory => "Positionsdaten";
        /// <summary>
        /// Uses a task category of its own, while most definitions here return "Global".
        /// </summary>
        public override string TaskCategory => "Sachlich freigeben oder ablehnen";
        public override string InternalName => "CurrencyUnitCalculated";
        /// <summary>
        /// Like the DocumentProperty definitions, this field returns false for Configurable,
        /// Trainable, Completable and CanBeMandatory.
        /// </summary>
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => false;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// Order is int.MaxValue, the largest int. In an ascending sort by Order it comes after
        /// every definition with a smaller value and ties with the other int.MaxValue entries.
        /// </summary>
        public override int Order => int.MaxValue;
        /// <summary>
        /// Returns true while also listing three table line types, as CurrencyUnit does.
        /// </summary>
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>() { BusinessRule.Accounting };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>() { BusinessRule.Accounting };
        /// <summary>
        /// Lists only the invoice headline, data and block sum types. CurrencyUnit lists eighteen
        /// types.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { TableLineType.InvoiceBlockHeadline, TableLineType.InvoiceData, TableLineType.InvoiceBlockSum };
        /// <summary>
        /// Names no document type strings.
        /// </summary>
        public override IList<string> Doctypes => new List<string>() { };
    }
}
