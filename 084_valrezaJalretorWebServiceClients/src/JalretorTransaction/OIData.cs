using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace valreza.Jalretor.WebServiceClients.JalretorTransaction
{
    [GeneratedCode("System.Xml", "4.6.1055.0")]
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://jalretor-software/webservices/")]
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

        private DateTime valuedateField;

        private bool valuedateFieldSpecified;

        private DateTime dueField;

        private bool dueFieldSpecified;

        private DateTime cDiscount1ToField;

        private bool cDiscount1ToFieldSpecified;

        private decimal cDiscount1PerCentField;

        private bool cDiscount1PerCentFieldSpecified;

        private DateTime cDiscount2ToField;

        private bool cDiscount2ToFieldSpecified;

        private decimal cDiscount2PerCentField;

        private bool cDiscount2PerCentFieldSpecified;

        private string devPaymentsFormField;

        private string textField;

        private string vATIdentNoField;

        private string mandateNumberField;

        private DateTime collectionDateField;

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

        private DateTime dunExclusionToField;

        private bool dunExclusionToFieldSpecified;

        private DateTime paymExclusionToField;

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

        public string AccountNo
        {
            get
            {
                return accountNoField;
            }
            set
            {
                accountNoField = value;
            }
        }

        public decimal Amount
        {
            get
            {
                return amountField;
            }
            set
            {
                amountField = value;
            }
        }

        [XmlIgnore]
        public bool AmountSpecified
        {
            get
            {
                return amountFieldSpecified;
            }
            set
            {
                amountFieldSpecified = value;
            }
        }

        public decimal FCAmount
        {
            get
            {
                return fCAmountField;
            }
            set
            {
                fCAmountField = value;
            }
        }

        [XmlIgnore]
        public bool FCAmountSpecified
        {
            get
            {
                return fCAmountFieldSpecified;
            }
            set
            {
                fCAmountFieldSpecified = value;
            }
        }

        public decimal InstalmentAmount
        {
            get
            {
                return instalmentAmountField;
            }
            set
            {
                instalmentAmountField = value;
            }
        }

        [XmlIgnore]
        public bool InstalmentAmountSpecified
        {
            get
            {
                return instalmentAmountFieldSpecified;
            }
            set
            {
                instalmentAmountFieldSpecified = value;
            }
        }

        public int TaxCode1
        {
            get
            {
                return taxCode1Field;
            }
            set
            {
                taxCode1Field = value;
            }
        }

        [XmlIgnore]
        public bool TaxCode1Specified
        {
            get
            {
                return taxCode1FieldSpecified;
            }
            set
            {
                taxCode1FieldSpecified = value;
            }
        }

        public string TC1CDiscAccount
        {
            get
            {
                return tC1CDiscAccountField;
            }
            set
            {
                tC1CDiscAccountField = value;
            }
        }

        public decimal TC1CDiscAmnt
        {
            get
            {
                return tC1CDiscAmntField;
            }
            set
            {
                tC1CDiscAmntField = value;
            }
        }

        [XmlIgnore]
        public bool TC1CDiscAmntSpecified
        {
            get
            {
                return tC1CDiscAmntFieldSpecified;
            }
            set
            {
                tC1CDiscAmntFieldSpecified = value;
            }
        }

        public decimal TC1FcCDiscAmnt
        {
            get
            {
                return tC1FcCDiscAmntField;
            }
            set
            {
                tC1FcCDiscAmntField = value;
            }
        }

        [XmlIgnore]
        public bool TC1FcCDiscAmntSpecified
        {
            get
            {
                return tC1FcCDiscAmntFieldSpecified;
            }
            set
            {
                tC1FcCDiscAmntFieldSpecified = value;
            }
        }

        public int TaxCode2
        {
            get
            {
                return taxCode2Field;
            }
            set
            {
                taxCode2Field = value;
            }
        }

        [XmlIgnore]
        public bool TaxCode2Specified
        {
            get
            {
                return taxCode2FieldSpecified;
            }
            set
            {
                taxCode2FieldSpecified = value;
            }
        }

        public string TC2CDiscAccount
        {
            get
            {
                return tC2CDiscAccountField;
            }
            set
            {
                tC2CDiscAccountField = value;
            }
        }

        public decimal TC2CDiscAmnt
        {
            get
            {
                return tC2CDiscAmntField;
            }
            set
            {
                tC2CDiscAmntField = value;
            }
        }

        [XmlIgnore]
        public bool TC2CDiscAmntSpecified
        {
            get
            {
                return tC2CDiscAmntFieldSpecified;
            }
            set
            {
                tC2CDiscAmntFieldSpecified = value;
            }
        }

        public decimal TC2FcCDiscAmnt
        {
            get
            {
                return tC2FcCDiscAmntField;
            }
            set
            {
                tC2FcCDiscAmntField = value;
            }
        }

        [XmlIgnore]
        public bool TC2FcCDiscAmntSpecified
        {
            get
            {
                return tC2FcCDiscAmntFieldSpecified;
            }
            set
            {
                tC2FcCDiscAmntFieldSpecified = value;
            }
        }

        public DateTime Valuedate
        {
            get
            {
                return valuedateField;
            }
            set
            {
                valuedateField = value;
            }
        }

        [XmlIgnore]
        public bool ValuedateSpecified
        {
            get
            {
                return valuedateFieldSpecified;
            }
            set
            {
                valuedateFieldSpecified = value;
            }
        }

        public DateTime Due
        {
            get
            {
                return dueField;
            }
            set
            {
                dueField = value;
            }
        }

        [XmlIgnore]
        public bool DueSpecified
        {
            get
            {
                return dueFieldSpecified;
            }
            set
            {
                dueFieldSpecified = value;
            }
        }

        public DateTime CDiscount1To
        {
            get
            {
                return cDiscount1ToField;
            }
            set
            {
                cDiscount1ToField = value;
            }
        }

        [XmlIgnore]
        public bool CDiscount1ToSpecified
        {
            get
            {
                return cDiscount1ToFieldSpecified;
            }
            set
            {
                cDiscount1ToFieldSpecified = value;
            }
        }

        public decimal CDiscount1PerCent
        {
            get
            {
                return cDiscount1PerCentField;
            }
            set
            {
                cDiscount1PerCentField = value;
            }
        }

        [XmlIgnore]
        public bool CDiscount1PerCentSpecified
        {
            get
            {
                return cDiscount1PerCentFieldSpecified;
            }
            set
            {
                cDiscount1PerCentFieldSpecified = value;
            }
        }

        public DateTime CDiscount2To
        {
            get
            {
                return cDiscount2ToField;
            }
            set
            {
                cDiscount2ToField = value;
            }
        }

        [XmlIgnore]
        public bool CDiscount2ToSpecified
        {
            get
            {
                return cDiscount2ToFieldSpecified;
            }
            set
            {
                cDiscount2ToFieldSpecified = value;
            }
        }

        public decimal CDiscount2PerCent
        {
            get
            {
                return cDiscount2PerCentField;
            }
            set
            {
                cDiscount2PerCentField = value;
            }
        }

        [XmlIgnore]
        public bool CDiscount2PerCentSpecified
        {
            get
            {
                return cDiscount2PerCentFieldSpecified;
            }
            set
            {
                cDiscount2PerCentFieldSpecified = value;
            }
        }

        public string DevPaymentsForm
        {
            get
            {
                return devPaymentsFormField;
            }
            set
            {
                devPaymentsFormField = value;
            }
        }

        public string Text
        {
            get
            {
                return textField;
            }
            set
            {
                textField = value;
            }
        }

        public string VATIdentNo
        {
            get
            {
                return vATIdentNoField;
            }
            set
            {
                vATIdentNoField = value;
            }
        }

        public string MandateNumber
        {
            get
            {
                return mandateNumberField;
            }
            set
            {
                mandateNumberField = value;
            }
        }

        public DateTime CollectionDate
        {
            get
            {
                return collectionDateField;
            }
            set
            {
                collectionDateField = value;
            }
        }

        [XmlIgnore]
        public bool CollectionDateSpecified
        {
            get
            {
                return collectionDateFieldSpecified;
            }
            set
            {
                collectionDateFieldSpecified = value;
            }
        }

        public string TypeOfMovement
        {
            get
            {
                return typeOfMovementField;
            }
            set
            {
                typeOfMovementField = value;
            }
        }

        public string OIID
        {
            get
            {
                return oIIDField;
            }
            set
            {
                oIIDField = value;
            }
        }

        public string DunExclusionReason
        {
            get
            {
                return dunExclusionReasonField;
            }
            set
            {
                dunExclusionReasonField = value;
            }
        }

        public string PaymExclusionReason
        {
            get
            {
                return paymExclusionReasonField;
            }
            set
            {
                paymExclusionReasonField = value;
            }
        }

        public string Status
        {
            get
            {
                return statusField;
            }
            set
            {
                statusField = value;
            }
        }

        public bool DunningImmediate
        {
            get
            {
                return dunningImmediateField;
            }
            set
            {
                dunningImmediateField = value;
            }
        }

        [XmlIgnore]
        public bool DunningImmediateSpecified
        {
            get
            {
                return dunningImmediateFieldSpecified;
            }
            set
            {
                dunningImmediateFieldSpecified = value;
            }
        }

        public bool PayImmediate
        {
            get
            {
                return payImmediateField;
            }
            set
            {
                payImmediateField = value;
            }
        }

        [XmlIgnore]
        public bool PayImmediateSpecified
        {
            get
            {
                return payImmediateFieldSpecified;
            }
            set
            {
                payImmediateFieldSpecified = value;
            }
        }

        public DateTime DunExclusionTo
        {
            get
            {
                return dunExclusionToField;
            }
            set
            {
                dunExclusionToField = value;
            }
        }

        [XmlIgnore]
        public bool DunExclusionToSpecified
        {
            get
            {
                return dunExclusionToFieldSpecified;
            }
            set
            {
                dunExclusionToFieldSpecified = value;
            }
        }

        public DateTime PaymExclusionTo
        {
            get
            {
                return paymExclusionToField;
            }
            set
            {
                paymExclusionToField = value;
            }
        }

        [XmlIgnore]
        public bool PaymExclusionToSpecified
        {
            get
            {
                return paymExclusionToFieldSpecified;
            }
            set
            {
                paymExclusionToFieldSpecified = value;
            }
        }

        public string Member
        {
            get
            {
                return memberField;
            }
            set
            {
                memberField = value;
            }
        }

        public string AdditionalField1
        {
            get
            {
                return additionalField1Field;
            }
            set
            {
                additionalField1Field = value;
            }
        }

        public string AdditionalField2
        {
            get
            {
                return additionalField2Field;
            }
            set
            {
                additionalField2Field = value;
            }
        }

        public string AdditionalField3
        {
            get
            {
                return additionalField3Field;
            }
            set
            {
                additionalField3Field = value;
            }
        }

        public string AdditionalField4
        {
            get
            {
                return additionalField4Field;
            }
            set
            {
                additionalField4Field = value;
            }
        }

        public string AdditionalField5
        {
            get
            {
                return additionalField5Field;
            }
            set
            {
                additionalField5Field = value;
            }
        }

        public string AdditionalField6
        {
            get
            {
                return additionalField6Field;
            }
            set
            {
                additionalField6Field = value;
            }
        }

        public string AdditionalField7
        {
            get
            {
                return additionalField7Field;
            }
            set
            {
                additionalField7Field = value;
            }
        }

        public string AdditionalField8
        {
            get
            {
                return additionalField8Field;
            }
            set
            {
                additionalField8Field = value;
            }
        }

        public string AdditionalField9
        {
            get
            {
                return additionalField9Field;
            }
            set
            {
                additionalField9Field = value;
            }
        }

        public string AdditionalField10
        {
            get
            {
                return additionalField10Field;
            }
            set
            {
                additionalField10Field = value;
            }
        }

        public string Note
        {
            get
            {
                return noteField;
            }
            set
            {
                noteField = value;
            }
        }

        public string Name
        {
            get
            {
                return nameField;
            }
            set
            {
                nameField = value;
            }
        }

        public string Name2
        {
            get
            {
                return name2Field;
            }
            set
            {
                name2Field = value;
            }
        }

        public string Contactperson
        {
            get
            {
                return contactpersonField;
            }
            set
            {
                contactpersonField = value;
            }
        }

        public string Street
        {
            get
            {
                return streetField;
            }
            set
            {
                streetField = value;
            }
        }

        public string Town
        {
            get
            {
                return townField;
            }
            set
            {
                townField = value;
            }
        }

        public string FaxNumber
        {
            get
            {
                return faxNumberField;
            }
            set
            {
                faxNumberField = value;
            }
        }

        public string Email
        {
            get
            {
                return emailField;
            }
            set
            {
                emailField = value;
            }
        }

        public int BankNo
        {
            get
            {
                return bankNoField;
            }
            set
            {
                bankNoField = value;
            }
        }

        [XmlIgnore]
        public bool BankNoSpecified
        {
            get
            {
                return bankNoFieldSpecified;
            }
            set
            {
                bankNoFieldSpecified = value;
            }
        }

        public int BankSortingCode
        {
            get
            {
                return bankSortingCodeField;
            }
            set
            {
                bankSortingCodeField = value;
            }
        }

        [XmlIgnore]
        public bool BankSortingCodeSpecified
        {
            get
            {
                return bankSortingCodeFieldSpecified;
            }
            set
            {
                bankSortingCodeFieldSpecified = value;
            }
        }

        public string BankAccNo
        {
            get
            {
                return bankAccNoField;
            }
            set
            {
                bankAccNoField = value;
            }
        }

        public string IBANNumber
        {
            get
            {
                return iBANNumberField;
            }
            set
            {
                iBANNumberField = value;
            }
        }

        public string BIC
        {
            get
            {
                return bICField;
            }
            set
            {
                bICField = value;
            }
        }

        public string AccountHolder
        {
            get
            {
                return accountHolderField;
            }
            set
            {
                accountHolderField = value;
            }
        }

        public string Codeline
        {
            get
            {
                return codelineField;
            }
            set
            {
                codelineField = value;
            }
        }

        public string ReferNo
        {
            get
            {
                return referNoField;
            }
            set
            {
                referNoField = value;
            }
        }

        public string ParticipNo
        {
            get
            {
                return participNoField;
            }
            set
            {
                participNoField = value;
            }
        }

        public string IPIReason
        {
            get
            {
                return iPIReasonField;
            }
            set
            {
                iPIReasonField = value;
            }
        }

        public string IPICharges
        {
            get
            {
                return iPIChargesField;
            }
            set
            {
                iPIChargesField = value;
            }
        }

        public string IPIForm
        {
            get
            {
                return iPIFormField;
            }
            set
            {
                iPIFormField = value;
            }
        }

        public bool ZCExclusion
        {
            get
            {
                return zCExclusionField;
            }
            set
            {
                zCExclusionField = value;
            }
        }

        [XmlIgnore]
        public bool ZCExclusionSpecified
        {
            get
            {
                return zCExclusionFieldSpecified;
            }
            set
            {
                zCExclusionFieldSpecified = value;
            }
        }
    }

    [GeneratedCode("System.Xml", "4.6.1055.0")]
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://jalretor-software/webservices/")]
    public class IIBTransaction : Transaction
    {
        private int serialNumberField;

        private bool serialNumberFieldSpecified;

        private int iIBStatusField;

        private bool iIBStatusFieldSpecified;

        private int generalStatusField;

        private bool generalStatusFieldSpecified;

        private DateTime dateOfReceiptField;

        private bool dateOfReceiptFieldSpecified;

        private string iIBEntryByField;

        private DateTime lastChangedField;

        private bool lastChangedFieldSpecified;

        private string lastChangedByField;

        private string workflowTemplateField;

        private bool inCirculationField;

        private bool inCirculationFieldSpecified;

        private WorkflowStep[] workflowStepTabField;

        private Workflow[] workflowTabField;

        public int SerialNumber
        {
            get
            {
                return serialNumberField;
            }
            set
            {
                serialNumberField = value;
            }
        }

        [XmlIgnore]
        public bool SerialNumberSpecified
        {
            get
            {
                return serialNumberFieldSpecified;
            }
            set
            {
                serialNumberFieldSpecified = value;
            }
        }

        public int IIBStatus
        {
            get
            {
                return iIBStatusField;
            }
            set
            {
                iIBStatusField = value;
            }
        }

        [XmlIgnore]
        public bool IIBStatusSpecified
        {
            get
            {
                return iIBStatusFieldSpecified;
            }
            set
            {
                iIBStatusFieldSpecified = value;
            }
        }

        public int GeneralStatus
        {
            get
            {
                return generalStatusField;
            }
            set
            {
                generalStatusField = value;
            }
        }

        [XmlIgnore]
        public bool GeneralStatusSpecified
        {
            get
            {
                return generalStatusFieldSpecified;
            }
            set
            {
                generalStatusFieldSpecified = value;
            }
        }

        public DateTime DateOfReceipt
        {
            get
            {
                return dateOfReceiptField;
            }
            set
            {
                dateOfReceiptField = value;
            }
        }

        [XmlIgnore]
        public bool DateOfReceiptSpecified
        {
            get
            {
                return dateOfReceiptFieldSpecified;
            }
            set
            {
                dateOfReceiptFieldSpecified = value;
            }
        }

        public string IIBEntryBy
        {
            get
            {
                return iIBEntryByField;
            }
            set
            {
                iIBEntryByField = value;
            }
        }

        public DateTime LastChanged
        {
            get
            {
                return lastChangedField;
            }
            set
            {
                lastChangedField = value;
            }
        }

        [XmlIgnore]
        public bool LastChangedSpecified
        {
            get
            {
                return lastChangedFieldSpecified;
            }
            set
            {
                lastChangedFieldSpecified = value;
            }
        }

        public string LastChangedBy
        {
            get
            {
                return lastChangedByField;
            }
            set
            {
                lastChangedByField = value;
            }
        }

        public string WorkflowTemplate
        {
            get
            {
                return workflowTemplateField;
            }
            set
            {
                workflowTemplateField = value;
            }
        }

        public bool InCirculation
        {
            get
            {
                return inCirculationField;
            }
            set
            {
                inCirculationField = value;
            }
        }

        [XmlIgnore]
        public bool InCirculationSpecified
        {
            get
            {
                return inCirculationFieldSpecified;
            }
            set
            {
                inCirculationFieldSpecified = value;
            }
        }

        public WorkflowStep[] WorkflowStepTab
        {
            get
            {
                return workflowStepTabField;
            }
            set
            {
                workflowStepTabField = value;
            }
        }

        public Workflow[] WorkflowTab
        {
            get
            {
                return workflowTabField;
            }
            set
            {
                workflowTabField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class SaveCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal SaveCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }

        public string key {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[1]));
            }
        }

        public Message[] messages {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Message[])(this.results[2]));
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class SaveTabCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal SaveTabCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }

        public string[] keyTab {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string[])(this.results[1]));
            }
        }

        public Message[] messages {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Message[])(this.results[2]));
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class GetMaxOriginCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal GetMaxOriginCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }

        public string MaxOrigin {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[1]));
            }
        }

        public Message[] messages {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Message[])(this.results[2]));
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ReverseTransactionCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal ReverseTransactionCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }

        public Message[] messages {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Message[])(this.results[1]));
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class OpenStackCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal OpenStackCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }

        public int StackNumber {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[1]));
            }
        }

        public Message[] messages {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Message[])(this.results[2]));
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CloseStackCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal CloseStackCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }

        public Message[] messages {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Message[])(this.results[1]));
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class LoadIIBCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal LoadIIBCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public IIBTransaction Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((IIBTransaction)(this.results[0]));
            }
        }

        public Message[] messages {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Message[])(this.results[1]));
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class SaveTabIIBCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal SaveTabIIBCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }

        public string[] keyTab {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string[])(this.results[1]));
            }
        }

        public Message[] messages {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Message[])(this.results[2]));
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class LoadTestCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal LoadTestCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public Transaction Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Transaction)(this.results[0]));
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class LoadIIBTestCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal LoadIIBTestCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public Transaction Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Transaction)(this.results[0]));
            }
        }
    }
}
