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
    public class tyKontierung {

        private string ktsakField;

        private string ktcokField;

        private string ktcoaField;

        private string ktcopField;

        private string ktcofField;

        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string ktsak {
            get {
                return this.ktsakField;
            }
            set {
                this.ktsakField = value;
            }
        }

        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string ktcok {
            get {
                return this.ktcokField;
            }
            set {
                this.ktcokField = value;
            }
        }

        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string ktcoa {
            get {
                return this.ktcoaField;
            }
            set {
                this.ktcoaField = value;
            }
        }

        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string ktcop {
            get {
                return this.ktcopField;
            }
            set {
                this.ktcopField = value;
            }
        }

        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string ktcof {
            get {
                return this.ktcofField;
            }
            set {
                this.ktcofField = value;
            }
        }
    }
}
