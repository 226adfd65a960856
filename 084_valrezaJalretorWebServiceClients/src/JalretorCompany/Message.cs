// A message of the Jalretor company service, as every Jalretor service returns it.
namespace valreza.Jalretor.WebServiceClients.JalretorCompany {

    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class Message {
        
        /// <summary>
        /// Null leaves the Text element out of the serialised XML, and a missing element reads back
        /// as null.
        /// </summary>
        private string textField;
        
        private string titleField;
        
        /// <summary>
        /// A value type cannot be null, so 0 here may mean a real index of 0 or no element at all;
        /// objectIndexFieldSpecified tells the two apart.
        /// </summary>
        private int objectIndexField;
        
        /// <summary>
        /// Follows the XmlSerializer rule of a member name plus Specified: ObjectIndex is written
        /// only while this is true, and reading sets it to true when the element is present.
        /// </summary>
        private bool objectIndexFieldSpecified;
        
        private int messageNumberField;
        
        private bool messageNumberFieldSpecified;
        
        private bool isErrorField;
        
        private bool isErrorFieldSpecified;
        
        private string keyStringField;
        
        public string Text {
            get {
                return this.textField;
            }
            set {
                this.textField = value;
            }
        }
        
        public string Title {
            get {
                return this.titleField;
            }
            set {
                this.titleField = value;
            }
        }
        
        public int ObjectIndex {
            get {
                return this.objectIndexField;
            }
            set {
                this.objectIndexField = value;
            }
        }
        
        /// <summary>
        /// XmlIgnore keeps the flag itself out of the XML; setting ObjectIndex does not set it, so
        /// code that builds a message must set both.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ObjectIndexSpecified {
            get {
                return this.objectIndexFieldSpecified;
            }
            set {
                this.objectIndexFieldSpecified = value;
            }
        }
        
        /// <summary>
        /// As with ObjectIndex, a 0 here is only a real value from the service when
        /// MessageNumberSpecified is true.
        /// </summary>
        public int MessageNumber {
            get {
                return this.messageNumberField;
            }
            set {
                this.messageNumberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MessageNumberSpecified {
            get {
                return this.messageNumberFieldSpecified;
            }
            set {
                this.messageNumberFieldSpecified = value;
            }
        }
        
        /// <summary>
        /// False is only a real answer from the service when IsErrorSpecified is true; otherwise
        /// the element was absent.
        /// </summary>
        public bool IsError {
            get {
                return this.isErrorField;
            }
            set {
                this.isErrorField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IsErrorSpecified {
            get {
                return this.isErrorFieldSpecified;
            }
            set {
                this.isErrorFieldSpecified = value;
            }
        }
        
        public string KeyString {
            get {
                return this.keyStringField;
            }
            set {
                this.keyStringField = value;
            }
        }
    }
}
