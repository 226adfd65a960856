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
    public class tyKOSTEN {

        private string bezField;

        private decimal nettoField;

        private decimal nullField;

        private bool nullFieldSpecified;

        private decimal ermField;

        private bool ermFieldSpecified;

        private decimal vollField;

        private bool vollFieldSpecified;

        private string ustField;

        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string bez {
            get {
                return this.bezField;
            }
            set {
                this.bezField = value;
            }
        }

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
        public decimal @null {
            get {
                return this.nullField;
            }
            set {
                this.nullField = value;
            }
        }

        [XmlIgnore()]
        public bool nullSpecified {
            get {
                return this.nullFieldSpecified;
            }
            set {
                this.nullFieldSpecified = value;
            }
        }

        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public decimal erm {
            get {
                return this.ermField;
            }
            set {
                this.ermField = value;
            }
        }

        [XmlIgnore()]
        public bool ermSpecified {
            get {
                return this.ermFieldSpecified;
            }
            set {
                this.ermFieldSpecified = value;
            }
        }

        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public decimal voll {
            get {
                return this.vollField;
            }
            set {
                this.vollField = value;
            }
        }

        [XmlIgnore()]
        public bool vollSpecified {
            get {
                return this.vollFieldSpecified;
            }
            set {
                this.vollFieldSpecified = value;
            }
        }

        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string ust {
            get {
                return this.ustField;
            }
            set {
                this.ustField = value;
            }
        }
    }
}
