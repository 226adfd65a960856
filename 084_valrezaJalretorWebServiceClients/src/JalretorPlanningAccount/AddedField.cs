namespace valreza.Jalretor.WebServiceClients.JalretorPlanningAccount
{
    using System.Xml.Serialization;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://jalretor-software/webservices/")]
    public partial class AddedField
    {

        private string nameField;

        private ValueType typeField;

        private bool typeFieldSpecified;

        private string stringValueField;

        private int intValueField;

        private bool intValueFieldSpecified;

        private decimal decimalValueField;

        private bool decimalValueFieldSpecified;

        private System.DateTime dateTimeValueField;

        private bool dateTimeValueFieldSpecified;

        private string textField;

        public string Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

        public ValueType Type
        {
            get
            {
                return this.typeField;
            }
            set
            {
                this.typeField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TypeSpecified
        {
            get
            {
                return this.typeFieldSpecified;
            }
            set
            {
                this.typeFieldSpecified = value;
            }
        }

        public string StringValue
        {
            get
            {
                return this.stringValueField;
            }
            set
            {
                this.stringValueField = value;
            }
        }

        public int IntValue
        {
            get
            {
                return this.intValueField;
            }
            set
            {
                this.intValueField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IntValueSpecified
        {
            get
            {
                return this.intValueFieldSpecified;
            }
            set
            {
                this.intValueFieldSpecified = value;
            }
        }

        public decimal DecimalValue
        {
            get
            {
                return this.decimalValueField;
            }
            set
            {
                this.decimalValueField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DecimalValueSpecified
        {
            get
            {
                return this.decimalValueFieldSpecified;
            }
            set
            {
                this.decimalValueFieldSpecified = value;
            }
        }

        public System.DateTime DateTimeValue
        {
            get
            {
                return this.dateTimeValueField;
            }
            set
            {
                this.dateTimeValueField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DateTimeValueSpecified
        {
            get
            {
                return this.dateTimeValueFieldSpecified;
            }
            set
            {
                this.dateTimeValueFieldSpecified = value;
            }
        }

        public string Text
        {
            get
            {
                return this.textField;
            }
            set
            {
                this.textField = value;
            }
        }
    }
}
