namespace valreza.Jalretor.WebServiceClients.JalretorPlanningAccount
{
    using System.Xml.Serialization;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://jalretor-software/webservices/")]
    public partial class SearchParameters
    {

        private ServiceDataUsedFields searchFieldsField;

        private string sortingField;

        private int maxLinesField;

        private bool maxLinesFieldSpecified;

        private string keyGreaterThanField;

        public ServiceDataUsedFields SearchFields
        {
            get
            {
                return this.searchFieldsField;
            }
            set
            {
                this.searchFieldsField = value;
            }
        }

        public string Sorting
        {
            get
            {
                return this.sortingField;
            }
            set
            {
                this.sortingField = value;
            }
        }

        public int MaxLines
        {
            get
            {
                return this.maxLinesField;
            }
            set
            {
                this.maxLinesField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MaxLinesSpecified
        {
            get
            {
                return this.maxLinesFieldSpecified;
            }
            set
            {
                this.maxLinesFieldSpecified = value;
            }
        }

        public string KeyGreaterThan
        {
            get
            {
                return this.keyGreaterThanField;
            }
            set
            {
                this.keyGreaterThanField = value;
            }
        }
    }
}
