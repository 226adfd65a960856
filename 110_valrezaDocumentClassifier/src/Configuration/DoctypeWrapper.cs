/*
 * Pairs a Doctype configuration with a display name, and ToString returns that name.
 */
using System;

namespace valreza.DocumentClassifier.Configuration
{
    [Serializable]
    public class DoctypeWrapper
    {
        public DoctypeWrapper(Doctype config, string name)
        {
            // Only the constructor rejects a null or empty name. The Name setter accepts any
            // value, and config may be null.
            if (String.IsNullOrEmpty(name))
            {
                throw new ArgumentException("The name of the doctype wrapper cannot be null");
            }
            this.name = name;
            this.config = config;
        }

        private Doctype config;

        private string name;

        public override string ToString()
        {
            return name;
        }

        public Doctype Config
        {
            get { return config; }
            set { config = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }
    }
}
