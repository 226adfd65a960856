using System;
using valreza.AF.Common;
using valreza.Recognition.ResultMerger;

namespace valreza.Recognition
{
    using valreza.AF.Common.Attributes;

    /// <summary>
    /// Merge set configuration as a list
    /// </summary>
    public class MergeSet
    {
        /// <summary>
        /// The Key Identifier
        /// </summary>
        private Guid identifier = Guid.NewGuid();

        /// <summary>
        /// The Name
        /// </summary>
        private string name;

        /// <summary>
        /// The Merge Types
        /// </summary>
        private MergeType[] mergetypes;

        /// <summary>
        /// The Export for Doctypes
        /// </summary>
        private string[] exportForDoctypes;

        /// <summary>
        /// The Priorized Doctypes
        /// </summary>
        private string[] priorizedDoctypes;

        /// <summary>
        /// Return an object representing the current instance
        /// </summary>
        /// <returns>The name or a hint to configure it</returns>
        public override string ToString()
        {
            if (string.IsNullOrEmpty(name))
            {
                // An unnamed set still shows a prompt as its text instead of an empty string.
                return "Configure name";
            }
            return name;
        }

        /// <summary>
        /// Gets or sets the Name
        /// </summary>
        [SerializeToScript(null)]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Gets or sets the Identifier
        /// </summary>
        [SerializeToScript(null)]
        public Guid Identifier
        {
            // Every new instance starts with its own random identifier. Assigning a value, for
            // example while loading a configuration, replaces it. Two sets created separately
            // never share an identifier unless one is assigned explicitly.
            get { return identifier; }
            set { identifier = value; }
        }

        /// <summary>
        /// The Merge Types
        /// </summary>
        [SerializeToScript(null)]
        public MergeType[] Mergetypes
        {
            get { return mergetypes; }
            set { mergetypes = value; }
        }

        /// <summary>
        /// Gets or sets for witch Doctypes the field has to be exported
        /// </summary>
        [SerializeToScript(null)]
        public string[] ExportForDoctypes
        {
            get { return exportForDoctypes; }
            set { exportForDoctypes = value; }
        }

        /// <summary>
        /// Gets or sets witch Doctypes the field has to be priorized
        /// </summary>
        [SerializeToScript(null)]
        public string[] PriorizedDoctypes
        {
            get { return priorizedDoctypes; }
            set { priorizedDoctypes = value; }
        }
    }
}
