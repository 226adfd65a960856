using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.ObjectBuilder;
using valreza.Data;
using valreza.Data.Logging;
using valreza.Recognition.ResultMerger;

namespace valreza.Recognition
{
    using System.IO;
using System.Xml.Serialization;
    using valreza.AF.Common.Attributes;
    using valreza.AF.Common.Recognition;

    /// <summary>
    /// Field configuration set
    /// </summary>
    [Serializable]
    public class FieldConfigurationSet : ICloneable, IEquatable<FieldConfigurationSet>
    {
        /// <summary>
        /// The Structure
        /// </summary>
        private FieldgroupConfiguration[] fieldGroups;

        /// <summary>
        /// Merge Fields
        /// </summary>
        /// <param name="myFilename">The my filename</param>
        /// <param name="theirFilename">The their filename</param>
        public static bool Merge(string myFilename, string theirFilename)
        {
            // Merges the second file into the first. Groups and fields are matched by ItemName.
            // Matched entries take some settings from the second file, and unmatched entries are
            // added. The result is written back to the first file.
            FieldConfigurationSet filesetMy = Load(myFilename);
            FieldConfigurationSet filesetTheir = Load(theirFilename);
            // If either file is missing, nothing is changed or saved, and false is returned.
            if (filesetTheir != null && filesetMy != null)
            {
                if (filesetTheir.FieldGroups != null)
                {
                    foreach (FieldgroupConfiguration g in filesetTheir.FieldGroups)
                    {
                        // Only the first of my groups with this name is updated. A group that
                        // exists only in the second file is appended as the same instance.
                        FieldgroupConfiguration myGroup = filesetMy.GetGroup(g.ItemName);
                        if (myGroup != null)
                        {
                            // The group doc types are assigned before the field loop. The group
                            // setter pushes them onto all of my fields, and then each matched
                            // field is overwritten with its own value from the second file.
                            myGroup.ExportForDoctypes = g.ExportForDoctypes;
                            myGroup.PriorizedDoctypes = g.PriorizedDoctypes;
                            // Search for the fields
                            foreach (FieldConfiguration f in g.Fields ?? Enumerable.Empty<FieldConfiguration>())
                            {
                                // A matched field takes only post correction, amount default,
                                // merge types, export and prioritized doc types, and field type.
                                // Names, flags and default value stay as in my file.
                                FieldConfiguration myField = myGroup[f.ItemName];
                                if (myField != null)
                                {
                                    // The field post correction
                                    myField.PostCorrection = f.PostCorrection;
                                    myField.AmountDefault = f.AmountDefault;
                                    myField.Mergetypes = f.Mergetypes;
                                    myField.ExportForDoctypes = f.ExportForDoctypes;
                                    myField.Fieldtype = f.Fieldtype;
                                    myField.PriorizedDoctypes = f.PriorizedDoctypes;
                                }
                                else
                                {
                                    // Add the field
                                    myGroup.AddField(f);
                                }
                            }
                        }
                        else
                        {
                            // Add the group
                            filesetMy.AddGroup(g);
                        }
                    }
                }
                // Only the first file is written. The second file is left unchanged.
                filesetMy.Save(myFilename);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Lädt die Fieldconfiguration von der Datei Filename
        /// </summary>
        /// <param name="fileName">Dateipfad</param>
        /// <returns>Fieldconfiguration</returns>
        public static FieldConfigurationSet Load(string fileName)
        {
            // Returns null when the file does not exist. Callers check for null before using the
            // set.
            if (File.Exists(fileName))
            {
                return ObjectBuilderBaseFactory.BuildUp<FieldConfigurationSet>(fileName, "Valreza.Configuration/Property");
            }

            return null;
        }

        /// <summary>
        /// Returns a field configuration out of a bunch of field files
        /// </summary>
        /// <param name="scriptPath">The script path</param>
        /// <param name="fieldFiles">The field files</param>
        /// <returns>The Field configuration</returns>
        public static FieldConfigurationSet GetFieldConfiguration(string scriptPath, List<string> fieldFiles)
        {
            FieldConfigurationSet set = null;
            // Search over all field files
            foreach (var fieldFile in fieldFiles)
            {
                // The ".fields" extension is appended to each name before the path is resolved
                // against scriptPath. For example, "invoice" becomes "invoice.fields".
                string filename = (fieldFile + ".fields").GetFilenameWithDirectory(scriptPath);
                if (File.Exists(filename))
                {
                    FieldConfigurationSet set2 = Load(filename);
                    // The first existing file becomes the base set. Each later file only
                    // contributes fields whose names are not yet present, so earlier files win on
                    // name clashes.
                    if (set != null)
                    {
                        set.Join(set2);
                    }
                    else
                    {
                        set = set2;
                    }
                }
            }

            // Returns null when none of the files exists or the list is empty.
            return set;
        }

        /// <summary>
        /// Speichert die Fieldconfiguration als Datei Paht
        /// </summary>
        /// <param name="path">Der Dateipfad</param>
        public void Save(string path)
        {
            // An existing file is deleted before serialization starts. If serialization then
            // fails, the previous file is not restored.
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            ObjectSerializer.Serialize(path, "Valreza.Configuration", "Fields", this);
        }

        /// <summary>
        /// Gets child field configuration
        /// </summary>
        /// <param name="fieldName">Name of field</param>
        /// <returns>Field configuration</returns>
        public FieldConfiguration this[string fieldName]
        {
            get
            {
                if (fieldGroups == null) return null;
                // Groups are searched in array order and fields in group order. The first field
                // with a matching name wins, and null means no match.
                var group = from v in fieldGroups
                            where v.Fields != null
                            from x in v.Fields
                            where x.ItemName == fieldName
                            select x;
                return group != null && group.Any() ? group.ElementAt(0) : null;
            }
        }

        #region SerializiertePropperties
        /// <summary>
        /// Setting if the default Settings has to be created if load or save the file
        /// </summary>
        private bool createDefaultValues = false;

        /// <summary>
        /// Setting if the default values where created on Load or Save
        /// </summary>
        public bool CreateDefaultValues
        {
            get { return createDefaultValues; }
            set { createDefaultValues = value; }
        }

        /// <summary>
        /// Gets or sets the Field Groups
        /// </summary>
        [SerializeToScript(null)]
        public FieldgroupConfiguration[] FieldGroups
        {
            get { return fieldGroups; }
            set { fieldGroups = value; }
        }
        #endregion SerializiertePropperties

        /// <summary>
        /// Adds a single group
        /// </summary>
        /// <param name="group">The Configuration</param>
        public void AddGroup(FieldgroupConfiguration group)
        {
            // No name check is made here, so two groups with the same ItemName can exist. GetGroup
            // then returns only the first one.
            if (fieldGroups == null)
            {
                fieldGroups = new FieldgroupConfiguration[1];
                fieldGroups[0] = group;
            }
            else
            {
                List<FieldgroupConfiguration> groupList = fieldGroups.ToList();
                groupList.Add(group);
                fieldGroups = groupList.ToArray();
            }
        }

        /// <summary>
        /// Adds a field group
        /// </summary>
        /// <param name="groupName">Group name</param>
        /// <returns>Addes group</returns>
        public FieldgroupConfiguration AddGroup(string groupName)
        {
            // This overload reads fieldGroups.Length directly and needs a non-null array. The
            // AddField overloads create an empty array first for that reason.
            FieldgroupConfiguration newFieldGroup = new FieldgroupConfiguration();
            newFieldGroup.FieldsRelated = false;
            newFieldGroup.ForceOnePage = false;
            newFieldGroup.ItemName = groupName;

            // Merge all in one array, first fieldgroup always default group
            FieldgroupConfiguration[] configurations = new FieldgroupConfiguration[this.fieldGroups.Length + 1];
            int index = 0;
            foreach (FieldgroupConfiguration fieldGroup in fieldGroups)
            {
                configurations[index] = this.fieldGroups[index];
                index++;
            }

            configurations[this.fieldGroups.Length] = newFieldGroup;

            // Assign created configurations
            fieldGroups = configurations;

            return newFieldGroup;
        }

        /// <summary>
        /// Add a field to the default field group
        /// </summary>
        /// <param name="field">Field configuration</param>
        /// <param name="groupName">Group name</param>
        public void AddField(FieldConfiguration field, string groupName)
        {
            if (fieldGroups == null)
            {
                // An empty array instead of null lets AddGroup(string) read Length.
                fieldGroups = new FieldgroupConfiguration[] { };
            }
            // The target group name is groupName plus "_Fields". For example, "Cado" selects or
            // creates the group "Cado_Fields".
            var fieldGroup = fieldGroups.FirstOrDefault(c => c.ItemName == groupName + "_Fields");
            if (fieldGroup != null)
            {
                fieldGroup.AddField(field);
            }
            else
            {
                fieldGroup = AddGroup(groupName + "_Fields");
                fieldGroup.AddField(field);
            }
        }

        /// <summary>
        /// Add a field to the default field group
        /// </summary>
        /// <param name="fieldName">Field name</param>
        /// <param name="type">Field type</param>
        public void AddField(string fieldName, FieldType type)
        {
            // Fields added without a group name go to the group "Cado_Fields".
            AddField(fieldName, type, "Cado");
        }
        
        /// <summary>
        /// Add a field to the default field group
        /// </summary>
        /// <param name="fieldName">Field name</param>
        /// <param name="type">Field type</param>
        /// <param name="groupName">The group name</param>
        public void AddField(string fieldName, FieldType type, string groupName)
        {
            // If a field with this name exists in any group, nothing is added, even when its type
            // differs.
            if (!ContainsField(fieldName))
            {
                FieldConfiguration config = new FieldConfiguration();
                // New fields try FirstValid first and then FirstResult.
                config.Mergetypes = new MergeType[] { MergeType.FirstValid, MergeType.FirstResult };
                config.ItemName = fieldName;

                if (fieldGroups == null)
                {
                    fieldGroups = new FieldgroupConfiguration[] { };
                }
                var fieldGroup = fieldGroups.FirstOrDefault(c => c.ItemName == groupName + "_Fields");
                if (fieldGroup != null)
                {
                    fieldGroup.AddField(config, type);
                }
                else
                {
                    fieldGroup = AddGroup(groupName + "_Fields");
                    fieldGroup.AddField(config, type);
                }
            }
        }

        /// <summary>
        /// Checks if a field is member of this group
        /// </summary>
        /// <param name="fieldName">Field name</param>
        /// <returns>True if member</returns>
        public bool ContainsField(string fieldName)
        {
            if (fieldGroups != null)
            {
                foreach (FieldgroupConfiguration group in fieldGroups)
                {
                    if (group.Fields != null)
                    {
                        foreach (FieldConfiguration f in group.Fields)
                        {
                            if (f.ItemName == fieldName)
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the specified group
        /// </summary>
        /// <param name="groupName">Name of group</param>
        /// <returns>Null or group</returns>
        public FieldgroupConfiguration GetGroup(string groupName)
        {
            if (fieldGroups != null)
            {
                return fieldGroups.FirstOrDefault(c => c.ItemName == groupName);
            }
            return null;
        }

        /// <summary>
        /// Removed all existing fields configured in the fields file
        /// </summary>
        public void Clear()
        {
            // After Clear, GetFields returns an empty list and the indexer returns null. The next
            // AddField creates the array again.
            fieldGroups = null;
        }

        /// <summary>
        /// Gets all field configurations
        /// </summary>
        /// <returns>A list of field configurations</returns>
        public List<FieldConfiguration> GetFields()
        {
            List<FieldConfiguration> result = new List<FieldConfiguration>();
            if (fieldGroups != null)
            {
                foreach (FieldgroupConfiguration group in fieldGroups)
                {
                    if (group.Fields != null)
                    {
                        foreach (FieldConfiguration field in group.Fields)
                        {
                            // Fields with a null or empty ItemName are skipped here and in
                            // GetLoggingFields.
                            if (!string.IsNullOrEmpty(field.ItemName))
                            {
                                result.Add(field);
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the logging fields
        /// </summary>
        /// <returns>Logging field list</returns>
        public List<Field> GetLoggingFields()
        {
            List<Field> result = new List<Field>();
            if (fieldGroups != null)
            {
                foreach (FieldgroupConfiguration group in fieldGroups)
                {
                    if (group.Fields != null)
                    {
                        foreach (FieldConfiguration field in group.Fields)
                        {
                            if (!string.IsNullOrEmpty(field.ItemName))
                            {
                                Field f = new Field();
                                f.Fieldname = field.ItemName;
                                f.MultiField = field.MultiField;
                                result.Add(f);
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Joins the given set to this one
        /// </summary>
        /// <param name="set">The Field Configruation Set to join</param>
        public void Join(FieldConfigurationSet set)
        {
            if (set != null)
            {
                if (set.FieldGroups != null)
                {
                    foreach (FieldgroupConfiguration g in set.fieldGroups)
                    {
                        if (g.Fields != null)
                        {
                            // This keeps only the fields whose name is in none of this set's
                            // groups. The query is lazy and is evaluated against fieldGroups
                            // before the next group is appended below.
                            IEnumerable<FieldConfiguration> fields = g.Fields.Where(v => fieldGroups.Where(c => c.ContainsField(v.ItemName)).Count() == 0);

                            // Found new Fields
                            if (fields.Any())
                            {
                                // The clone carries over the source group's settings. Its fields
                                // are then replaced by the source's own field instances, so both
                                // sets share those objects.
                                FieldgroupConfiguration newGroup = (FieldgroupConfiguration)g.Clone();
                                newGroup.Fields = fields.ToArray();
                                // The new group is appended, so later source groups see its names.
                                // A field name that occurs in two source groups is added only
                                // once.
                                List<FieldgroupConfiguration> newGroups = fieldGroups.ToList();
                                newGroups.Add(newGroup);
                                fieldGroups = newGroups.ToArray();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clones the FieldConfigurationSet
        /// </summary>
        /// <returns>FieldConfigurationSet</returns>
        public object Clone()
        {
            FieldConfigurationSet set = new FieldConfigurationSet();
            if (fieldGroups != null)
            {
                set.fieldGroups = new FieldgroupConfiguration[fieldGroups.Length];
                for (int i = 0; i < fieldGroups.Length; i++)
                {
                    // Groups are deep-cloned through FieldgroupConfiguration.Clone.
                    set.fieldGroups[i] = (FieldgroupConfiguration)fieldGroups[i].Clone();
                }
            }
            return set;
        }

        /// <summary>
        /// Checks if the other set is the same as this
        /// </summary>
        /// <param name="other">The other set</param>
        /// <returns>Returns yes if the equal</returns>
        public bool Equals(FieldConfigurationSet other)
        {
            if (this == null && other == null) return true;
            if (this == null) return false;
            if (other == null) return false;
            // Groups are compared by position, so reordering the groups makes the sets unequal.
            if (!CreateDefaultValues.Equals(other.CreateDefaultValues)) return false;
            if (FieldGroups == null && other.FieldGroups != null) return false;
            if (FieldGroups != null && other.FieldGroups == null) return false;
            if (FieldGroups != null)
            {
                if (FieldGroups.Length != other.FieldGroups.Length) return false;
                for (int i = 0; i < FieldGroups.Length; i++)
                {
                    if (!FieldGroups[i].Equals(other.FieldGroups[i])) return false;
                }
            }
            return true;
        }
    }
}
