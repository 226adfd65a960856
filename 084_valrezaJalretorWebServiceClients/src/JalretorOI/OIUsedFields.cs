namespace valreza.Jalretor.WebServiceClients.JalretorOI {
    using System;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.Xml.Schema;
    using System.ComponentModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public class OIUsedFields : PostingUsedFields {
        
        private string settledField;
        
        private string withCurrentAccountField;
        
        private string amountField;
        
        private string fCAmountField;
        
        private string partiallySelectedField;
        
        private string rightsLimitedField;
        
        private string partiallySelectedAmountField;
        
        private string partiallySelectedFCAmountField;
        
        private string taxCode1Field;
        
        private string tC1CDiscAccountField;
        
        private string tC1CDiscAmntField;
        
        private string tC1FcCDiscAmntField;
        
        private string taxCode2Field;
        
        private string tC2CDiscAccountField;
        
        private string tC2CDiscAmntField;
        
        private string tC2FcCDiscAmntField;
        
        private string valuedateField;
        
        private string dueField;
        
        private string isDueField;
        
        private string withIIBField;
        
        private string cDiscount1ToField;
        
        private string cDiscount1PerCentField;
        
        private string cDiscount2ToField;
        
        private string cDiscount2PerCentField;
        
        private string devPaymentsFormField;
        
        private string oITextField;
        
        private string vATIdentNoField;
        
        private string mandateNumberField;
        
        private string typeOfMovementField;
        
        private string oIIDField;
        
        private string dunningImmediateField;
        
        private string dunningLevelField;
        
        private string dunningDateInternField;
        
        private string lastDunningLetterField;
        
        private string firstDunningLetterField;
        
        private string payImmediateField;
        
        private string collectionDateField;
        
        private string payedOnField;
        
        private string memberField;
        
        private string riskOIField;
        
        private string paymentBehaviorField;
        
        private string cDiscountDeductedField;
        
        private string fCCDiscountDeductedField;
        
        private string dunExclusionToField;
        
        private string dunExclusionReasonField;
        
        private string dunExclusionReason_TextField;
        
        private string paymExclusionToField;
        
        private string paymExclusionReasonField;
        
        private string paymExclusionReason_TextField;
        
        private string statusField;
        
        private string status_TextField;
        
        private string dunProposalNoField;
        
        private string reminderField;
        
        private string reminderDateField;
        
        private string sIListField;
        
        private string dVAccountField;
        
        private string additionalField1Field;
        
        private string additionalField2Field;
        
        private string additionalField3Field;
        
        private string additionalField4Field;
        
        private string additionalField5Field;
        
        private string additionalField6Field;
        
        private string additionalField7Field;
        
        private string additionalField8Field;
        
        private string additionalField9Field;
        
        private string additionalField10Field;
        
        private string noteField;
        
        private string changeDateField;
        
        private string changedByField;
        
        private string nameField;
        
        private string name2Field;
        
        private string contactpersonField;
        
        private string streetField;
        
        private string townField;
        
        private string faxNumberField;
        
        private string emailField;
        
        private string bankNoField;
        
        private string bankCodeNoField;
        
        private string bankAccNoField;
        
        private string iBANNumberField;
        
        private string bICField;
        
        private string accountHolderField;
        
        private string addressStringField;
        
        private string lawCaseIDField;
        
        private string lCAmountField;
        
        private string fCLCAmountField;
        
        private string oIInstalmentAmountField;
        
        private string zCExclusionField;
        
        private string zCExclusionPAField;
        
        private string toleranceField;
        
        private string debitCreditIDField;
        
        private string codelineField;
        
        private string referNoField;
        
        private string participNoField;
        
        private string iPIReasonField;
        
        private string iPIChargesField;
        
        private string iPIFormField;
        
        private string billOfExNoField;
        
        private string zaCExclusionField;
        
        private string timestampField;
        
        private string proofOfSettlementTabField;
        
        public string Settled {
            get {
                return this.settledField;
            }
            set {
                this.settledField = value;
            }
        }
        
        public string WithCurrentAccount {
            get {
                return this.withCurrentAccountField;
            }
            set {
                this.withCurrentAccountField = value;
            }
        }
        
        public string Amount {
            get {
                return this.amountField;
            }
            set {
                this.amountField = value;
            }
        }
        
        public string FCAmount {
            get {
                return this.fCAmountField;
            }
            set {
                this.fCAmountField = value;
            }
        }
        
        public string PartiallySelected {
            get {
                return this.partiallySelectedField;
            }
            set {
                this.partiallySelectedField = value;
            }
        }
        
        public string RightsLimited {
            get {
                return this.rightsLimitedField;
            }
            set {
                this.rightsLimitedField = value;
            }
        }
        
        public string PartiallySelectedAmount {
            get {
                return this.partiallySelectedAmountField;
            }
            set {
                this.partiallySelectedAmountField = value;
            }
        }
        
        public string PartiallySelectedFCAmount {
            get {
                return this.partiallySelectedFCAmountField;
            }
            set {
                this.partiallySelectedFCAmountField = value;
            }
        }
        
        public string TaxCode1 {
            get {
                return this.taxCode1Field;
            }
            set {
                this.taxCode1Field = value;
            }
        }
        
        public string TC1CDiscAccount {
            get {
                return this.tC1CDiscAccountField;
            }
            set {
                this.tC1CDiscAccountField = value;
            }
        }
        
        public string TC1CDiscAmnt {
            get {
                return this.tC1CDiscAmntField;
            }
            set {
                this.tC1CDiscAmntField = value;
            }
        }
        
        public string TC1FcCDiscAmnt {
            get {
                return this.tC1FcCDiscAmntField;
            }
            set {
                this.tC1FcCDiscAmntField = value;
            }
        }
        
        public string TaxCode2 {
            get {
                return this.taxCode2Field;
            }
            set {
                this.taxCode2Field = value;
            }
        }
        
        public string TC2CDiscAccount {
            get {
                return this.tC2CDiscAccountField;
            }
            set {
                this.tC2CDiscAccountField = value;
            }
        }
        
        public string TC2CDiscAmnt {
            get {
                return this.tC2CDiscAmntField;
            }
            set {
                this.tC2CDiscAmntField = value;
            }
        }
        
        public string TC2FcCDiscAmnt {
            get {
                return this.tC2FcCDiscAmntField;
            }
            set {
                this.tC2FcCDiscAmntField = value;
            }
        }
        
        public string Valuedate {
            get {
                return this.valuedateField;
            }
            set {
                this.valuedateField = value;
            }
        }
        
        public string Due {
            get {
                return this.dueField;
            }
            set {
                this.dueField = value;
            }
        }
        
        public string IsDue {
            get {
                return this.isDueField;
            }
            set {
                this.isDueField = value;
            }
        }
        
        public string WithIIB {
            get {
                return this.withIIBField;
            }
            set {
                this.withIIBField = value;
            }
        }
        
        public string CDiscount1To {
            get {
                return this.cDiscount1ToField;
            }
            set {
                this.cDiscount1ToField = value;
            }
        }
        
        public string CDiscount1PerCent {
            get {
                return this.cDiscount1PerCentField;
            }
            set {
                this.cDiscount1PerCentField = value;
            }
        }
        
        public string CDiscount2To {
            get {
                return this.cDiscount2ToField;
            }
            set {
                this.cDiscount2ToField = value;
            }
        }
        
        public string CDiscount2PerCent {
            get {
                return this.cDiscount2PerCentField;
            }
            set {
                this.cDiscount2PerCentField = value;
            }
        }
        
        public string DevPaymentsForm {
            get {
                return this.devPaymentsFormField;
            }
            set {
                this.devPaymentsFormField = value;
            }
        }
        
        public string OIText {
            get {
                return this.oITextField;
            }
            set {
                this.oITextField = value;
            }
        }
        
        public string VATIdentNo {
            get {
                return this.vATIdentNoField;
            }
            set {
                this.vATIdentNoField = value;
            }
        }
        
        public string MandateNumber {
            get {
                return this.mandateNumberField;
            }
            set {
                this.mandateNumberField = value;
            }
        }
        
        public string TypeOfMovement {
            get {
                return this.typeOfMovementField;
            }
            set {
                this.typeOfMovementField = value;
            }
        }
        
        public string OIID {
            get {
                return this.oIIDField;
            }
            set {
                this.oIIDField = value;
            }
        }
        
        public string DunningImmediate {
            get {
                return this.dunningImmediateField;
            }
            set {
                this.dunningImmediateField = value;
            }
        }
        
        public string DunningLevel {
            get {
                return this.dunningLevelField;
            }
            set {
                this.dunningLevelField = value;
            }
        }
        
        public string DunningDateIntern {
            get {
                return this.dunningDateInternField;
            }
            set {
                this.dunningDateInternField = value;
            }
        }
        
        public string LastDunningLetter {
            get {
                return this.lastDunningLetterField;
            }
            set {
                this.lastDunningLetterField = value;
            }
        }
        
        public string FirstDunningLetter {
            get {
                return this.firstDunningLetterField;
            }
            set {
                this.firstDunningLetterField = value;
            }
        }
        
        public string PayImmediate {
            get {
                return this.payImmediateField;
            }
            set {
                this.payImmediateField = value;
            }
        }
        
        public string CollectionDate {
            get {
                return this.collectionDateField;
            }
            set {
                this.collectionDateField = value;
            }
        }
        
        public string PayedOn {
            get {
                return this.payedOnField;
            }
            set {
                this.payedOnField = value;
            }
        }
        
        public string Member {
            get {
                return this.memberField;
            }
            set {
                this.memberField = value;
            }
        }
        
        public string RiskOI {
            get {
                return this.riskOIField;
            }
            set {
                this.riskOIField = value;
            }
        }
        
        public string PaymentBehavior {
            get {
                return this.paymentBehaviorField;
            }
            set {
                this.paymentBehaviorField = value;
            }
        }
        
        public string CDiscountDeducted {
            get {
                return this.cDiscountDeductedField;
            }
            set {
                this.cDiscountDeductedField = value;
            }
        }
        
        public string FCCDiscountDeducted {
            get {
                return this.fCCDiscountDeductedField;
            }
            set {
                this.fCCDiscountDeductedField = value;
            }
        }
        
        public string DunExclusionTo {
            get {
                return this.dunExclusionToField;
            }
            set {
                this.dunExclusionToField = value;
            }
        }
        
        public string DunExclusionReason {
            get {
                return this.dunExclusionReasonField;
            }
            set {
                this.dunExclusionReasonField = value;
            }
        }
        
        public string DunExclusionReason_Text {
            get {
                return this.dunExclusionReason_TextField;
            }
            set {
                this.dunExclusionReason_TextField = value;
            }
        }
        
        public string PaymExclusionTo {
            get {
                return this.paymExclusionToField;
            }
            set {
                this.paymExclusionToField = value;
            }
        }
        
        public string PaymExclusionReason {
            get {
                return this.paymExclusionReasonField;
            }
            set {
                this.paymExclusionReasonField = value;
            }
        }
        
        public string PaymExclusionReason_Text {
            get {
                return this.paymExclusionReason_TextField;
            }
            set {
                this.paymExclusionReason_TextField = value;
            }
        }
        
        public string Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        public string Status_Text {
            get {
                return this.status_TextField;
            }
            set {
                this.status_TextField = value;
            }
        }
        
        public string DunProposalNo {
            get {
                return this.dunProposalNoField;
            }
            set {
                this.dunProposalNoField = value;
            }
        }
        
        public string Reminder {
            get {
                return this.reminderField;
            }
            set {
                this.reminderField = value;
            }
        }
        
        public string ReminderDate {
            get {
                return this.reminderDateField;
            }
            set {
                this.reminderDateField = value;
            }
        }
        
        public string SIList {
            get {
                return this.sIListField;
            }
            set {
                this.sIListField = value;
            }
        }
        
        public string DVAccount {
            get {
                return this.dVAccountField;
            }
            set {
                this.dVAccountField = value;
            }
        }
        
        public string AdditionalField1 {
            get {
                return this.additionalField1Field;
            }
            set {
                this.additionalField1Field = value;
            }
        }
        
        public string AdditionalField2 {
            get {
                return this.additionalField2Field;
            }
            set {
                this.additionalField2Field = value;
            }
        }
        
        public string AdditionalField3 {
            get {
                return this.additionalField3Field;
            }
            set {
                this.additionalField3Field = value;
            }
        }
        
        public string AdditionalField4 {
            get {
                return this.additionalField4Field;
            }
            set {
                this.additionalField4Field = value;
            }
        }
        
        public string AdditionalField5 {
            get {
                return this.additionalField5Field;
            }
            set {
                this.additionalField5Field = value;
            }
        }
        
        public string AdditionalField6 {
            get {
                return this.additionalField6Field;
            }
            set {
                this.additionalField6Field = value;
            }
        }
        
        public string AdditionalField7 {
            get {
                return this.additionalField7Field;
            }
            set {
                this.additionalField7Field = value;
            }
        }
        
        public string AdditionalField8 {
            get {
                return this.additionalField8Field;
            }
            set {
                this.additionalField8Field = value;
            }
        }
        
        public string AdditionalField9 {
            get {
                return this.additionalField9Field;
            }
            set {
                this.additionalField9Field = value;
            }
        }
        
        public string AdditionalField10 {
            get {
                return this.additionalField10Field;
            }
            set {
                this.additionalField10Field = value;
            }
        }
        
        public string Note {
            get {
                return this.noteField;
            }
            set {
                this.noteField = value;
            }
        }
        
        public string ChangeDate {
            get {
                return this.changeDateField;
            }
            set {
                this.changeDateField = value;
            }
        }
        
        public string ChangedBy {
            get {
                return this.changedByField;
            }
            set {
                this.changedByField = value;
            }
        }
        
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        public string Name2 {
            get {
                return this.name2Field;
            }
            set {
                this.name2Field = value;
            }
        }
        
        public string Contactperson {
            get {
                return this.contactpersonField;
            }
            set {
                this.contactpersonField = value;
            }
        }
        
        public string Street {
            get {
                return this.streetField;
            }
            set {
                this.streetField = value;
            }
        }
        
        public string Town {
            get {
                return this.townField;
            }
            set {
                this.townField = value;
            }
        }
        
        public string FaxNumber {
            get {
                return this.faxNumberField;
            }
            set {
                this.faxNumberField = value;
            }
        }
        
        public string Email {
            get {
                return this.emailField;
            }
            set {
                this.emailField = value;
            }
        }
        
        public string BankNo {
            get {
                return this.bankNoField;
            }
            set {
                this.bankNoField = value;
            }
        }
        
        public string BankCodeNo {
            get {
                return this.bankCodeNoField;
            }
            set {
                this.bankCodeNoField = value;
            }
        }
        
        public string BankAccNo {
            get {
                return this.bankAccNoField;
            }
            set {
                this.bankAccNoField = value;
            }
        }
        
        public string IBANNumber {
            get {
                return this.iBANNumberField;
            }
            set {
                this.iBANNumberField = value;
            }
        }
        
        public string BIC {
            get {
                return this.bICField;
            }
            set {
                this.bICField = value;
            }
        }
        
        public string AccountHolder {
            get {
                return this.accountHolderField;
            }
            set {
                this.accountHolderField = value;
            }
        }
        
        public string AddressString {
            get {
                return this.addressStringField;
            }
            set {
                this.addressStringField = value;
            }
        }
        
        public string LawCaseID {
            get {
                return this.lawCaseIDField;
            }
            set {
                this.lawCaseIDField = value;
            }
        }
        
        public string LCAmount {
            get {
                return this.lCAmountField;
            }
            set {
                this.lCAmountField = value;
            }
        }
        
        public string FCLCAmount {
            get {
                return this.fCLCAmountField;
            }
            set {
                this.fCLCAmountField = value;
            }
        }
        
        public string OIInstalmentAmount {
            get {
                return this.oIInstalmentAmountField;
            }
            set {
                this.oIInstalmentAmountField = value;
            }
        }
        
        public string ZCExclusion {
            get {
                return this.zCExclusionField;
            }
            set {
                this.zCExclusionField = value;
            }
        }
        
        public string ZCExclusionPA {
            get {
                return this.zCExclusionPAField;
            }
            set {
                this.zCExclusionPAField = value;
            }
        }
        
        public string Tolerance {
            get {
                return this.toleranceField;
            }
            set {
                this.toleranceField = value;
            }
        }
        
        public string DebitCreditID {
            get {
                return this.debitCreditIDField;
            }
            set {
                this.debitCreditIDField = value;
            }
        }
        
        public string Codeline {
            get {
                return this.codelineField;
            }
            set {
                this.codelineField = value;
            }
        }
        
        public string ReferNo {
            get {
                return this.referNoField;
            }
            set {
                this.referNoField = value;
            }
        }
        
        public string ParticipNo {
            get {
                return this.participNoField;
            }
            set {
                this.participNoField = value;
            }
        }
        
        public string IPIReason {
            get {
                return this.iPIReasonField;
            }
            set {
                this.iPIReasonField = value;
            }
        }
        
        public string IPICharges {
            get {
                return this.iPIChargesField;
            }
            set {
                this.iPIChargesField = value;
            }
        }
        
        public string IPIForm {
            get {
                return this.iPIFormField;
            }
            set {
                this.iPIFormField = value;
            }
        }
        
        public string BillOfExNo {
            get {
                return this.billOfExNoField;
            }
            set {
                this.billOfExNoField = value;
            }
        }
        
        public string ZaCExclusion {
            get {
                return this.zaCExclusionField;
            }
            set {
                this.zaCExclusionField = value;
            }
        }
        
        public string Timestamp {
            get {
                return this.timestampField;
            }
            set {
                this.timestampField = value;
            }
        }
        
        public string ProofOfSettlementTab {
            get {
                return this.proofOfSettlementTabField;
            }
            set {
                this.proofOfSettlementTabField = value;
            }
        }
    }
}
