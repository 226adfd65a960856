namespace valreza.cyvator {
    using System;
    using System.Xml.Serialization;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Xml.Schema;


    [XmlType(Namespace = "http://cyvator.eu/xsd/cyvator")]
    [GeneratedCode("xsd", "4.8.3928.0")]
    [Serializable]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    public class tySteuer {

        private decimal nettoField;

        private decimal bruttoField;

        private bool bruttoFieldSpecified;

        private tySteuerTyp sttypField;

        private string mwskzField;

        private decimal stbetField;

        private decimal stsatzField;

        private bool stsatzFieldSpecified;

        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public decimal netto {
            get {
                return this.nettoField;
            }
            set {
                this.nettoField = value;
            }
        }

        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public decimal brutto {
            get {
                return this.bruttoField;
            }
            set {
                this.bruttoField = value;
            }
        }

        [XmlIgnore()]
        public bool bruttoSpecified {
            get {
                return this.bruttoFieldSpecified;
            }
            set {
                this.bruttoFieldSpecified = value;
            }
        }

        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public tySteuerTyp sttyp {
            get {
                return this.sttypField;
            }
            set {
                this.sttypField = value;
            }
        }

        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string mwskz {
            get {
                return this.mwskzField;
            }
            set {
                this.mwskzField = value;
            }
        }

        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public decimal stbet {
            get {
                return this.stbetField;
            }
            set {
                this.stbetField = value;
            }
        }

        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public decimal stsatz {
            get {
                return this.stsatzField;
            }
            set {
                this.stsatzField = value;
            }
        }

        [XmlIgnore()]
        public bool stsatzSpecified {
            get {
                return this.stsatzFieldSpecified;
            }
            set {
                this.stsatzFieldSpecified = value;
            }
        }
    }
}
