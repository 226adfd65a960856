/*
 * Holds the full list of configured doctypes, loaded from a file by the object builder, and
 * flattens it for callers. A doctype without nested configurations contributes itself, and one
 * with configurations contributes one entry per configuration, named parent_child.
 * GetDoctypeConfigurations returns wrappers and also writes each entry's FullName, which Doctype's
 * link methods use as the back-reference name. GetDoctypes returns the same entries as compact
 * strings. Clone and Equals delegate to Doctype for each element.
 */
namespace valreza.DocumentClassifier.Configuration
{
    using global::valreza.AF.Common.Extensions;
    using global::valreza.CaptureThis.Common.ObjectBuilder;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    [Serializable]
    public class DoctypeConfigurationContainer : ICloneable, IEquatable<DoctypeConfigurationContainer>
    {
        #region Fields

        private Doctype[] doctypes;

        #endregion Fields

        #region Methods

        /// <summary>
        /// Builds the container from fileName through ObjectBuilderBaseFactory, passing the path
        /// Configuration/Property to it.
        /// </summary>
        public static DoctypeConfigurationContainer Load(string fileName)
        {
            return ObjectBuilderBaseFactory.BuildUp<DoctypeConfigurationContainer>(fileName, "Configuration/Property");
        }

        #endregion Methods

        #region Properties

        [AF.Common.Attributes.SerializeToScript()]
        public Doctype[] Doctypes
        {
            get { return this.doctypes; }
            set { this.doctypes = value; }
        }

        #endregion Properties

        public object Clone()
        {
            var clone = new DoctypeConfigurationContainer();

            if (this.doctypes != null)
            {
                clone.doctypes = new Doctype[this.doctypes.Length];

                var i = 0;
                foreach (var item in this.doctypes)
                {
                    clone.doctypes[i] = (Doctype)item.Clone();
                    i++;
                }
            }

            return clone;
        }

        /// <summary>
        /// This method also sets FullName on every listed doctype or configuration. For example, a
        /// doctype named Invoice with configurations A and B yields wrappers Invoice_A and
        /// Invoice_B, and those two configurations receive the same FullName.
        /// </summary>
        public List<DoctypeWrapper> GetDoctypeConfigurations()
        {
            var retVal = new List<DoctypeWrapper>();
            foreach (var doc in this.doctypes)
            {
                if (doc.Configurations == null || doc.Configurations.Count() == 0)
                {
                    // A leaf doctype whose Name is null or empty makes the wrapper constructor
                    // throw here.
                    retVal.Add(new DoctypeWrapper(doc, doc.Name));
                    doc.FullName = doc.Name;
                }
                else
                {
                    foreach (var conf in doc.Configurations)
                    {
                        conf.FullName = doc.Name + "_" + conf.Name;
                        // The wrapper label is built from the parent's ToString, so an empty
                        // parent name appears there as the placeholder text, while FullName keeps
                        // the raw name.
                        retVal.Add(new DoctypeWrapper(conf, doc?.ToString() + "_" + conf.Name));
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Uses the same flattening, but each name part has its spaces removed and ReplaceUmlaut
        /// applied before the parts are joined with an underscore, so these strings can differ from
        /// FullName.
        /// </summary>
        public List<string> GetDoctypes()
        {
            var retVal = new List<string>();
            foreach (var doc in this.doctypes)
            {
                if (doc.Configurations == null || doc.Configurations.Count() == 0)
                {
                    retVal.Add(doc.Name.Replace(" ", "").ReplaceUmlaut());
                }
                else
                {
                    foreach (var conf in doc.Configurations)
                    {
                        retVal.Add(doc.Name.Replace(" ", "").ReplaceUmlaut() + "_" + conf.Name.Replace(" ", "").ReplaceUmlaut());
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Doctypes are compared pairwise by position, so the same doctypes in a different order
        /// count as unequal.
        /// </summary>
        public bool Equals(DoctypeConfigurationContainer other)
        {
            if (other == null)
            {
                return false;
            }

            if (other.doctypes == null && this.doctypes != null)
            {
                return false;
            }

            if (other.doctypes != null && this.doctypes == null)
            {
                return false;
            }

            if (doctypes != null)
            {
                if (doctypes.Length != other.doctypes.Length)
                {
                    return false;
                }
                for (var i = 0; i < this.doctypes.Length; i++)
                {
                    var doctype = doctypes[i];
                    var otherDoctype = other.doctypes[i];
                    if (!doctype.Equals(otherDoctype))
                    {
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
