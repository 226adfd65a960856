namespace valreza.Jalretor.WebServiceClients.JalretorSettlement {
    
    
    #pragma warning restore 1591

        [System.Xml.Serialization.XmlIncludeAttribute(typeof(SettlementRow))]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
        [System.SerializableAttribute()]
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.ComponentModel.DesignerCategoryAttribute("code")]
        [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
        public class OI : Posting {
            
            private bool settledField;
            
            private bool settledFieldSpecified;
            
            private bool withCurrentAccountField;
            
            private bool withCurrentAccountFieldSpecified;
            
            private decimal amountField;
            
            private bool amountFieldSpecified;
            
            private decimal fCAmountField;
            
            private bool fCAmountFieldSpecified;
            
            private string partiallySelectedField;
            
            private bool rightsLimitedField;
            
            private bool rightsLimitedFieldSpecified;
            
            private decimal partiallySelectedAmountField;
            
            private bool partiallySelectedAmountFieldSpecified;
            
            private decimal partiallySelectedFCAmountField;
            
            private bool partiallySelectedFCAmountFieldSpecified;
            
            private int taxCode1Field;
            
            private bool taxCode1FieldSpecified;
            
            private string tC1CDiscAccountField;
            
            private decimal tC1CDiscAmntField;
            
            private bool tC1CDiscAmntFieldSpecified;
            
            private decimal tC1FcCDiscAmntField;
            
            private bool tC1FcCDiscAmntFieldSpecified;
            
            private int taxCode2Field;
            
            private bool taxCode2FieldSpecified;
            
            private string tC2CDiscAccountField;
            
            private decimal tC2CDiscAmntField;
            
            private bool tC2CDiscAmntFieldSpecified;
            
            private decimal tC2FcCDiscAmntField;
            
            private bool tC2FcCDiscAmntFieldSpecified;
            
            private System.DateTime valuedateField;
            
            private bool valuedateFieldSpecified;
            
            private System.DateTime dueField;
            
            private bool dueFieldSpecified;
            
            private bool isDueField;
            
            private bool isDueFieldSpecified;
            
            private bool withIIBField;
            
            private bool withIIBFieldSpecified;
            
            private System.DateTime cDiscount1ToField;
            
            private bool cDiscount1ToFieldSpecified;
            
            private decimal cDiscount1PerCentField;
            
            private bool cDiscount1PerCentFieldSpecified;
            
            private System.DateTime cDiscount2ToField;
            
            private bool cDiscount2ToFieldSpecified;
            
            private decimal cDiscount2PerCentField;
            
            private bool cDiscount2PerCentFieldSpecified;
            
            private string devPaymentsFormField;
            
            private string oITextField;
            
            private string vATIdentNoField;
            
            private string mandateNumberField;
            
            private string typeOfMovementField;
            
            private string oIIDField;
            
            private bool dunningImmediateField;
            
            private bool dunningImmediateFieldSpecified;
            
            private string dunningLevelField;
            
            private System.DateTime dunningDateInternField;
            
            private bool dunningDateInternFieldSpecified;
            
            private System.DateTime lastDunningLetterField;
            
            private bool lastDunningLetterFieldSpecified;
            
            private System.DateTime firstDunningLetterField;
            
            private bool firstDunningLetterFieldSpecified;
            
            private bool payImmediateField;
            
            private bool payImmediateFieldSpecified;
            
            private System.DateTime collectionDateField;
            
            private bool collectionDateFieldSpecified;
            
            private System.DateTime payedOnField;
            
            private bool payedOnFieldSpecified;
            
            private string memberField;
            
            private string riskOIField;
            
            private string paymentBehaviorField;
            
            private decimal cDiscountDeductedField;
            
            private bool cDiscountDeductedFieldSpecified;
            
            private decimal fCCDiscountDeductedField;
            
            private bool fCCDiscountDeductedFieldSpecified;
            
            private System.DateTime dunExclusionToField;
            
            private bool dunExclusionToFieldSpecified;
            
            private string dunExclusionReasonField;
            
            private string dunExclusionReason_TextField;
            
            private System.DateTime paymExclusionToField;
            
            private bool paymExclusionToFieldSpecified;
            
            private string paymExclusionReasonField;
            
            private string paymExclusionReason_TextField;
            
            private string statusField;
            
            private string status_TextField;
            
            private int dunProposalNoField;
            
            private bool dunProposalNoFieldSpecified;
            
            private string reminderField;
            
            private System.DateTime reminderDateField;
            
            private bool reminderDateFieldSpecified;
            
            private int sIListField;
            
            private bool sIListFieldSpecified;
            
            private int dVAccountField;
            
            private bool dVAccountFieldSpecified;
            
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
            
            private System.DateTime changeDateField;
            
            private bool changeDateFieldSpecified;
            
            private string changedByField;
            
            private string nameField;
            
            private string name2Field;
            
            private string contactpersonField;
            
            private string streetField;
            
            private string townField;
            
            private string faxNumberField;
            
            private string emailField;
            
            private int bankNoField;
            
            private bool bankNoFieldSpecified;
            
            private string bankCodeNoField;
            
            private string bankAccNoField;
            
            private string iBANNumberField;
            
            private string bICField;
            
            private string accountHolderField;
            
            private string addressStringField;
            
            private int lawCaseIDField;
            
            private bool lawCaseIDFieldSpecified;
            
            private decimal lCAmountField;
            
            private bool lCAmountFieldSpecified;
            
            private decimal fCLCAmountField;
            
            private bool fCLCAmountFieldSpecified;
            
            private decimal oIInstalmentAmountField;
            
            private bool oIInstalmentAmountFieldSpecified;
            
            private bool zCExclusionField;
            
            private bool zCExclusionFieldSpecified;
            
            private bool zCExclusionPAField;
            
            private bool zCExclusionPAFieldSpecified;
            
            private decimal toleranceField;
            
            private bool toleranceFieldSpecified;
            
            private string debitCreditIDField;
            
            private string codelineField;
            
            private string referNoField;
            
            private string participNoField;
            
            private string iPIReasonField;
            
            private string iPIChargesField;
            
            private string iPIFormField;
            
            private string billOfExNoField;
            
            private bool zaCExclusionField;
            
            private bool zaCExclusionFieldSpecified;
            
            private System.DateTime timestampField;
            
            private bool timestampFieldSpecified;

            private ProofOfSettlement[] proofOfSettlementTabField;
            
            public bool Settled {
                get {
                    return this.settledField;
                }
                set {
                    this.settledField = value;
                }
            }
            
            [System.Xml.Serialization.XmlIgnoreAttribute()]
            public bool SettledSpecified {
                get {
                    return this.settledFieldSpecified;
                }
                set {
                    this.settledFieldSpecified = value;
                }
            }
            
            public bool WithCurrentAccount {
                get {
                    return this.withCurrentAccountField;
                }
                set {
                    this.withCurrentAccountField = value;
                }
            }
            
            [System.Xml.Serialization.XmlIgnoreAttribute()]
            public bool WithCurrentAccountSpecified {
                get {
                    return this.withCurrentAccountFieldSpecified;
                }
                set {
                    this.withCurrentAccountFieldSpecified = value;
                }
            }
            
            public decimal Amount {
                get {
                    return this.amountField;
                }
                set {
                    this.amountField = value;
                }
            }
            
            [System.Xml.Serialization.XmlIgnoreAttribute()]
            public bool AmountSpecified {
                get {
                    return this.amountFieldSpecified;
                }
                set {
                    this.amountFieldSpecified = value;
                }
            }
            
            public decimal FCAmount {
                get {
                    return this.fCAmountField;
                }
                set {
                    this.fCAmountField = value;
                }
            }
            
            [System.Xml.Serialization.XmlIgnoreAttribute()]
            public bool FCAmountSpecified {
                get {
                    return this.fCAmountFieldSpecified;
                }
                set {
                    this.fCAmountFieldSpecified = value;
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
            
            public bool RightsLimited {
                get {
                    return this.rightsLimitedField;
                }
                set {
                    this.rightsLimitedField = value;
                }
            }
            
            [System.Xml.Serialization.XmlIgnoreAttribute()]
            public bool RightsLimitedSpecified {
                get {
                    return this.rightsLimitedFieldSpecified;
                }
                set {
                    this.rightsLimitedFieldSpecified = value;
                }
            }
            
            public decimal PartiallySelectedAmount {
                get {
                    return this.partiallySelectedAmountField;
                }
                set {
                    this.partiallySelectedAmountField = value;
                }
            }
            
            [System.Xml.Serialization.XmlIgnoreAttribute()]
            public bool PartiallySelectedAmountSpecified {
                get {
                    return this.partiallySelectedAmountFieldSpecified;
                }
                set {
                    this.partiallySelectedAmountFieldSpecified = value;
                }
            }
            
            public decimal PartiallySelectedFCAmount {
                get {
                    return this.partiallySelectedFCAmountField;
                }
                set {
                    this.partiallySelectedFCAmountField = value;
                }
            }
            
            [System.Xml.Serialization.XmlIgnoreAttribute()]
            public bool PartiallySelectedFCAmountSpecified {
                get {
                    return this.partiallySelectedFCAmountFieldSpecified;
                }
                set {
                    this.partiallySelectedFCAmountFieldSpecified = value;
                }
            }
            
            public int TaxCode1 {
                get {
                    return this.taxCode1Field;
                }
                set {
                    this.taxCode1Field = value;
                }
            }
            
            [System.Xml.Serialization.XmlIgnoreAttribute()]
            public bool TaxCode1Specified {
                get {
                    return this.taxCode1FieldSpecified;
                }
                set {
                    this.taxCode1FieldSpecified = value;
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
            
            public decimal TC1CDiscAmnt {
                get {
                    return this.tC1CDiscAmntField;
                }
                set {
                    this.tC1CDiscAmntField = value;
                }
            }
            
            [System.Xml.Serialization.XmlIgnoreAttribute()]
            public bool TC1CDiscAmntSpecified {
                get {
                    return this.tC1CDiscAmntFieldSpecified;
                }
                set {
                    this.tC1CDiscAmntFieldSpecified = value;
                }
            }
            
            public decimal TC1FcCDiscAmnt {
                get {
                    return this.tC1FcCDiscAmntField;
                }
                set {
                    this.tC1FcCDiscAmntField = value;
                }
            }
            
            [System.Xml.Serialization.XmlIgnoreAttribute()]
            public bool TC1FcCDiscAmntSpecified {
                get {
                    return this.tC1FcCDiscAmntFieldSpecified;
                }
                set {
                    this.tC1FcCDiscAmntFieldSpecified = value;
                }
            }
            
            public int TaxCode2 {
                get {
                    return this.taxCode2Field;
                }
                set {
                    this.taxCode2Field = value;
                }
            }
            
            [System.Xml.Serialization.XmlIgnoreAttribute()]
            public bool TaxCode2Specified {
                get {
                    return this.taxCode2FieldSpecified;
                }
                set {
                    this.taxCode2FieldSpecified = value;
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
            
            public decimal TC2CDiscAmnt {
                get {
                    return this.tC2CDiscAmntField;
                }
                set {
                    this.tC2CDiscAmntField = value;
                }
            }
            
            [System.Xml.Serialization.XmlIgnoreAttribute()]
            public bool TC2CDiscAmntSpecified {
                get {
                    return this.tC2CDiscAmntFieldSpecified;
                }
                set {
                    this.tC2CDiscAmntFieldSpecified = value;
                }
            }
            
            public decimal TC2FcCDiscAmnt {
                get {
                    return this.tC2FcCDiscAmntField;
                }
                set {
                    this.tC2FcCDiscAmntField = value;
                }
            }
            
            [System.Xml.Serialization.XmlIgnoreAttribute()]
            public bool TC2FcCDiscAmntSpecified {
                get {
                    return this.tC2FcCDiscAmntFieldSpecified;
                }
                set {
                    this.tC2FcCDiscAmntFieldSpecified = value;
                }
            }
            
            public System.DateTime Valuedate {
                get {
                    return this.valuedateField;
                }
                set {
                    this.valuedateField = value;
                }
            }
            
            [System.Xml.Serialization.XmlIgnoreAttribute()]
            public bool ValuedateSpecified {
                get {
                    return this.valuedateFieldSpecified;
                }
                set {
                    this.valuedateFieldSpecified = value;
                }
            }
            
            public System.DateTime Due {
                get {
                    return this.dueField;
                }
                set {
                    this.dueField = value;
                }
            }
            
            [System.Xml.Serialization.XmlIgnoreAttribute()]
            public bool DueSpecified {
                get {
                    return this.dueFieldSpecified;
                }
                set {
                    this.dueFieldSpecified = value;
                }
            }
            
            public bool IsDue {
                get {
                    return this.isDueField;
                }
                set {
                    this.isDueField = value;
                }
            }
            
            [System.Xml.Serialization.XmlIgnoreAttribute()]
            public bool IsDueSpecified {
                get {
                    return this.isDueFieldSpecified;
                }
                set {
                    this.isDueFieldSpecified = value;
                }
            }
            
            public bool WithIIB {
                get {
                    return this.withIIBField;
                }
                set {
                    this.withIIBField = value;
                }
            }
            
            [System.Xml.Serialization.XmlIgnoreAttribute()]
            public bool WithIIBSpecified {
                get {
                    return this.withIIBFieldSpecified;
                }
                set {
                    this.withIIBFieldSpecified = value;
                }
            }
            
            public System.DateTime CDiscount1To {
                get {
                    return this.cDiscount1ToField;
                }
                set {
                    this.cDiscount1ToField = value;
                }
            }
            
            [System.Xml.Serialization.XmlIgnoreAttribute()]
            public bool CDiscount1ToSpecified {
                get {
                    return this.cDiscount1ToFieldSpecified;
                }
                set {
                    this.cDiscount1ToFieldSpecified = value;
                }
            }
            
            public decimal CDiscount1PerCent {
                get {
                    return this.cDiscount1PerCentField;
                }
                set {
                    this.cDiscount1PerCentField = value;
                }
            }
            
            [System.Xml.Serialization.XmlIgnoreAttribute()]
            public bool CDiscount1PerCentSpecified {
                get {
                    return this.cDiscount1PerCentFieldSpecified;
                }
                set {
                    this.cDiscount1PerCentFieldSpecified = value;
                }
            }
            
            public System.DateTime CDiscount2To {
                get {
                    return this.cDiscount2ToField;
                }
                set {
                    this.cDiscount2ToField = value;
                }
            }
            
            [System.Xml.Serialization.XmlIgnoreAttribute()]
            public bool CDiscount2ToSpecified {
                get {
                    return this.cDiscount2ToFieldSpecified;
                }
                set {
                    this.cDiscount2ToFieldSpecified = value;
                }
            }
            
            public decimal CDiscount2PerCent {
                get {
                    return this.cDiscount2PerCentField;
                }
                set {
                    this.cDiscount2PerCentField = value;
                }
            }
            
            [System.Xml.Serialization.XmlIgnoreAttribute()]
            public bool CDiscount2PerCentSpecified {
                get {
                    return this.cDiscount2PerCentFieldSpecified;
                }
                set {
                    this.cDiscount2PerCentFieldSpecified = value;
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
            
            public bool DunningImmediate {
                get {
                    return this.dunningImmediateField;
                }
                set {
                    this.dunningImmediateField = value;
                }
            }
            
            [System.Xml.Serialization.XmlIgnoreAttribute()]
            public bool DunningImmediateSpecified {
                get {
                    return this.dunningImmediateFieldSpecified;
                }
                set {
                    this.dunningImmediateFieldSpecified = value;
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
            
            public System.DateTime DunningDateIntern {
                get {
                    return this.dunningDateInternField;
                }
                set {
                    this.dunningDateInternField = value;
                }
            }
            
            [System.Xml.Serialization.XmlIgnoreAttribute()]
            public bool DunningDateInternSpecified {
                get {
                    return this.dunningDateInternFieldSpecified;
                }
                set {
                    this.dunningDateInternFieldSpecified = value;
                }
            }
            
            public System.DateTime LastDunningLetter {
                get {
                    return this.lastDunningLetterField;
                }
                set {
                    this.lastDunningLetterField = value;
                }
            }
            
            [System.Xml.Serialization.XmlIgnoreAttribute()]
            public bool LastDunningLetterSpecified {
                get {
                    return this.lastDunningLetterFieldSpecified;
                }
                set {
                    this.lastDunningLetterFieldSpecified = value;
                }
            }
            
            public System.DateTime FirstDunningLetter {
                get {
                    return this.firstDunningLetterField;
                }
                set {
                    this.firstDunningLetterField = value;
                }
            }
            
            [System.Xml.Serialization.XmlIgnoreAttribute()]
            public bool FirstDunningLetterSpecified {
                get {
                    return this.firstDunningLetterFieldSpecified;
                }
                set {
                    this.firstDunningLetterFieldSpecified = value;
                }
            }
            
            public bool PayImmediate {
                get {
                    return this.payImmediateField;
                }
                set {
                    this.payImmediateField = value;
                }
            }
            
            [System.Xml.Serialization.XmlIgnoreAttribute()]
            public bool PayImmediateSpecified {
                get {
                    return this.payImmediateFieldSpecified;
                }
                set {
                    this.payImmediateFieldSpecified = value;
                }
            }
            
            public System.DateTime CollectionDate {
                get {
                    return this.collectionDateField;
                }
                set {
                    this.collectionDateField = value;
                }
            }
            
            [System.Xml.Serialization.XmlIgnoreAttribute()]
            public bool CollectionDateSpecified {
                get {
                    return this.collectionDateFieldSpecified;
                }
                set {
                    this.collectionDateFieldSpecified = value;
                }
            }
            public System.DateTime PayedOn {
                get {
                    return this.payedOnField;
                }
                set {
                    this.payedOnField = value;
                }
            }
            
            [System.Xml.Serialization.XmlIgnoreAttribute()]
            public bool PayedOnSpecified {
                get {
                    return this.payedOnFieldSpecified;
                }
                set {
                    this.payedOnFieldSpecified = value;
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
            
            public decimal CDiscountDeducted {
                get {
                    return this.cDiscountDeductedField;
                }
                set {
                    this.cDiscountDeductedField = value;
                }
            }
            
            [System.Xml.Serialization.XmlIgnoreAttribute()]
            public bool CDiscountDeductedSpecified {
                get {
                    return this.cDiscountDeductedFieldSpecified;
                }
                set {
                    this.cDiscountDeductedFieldSpecified = value;
                }
            }
            
            public decimal FCCDiscountDeducted {
                get {
                    return this.fCCDiscountDeductedField;
                }
                set {
                    this.fCCDiscountDeductedField = value;
                }
            }
            
            [System.Xml.Serialization.XmlIgnoreAttribute()]
            public bool FCCDiscountDeductedSpecified {
                get {
                    return this.fCCDiscountDeductedFieldSpecified;
                }
                set {
                    this.fCCDiscountDeductedFieldSpecified = value;
                }
            }
            
            public System.DateTime DunExclusionTo {
                get {
                    return this.dunExclusionToField;
                }
                set {
                    this.dunExclusionToField = value;
                }
            }
            
            [System.Xml.Serialization.XmlIgnoreAttribute()]
            public bool DunExclusionToSpecified {
                get {
                    return this.dunExclusionToFieldSpecified;
                }
                set {
                    this.dunExclusionToFieldSpecified = value;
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
            
            public System.DateTime PaymExclusionTo {
                get {
                    return this.paymExclusionToField;
                }
                set {
                    this.paymExclusionToField = value;
                }
            }
            
            [System.Xml.Serialization.XmlIgnoreAttribute()]
            public bool PaymExclusionToSpecified {
                get {
                    return this.paymExclusionToFieldSpecified;
                }
                set {
                    this.paymExclusionToFieldSpecified = value;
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
            
            public int DunProposalNo {
                get {
                    return this.dunProposalNoField;
                }
                set {
                    this.dunProposalNoField = value;
                }
            }
            
            [System.Xml.Serialization.XmlIgnoreAttribute()]
            public bool DunProposalNoSpecified {
                get {
                    return this.dunProposalNoFieldSpecified;
                }
                set {
                    this.dunProposalNoFieldSpecified = value;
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
            
            public System.DateTime ReminderDate {
                get {
                    return this.reminderDateField;
                }
                set {
                    this.reminderDateField = value;
                }
            }
            
            [System.Xml.Serialization.XmlIgnoreAttribute()]
            public bool ReminderDateSpecified {
                get {
                    return this.reminderDateFieldSpecified;
                }
                set {
                    this.reminderDateFieldSpecified = value;
                }
            }
            
            public int SIList {
                get {
                    return this.sIListField;
                }
                set {
                    this.sIListField = value;
                }
            }
            
            [System.Xml.Serialization.XmlIgnoreAttribute()]
            public bool SIListSpecified {
                get {
                    return this.sIListFieldSpecified;
                }
                set {
                    this.sIListFieldSpecified = value;
                }
            }
            
            public int DVAccount {
                get {
                    return this.dVAccountField;
                }
                set {
                    this.dVAccountField = value;
                }
            }
            
            [System.Xml.Serialization.XmlIgnoreAttribute()]
            public bool DVAccountSpecified {
                get {
                    return this.dVAccountFieldSpecified;
                }
                set {
                    this.dVAccountFieldSpecified = value;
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
            
            public System.DateTime ChangeDate {
                get {
                    return this.changeDateField;
                }
                set {
                    this.changeDateField = value;
                }
            }
            
            [System.Xml.Serialization.XmlIgnoreAttribute()]
            public bool ChangeDateSpecified {
                get {
                    return this.changeDateFieldSpecified;
                }
                set {
                    this.changeDateFieldSpecified = value;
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
            
            public int BankNo {
                get {
                    return this.bankNoField;
                }
                set {
                    this.bankNoField = value;
                }
            }
            
            [System.Xml.Serialization.XmlIgnoreAttribute()]
            public bool BankNoSpecified {
                get {
                    return this.bankNoFieldSpecified;
                }
                set {
                    this.bankNoFieldSpecified = value;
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
            
            public int LawCaseID {
                get {
                    return this.lawCaseIDField;
                }
                set {
                    this.lawCaseIDField = value;
                }
            }
            
            [System.Xml.Serialization.XmlIgnoreAttribute()]
            public bool LawCaseIDSpecified {
                get {
                    return this.lawCaseIDFieldSpecified;
                }
                set {
                    this.lawCaseIDFieldSpecified = value;
                }
            }
            
            public decimal LCAmount {
                get {
                    return this.lCAmountField;
                }
                set {
                    this.lCAmountField = value;
                }
            }
            
            [System.Xml.Serialization.XmlIgnoreAttribute()]
            public bool LCAmountSpecified {
                get {
                    return this.lCAmountFieldSpecified;
                }
                set {
                    this.lCAmountFieldSpecified = value;
                }
            }
            
            public decimal FCLCAmount {
                get {
                    return this.fCLCAmountField;
                }
                set {
                    this.fCLCAmountField = value;
                }
            }
            
            [System.Xml.Serialization.XmlIgnoreAttribute()]
            public bool FCLCAmountSpecified {
                get {
                    return this.fCLCAmountFieldSpecified;
                }
                set {
                    this.fCLCAmountFieldSpecified = value;
                }
            }
            
            public decimal OIInstalmentAmount {
                get {
                    return this.oIInstalmentAmountField;
                }
                set {
                    this.oIInstalmentAmountField = value;
                }
            }
            
            [System.Xml.Serialization.XmlIgnoreAttribute()]
            public bool OIInstalmentAmountSpecified {
                get {
                    return this.oIInstalmentAmountFieldSpecified;
                }
                set {
                    this.oIInstalmentAmountFieldSpecified = value;
                }
            }
            
            public bool ZCExclusion {
                get {
                    return this.zCExclusionField;
                }
                set {
                    this.zCExclusionField = value;
                }
            }
            
            [System.Xml.Serialization.XmlIgnoreAttribute()]
            public bool ZCExclusionSpecified {
                get {
                    return this.zCExclusionFieldSpecified;
                }
                set {
                    this.zCExclusionFieldSpecified = value;
                }
            }
            
            public bool ZCExclusionPA {
                get {
                    return this.zCExclusionPAField;
                }
                set {
                    this.zCExclusionPAField = value;
                }
            }
            
            [System.Xml.Serialization.XmlIgnoreAttribute()]
            public bool ZCExclusionPASpecified {
                get {
                    return this.zCExclusionPAFieldSpecified;
                }
                set {
                    this.zCExclusionPAFieldSpecified = value;
                }
            }
            
            public decimal Tolerance {
                get {
                    return this.toleranceField;
                }
                set {
                    this.toleranceField = value;
                }
            }
            
            [System.Xml.Serialization.XmlIgnoreAttribute()]
            public bool ToleranceSpecified {
                get {
                    return this.toleranceFieldSpecified;
                }
                set {
                    this.toleranceFieldSpecified = value;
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
            
            public bool ZaCExclusion {
                get {
                    return this.zaCExclusionField;
                }
                set {
                    this.zaCExclusionField = value;
                }
            }
            
            [System.Xml.Serialization.XmlIgnoreAttribute()]
            public bool ZaCExclusionSpecified {
                get {
                    return this.zaCExclusionFieldSpecified;
                }
                set {
                    this.zaCExclusionFieldSpecified = value;
                }
            }
            
            public System.DateTime Timestamp {
                get {
                    return this.timestampField;
                }
                set {
                    this.timestampField = value;
                }
            }
            
            [System.Xml.Serialization.XmlIgnoreAttribute()]
            public bool TimestampSpecified {
                get {
                    return this.timestampFieldSpecified;
                }
                set {
                    this.timestampFieldSpecified = value;
                }
            }

            public ProofOfSettlement[] ProofOfSettlementTab {
                get {
                    return this.proofOfSettlementTabField;
                }
                set {
                    this.proofOfSettlementTabField = value;
                }
            }
        }

        [System.Xml.Serialization.XmlIncludeAttribute(typeof(PostingNote))]
        [System.Xml.Serialization.XmlIncludeAttribute(typeof(FollowerTransactionInfo))]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
        [System.SerializableAttribute()]
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.ComponentModel.DesignerCategoryAttribute("code")]
        [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
        public class Masterdata : ServiceData {
        }

        [System.Xml.Serialization.XmlIncludeAttribute(typeof(FollowerTransactionInfo))]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
        [System.SerializableAttribute()]
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.ComponentModel.DesignerCategoryAttribute("code")]
        [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
        public class PostingNote : Masterdata {
            
            private int postingNoField;
            
            private bool postingNoFieldSpecified;
            
            public int PostingNo {
                get {
                    return this.postingNoField;
                }
                set {
                    this.postingNoField = value;
                }
            }
            
            [System.Xml.Serialization.XmlIgnoreAttribute()]
            public bool PostingNoSpecified {
                get {
                    return this.postingNoFieldSpecified;
                }
                set {
                    this.postingNoFieldSpecified = value;
                }
            }
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
        [System.SerializableAttribute()]
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.ComponentModel.DesignerCategoryAttribute("code")]
        [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
        public class FollowerTransactionInfo : PostingNote {
            
            private string followerAccountField;
            
            public string FollowerAccount {
                get {
                    return this.followerAccountField;
                }
                set {
                    this.followerAccountField = value;
                }
            }
        }
    }

#pragma warning restore 1591
