namespace valreza.CaptureThis.Common.Assemblies
{    
    /// <summary>
    /// Assembly record; ToString supplies the combobox text.
    /// </summary>
    public class LearningAssembly
    {
        private int id;
        private string name;
        private string fullName;
        /// <summary>
        /// DatabaseID of this assemlby
        /// </summary>
        public int Id
        {
            get { return id; }
            set { id = value; }
        }
        /// <summary>
        /// Filename
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        /// <summary>
        /// Full name of the assembly
        /// </summary>
        public string FullName
        {
            get { return fullName; }
            set { fullName = value; }
        }
        /// <summary>
        /// Name für die Combobox
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Returns the file name, which may be null.
            return name;
        }
    }
}
