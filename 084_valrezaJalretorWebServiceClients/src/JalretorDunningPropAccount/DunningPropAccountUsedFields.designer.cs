namespace valreza.Jalretor.WebServiceClients.JalretorDunningPropAccount {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class DunningPropAccountUsedFields : ProposalAccountUsedFields {
        
        private string dunningTypeField;
        
        private string paymentsUntilField;
        
        private string dunningLevelField;
        
        private string lastDunningDateField;
        
        private string existingLawCaseField;
        
        private string interestRateField;
        
        private string interestChargedField;
        
        private string sumInterestChargedField;
        
        private string dunningChargeField;
        
        private string sumDunningChargesField;
        
        private string dCfromGradingField;
        
        private string dCPrevDunnedField;
        
        private string sumDCsFromGradingField;
        
        private string latePaymentFineField;
        
        private string sumLatePaymentFinesField;
        
        private string principalClaimField;
        
        private string subsidaryClaimField;
        
        private string totalClaimField;
        
        private string totalAmountField;
        
        private string sumAllOIsField;
        
        private string sumLawCasesField;
        
        private string paymentExpectedByField;
        
        private string rOCAddressField;
        
        private string legalFormField;
        
        private string dunningLetterTemplateField;
        
        private string externalTemplateField;
        
        private string oITabField;
        
        /// <remarks/>
        public string DunningType {
            get {
                return this.dunningTypeField;
            }
            set {
                this.dunningTypeField = value;
            }
        }
        
        /// <remarks/>
        public string PaymentsUntil {
            get {
                return this.paymentsUntilField;
            }
            set {
                this.paymentsUntilField = value;
            }
        }
        
        /// <remarks/>
        public string DunningLevel {
            get {
                return this.dunningLevelField;
            }
            set {
                this.dunningLevelField = value;
            }
        }
        
        /// <remarks/>
        public string LastDunningDate {
            get {
                return this.lastDunningDateField;
            }
            set {
                this.lastDunningDateField = value;
            }
        }
        
        /// <remarks/>
        public string ExistingLawCase {
            get {
                return this.existingLawCaseField;
            }
            set {
                this.existingLawCaseField = value;
            }
        }
        
        /// <remarks/>
        public string InterestRate {
            get {
                return this.interestRateField;
            }
            set {
                this.interestRateField = value;
            }
        }
        
        /// <remarks/>
        public string InterestCharged {
            get {
                return this.interestChargedField;
            }
            set {
                this.interestChargedField = value;
            }
        }
        
        /// <remarks/>
        public string SumInterestCharged {
            get {
                return this.sumInterestChargedField;
            }
            set {
                this.sumInterestChargedField = value;
            }
        }
        
        /// <remarks/>
        public string DunningCharge {
            get {
                return this.dunningChargeField;
            }
            set {
                this.dunningChargeField = value;
            }
        }
        
        /// <remarks/>
        public string SumDunningCharges {
            get {
                return this.sumDunningChargesField;
            }
            set {
                this.sumDunningChargesField = value;
            }
        }
        
        /// <remarks/>
        public string DCfromGrading {
            get {
                return this.dCfromGradingField;
            }
            set {
                this.dCfromGradingField = value;
            }
        }
        
        /// <remarks/>
        public string DCPrevDunned {
            get {
                return this.dCPrevDunnedField;
            }
            set {
                this.dCPrevDunnedField = value;
            }
        }
        
        /// <remarks/>
        public string SumDCsFromGrading {
            get {
                return this.sumDCsFromGradingField;
            }
            set {
                this.sumDCsFromGradingField = value;
            }
        }
        
        /// <remarks/>
        public string LatePaymentFine {
            get {
                return this.latePaymentFineField;
            }
            set {
                this.latePaymentFineField = value;
            }
        }
        
        /// <remarks/>
        public string SumLatePaymentFines {
            get {
                return this.sumLatePaymentFinesField;
            }
            set {
                this.sumLatePaymentFinesField = value;
            }
        }
        
        /// <remarks/>
        public string PrincipalClaim {
            get {
                return this.principalClaimField;
            }
            set {
                this.principalClaimField = value;
            }
        }
        
        /// <remarks/>
        public string SubsidaryClaim {
            get {
                return this.subsidaryClaimField;
            }
            set {
                this.subsidaryClaimField = value;
            }
        }
        
        /// <remarks/>
        public string TotalClaim {
            get {
                return this.totalClaimField;
            }
            set {
                this.totalClaimField = value;
            }
        }
        
        /// <remarks/>
        public string TotalAmount {
            get {
                return this.totalAmountField;
            }
            set {
                this.totalAmountField = value;
            }
        }
        
        /// <remarks/>
        public string SumAllOIs {
            get {
                return this.sumAllOIsField;
            }
            set {
                this.sumAllOIsField = value;
            }
        }
        
        /// <remarks/>
        public string SumLawCases {
            get {
                return this.sumLawCasesField;
            }
            set {
                this.sumLawCasesField = value;
            }
        }
        
        /// <remarks/>
        public string PaymentExpectedBy {
            get {
                return this.paymentExpectedByField;
            }
            set {
                this.paymentExpectedByField = value;
            }
        }
        
        /// <remarks/>
        public string ROCAddress {
            get {
                return this.rOCAddressField;
            }
            set {
                this.rOCAddressField = value;
            }
        }
        
        /// <remarks/>
        public string LegalForm {
            get {
                return this.legalFormField;
            }
            set {
                this.legalFormField = value;
            }
        }
        
        /// <remarks/>
        public string DunningLetterTemplate {
            get {
                return this.dunningLetterTemplateField;
            }
            set {
                this.dunningLetterTemplateField = value;
            }
        }
        
        /// <remarks/>
        public string ExternalTemplate {
            get {
                return this.externalTemplateField;
            }
            set {
                this.externalTemplateField = value;
            }
        }
        
        /// <remarks/>
        public string OITab {
            get {
                return this.oITabField;
            }
            set {
                this.oITabField = value;
            }
        }
    }
}
