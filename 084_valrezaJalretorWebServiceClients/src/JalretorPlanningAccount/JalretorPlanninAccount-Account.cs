namespace valreza.Jalretor.WebServiceClients.JalretorPlanningAccount
{
    using System.Xml.Serialization;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://jalretor-software/webservices/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(AccountUsedFields))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(GenLedgAccountUsedFields))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PlanningAccountUsedFields))]
    public partial class ServiceDataUsedFields
    {

        private string keyField;

        private string addedFieldTabField;

        public string Key
        {
            get
            {
                return this.keyField;
            }
            set
            {
                this.keyField = value;
            }
        }

        public string AddedFieldTab
        {
            get
            {
                return this.addedFieldTabField;
            }
            set
            {
                this.addedFieldTabField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://jalretor-software/webservices/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(GenLedgAccountUsedFields))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PlanningAccountUsedFields))]
    public partial class AccountUsedFields : ServiceDataUsedFields
    {

        private string classField;

        private string accountNoField;

        private string designationField;

        private string designation2Field;

        private string matchcodeField;

        private string rightField;

        private string asOIAccountField;

        private string postBlockedField;

        private string validFromField;

        private string validToField;

        private string deleteRegisteredField;

        private string lastAccPageField;

        private string designationPrevField;

        private string designation2PrevField;

        private string oldDescValidUntilField;

        private string changeDateField;

        private string changedByField;

        private string versionField;

        private string groupObjectField;

        private string indivDifferenceField;

        private string balanceAmountField;

        private string dimension5Field;

        private string dimension6Field;

        private string accountingWithDim5Field;

        public string Class
        {
            get
            {
                return this.classField;
            }
            set
            {
                this.classField = value;
            }
        }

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

        public string Designation
        {
            get
            {
                return this.designationField;
            }
            set
            {
                this.designationField = value;
            }
        }

        public string Designation2
        {
            get
            {
                return this.designation2Field;
            }
            set
            {
                this.designation2Field = value;
            }
        }

        public string Matchcode
        {
            get
            {
                return this.matchcodeField;
            }
            set
            {
                this.matchcodeField = value;
            }
        }

        public string Right
        {
            get
            {
                return this.rightField;
            }
            set
            {
                this.rightField = value;
            }
        }

        public string AsOIAccount
        {
            get
            {
                return this.asOIAccountField;
            }
            set
            {
                this.asOIAccountField = value;
            }
        }

        public string PostBlocked
        {
            get
            {
                return this.postBlockedField;
            }
            set
            {
                this.postBlockedField = value;
            }
        }

        public string ValidFrom
        {
            get
            {
                return this.validFromField;
            }
            set
            {
                this.validFromField = value;
            }
        }

        public string ValidTo
        {
            get
            {
                return this.validToField;
            }
            set
            {
                this.validToField = value;
            }
        }

        public string DeleteRegistered
        {
            get
            {
                return this.deleteRegisteredField;
            }
            set
            {
                this.deleteRegisteredField = value;
            }
        }

        public string LastAccPage
        {
            get
            {
                return this.lastAccPageField;
            }
            set
            {
                this.lastAccPageField = value;
            }
        }

        public string DesignationPrev
        {
            get
            {
                return this.designationPrevField;
            }
            set
            {
                this.designationPrevField = value;
            }
        }

        public string Designation2Prev
        {
            get
            {
                return this.designation2PrevField;
            }
            set
            {
                this.designation2PrevField = value;
            }
        }

        public string OldDescValidUntil
        {
            get
            {
                return this.oldDescValidUntilField;
            }
            set
            {
                this.oldDescValidUntilField = value;
            }
        }

        public string ChangeDate
        {
            get
            {
                return this.changeDateField;
            }
            set
            {
                this.changeDateField = value;
            }
        }

        public string ChangedBy
        {
            get
            {
                return this.changedByField;
            }
            set
            {
                this.changedByField = value;
            }
        }

        public string Version
        {
            get
            {
                return this.versionField;
            }
            set
            {
                this.versionField = value;
            }
        }

        public string GroupObject
        {
            get
            {
                return this.groupObjectField;
            }
            set
            {
                this.groupObjectField = value;
            }
        }

        public string IndivDifference
        {
            get
            {
                return this.indivDifferenceField;
            }
            set
            {
                this.indivDifferenceField = value;
            }
        }

        public string BalanceAmount
        {
            get
            {
                return this.balanceAmountField;
            }
            set
            {
                this.balanceAmountField = value;
            }
        }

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

        public string AccountingWithDim5
        {
            get
            {
                return this.accountingWithDim5Field;
            }
            set
            {
                this.accountingWithDim5Field = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://jalretor-software/webservices/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PlanningAccountUsedFields))]
    public partial class GenLedgAccountUsedFields : AccountUsedFields
    {

        private string accountTypeField;

        private string accountType_TextField;

        private string discountAccountField;

        private string foreignCurrencyField;

        private string balanceForeignCurrencyField;

        private string hierarchyField;

        private string consolidateHistCurrencyRateField;

        private string withCostCenterField;

        private string costCenterField;

        private string withCostObjectField;

        private string costTypeField;

        private string costElementField;

        private string asCompressionAccountField;

        private string turnoverComputeField;

        private string fromCarryForwardField;

        private string vATIDField;

        private string taxCodeField;

        private string planValueDistribField;

        private string lastSettNoField;

        private string chequeDepositCtrlField;

        private string projectPaymentsField;

        private string withMovementTypeField;

        private string noteField;

        private string bankNoField;

        private string bankTypeField;

        private string bankCountryField;

        private string bankNameField;

        private string bankCodeNoField;

        private string bankBranchField;

        private string bankSwiftField;

        private string bankAccountNoField;

        private string daillyCodeField;

        private string billOfExchangeCtrlField;

        private string clearingAccountField;

        private string dDClearingAccountField;

        private string clarificationAccountField;

        private string promissoryNoteField;

        private string bOEClearingAccountField;

        private string transmissionTypeField;

        private string creditlineField;

        private string creditlineInterestField;

        private string overdraftInterestField;

        private string currentChequeNoField;

        private string currentBillOfExchangeNoField;

        private string chequeClearingAccountField;

        private string chequeControlField;

        private string senderIdentField;

        private string iBANNumberField;

        private string checkDigitField;

        private string shortPayablesField;

        private string eSRParticipatorNoField;

        private string eSRBankNoField;

        private string dMTIdentField;

        private string discountAllowedField;

        private string associatedCompanyField;

        private string filepathForeignPaymentsField;

        private string filepathDomesticPaymentsField;

        private string anbuAccountField;

        private string balancePositionsTabField;

        private string startBalancesTabField;

        private string accountingRegulationsTabField;

        private string pPCostObjectGroupsTabField;

        public string AccountType
        {
            get
            {
                return this.accountTypeField;
            }
            set
            {
                this.accountTypeField = value;
            }
        }

        public string AccountType_Text
        {
            get
            {
                return this.accountType_TextField;
            }
            set
            {
                this.accountType_TextField = value;
            }
        }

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

        public string ForeignCurrency
        {
            get
            {
                return this.foreignCurrencyField;
            }
            set
            {
                this.foreignCurrencyField = value;
            }
        }

        public string BalanceForeignCurrency
        {
            get
            {
                return this.balanceForeignCurrencyField;
            }
            set
            {
                this.balanceForeignCurrencyField = value;
            }
        }

        public string Hierarchy
        {
            get
            {
                return this.hierarchyField;
            }
            set
            {
                this.hierarchyField = value;
            }
        }

        public string ConsolidateHistCurrencyRate
        {
            get
            {
                return this.consolidateHistCurrencyRateField;
            }
            set
            {
                this.consolidateHistCurrencyRateField = value;
            }
        }

        public string WithCostCenter
        {
            get
            {
                return this.withCostCenterField;
            }
            set
            {
                this.withCostCenterField = value;
            }
        }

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

        public string WithCostObject
        {
            get
            {
                return this.withCostObjectField;
            }
            set
            {
                this.withCostObjectField = value;
            }
        }

        public string CostType
        {
            get
            {
                return this.costTypeField;
            }
            set
            {
                this.costTypeField = value;
            }
        }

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

        public string AsCompressionAccount
        {
            get
            {
                return this.asCompressionAccountField;
            }
            set
            {
                this.asCompressionAccountField = value;
            }
        }

        public string TurnoverCompute
        {
            get
            {
                return this.turnoverComputeField;
            }
            set
            {
                this.turnoverComputeField = value;
            }
        }

        public string FromCarryForward
        {
            get
            {
                return this.fromCarryForwardField;
            }
            set
            {
                this.fromCarryForwardField = value;
            }
        }

        public string VATID
        {
            get
            {
                return this.vATIDField;
            }
            set
            {
                this.vATIDField = value;
            }
        }

        public string TaxCode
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

        public string PlanValueDistrib
        {
            get
            {
                return this.planValueDistribField;
            }
            set
            {
                this.planValueDistribField = value;
            }
        }

        public string LastSettNo
        {
            get
            {
                return this.lastSettNoField;
            }
            set
            {
                this.lastSettNoField = value;
            }
        }

        public string ChequeDepositCtrl
        {
            get
            {
                return this.chequeDepositCtrlField;
            }
            set
            {
                this.chequeDepositCtrlField = value;
            }
        }

        public string ProjectPayments
        {
            get
            {
                return this.projectPaymentsField;
            }
            set
            {
                this.projectPaymentsField = value;
            }
        }

        public string WithMovementType
        {
            get
            {
                return this.withMovementTypeField;
            }
            set
            {
                this.withMovementTypeField = value;
            }
        }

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

        public string BankNo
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

        public string BankType
        {
            get
            {
                return this.bankTypeField;
            }
            set
            {
                this.bankTypeField = value;
            }
        }

        public string BankCountry
        {
            get
            {
                return this.bankCountryField;
            }
            set
            {
                this.bankCountryField = value;
            }
        }

        public string BankName
        {
            get
            {
                return this.bankNameField;
            }
            set
            {
                this.bankNameField = value;
            }
        }

        public string BankCodeNo
        {
            get
            {
                return this.bankCodeNoField;
            }
            set
            {
                this.bankCodeNoField = value;
            }
        }

        public string BankBranch
        {
            get
            {
                return this.bankBranchField;
            }
            set
            {
                this.bankBranchField = value;
            }
        }

        public string BankSwift
        {
            get
            {
                return this.bankSwiftField;
            }
            set
            {
                this.bankSwiftField = value;
            }
        }

        public string BankAccountNo
        {
            get
            {
                return this.bankAccountNoField;
            }
            set
            {
                this.bankAccountNoField = value;
            }
        }

        public string DaillyCode
        {
            get
            {
                return this.daillyCodeField;
            }
            set
            {
                this.daillyCodeField = value;
            }
        }

        public string BillOfExchangeCtrl
        {
            get
            {
                return this.billOfExchangeCtrlField;
            }
            set
            {
                this.billOfExchangeCtrlField = value;
            }
        }

        public string ClearingAccount
        {
            get
            {
                return this.clearingAccountField;
            }
            set
            {
                this.clearingAccountField = value;
            }
        }

        public string DDClearingAccount
        {
            get
            {
                return this.dDClearingAccountField;
            }
            set
            {
                this.dDClearingAccountField = value;
            }
        }

        public string ClarificationAccount
        {
            get
            {
                return this.clarificationAccountField;
            }
            set
            {
                this.clarificationAccountField = value;
            }
        }

        public string PromissoryNote
        {
            get
            {
                return this.promissoryNoteField;
            }
            set
            {
                this.promissoryNoteField = value;
            }
        }

        public string BOEClearingAccount
        {
            get
            {
                return this.bOEClearingAccountField;
            }
            set
            {
                this.bOEClearingAccountField = value;
            }
        }

        public string TransmissionType
        {
            get
            {
                return this.transmissionTypeField;
            }
            set
            {
                this.transmissionTypeField = value;
            }
        }

        public string Creditline
        {
            get
            {
                return this.creditlineField;
            }
            set
            {
                this.creditlineField = value;
            }
        }

        public string CreditlineInterest
        {
            get
            {
                return this.creditlineInterestField;
            }
            set
            {
                this.creditlineInterestField = value;
            }
        }

        public string OverdraftInterest
        {
            get
            {
                return this.overdraftInterestField;
            }
            set
            {
                this.overdraftInterestField = value;
            }
        }

        public string CurrentChequeNo
        {
            get
            {
                return this.currentChequeNoField;
            }
            set
            {
                this.currentChequeNoField = value;
            }
        }

        public string CurrentBillOfExchangeNo
        {
            get
            {
                return this.currentBillOfExchangeNoField;
            }
            set
            {
                this.currentBillOfExchangeNoField = value;
            }
        }

        public string ChequeClearingAccount
        {
            get
            {
                return this.chequeClearingAccountField;
            }
            set
            {
                this.chequeClearingAccountField = value;
            }
        }

        public string ChequeControl
        {
            get
            {
                return this.chequeControlField;
            }
            set
            {
                this.chequeControlField = value;
            }
        }

        public string SenderIdent
        {
            get
            {
                return this.senderIdentField;
            }
            set
            {
                this.senderIdentField = value;
            }
        }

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

        public string CheckDigit
        {
            get
            {
                return this.checkDigitField;
            }
            set
            {
                this.checkDigitField = value;
            }
        }

        public string ShortPayables
        {
            get
            {
                return this.shortPayablesField;
            }
            set
            {
                this.shortPayablesField = value;
            }
        }

        public string ESRParticipatorNo
        {
            get
            {
                return this.eSRParticipatorNoField;
            }
            set
            {
                this.eSRParticipatorNoField = value;
            }
        }

        public string ESRBankNo
        {
            get
            {
                return this.eSRBankNoField;
            }
            set
            {
                this.eSRBankNoField = value;
            }
        }

        public string DMTIdent
        {
            get
            {
                return this.dMTIdentField;
            }
            set
            {
                this.dMTIdentField = value;
            }
        }

        public string DiscountAllowed
        {
            get
            {
                return this.discountAllowedField;
            }
            set
            {
                this.discountAllowedField = value;
            }
        }

        public string AssociatedCompany
        {
            get
            {
                return this.associatedCompanyField;
            }
            set
            {
                this.associatedCompanyField = value;
            }
        }

        public string FilepathForeignPayments
        {
            get
            {
                return this.filepathForeignPaymentsField;
            }
            set
            {
                this.filepathForeignPaymentsField = value;
            }
        }

        public string FilepathDomesticPayments
        {
            get
            {
                return this.filepathDomesticPaymentsField;
            }
            set
            {
                this.filepathDomesticPaymentsField = value;
            }
        }

        public string AnbuAccount
        {
            get
            {
                return this.anbuAccountField;
            }
            set
            {
                this.anbuAccountField = value;
            }
        }

        public string BalancePositionsTab
        {
            get
            {
                return this.balancePositionsTabField;
            }
            set
            {
                this.balancePositionsTabField = value;
            }
        }

        public string StartBalancesTab
        {
            get
            {
                return this.startBalancesTabField;
            }
            set
            {
                this.startBalancesTabField = value;
            }
        }

        public string AccountingRegulationsTab
        {
            get
            {
                return this.accountingRegulationsTabField;
            }
            set
            {
                this.accountingRegulationsTabField = value;
            }
        }

        public string PPCostObjectGroupsTab
        {
            get
            {
                return this.pPCostObjectGroupsTabField;
            }
            set
            {
                this.pPCostObjectGroupsTabField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://jalretor-software/webservices/")]
    public partial class PlanningAccountUsedFields : GenLedgAccountUsedFields
    {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://jalretor-software/webservices/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PPCostObjectGroup))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(AccountingRegulation4GLA))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Balance))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BalancePosition))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Account))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(GenLedgAccount))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PlanningAccount))]
    public abstract partial class ServiceData
    {

        private string keyField;

        private AddedField[] addedFieldTabField;

        public string Key
        {
            get
            {
                return this.keyField;
            }
            set
            {
                this.keyField = value;
            }
        }

        public AddedField[] AddedFieldTab
        {
            get
            {
                return this.addedFieldTabField;
            }
            set
            {
                this.addedFieldTabField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://jalretor-software/webservices/")]
    public partial class PPCostObjectGroup : ServiceData
    {

        private string genLedgAccountField;

        private string fromCostObjectField;

        private string toCostObjectField;

        public string GenLedgAccount
        {
            get
            {
                return this.genLedgAccountField;
            }
            set
            {
                this.genLedgAccountField = value;
            }
        }

        public string FromCostObject
        {
            get
            {
                return this.fromCostObjectField;
            }
            set
            {
                this.fromCostObjectField = value;
            }
        }

        public string ToCostObject
        {
            get
            {
                return this.toCostObjectField;
            }
            set
            {
                this.toCostObjectField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://jalretor-software/webservices/")]
    public partial class AccountingRegulation4GLA : ServiceData
    {

        private string genLedgAccountField;

        private string accountingRegulationField;

        private string shortDesignationField;

        private bool assignedField;

        private bool assignedFieldSpecified;

        public string GenLedgAccount
        {
            get
            {
                return this.genLedgAccountField;
            }
            set
            {
                this.genLedgAccountField = value;
            }
        }

        public string AccountingRegulation
        {
            get
            {
                return this.accountingRegulationField;
            }
            set
            {
                this.accountingRegulationField = value;
            }
        }

        public string ShortDesignation
        {
            get
            {
                return this.shortDesignationField;
            }
            set
            {
                this.shortDesignationField = value;
            }
        }

        public bool Assigned
        {
            get
            {
                return this.assignedField;
            }
            set
            {
                this.assignedField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AssignedSpecified
        {
            get
            {
                return this.assignedFieldSpecified;
            }
            set
            {
                this.assignedFieldSpecified = value;
            }
        }
    }
}
