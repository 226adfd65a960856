/*
 * Holds one document type's configuration: its name, identifier, optional nested
 * sub-configurations, and two sets of linked settings, a good one and a bad one. Each set is kept
 * as an identifier array alongside a matching setting-object array. The Add and Remove methods
 * keep both sides of a link in step: they edit this doctype's arrays and the setting's
 * AttachedToDoctypes or AttachedToBadDoctypes list, which holds DoctypeWrapper entries named by
 * fullName. fullName must therefore be set before a setting is added, and the container's
 * GetDoctypeConfigurations sets it. Clone copies, and Equals compares, the identifier arrays and
 * nested configurations recursively, not the setting objects.
 */
namespace valreza.DocumentClassifier.Configuration
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using global::valreza.AF.Common.Attributes;

    [Serializable]
    public class Doctype : ICloneable, IEquatable<Doctype>
    {
        #region Fields

        private string name;
        private string fullName;
        /// <summary>
        /// A fresh Guid is assigned per instance; Clone overwrites it so that a copy keeps the
        /// original identity and still compares equal.
        /// </summary>
        private Guid identifier = Guid.NewGuid();

        /// <summary>
        /// Nested sub-configurations; when non-empty, the container lists each of them instead of
        /// this doctype itself, named parent_child.
        /// </summary>
        private Doctype[] configurations;

        private string[] linkedSettings;

        /// <summary>
        /// Identifiers of linked good settings; the Add and Remove methods update it together with
        /// settings so the two arrays stay parallel.
        /// </summary>
        private Guid[] linkedSettingIdentifier;

        /// <summary>
        /// Bad counterpart of linkedSettingIdentifier, maintained together with badSettings.
        /// </summary>
        private Guid[] linkedBadSettingIdentifier;

        private IDoctypeSetting[] settings;

        private IDoctypeSetting[] badSettings;

        private bool isDefault;

        // disables recognition of this doctype
        private bool disableRecognition = false;

        #endregion Fields

        #region Methods

        public override string ToString()
        {
            // A null or empty name shows as a placeholder prompt, so lists never display an empty
            // label.
            if (String.IsNullOrEmpty(name))
            {
                return "Namen konfigurieren";
            }
            return name;
        }

        #endregion Methods

        #region Properties

        [SerializeToScriptAttribute()]
        [AF.Common.ShowConfiguration(typeof(Recognition.ConfigurationForms.StringConfiguration), "", "", "Konfigurieren Sie den Dokumenttypen:")]        
        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        public string FullName
        {
            get { return this.fullName; }
            set { this.fullName = value; }
        }

        [SerializeToScriptAttribute()]
        public Guid Identifier
        {
            get { return this.identifier; }
            set { this.identifier = value; }
        }

        [SerializeToScriptAttribute()]
        public Doctype[] Configurations
        {
            get { return this.configurations; }
            set { this.configurations = value; }
        }

        public string[] LinkedSettings
        {
            get { return this.linkedSettings; }
            set { this.linkedSettings = value; }
        }

        [SerializeToScriptAttribute()]
        public Guid[] LinkedSettingIdentifier
        {
            get { return this.linkedSettingIdentifier; }
            set { this.linkedSettingIdentifier = value; }
        }

        [SerializeToScriptAttribute()]
        public Guid[] LinkedBadSettingIdentifier
        {
            get { return this.linkedBadSettingIdentifier; }
            set { this.linkedBadSettingIdentifier = value; }
        }

        public IDoctypeSetting[] Settings
        {
            get { return this.settings; }
            set { this.settings = value; }
        }

        public IDoctypeSetting[] BadSettings
        {
            get { return this.badSettings; }
            set { this.badSettings = value; }
        }

        [SerializeToScriptAttribute()]
        [AF.Common.ShowConfiguration(typeof(Recognition.ConfigurationForms.BooleanConfiguration), "", "", "Default?")]
        public bool IsDefault
        {
            get { return this.isDefault; }
            set { this.isDefault = value; }
        }

        [SerializeToScriptAttribute()]
        [AF.Common.ShowConfiguration(typeof(Recognition.ConfigurationForms.BooleanConfiguration), "", "", "Disable recognition?")]
        public bool DisableRecognition
        {
            get { return this.disableRecognition; }
            set { this.disableRecognition = value; }
        }

        #endregion Properties

        /// <summary>
        /// Unlinks a good setting. A non-null identifier array that lacks the setting's identifier
        /// ends the call at once. A null array lets the back-reference still be removed, after
        /// which the method returns before touching the arrays.
        /// </summary>
        public void RemoveLinkedSetting(IDoctypeSetting setting)
        {

            if (this.linkedSettingIdentifier != null && !this.linkedSettingIdentifier.Contains(setting.Identifier))
            {
                return;

            }

            if (setting.AttachedToDoctypes == null)
            {
                return;
            }

            // c.Config == this is a reference comparison, because Doctype does not overload ==, so
            // only a wrapper pointing at this very instance counts.
            if (setting.AttachedToDoctypes.Where(c => c.Config == this).Count() == 0)
            {
                return;
            }

            // Removes only the first wrapper that points at this instance.
            setting.AttachedToDoctypes.Remove(setting.AttachedToDoctypes.FirstOrDefault(c => c.Config == this));

            if (this.linkedSettingIdentifier == null)
            {
                return;
            }
            // Arrays cannot shrink, so they are rebuilt through lists; each List.Remove drops only
            // the first match.
            var list = this.linkedSettingIdentifier.ToList();
            var settingsList = this.settings.ToList();

            list.Remove(setting.Identifier);
            settingsList.Remove(setting);

            this.linkedSettingIdentifier = list.ToArray();
            this.settings = settingsList.ToArray();
        }

        /// <summary>
        /// Links a good setting in both directions. A setting whose identifier is already present
        /// is ignored, so repeated calls add nothing.
        /// </summary>
        public void AddLinkedSetting(IDoctypeSetting setting)
        {
            if (this.linkedSettingIdentifier != null && this.linkedSettingIdentifier.Contains(setting.Identifier))
            {
                return;

            }

            if (setting.AttachedToDoctypes == null)
            {
                setting.AttachedToDoctypes = new List<DoctypeWrapper>();
            }

            if (setting.AttachedToDoctypes.Where(c => c.Config == this).Count() == 0)
            {
                // The wrapper takes fullName as its name, and the DoctypeWrapper constructor
                // throws ArgumentException when that is null or empty, so fullName must be set
                // before this call.
                setting.AttachedToDoctypes.Add(new DoctypeWrapper(this, this.fullName));
            }

            // With no identifier array yet, settings is replaced by a one-element array,
            // discarding whatever it held before.
            if (this.linkedSettingIdentifier == null)
            {
                this.linkedSettingIdentifier = new Guid[] { setting.Identifier };
                this.settings = new IDoctypeSetting[] { setting };
            }
            else
            {
                var list = this.linkedSettingIdentifier.ToList();
                // settings may still be null while identifiers exist, so a null array is treated
                // as empty before appending.
                var settingsList = (this.settings ?? new IDoctypeSetting[0]).ToList();

                list.Add(setting.Identifier);

                settingsList.Add(setting);

                this.linkedSettingIdentifier = list.ToArray();
                this.settings = settingsList.ToArray();
            }
        }

        /// <summary>
        /// Same steps as AddLinkedSetting, applied to the bad identifier array, badSettings and the
        /// setting's AttachedToBadDoctypes list.
        /// </summary>
        public void AddBadLinkedSetting(IDoctypeSetting setting)
        {
            if (this.linkedBadSettingIdentifier != null && this.linkedBadSettingIdentifier.Contains(setting.Identifier))
            {
                return;

            }

            if (setting.AttachedToBadDoctypes == null)
            {
                setting.AttachedToBadDoctypes = new List<DoctypeWrapper>();
            }

            if (setting.AttachedToBadDoctypes.Where(c => c.Config == this).Count() == 0)
            {
                setting.AttachedToBadDoctypes.Add(new DoctypeWrapper(this, this.fullName));
            }

            if (this.linkedBadSettingIdentifier == null)
            {
                this.linkedBadSettingIdentifier = new Guid[] { setting.Identifier };
                this.badSettings = new IDoctypeSetting[] { setting };
            }
            else
            {
                var list = this.linkedBadSettingIdentifier.ToList();
                var settingsList = (this.badSettings ?? new IDoctypeSetting[0]).ToList();

                list.Add(setting.Identifier);

                settingsList.Add(setting);

                this.linkedBadSettingIdentifier = list.ToArray();
                this.badSettings = settingsList.ToArray();
            }

        }


        /// <summary>
        /// Drops the setting's identifier from both the good and the bad lists. The identifier
        /// arrays and the setting arrays are filtered together.
        /// </summary>
        public void CompletelyRemoveLinkedSetting(IDoctypeSetting setting)
        {
            // Unlike RemoveLinkedSetting there is no early exit: each array is filtered on its own
            // by identifier, and arrays that are null stay null.
            if (this.linkedBadSettingIdentifier != null)
            {
                this.linkedBadSettingIdentifier = this.linkedBadSettingIdentifier.Where<Guid>(c => c != setting.Identifier).ToArray();
            }

            if (this.badSettings != null)
            {
                this.badSettings = this.badSettings.Where(c => c.Identifier != setting.Identifier).ToArray();
            }

            if (this.settings != null)
            {
                this.settings = this.settings.Where(c => c.Identifier != setting.Identifier).ToArray();
            }

            if (this.linkedSettingIdentifier != null)
            {
                this.linkedSettingIdentifier = this.linkedSettingIdentifier.Where<Guid>(c => c != setting.Identifier).ToArray();
            }

            // Back-references are found by Name matching fullName rather than by instance, and
            // only the first match in each list is removed.
            if (setting.AttachedToDoctypes != null)
            {
                setting.AttachedToDoctypes.Remove(setting.AttachedToDoctypes.FirstOrDefault(c => c.Name == this.fullName));
            }

            if (setting.AttachedToBadDoctypes != null)
            {
                setting.AttachedToBadDoctypes.Remove(setting.AttachedToBadDoctypes.FirstOrDefault(c => c.Name == this.fullName));
            }
        }

        /// <summary>
        /// Copies identifier, name, fullName, both identifier arrays, and each nested configuration
        /// through its own Clone. The setting-object arrays, linkedSettings, IsDefault,
        /// DisableRecognition and LinkedFields are not copied, so they keep their defaults in the
        /// clone.
        /// </summary>
        public object Clone()
        {
            var clone = new Doctype();
            clone.identifier = this.identifier;
            clone.name = this.name;
            clone.fullName = this.fullName;

            if (this.linkedSettingIdentifier != null)
            {
                // Guid is a value type, so copying the elements gives the clone an array
                // independent of the original.
                clone.linkedSettingIdentifier = new Guid[this.linkedSettingIdentifier.Length];
                
                var i = 0;
                foreach(var item in this.linkedSettingIdentifier)
                {
                    clone.linkedSettingIdentifier[i] = item;
                    i++;
                }
            }

            if (this.linkedBadSettingIdentifier != null)
            {
                clone.linkedBadSettingIdentifier = new Guid[this.linkedBadSettingIdentifier.Length];

                var i = 0;
                foreach (var item in this.linkedBadSettingIdentifier)
                {
                    clone.linkedBadSettingIdentifier[i] = item;
                    i++;
                }
            }

            if (this.configurations != null)
            {
                clone.configurations = new Doctype[this.configurations.Length];

                var i = 0;
                foreach (var item in this.configurations)
                {
                    clone.configurations[i] = (Doctype) item.Clone();
                    i++;
                }
            }

            return clone;

        }

        #region Properties

        [AF.Common.Attributes.SerializeToScript()]
        public List<Recognition.FieldConfiguration> LinkedFields { get; set; }

        /// <summary>
        /// Compares name, identifier, both identifier arrays in order, and nested configurations
        /// recursively by position. fullName, the setting objects and the two flags take no part in
        /// the result.
        /// </summary>
        public bool Equals(Doctype other)
        {
            if (other == null)
            {
                return false;
            }

            if (name != other.name)
            {
                return false;
            }

            if (this.identifier != other.identifier)
            {
                return false;
            }
            // A configurations array that is null on only one side means unequal; null on both
            // sides counts as equal.
            if (other.configurations == null && this.configurations != null)
            {
                return false;
            }

            if (other.configurations != null && this.configurations == null)
            {
                return false;
            }
            if (!this.CompareArray(this.linkedBadSettingIdentifier, other.linkedBadSettingIdentifier))
            {
                return false;
            }

            if (!this.CompareArray(this.linkedSettingIdentifier, other.linkedSettingIdentifier))
            {
                return false;
            }

            if (configurations != null)
            {
                // Lengths are checked before the index loop so that other.configurations[i] stays
                // in range.
                if (configurations.Length != other.configurations.Length)
                {
                    return false;
                }
                for (var i = 0; i < this.configurations.Length; i++)
                {
                    var config = configurations[i];
                    var otherConfig = other.configurations[i];
                    if (!config.Equals(otherConfig))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Null-aware, order-sensitive element comparison using object.Equals on the boxed values;
        /// for example [a, b] and [b, a] differ because index 0 differs.
        /// </summary>
        private bool CompareArray(System.Array arr1, System.Array arr2)
        {
            if (arr1 == null && arr2 == null)
            {
                return true;
            }

            if (arr1 == null && arr2 != null)
            {
                return false;
            }

            if (arr2 == null && arr1 != null)
            {
                return false;
            }

            if (arr1.Length != arr2.Length)
            {
                return false;
            }

            for (var i = 0; i < arr1.Length; i++)
            {
                if (!arr1.GetValue(i).Equals(arr2.GetValue(i)))
                {
                    return false;
                }
            }

            return true;
      }
    #endregion
  }
}
