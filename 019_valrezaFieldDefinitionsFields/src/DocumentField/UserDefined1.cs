/*
 * Defines UserDefined1, a head-data field in the Zusatzfelder category, as constant
 * FieldDefinition overrides with every capability flag set. It has the widest reach of the
 * definitions here: twelve business rules on the when side, twenty-four table line types and
 * thirteen doctypes. Each list is rebuilt on every get, and nothing is listed on the then side.
 */
using Doktyp = valreza.CaptureThis.Common.Recognition.InternalNameDoctypeMapper;
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class UserDefined1 : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;

        public override string FieldCategory => "Zusatzfelder";

        public override string TaskCategory => "Global";

        public override string InternalName => "UserDefined1";

        public override bool Configurable => true;

        public override bool Trainable => true;

        public override bool Completable => true;

        public override bool CanBeMandatory => true;

        /// <summary>
        /// Order 1 is the lowest Order value among the definitions here.
        /// </summary>
        public override int Order => 1;

        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        /// <summary>
        /// Twelve when-rules, among them Sender, Receiver, BankData and Export, which no other
        /// definition here names. The then list stays empty.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>() { BusinessRule.Sender, BusinessRule.Receiver, BusinessRule.DocumentCategorization, BusinessRule.LineCategorization, BusinessRule.FormalCheck, BusinessRule.FactualCheck, BusinessRule.Accounting, BusinessRule.Distribution, BusinessRule.UserAssignment, BusinessRule.BankData, BusinessRule.ControlledPrice, BusinessRule.Export };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

        /// <summary>
        /// Twenty-four line types covering the headline, data and block-sum lines for all seven
        /// block families listed, plus GlobalHeadline, AccountingData and
        /// CommoditiesManagementDeliveredData.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { TableLineType.GlobalHeadline, TableLineType.InvoiceBlockHeadline, TableLineType.InvoiceData, TableLineType.InvoiceBlockSum, TableLineType.DeliveryNoteBlockHeadline, TableLineType.DeliveryNoteData, TableLineType.DeliveryNoteBlockSum, TableLineType.AvisBlockHeadline, TableLineType.AvisData, TableLineType.AvisBlockSum, TableLineType.RequestForPaymentBlockHeadline, TableLineType.RequestForPaymentData, TableLineType.RequestForPaymentBlockSum, TableLineType.OrderBlockHeadline, TableLineType.OrderData, TableLineType.OrderBlockSum, TableLineType.AccountStatementBlockHeadline, TableLineType.AccountStatementData, TableLineType.AccountStatementBlockSum, TableLineType.OrderConfirmationBlockHeadline, TableLineType.OrderConfirmationData, TableLineType.OrderConfirmationBlockSum, TableLineType.AccountingData, TableLineType.CommoditiesManagementDeliveredData };
        /// <summary>
        /// Thirteen doctypes, including Mahnung, Lastschriftavis, Kontoauszug, Beleganhang and
        /// Sonstige, which appear in no other Doctypes list here.
        /// </summary>
        public override IList<string> Doctypes => new List<string>() { Doktyp.Rechnung.ToString(), Doktyp.Teilrechnung.ToString(), Doktyp.Schlussrechnung.ToString(), Doktyp.Gutschrift.ToString(), Doktyp.Bestellung.ToString(), Doktyp.Auftragsbestätigung.ToString(), Doktyp.Lieferschein.ToString(), Doktyp.Mahnung.ToString(), Doktyp.Zahlungsavis.ToString(), Doktyp.Lastschriftavis.ToString(), Doktyp.Kontoauszug.ToString(), Doktyp.Beleganhang.ToString(), Doktyp.Sonstige.ToString()};
    }
}
