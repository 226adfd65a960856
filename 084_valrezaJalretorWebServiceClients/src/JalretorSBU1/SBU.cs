// The strategic business unit that SBU1 extends, as the SBU2 service declares it.
namespace valreza.Jalretor.WebServiceClients.JalretorSBU1 {

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class SBU : ServiceData {
    
        /// <summary>
        /// SBU adds these members to the Key and AddedFieldTab it inherits from ServiceData. The
        /// string members have no Specified flag, so each one is written only when non-null.
        /// </summary>
        private string userNumberField;
    
        private string dimensionField;
    
        private string designationField;
    
        private string designation2Field;
    
        private string matchcodeField;
    
        private string hierarchyField;
    
        /// <summary>
        /// XmlSerializer uses the property name as the element name, so Hierarchy_Text must keep
        /// its underscore; renaming it changes the XML.
        /// </summary>
        private string hierarchy_TextField;
    
        /// <summary>
        /// Reads false when absent. DeleteRegisteredSpecified, not this value, tells whether the
        /// element was sent or received.
        /// </summary>
        private bool deleteRegisteredField;
    
        /// <summary>
        /// XmlSerializer writes DeleteRegistered only while this flag is true and sets the flag
        /// when reading, so setting DeleteRegistered alone sends nothing.
        /// </summary>
        private bool deleteRegisteredFieldSpecified;
    
        /// <summary>
        /// Same pairing as DeleteRegistered: a true PostBlocked is dropped from the request unless
        /// PostBlockedSpecified is also true.
        /// </summary>
        private bool postBlockedField;
    
        private bool postBlockedFieldSpecified;
    
        /// <summary>
        /// Reads DateTime.MinValue when absent, and ChangeDateSpecified tells a real date from that
        /// default. The value's Kind decides which zone XmlSerializer writes.
        /// </summary>
        private System.DateTime changeDateField;
    
        private bool changeDateFieldSpecified;
    
        private string changedByField;
    
        /// <summary>
        /// Version reads 0 when absent, so only VersionSpecified separates a 0 that was sent from a
        /// missing version.
        /// </summary>
        private int versionField;
    
        private bool versionFieldSpecified;
    
        private string groupObjectField;
    
        /// <summary>
        /// Another bool with a Specified twin; if both are left unset, no IndivDifference element
        /// is sent.
        /// </summary>
        private bool indivDifferenceField;
    
        private bool indivDifferenceFieldSpecified;
    
        private string infoField;
    
        /// <remarks/>
        public string UserNumber {
            get {
                return this.userNumberField;
            }
            set {
                this.userNumberField = value;
            }
        }
    
        /// <remarks/>
        public string Dimension {
            get {
                return this.dimensionField;
            }
            set {
                this.dimensionField = value;
            }
        }
    
        /// <remarks/>
        public string Designation {
            get {
                return this.designationField;
            }
            set {
                this.designationField = value;
            }
        }
    
        /// <remarks/>
        public string Designation2 {
            get {
                return this.designation2Field;
            }
            set {
                this.designation2Field = value;
            }
        }
    
        /// <remarks/>
        public string Matchcode {
            get {
                return this.matchcodeField;
            }
            set {
                this.matchcodeField = value;
            }
        }
    
        /// <remarks/>
        public string Hierarchy {
            get {
                return this.hierarchyField;
            }
            set {
                this.hierarchyField = value;
            }
        }
    
        /// <remarks/>
        public string Hierarchy_Text {
            get {
                return this.hierarchy_TextField;
            }
            set {
                this.hierarchy_TextField = value;
            }
        }
    
        /// <remarks/>
        public bool DeleteRegistered {
            get {
                return this.deleteRegisteredField;
            }
            set {
                this.deleteRegisteredField = value;
            }
        }
    
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DeleteRegisteredSpecified {
            // XmlIgnore keeps this flag out of the XML, while XmlSerializer finds it by name, so
            // it must stay named DeleteRegistered plus Specified.
            get {
                return this.deleteRegisteredFieldSpecified;
            }
            set {
                this.deleteRegisteredFieldSpecified = value;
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
        public int Version {
            // Setting Version without VersionSpecified leaves it out of the request, and the
            // receiver sees no version.
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
            }
        }
    
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool VersionSpecified {
            get {
                return this.versionFieldSpecified;
            }
            set {
                this.versionFieldSpecified = value;
            }
        }
    
        /// <remarks/>
        public string GroupObject {
            get {
                return this.groupObjectField;
            }
            set {
                this.groupObjectField = value;
            }
        }
    
        /// <remarks/>
        public bool IndivDifference {
            get {
                return this.indivDifferenceField;
            }
            set {
                this.indivDifferenceField = value;
            }
        }
    
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IndivDifferenceSpecified {
            get {
                return this.indivDifferenceFieldSpecified;
            }
            set {
                this.indivDifferenceFieldSpecified = value;
            }
        }
    
        /// <remarks/>
        public string Info {
            get {
                return this.infoField;
            }
            set {
                this.infoField = value;
            }
        }
    }
}
