namespace valreza.Recognition
{
    /// <summary>
    /// Holds a field configuration set together with its file name
    /// </summary>
    public class FieldConfigurationContainer
    {
        /// <summary>
        /// The File Name
        /// </summary>
        private string fileName;

        /// <summary>
        /// The Field Set
        /// </summary>
        private FieldConfigurationSet fieldSet;

        /// <summary>
        /// Gets or sets the file name
        /// </summary>
        public string FileName
        {
            // The file name and the set are independent. Setting either one neither loads nor
            // saves anything.
            get { return fileName; }
            set { fileName = value; }
        }

        /// <summary>
        /// Gets or sets the field configuration set
        /// </summary>
        public FieldConfigurationSet FieldSet
        {
            get { return fieldSet; }
            set { fieldSet = value; }
        }
    }
}
