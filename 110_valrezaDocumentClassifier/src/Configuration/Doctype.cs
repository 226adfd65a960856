/*
 * Holds one document type's configuration: a name and full name, a Guid identity, optional nested
 * Doctype configurations, two Guid arrays of linked settings (good and bad), and flags for default
 * status and disabled recognition. Clone builds a deep copy of the identity, names, both Guid
 * arrays and, recursively, the nested configurations. Equals compares the name, the identity, both
 * Guid arrays element by element and the nested configurations in order. A clone therefore
 * compares equal to its source. Some properties are marked with SerializeToScript.
 */
using valreza.AF.Common.Attributes;
using System;

namespace valreza.DocumentClassifier.Configuration
{
    [Serializable()]
    public class Doctype : ICloneable, IEquatable<Doctype>
    {
        public Doctype() { }
        /// <summary>
        /// Each new instance gets its own Guid. That holds until Identifier is set or Clone copies
        /// an existing one over it.
        /// </summary>
        private Guid identifier = Guid.NewGuid();
        private string name = null;
        private string fullName = null;
        /// <summary>
        /// Equals treats null and an empty array as different. If one side has null and the other
        /// has a zero-length array, they are unequal.
        /// </summary>
        private Doctype[] configurations = null;
        private string[] linkedSettings = null;
        /// <summary>
        /// Compared through CompareArray, where null only equals null and a non-null array must
        /// match in length and in every element at the same index.
        /// </summary>
        private Guid[] linkedSettingIdentifier;
        private Guid[] linkedBadSettingIdentifier;
        private bool isDefault = false;
        private bool disableRecognition = false;

        /// <summary>
        /// Falls back to a fixed placeholder text when the name is null or empty, so a list display
        /// never shows a blank entry.
        /// </summary>
        public override string ToString()
        {
            if (String.IsNullOrEmpty(name))
            {
                return "Namen konfigurieren";
            }

            return name;
        }

        [SerializeToScript]
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        public string FullName
        {
            get
            {
                return fullName;
            }
            set
            {
                fullName = value;
            }
        }

        [SerializeToScript]
        public Guid Identifier
        {
            get
            {
                return identifier;
            }
            set
            {
                identifier = value;
            }
        }

        [SerializeToScript]
        public Doctype[] Configurations
        {
            get
            {
                return configurations;
            }
            set
            {
                configurations = value;
            }
        }

        public string[] LinkedSettings
        {
            get
            {
                return linkedSettings;
            }
            set
            {
                linkedSettings = value;
            }
        }

        [SerializeToScript]
        public Guid[] LinkedSettingIdentifier
        {
            get
            {
                return linkedSettingIdentifier;
            }
            set
            {
                linkedSettingIdentifier = value;
            }
        }

        [SerializeToScript]
        public Guid[] LinkedBadSettingIdentifier
        {
            get
            {
                return linkedBadSettingIdentifier;
            }

            set
            {
                linkedBadSettingIdentifier = value;
            }
        }

        public bool IsDefault
        {
            get
            {
                return isDefault;
            }
            set
            {
                isDefault = value;
            }
        }

        public bool DisableRecognition
        {
            get
            {
                return disableRecognition;
            }
            set
            {
                disableRecognition = value;
            }
        }

        /// <summary>
        /// The field configurations of the recognition script (106's FieldConfiguration) that this doctype holds.
        /// </summary>
        public System.Collections.IList LinkedFields { get; set; }

        #region ICloneable Members

        /// <summary>
        /// Copies the identifier, name, full name, both Guid arrays and the nested configurations.
        /// Every other field of the clone keeps its default. Every element of configurations must
        /// be non-null, because each one is cloned through a call on it.
        /// </summary>
        public object Clone()
        {
            Doctype o = new Doctype();
            o.identifier = identifier;
            o.name = name;
            o.fullName = fullName;
            if (linkedSettingIdentifier != null)
            {
                // A fresh array means later edits to either copy's array do not reach the other.
                // Guid is a value type, so copying the elements copies the values fully.
                o.linkedSettingIdentifier = new Guid[linkedSettingIdentifier.Length];
                int i = 0;
                foreach (Guid x in linkedSettingIdentifier)
                {
                    o.linkedSettingIdentifier[i] = x;
                    i++;
                }
            }
            if (linkedBadSettingIdentifier != null)
            {
                o.linkedBadSettingIdentifier = new Guid[linkedBadSettingIdentifier.Length];
                int i = 0;
                foreach (Guid x in linkedBadSettingIdentifier)
                {
                    o.linkedBadSettingIdentifier[i] = x;
                    i++;
                }
            }
            if (configurations != null)
            {
                o.configurations = new Doctype[configurations.Length];
                int i = 0;
                foreach (Doctype x in configurations)
                {
                    // Recursing gives each nested level its own copy, however deep the nesting
                    // goes.
                    o.configurations[i] = (Doctype)(x.Clone());
                    i++;
                }
            }
            return o;
        }

        #endregion

        /// <summary>
        /// The cheap checks come first: null, name, identifier, and whether configurations is null
        /// on one side only. The Guid arrays come next, and the nested configurations are compared
        /// last. Example: two instances with the same name and identifier, where one has
        /// linkedSettingIdentifier null and the other has an empty array, fail at the CompareArray
        /// step.
        /// </summary>
        public bool Equals(Doctype other)
        {
            if (other == null)
            {
                return false;

            }
            else if (name != other.name)
            {
                return false;

            }
            else if (identifier != other.identifier)
            {
                return false;

            }
            else if (other.configurations == null && configurations != null)
            {
                return false;
            }
            else if (other.configurations != null && configurations == null)
            {
                return false;
            }
            else if (!CompareArray(linkedBadSettingIdentifier, other.linkedBadSettingIdentifier))
            {
                return false;
            }
            else if (!CompareArray(linkedSettingIdentifier, other.linkedSettingIdentifier))
            {
                return false;
            }
            else
            {
                if (configurations != null)
                {
                    // Both arrays are known to be non-null at this point, because the earlier
                    // checks reject the cases where only one side is null.
                    if (configurations.Length != other.configurations.Length)
                    {
                        return false;
                    }
                    for (int i = 0; i < configurations.Length; i++)
                    {
                        Doctype a = configurations[i];
                        Doctype b = other.configurations[i];
                        // Nested comparison is positional and recursive, so the same doctypes in a
                        // different order are unequal. Each element of this instance's
                        // configurations must be non-null.
                        if (!a.Equals(b))
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Handles the null cases first. It then compares lengths, then boxed elements by position
        /// using Equals, which for Guid compares by value.
        /// </summary>
        private bool CompareArray(Array arr1, Array arr2)
        {
            if (arr1 == null && arr2 == null)
            {
                return true;
            }
            else if (arr1 == null && arr2 != null)
            {
                return false;
            }
            else if (arr2 == null && arr1 != null)
            {
                return false;
            }
            else if (arr1.Length != arr2.Length)
            {
                return false;
            }
            else
            {
                for (int i = 0; i < arr1.Length; i++)
                {
                    if (!arr1.GetValue(i).Equals(arr2.GetValue(i)))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
