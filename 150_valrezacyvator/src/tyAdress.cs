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
    public class tyAdress {

        private string[] nameField;

        private string strField;

        private string lndField;

        private string plzField;

        private string ortField;

        private string postfachField;

        private string pfplzField;

        [XmlElement("name", Form = XmlSchemaForm.Unqualified)]
        public string[] name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }

        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string str {
            get {
                return this.strField;
            }
            set {
                this.strField = value;
            }
        }

        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string lnd {
            get {
                return this.lndField;
            }
            set {
                this.lndField = value;
            }
        }

        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string plz {
            get {
                return this.plzField;
            }
            set {
                this.plzField = value;
            }
        }

        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string ort {
            get {
                return this.ortField;
            }
            set {
                this.ortField = value;
            }
        }

        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string postfach {
            get {
                return this.postfachField;
            }
            set {
                this.postfachField = value;
            }
        }

        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string pfplz {
            get {
                return this.pfplzField;
            }
            set {
                this.pfplzField = value;
            }
        }
    }
}
