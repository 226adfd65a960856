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
    public class tyBank {

        private string blzField;

        private string kontoField;

        private string ibanrField;

        private string bicbaField;

        private string esrnrField;

        private string esrreField;

        private string kidnoField;

        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string blz {
            get {
                return this.blzField;
            }
            set {
                this.blzField = value;
            }
        }

        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string konto {
            get {
                return this.kontoField;
            }
            set {
                this.kontoField = value;
            }
        }

        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string ibanr {
            get {
                return this.ibanrField;
            }
            set {
                this.ibanrField = value;
            }
        }

        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string bicba {
            get {
                return this.bicbaField;
            }
            set {
                this.bicbaField = value;
            }
        }

        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string esrnr {
            get {
                return this.esrnrField;
            }
            set {
                this.esrnrField = value;
            }
        }

        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string esrre {
            get {
                return this.esrreField;
            }
            set {
                this.esrreField = value;
            }
        }

        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string kidno {
            get {
                return this.kidnoField;
            }
            set {
                this.kidnoField = value;
            }
        }
    }
}
