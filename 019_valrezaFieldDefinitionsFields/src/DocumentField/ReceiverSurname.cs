/*
 * Defines the document receiver's surname with fixed overrides. A caller reading any property gets
 * the same constant, or a newly built list, every time.
 */
using System.Collections.Generic;
using valreza.FieldDefinitions;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    /// <summary>
    /// Nachname des Empfängers
    /// </summary>
    public class ReceiverSurname : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        public override string FieldCategory => "Adressdatenermittlung (Dokumentenempfänger)";
        public override string TaskCategory => "Global";
        public override string InternalName => "ReceiverSurname";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => true;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// Order 7 matches ReceiverOfInvoiceSurname but lies in the document-receiver category,
        /// between Title at 5 and Street at 9.
        /// </summary>
        public override int Order => 7;
        public override bool IsHeadDataField => false;
        public override bool IsClassificationField => true;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> { BusinessRule.Receiver };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule> {};
        /// <summary>
        /// Empty TableLineTypes and Doctypes lists are returned, never null.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType> { };
        public override IList<string> Doctypes => new List<string> {};
    }
}
