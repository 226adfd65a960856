using System.Diagnostics;
using System.Web.Services;
using System.ComponentModel;
using System.Xml.Serialization;

namespace valreza.Jalretor.WebServiceClients.JalretorIIBTransactionService
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class OIData : ServiceData
    {
        
        private string accountNoField;
        
        private decimal amountField;
        
        private bool amountFieldSpecified;
        
        private decimal fCAmountField;
        
        private bool fCAmountFieldSpecified;
        
        private decimal instalmentAmountField;
        
        private bool instalmentAmountFieldSpecified;
        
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
        
        private System.DateTime cDiscount1ToField;
        
        private bool cDiscount1ToFieldSpecified;
        
        private decimal cDiscount1PerCentField;
        
        private bool cDiscount1PerCentFieldSpecified;
        
        private decimal cDiscount1AmountField;
        
        private bool cDiscount1AmountFieldSpecified;
        
        private decimal cDiscount1FcAmountField;
        
        private bool cDiscount1FcAmountFieldSpecified;
        
        private System.DateTime cDiscount2ToField;
        
        private bool cDiscount2ToFieldSpecified;
        
        private decimal cDiscount2PerCentField;
        
        private bool cDiscount2PerCentFieldSpecified;
        
        private decimal cDiscount2AmountField;
        
        private bool cDiscount2AmountFieldSpecified;
        
        private decimal cDiscount2FcAmountField;
        
        private bool cDiscount2FcAmountFieldSpecified;
        
        private string devPaymentsFormField;
        
        private string textField;
        
        private string vATIdentNoField;
        
        private string mandateNumberField;
        
        private System.DateTime collectionDateField;
        
        private bool collectionDateFieldSpecified;
        
        private string typeOfMovementField;
        
        private string oIIDField;
        
        private string dunExclusionReasonField;
        
        private string paymExclusionReasonField;
        
        private string statusField;
        
        private bool dunningImmediateField;
        
        private bool dunningImmediateFieldSpecified;
        
        private bool payImmediateField;
        
        private bool payImmediateFieldSpecified;
        
        private System.DateTime dunExclusionToField;
        
        private bool dunExclusionToFieldSpecified;
        
        private System.DateTime paymExclusionToField;
        
        private bool paymExclusionToFieldSpecified;
        
        private string memberField;
        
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
        
        private string nameField;
        
        private string name2Field;
        
        private string contactpersonField;
        
        private string streetField;
        
        private string postcodeField;
        
        private string townField;
        
        private string faxNumberField;
        
        private string emailField;
        
        private int bankNoField;
        
        private bool bankNoFieldSpecified;
        
        private int bankSortingCodeField;
        
        private bool bankSortingCodeFieldSpecified;
        
        private string bankAccNoField;
        
        private string iBANNumberField;
        
        private string bICField;
        
        private string accountHolderField;
        
        private string codelineField;
        
        private string referNoField;
        
        private string participNoField;
        
        private string iPIReasonField;
        
        private string iPIChargesField;
        
        private string iPIFormField;
        
        private bool zCExclusionField;
        
        private bool zCExclusionFieldSpecified;
        
        private string qRReferenceField;
        
        private string qRCodeField;
        
        private string qRReferenceTypeField;

        private string unstructuredMessageField;
        
        /// <remarks/>
        public string AccountNo
        {
            get
            {
                return this.accountNoField;
            }
            set
            {
                this.accountNoField = value;
            }
        }
        
        /// <remarks/>
        public decimal Amount
        {
            get
            {
                return this.amountField;
            }
            set
            {
                this.amountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AmountSpecified
        {
            get
            {
                return this.amountFieldSpecified;
            }
            set
            {
                this.amountFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal FCAmount
        {
            get
            {
                return this.fCAmountField;
            }
            set
            {
                this.fCAmountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FCAmountSpecified
        {
            get
            {
                return this.fCAmountFieldSpecified;
            }
            set
            {
                this.fCAmountFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal InstalmentAmount
        {
            get
            {
                return this.instalmentAmountField;
            }
            set
            {
                this.instalmentAmountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool InstalmentAmountSpecified
        {
            get
            {
                return this.instalmentAmountFieldSpecified;
            }
            set
            {
                this.instalmentAmountFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int TaxCode1
        {
            get
            {
                return this.taxCode1Field;
            }
            set
            {
                this.taxCode1Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TaxCode1Specified
        {
            get
            {
                return this.taxCode1FieldSpecified;
            }
            set
            {
                this.taxCode1FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string TC1CDiscAccount
        {
            get
            {
                return this.tC1CDiscAccountField;
            }
            set
            {
                this.tC1CDiscAccountField = value;
            }
        }
        
        /// <remarks/>
        public decimal TC1CDiscAmnt
        {
            get
            {
                return this.tC1CDiscAmntField;
            }
            set
            {
                this.tC1CDiscAmntField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TC1CDiscAmntSpecified
        {
            get
            {
                return this.tC1CDiscAmntFieldSpecified;
            }
            set
            {
                this.tC1CDiscAmntFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal TC1FcCDiscAmnt
        {
            get
            {
                return this.tC1FcCDiscAmntField;
            }
            set
            {
                this.tC1FcCDiscAmntField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TC1FcCDiscAmntSpecified
        {
            get
            {
                return this.tC1FcCDiscAmntFieldSpecified;
            }
            set
            {
                this.tC1FcCDiscAmntFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int TaxCode2
        {
            get
            {
                return this.taxCode2Field;
            }
            set
            {
                this.taxCode2Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TaxCode2Specified
        {
            get
            {
                return this.taxCode2FieldSpecified;
            }
            set
            {
                this.taxCode2FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string TC2CDiscAccount
        {
            get
            {
                return this.tC2CDiscAccountField;
            }
            set
            {
                this.tC2CDiscAccountField = value;
            }
        }
        
        /// <remarks/>
        public decimal TC2CDiscAmnt
        {
            get
            {
                return this.tC2CDiscAmntField;
            }
            set
            {
                this.tC2CDiscAmntField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TC2CDiscAmntSpecified
        {
            get
            {
                return this.tC2CDiscAmntFieldSpecified;
            }
            set
            {
                this.tC2CDiscAmntFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal TC2FcCDiscAmnt
        {
            get
            {
                return this.tC2FcCDiscAmntField;
            }
            set
            {
                this.tC2FcCDiscAmntField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TC2FcCDiscAmntSpecified
        {
            get
            {
                return this.tC2FcCDiscAmntFieldSpecified;
            }
            set
            {
                this.tC2FcCDiscAmntFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime Valuedate
        {
            get
            {
                return this.valuedateField;
            }
            set
            {
                this.valuedateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ValuedateSpecified
        {
            get
            {
                return this.valuedateFieldSpecified;
            }
            set
            {
                this.valuedateFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime Due
        {
            get
            {
                return this.dueField;
            }
            set
            {
                this.dueField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DueSpecified
        {
            get
            {
                return this.dueFieldSpecified;
            }
            set
            {
                this.dueFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime CDiscount1To
        {
            get
            {
                return this.cDiscount1ToField;
            }
            set
            {
                this.cDiscount1ToField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CDiscount1ToSpecified
        {
            get
            {
                return this.cDiscount1ToFieldSpecified;
            }
            set
            {
                this.cDiscount1ToFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal CDiscount1PerCent
        {
            get
            {
                return this.cDiscount1PerCentField;
            }
            set
            {
                this.cDiscount1PerCentField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CDiscount1PerCentSpecified
        {
            get
            {
                return this.cDiscount1PerCentFieldSpecified;
            }
            set
            {
                this.cDiscount1PerCentFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal CDiscount1Amount
        {
            get
            {
                return this.cDiscount1AmountField;
            }
            set
            {
                this.cDiscount1AmountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CDiscount1AmountSpecified
        {
            get
            {
                return this.cDiscount1AmountFieldSpecified;
            }
            set
            {
                this.cDiscount1AmountFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal CDiscount1FcAmount
        {
            get
            {
                return this.cDiscount1FcAmountField;
            }
            set
            {
                this.cDiscount1FcAmountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CDiscount1FcAmountSpecified
        {
            get
            {
                return this.cDiscount1FcAmountFieldSpecified;
            }
            set
            {
                this.cDiscount1FcAmountFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime CDiscount2To
        {
            get
            {
                return this.cDiscount2ToField;
            }
            set
            {
                this.cDiscount2ToField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CDiscount2ToSpecified
        {
            get
            {
                return this.cDiscount2ToFieldSpecified;
            }
            set
            {
                this.cDiscount2ToFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal CDiscount2PerCent
        {
            get
            {
                return this.cDiscount2PerCentField;
            }
            set
            {
                this.cDiscount2PerCentField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CDiscount2PerCentSpecified
        {
            get
            {
                return this.cDiscount2PerCentFieldSpecified;
            }
            set
            {
                this.cDiscount2PerCentFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal CDiscount2Amount
        {
            get
            {
                return this.cDiscount2AmountField;
            }
            set
            {
                this.cDiscount2AmountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CDiscount2AmountSpecified
        {
            get
            {
                return this.cDiscount2AmountFieldSpecified;
            }
            set
            {
                this.cDiscount2AmountFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal CDiscount2FcAmount
        {
            get
            {
                return this.cDiscount2FcAmountField;
            }
            set
            {
                this.cDiscount2FcAmountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CDiscount2FcAmountSpecified
        {
            get
            {
                return this.cDiscount2FcAmountFieldSpecified;
            }
            set
            {
                this.cDiscount2FcAmountFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string DevPaymentsForm
        {
            get
            {
                return this.devPaymentsFormField;
            }
            set
            {
                this.devPaymentsFormField = value;
            }
        }
        
        /// <remarks/>
        public string Text
        {
            get
            {
                return this.textField;
            }
            set
            {
                this.textField = value;
            }
        }
        
        /// <remarks/>
        public string VATIdentNo
        {
            get
            {
                return this.vATIdentNoField;
            }
            set
            {
                this.vATIdentNoField = value;
            }
        }
        
        /// <remarks/>
        public string MandateNumber
        {
            get
            {
                return this.mandateNumberField;
            }
            set
            {
                this.mandateNumberField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime CollectionDate
        {
            get
            {
                return this.collectionDateField;
            }
            set
            {
                this.collectionDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CollectionDateSpecified
        {
            get
            {
                return this.collectionDateFieldSpecified;
            }
            set
            {
                this.collectionDateFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string TypeOfMovement
        {
            get
            {
                return this.typeOfMovementField;
            }
            set
            {
                this.typeOfMovementField = value;
            }
        }
        
        /// <remarks/>
        public string OIID
        {
            get
            {
                return this.oIIDField;
            }
            set
            {
                this.oIIDField = value;
            }
        }
        
        /// <remarks/>
        public string DunExclusionReason
        {
            get
            {
                return this.dunExclusionReasonField;
            }
            set
            {
                this.dunExclusionReasonField = value;
            }
        }
        
        /// <remarks/>
        public string PaymExclusionReason
        {
            get
            {
                return this.paymExclusionReasonField;
            }
            set
            {
                this.paymExclusionReasonField = value;
            }
        }
        
        /// <remarks/>
        public string Status
        {
            get
            {
                return this.statusField;
            }
            set
            {
                this.statusField = value;
            }
        }
        
        /// <remarks/>
        public bool DunningImmediate
        {
            get
            {
                return this.dunningImmediateField;
            }
            set
            {
                this.dunningImmediateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DunningImmediateSpecified
        {
            get
            {
                return this.dunningImmediateFieldSpecified;
            }
            set
            {
                this.dunningImmediateFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool PayImmediate
        {
            get
            {
                return this.payImmediateField;
            }
            set
            {
                this.payImmediateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PayImmediateSpecified
        {
            get
            {
                return this.payImmediateFieldSpecified;
            }
            set
            {
                this.payImmediateFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime DunExclusionTo
        {
            get
            {
                return this.dunExclusionToField;
            }
            set
            {
                this.dunExclusionToField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DunExclusionToSpecified
        {
            get
            {
                return this.dunExclusionToFieldSpecified;
            }
            set
            {
                this.dunExclusionToFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime PaymExclusionTo
        {
            get
            {
                return this.paymExclusionToField;
            }
            set
            {
                this.paymExclusionToField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PaymExclusionToSpecified
        {
            get
            {
                return this.paymExclusionToFieldSpecified;
            }
            set
            {
                this.paymExclusionToFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string Member
        {
            get
            {
                return this.memberField;
            }
            set
            {
                this.memberField = value;
            }
        }
        
        /// <remarks/>
        public string AdditionalField1
        {
            get
            {
                return this.additionalField1Field;
            }
            set
            {
                this.additionalField1Field = value;
            }
        }
        
        /// <remarks/>
        public string AdditionalField2
        {
            get
            {
                return this.additionalField2Field;
            }
            set
            {
                this.additionalField2Field = value;
            }
        }
        
        /// <remarks/>
        public string AdditionalField3
        {
            get
            {
                return this.additionalField3Field;
            }
            set
            {
                this.additionalField3Field = value;
            }
        }
        
        /// <remarks/>
        public string AdditionalField4
        {
            get
            {
                return this.additionalField4Field;
            }
            set
            {
                this.additionalField4Field = value;
            }
        }
        
        /// <remarks/>
        public string AdditionalField5
        {
            get
            {
                return this.additionalField5Field;
            }
            set
            {
                this.additionalField5Field = value;
            }
        }
        
        /// <remarks/>
        public string AdditionalField6
        {
            get
            {
                return this.additionalField6Field;
            }
            set
            {
                this.additionalField6Field = value;
            }
        }
        
        /// <remarks/>
        public string AdditionalField7
        {
            get
            {
                return this.additionalField7Field;
            }
            set
            {
                this.additionalField7Field = value;
            }
        }
        
        /// <remarks/>
        public string AdditionalField8
        {
            get
            {
                return this.additionalField8Field;
            }
            set
            {
                this.additionalField8Field = value;
            }
        }
        
        /// <remarks/>
        public string AdditionalField9
        {
            get
            {
                return this.additionalField9Field;
            }
            set
            {
                this.additionalField9Field = value;
            }
        }
        
        /// <remarks/>
        public string AdditionalField10
        {
            get
            {
                return this.additionalField10Field;
            }
            set
            {
                this.additionalField10Field = value;
            }
        }
        
        /// <remarks/>
        public string Note
        {
            get
            {
                return this.noteField;
            }
            set
            {
                this.noteField = value;
            }
        }
        
        /// <remarks/>
        public string Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }
        
        /// <remarks/>
        public string Name2
        {
            get
            {
                return this.name2Field;
            }
            set
            {
                this.name2Field = value;
            }
        }
        
        /// <remarks/>
        public string Contactperson
        {
            get
            {
                return this.contactpersonField;
            }
            set
            {
                this.contactpersonField = value;
            }
        }
        
        /// <remarks/>
        public string Street
        {
            get
            {
                return this.streetField;
            }
            set
            {
                this.streetField = value;
            }
        }
        
        /// <remarks/>
        public string Postcode
        {
            get
            {
                return this.postcodeField;
            }
            set
            {
                this.postcodeField = value;
            }
        }
        
        /// <remarks/>
        public string Town
        {
            get
            {
                return this.townField;
            }
            set
            {
                this.townField = value;
            }
        }
        
        /// <remarks/>
        public string FaxNumber
        {
            get
            {
                return this.faxNumberField;
            }
            set
            {
                this.faxNumberField = value;
            }
        }
        
        /// <remarks/>
        public string Email
        {
            get
            {
                return this.emailField;
            }
            set
            {
                this.emailField = value;
            }
        }
        
        /// <remarks/>
        public int BankNo
        {
            get
            {
                return this.bankNoField;
            }
            set
            {
                this.bankNoField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BankNoSpecified
        {
            get
            {
                return this.bankNoFieldSpecified;
            }
            set
            {
                this.bankNoFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int BankSortingCode
        {
            get
            {
                return this.bankSortingCodeField;
            }
            set
            {
                this.bankSortingCodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BankSortingCodeSpecified
        {
            get
            {
                return this.bankSortingCodeFieldSpecified;
            }
            set
            {
                this.bankSortingCodeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string BankAccNo
        {
            get
            {
                return this.bankAccNoField;
            }
            set
            {
                this.bankAccNoField = value;
            }
        }
        
        /// <remarks/>
        public string IBANNumber
        {
            get
            {
                return this.iBANNumberField;
            }
            set
            {
                this.iBANNumberField = value;
            }
        }
        
        /// <remarks/>
        public string BIC
        {
            get
            {
                return this.bICField;
            }
            set
            {
                this.bICField = value;
            }
        }
        
        /// <remarks/>
        public string AccountHolder
        {
            get
            {
                return this.accountHolderField;
            }
            set
            {
                this.accountHolderField = value;
            }
        }
        
        /// <remarks/>
        public string Codeline
        {
            get
            {
                return this.codelineField;
            }
            set
            {
                this.codelineField = value;
            }
        }
        
        /// <remarks/>
        public string ReferNo
        {
            get
            {
                return this.referNoField;
            }
            set
            {
                this.referNoField = value;
            }
        }
        
        /// <remarks/>
        public string ParticipNo
        {
            get
            {
                return this.participNoField;
            }
            set
            {
                this.participNoField = value;
            }
        }
        
        /// <remarks/>
        public string IPIReason
        {
            get
            {
                return this.iPIReasonField;
            }
            set
            {
                this.iPIReasonField = value;
            }
        }
        
        /// <remarks/>
        public string IPICharges
        {
            get
            {
                return this.iPIChargesField;
            }
            set
            {
                this.iPIChargesField = value;
            }
        }
        
        /// <remarks/>
        public string IPIForm
        {
            get
            {
                return this.iPIFormField;
            }
            set
            {
                this.iPIFormField = value;
            }
        }
        
        /// <remarks/>
        public bool ZCExclusion
        {
            get
            {
                return this.zCExclusionField;
            }
            set
            {
                this.zCExclusionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ZCExclusionSpecified
        {
            get
            {
                return this.zCExclusionFieldSpecified;
            }
            set
            {
                this.zCExclusionFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string QRReference
        {
            get
            {
                return this.qRReferenceField;
            }
            set
            {
                this.qRReferenceField = value;
            }
        }
        
        /// <remarks/>
        public string QRCode
        {
            get
            {
                return this.qRCodeField;
            }
            set
            {
                this.qRCodeField = value;
            }
        }
        
        /// <remarks/>
        public string QRReferenceType
        {
            get
            {
                return this.qRReferenceTypeField;
            }
            set
            {
                this.qRReferenceTypeField = value;
            }
        }

        /// <remarks/>
        public string UnstructuredMessage
        {
            get { return this.unstructuredMessageField; }
            set { this.unstructuredMessageField = value; }
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CAccData : ServiceData
    {
        
        private string costCenterField;
        
        private string costObjectField;
        
        private string dimension3Field;
        
        private string dimension4Field;
        
        private string dimension5Field;
        
        private string dimension6Field;
        
        private string dimension7Field;
        
        private string dimension8Field;
        
        private string discountAccountField;
        
        private int taxCodeField;
        
        private bool taxCodeFieldSpecified;
        
        private decimal amountField;
        
        private bool amountFieldSpecified;
        
        private decimal fCAmountField;
        
        private bool fCAmountFieldSpecified;
        
        private decimal quantityField;
        
        private bool quantityFieldSpecified;
        
        private string unitField;
        
        private int apportioningField;
        
        private bool apportioningFieldSpecified;
        
        private decimal factorVariablePartField;
        
        private bool factorVariablePartFieldSpecified;
        
        private bool statisticalField;
        
        private bool statisticalFieldSpecified;
        
        private string costElementField;
        
        private string accountNoField;
        
        /// <remarks/>
        public string CostCenter
        {
            get
            {
                return this.costCenterField;
            }
            set
            {
                this.costCenterField = value;
            }
        }
        
        /// <remarks/>
        public string CostObject
        {
            get
            {
                return this.costObjectField;
            }
            set
            {
                this.costObjectField = value;
            }
        }
        
        /// <remarks/>
        public string Dimension3
        {
            get
            {
                return this.dimension3Field;
            }
            set
            {
                this.dimension3Field = value;
            }
        }
        
        /// <remarks/>
        public string Dimension4
        {
            get
            {
                return this.dimension4Field;
            }
            set
            {
                this.dimension4Field = value;
            }
        }
        
        /// <remarks/>
        public string Dimension5
        {
            get
            {
                return this.dimension5Field;
            }
            set
            {
                this.dimension5Field = value;
            }
        }
        
        /// <remarks/>
        public string Dimension6
        {
            get
            {
                return this.dimension6Field;
            }
            set
            {
                this.dimension6Field = value;
            }
        }
        
        /// <remarks/>
        public string Dimension7
        {
            get
            {
                return this.dimension7Field;
            }
            set
            {
                this.dimension7Field = value;
            }
        }
        
        /// <remarks/>
        public string Dimension8
        {
            get
            {
                return this.dimension8Field;
            }
            set
            {
                this.dimension8Field = value;
            }
        }
        
        /// <remarks/>
        public string DiscountAccount
        {
            get
            {
                return this.discountAccountField;
            }
            set
            {
                this.discountAccountField = value;
            }
        }
        
        /// <remarks/>
        public int TaxCode
        {
            get
            {
                return this.taxCodeField;
            }
            set
            {
                this.taxCodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TaxCodeSpecified
        {
            get
            {
                return this.taxCodeFieldSpecified;
            }
            set
            {
                this.taxCodeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal Amount
        {
            get
            {
                return this.amountField;
            }
            set
            {
                this.amountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AmountSpecified
        {
            get
            {
                return this.amountFieldSpecified;
            }
            set
            {
                this.amountFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal FCAmount
        {
            get
            {
                return this.fCAmountField;
            }
            set
            {
                this.fCAmountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FCAmountSpecified
        {
            get
            {
                return this.fCAmountFieldSpecified;
            }
            set
            {
                this.fCAmountFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal Quantity
        {
            get
            {
                return this.quantityField;
            }
            set
            {
                this.quantityField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool QuantitySpecified
        {
            get
            {
                return this.quantityFieldSpecified;
            }
            set
            {
                this.quantityFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string Unit
        {
            get
            {
                return this.unitField;
            }
            set
            {
                this.unitField = value;
            }
        }
        
        /// <remarks/>
        public int Apportioning
        {
            get
            {
                return this.apportioningField;
            }
            set
            {
                this.apportioningField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ApportioningSpecified
        {
            get
            {
                return this.apportioningFieldSpecified;
            }
            set
            {
                this.apportioningFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal FactorVariablePart
        {
            get
            {
                return this.factorVariablePartField;
            }
            set
            {
                this.factorVariablePartField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FactorVariablePartSpecified
        {
            get
            {
                return this.factorVariablePartFieldSpecified;
            }
            set
            {
                this.factorVariablePartFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool Statistical
        {
            get
            {
                return this.statisticalField;
            }
            set
            {
                this.statisticalField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StatisticalSpecified
        {
            get
            {
                return this.statisticalFieldSpecified;
            }
            set
            {
                this.statisticalFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string CostElement
        {
            get
            {
                return this.costElementField;
            }
            set
            {
                this.costElementField = value;
            }
        }
        
        /// <remarks/>
        public string AccountNo
        {
            get
            {
                return this.accountNoField;
            }
            set
            {
                this.accountNoField = value;
            }
        }
    }
}
