/*
 * Pairs a Doctype with the label it is listed under. Doctype and the container create these as
 * back-references on settings and as flattened entries, and ToString returns the label. The
 * constructor throws ArgumentException for a null or empty name, but it accepts a null Doctype.
 */
namespace valreza.DocumentClassifier.Configuration
{
    public class DoctypeWrapper
    {
        #region Fields

        private Doctype config;
        private string name;

        #endregion

        #region Constructor

        public DoctypeWrapper(Doctype config, string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new System.ArgumentException("The name of the doctype wrapper cannot be null");
            }

            this.name = name;
            this.config = config;
        }

        #endregion

        #region Methods

        public override string ToString()
        {
            return this.name;
        }

        #endregion

        #region Properties

        public Doctype Config
        {
            get { return this.config; }
            set { this.config = value; }
        }

        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        #endregion
    }
}
