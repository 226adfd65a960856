using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace valreza.Jalretor.WebServiceClients.JalretorBusinessYear {
    [System.Serializable()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BusinessYear))]
    public class Masterdata : ServiceData {
    }
    
    [System.Serializable()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public class BusinessYear : Masterdata {
        private System.DateTime bYEndField;
        
        private bool bYEndFieldSpecified;
        
        private string abbreviationField;
        
        private int lastLEntryNoField;
        
        private bool lastLEntryNoFieldSpecified;
        
        private int lastPrintLEntryNoField;
        
        private bool lastPrintLEntryNoFieldSpecified;
        
        private int lastCAccLEntryNoField;
        
        private bool lastCAccLEntryNoFieldSpecified;
        
        private int newLastCAccLEntryNoField;
        
        private bool newLastCAccLEntryNoFieldSpecified;
        
        private string statusField;
        
        private string noteField;
        
        private bool transactionBlockedField;
        
        private bool transactionBlockedFieldSpecified;
        
        private bool reportsBlockedField;
        
        private bool reportsBlockedFieldSpecified;
        
        private bool reportsPossibleForAuditorField;
        
        private bool reportsPossibleForAuditorFieldSpecified;
        
        private bool reportsPossibleField;
        
        private bool reportsPossibleFieldSpecified;
        
        private bool yearClosedField;
        
        private bool yearClosedFieldSpecified;
        
        private bool timeLineActiveField;
        
        private bool timeLineActiveFieldSpecified;
        
        private System.DateTime postingOutputUntilField;
        
        private bool postingOutputUntilFieldSpecified;
        
        private System.DateTime changeDateField;
        
        private bool changeDateFieldSpecified;
        
        private string changedByField;
        
        private bool loadWithOBField;
        
        private bool loadWithOBFieldSpecified;
        
        private PostingPeriod[] postingPeriodTabField;
        
        /// <remarks/>
        public System.DateTime BYEnd {
            get {
                return this.bYEndField;
            }
            set {
                this.bYEndField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BYEndSpecified {
            get {
                return this.bYEndFieldSpecified;
            }
            set {
                this.bYEndFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string Abbreviation {
            get {
                return this.abbreviationField;
            }
            set {
                this.abbreviationField = value;
            }
        }
        
        /// <remarks/>
        public int LastLEntryNo {
            get {
                return this.lastLEntryNoField;
            }
            set {
                this.lastLEntryNoField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LastLEntryNoSpecified {
            get {
                return this.lastLEntryNoFieldSpecified;
            }
            set {
                this.lastLEntryNoFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int LastPrintLEntryNo {
            get {
                return this.lastPrintLEntryNoField;
            }
            set {
                this.lastPrintLEntryNoField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LastPrintLEntryNoSpecified {
            get {
                return this.lastPrintLEntryNoFieldSpecified;
            }
            set {
                this.lastPrintLEntryNoFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int LastCAccLEntryNo {
            get {
                return this.lastCAccLEntryNoField;
            }
            set {
                this.lastCAccLEntryNoField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LastCAccLEntryNoSpecified {
            get {
                return this.lastCAccLEntryNoFieldSpecified;
            }
            set {
                this.lastCAccLEntryNoFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int NewLastCAccLEntryNo {
            get {
                return this.newLastCAccLEntryNoField;
            }
            set {
                this.newLastCAccLEntryNoField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool NewLastCAccLEntryNoSpecified {
            get {
                return this.newLastCAccLEntryNoFieldSpecified;
            }
            set {
                this.newLastCAccLEntryNoFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        /// <remarks/>
        public string Note {
            get {
                return this.noteField;
            }
            set {
                this.noteField = value;
            }
        }
        
        /// <remarks/>
        public bool TransactionBlocked {
            get {
                return this.transactionBlockedField;
            }
            set {
                this.transactionBlockedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TransactionBlockedSpecified {
            get {
                return this.transactionBlockedFieldSpecified;
            }
            set {
                this.transactionBlockedFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool ReportsBlocked {
            get {
                return this.reportsBlockedField;
            }
            set {
                this.reportsBlockedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ReportsBlockedSpecified {
            get {
                return this.reportsBlockedFieldSpecified;
            }
            set {
                this.reportsBlockedFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool ReportsPossibleForAuditor {
            get {
                return this.reportsPossibleForAuditorField;
            }
            set {
                this.reportsPossibleForAuditorField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ReportsPossibleForAuditorSpecified {
            get {
                return this.reportsPossibleForAuditorFieldSpecified;
            }
            set {
                this.reportsPossibleForAuditorFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool ReportsPossible {
            get {
                return this.reportsPossibleField;
            }
            set {
                this.reportsPossibleField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ReportsPossibleSpecified {
            get {
                return this.reportsPossibleFieldSpecified;
            }
            set {
                this.reportsPossibleFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool YearClosed {
            get {
                return this.yearClosedField;
            }
            set {
                this.yearClosedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool YearClosedSpecified {
            get {
                return this.yearClosedFieldSpecified;
            }
            set {
                this.yearClosedFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool TimeLineActive {
            get {
                return this.timeLineActiveField;
            }
            set {
                this.timeLineActiveField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TimeLineActiveSpecified {
            get {
                return this.timeLineActiveFieldSpecified;
            }
            set {
                this.timeLineActiveFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime PostingOutputUntil {
            get {
                return this.postingOutputUntilField;
            }
            set {
                this.postingOutputUntilField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PostingOutputUntilSpecified {
            get {
                return this.postingOutputUntilFieldSpecified;
            }
            set {
                this.postingOutputUntilFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime ChangeDate {
            get {
                return this.changeDateField;
            }
            set {
                this.changeDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ChangeDateSpecified {
            get {
                return this.changeDateFieldSpecified;
            }
            set {
                this.changeDateFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string ChangedBy {
            get {
                return this.changedByField;
            }
            set {
                this.changedByField = value;
            }
        }
        
        /// <remarks/>
        public bool LoadWithOB {
            get {
                return this.loadWithOBField;
            }
            set {
                this.loadWithOBField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LoadWithOBSpecified {
            get {
                return this.loadWithOBFieldSpecified;
            }
            set {
                this.loadWithOBFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public PostingPeriod[] PostingPeriodTab {
            get {
                return this.postingPeriodTabField;
            }
            set {
                this.postingPeriodTabField = value;
            }
        }
    }
    
    [System.Serializable()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public class PostingPeriod : ServiceData {
        private System.DateTime businessYearField;
        
        private bool businessYearFieldSpecified;
        
        private bool postBlockedField;
        
        private bool postBlockedFieldSpecified;
        
        private bool reportingBlockedField;
        
        private bool reportingBlockedFieldSpecified;
        
        private bool cAccPostBlockedField;
        
        private bool cAccPostBlockedFieldSpecified;
        
        private bool cAccDistributionBlockedField;
        
        private bool cAccDistributionBlockedFieldSpecified;
        
        private string noteField;
        
        private bool accountPrintField;
        
        private bool accountPrintFieldSpecified;
        
        private bool statisticalField;
        
        private bool statisticalFieldSpecified;
        
        private bool finalBlockedField;
        
        private bool finalBlockedFieldSpecified;
        
        private bool correctionField;
        
        private bool correctionFieldSpecified;
        
        private bool fAConsolidationField;
        
        private bool fAConsolidationFieldSpecified;
        
        private bool cAConsolidationField;
        
        private bool cAConsolidationFieldSpecified;
        
        /// <remarks/>
        public System.DateTime BusinessYear {
            get {
                return this.businessYearField;
            }
            set {
                this.businessYearField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BusinessYearSpecified {
            get {
                return this.businessYearFieldSpecified;
            }
            set {
                this.businessYearFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool PostBlocked {
            get {
                return this.postBlockedField;
            }
            set {
                this.postBlockedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PostBlockedSpecified {
            get {
                return this.postBlockedFieldSpecified;
            }
            set {
                this.postBlockedFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool ReportingBlocked {
            get {
                return this.reportingBlockedField;
            }
            set {
                this.reportingBlockedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ReportingBlockedSpecified {
            get {
                return this.reportingBlockedFieldSpecified;
            }
            set {
                this.reportingBlockedFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool CAccPostBlocked {
            get {
                return this.cAccPostBlockedField;
            }
            set {
                this.cAccPostBlockedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CAccPostBlockedSpecified {
            get {
                return this.cAccPostBlockedFieldSpecified;
            }
            set {
                this.cAccPostBlockedFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool CAccDistributionBlocked {
            get {
                return this.cAccDistributionBlockedField;
            }
            set {
                this.cAccDistributionBlockedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CAccDistributionBlockedSpecified {
            get {
                return this.cAccDistributionBlockedFieldSpecified;
            }
            set {
                this.cAccDistributionBlockedFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string Note {
            get {
                return this.noteField;
            }
            set {
                this.noteField = value;
            }
        }
        
        /// <remarks/>
        public bool AccountPrint {
            get {
                return this.accountPrintField;
            }
            set {
                this.accountPrintField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AccountPrintSpecified {
            get {
                return this.accountPrintFieldSpecified;
            }
            set {
                this.accountPrintFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool Statistical {
            get {
                return this.statisticalField;
            }
            set {
                this.statisticalField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StatisticalSpecified {
            get {
                return this.statisticalFieldSpecified;
            }
            set {
                this.statisticalFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool FinalBlocked {
            get {
                return this.finalBlockedField;
            }
            set {
                this.finalBlockedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FinalBlockedSpecified {
            get {
                return this.finalBlockedFieldSpecified;
            }
            set {
                this.finalBlockedFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool Correction {
            get {
                return this.correctionField;
            }
            set {
                this.correctionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CorrectionSpecified {
            get {
                return this.correctionFieldSpecified;
            }
            set {
                this.correctionFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool FAConsolidation {
            get {
                return this.fAConsolidationField;
            }
            set {
                this.fAConsolidationField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FAConsolidationSpecified {
            get {
                return this.fAConsolidationFieldSpecified;
            }
            set {
                this.fAConsolidationFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool CAConsolidation {
            get {
                return this.cAConsolidationField;
            }
            set {
                this.cAConsolidationField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CAConsolidationSpecified {
            get {
                return this.cAConsolidationFieldSpecified;
            }
            set {
                this.cAConsolidationFieldSpecified = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class LoadCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal LoadCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public BusinessYear Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((BusinessYear)(this.results[0]));
            }
        }
        
        /// <remarks/>
        public Message[] Messages {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Message[])(this.results[1]));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class LoadTabCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal LoadTabCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public BusinessYear[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((BusinessYear[])(this.results[0]));
            }
        }
        
        /// <remarks/>
        public Message[] Messages {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Message[])(this.results[1]));
            }
        }
    }
}
