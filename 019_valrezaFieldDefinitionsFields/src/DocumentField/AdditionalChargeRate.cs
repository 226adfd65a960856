/*
 * Supplies fixed, stateless metadata for the AdditionalChargeRate field through FieldDefinition
 * overrides. Its flags and categories match the AdditionalCharge fields. It differs from them in
 * Order and in also covering invoice block headline and block sum lines.
 */
using valreza.FieldDefinitions;
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class AdditionalChargeRate : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        public override string FieldCategory => "Positionsdaten";
        public override string TaskCategory => "Global";
        public override string InternalName => "AdditionalChargeRate";
        public override bool Configurable => false;
        public override bool Trainable => true;
        public override bool Completable => true;
        public override bool CanBeMandatory => true;
        /// <summary>
        /// Order 19 is the lowest value in the charge group. In an ascending sort by Order, it
        /// precedes AdditionalCharge1 to 4, which use 20 to 23.
        /// </summary>
        public override int Order => 19;
        public override bool IsHeadDataField => false;
        public override bool IsClassificationField => false;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>() { };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>() { };
        /// <summary>
        /// Lists six types. These are the four data types used by AdditionalCharge1 to 4, plus
        /// InvoiceBlockHeadline and InvoiceBlockSum. A new list is built on every read.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { TableLineType.InvoiceBlockHeadline, TableLineType.InvoiceData, TableLineType.InvoiceBlockSum, TableLineType.DeliveryNoteData, TableLineType.OrderData, TableLineType.OrderConfirmationData };
        /// <summary>
        /// Lists the same seven document type strings as AdditionalCharge1.
        /// </summary>
        public override IList<string> Doctypes => new List<string>() { "Rechnung" , "Teilrechnung" , "Schlussrechnung" , "Gutschrift" , "Bestellung" , "Auftragsbestätigung" , "Lieferschein" };
    }
}
