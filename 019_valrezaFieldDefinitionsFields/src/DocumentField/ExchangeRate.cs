/*
 * Describes the exchange rate as a head field filed under "Positionsdaten", with a single invoice
 * data line type and order int.MaxValue. It is the only field here whose task category is not
 * "Global".
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class ExchangeRate : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;

        public override string FieldCategory => "Positionsdaten";

        /// <summary>
        /// This string is the one task category among these definitions that differs from "Global".
        /// </summary>
        public override string TaskCategory => "Sachlich freigeben oder ablehnen";

        public override string InternalName => "ExchangeRate";

        public override bool Configurable => false;

        public override bool Trainable => false;

        public override bool Completable => false;

        /// <summary>
        /// Can be mandatory although it is not configurable, trainable or completable.
        /// </summary>
        public override bool CanBeMandatory => true;

        public override int Order => int.MaxValue;

        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>
        {
        };

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>
        {
        };

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>
        {
            TableLineType.InvoiceData
        };

        /// <summary>
        /// An empty list, although a line type is given above; the two lists are independent.
        /// </summary>
        public override IList<string> Doctypes => new List<string>
        {
        };
    }
}
