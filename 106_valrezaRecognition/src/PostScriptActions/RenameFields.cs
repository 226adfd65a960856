/*
 * Renames results by applying configured old-name/new-name pairs through RenameMergedResult. Each
 * OldFieldNewField holds one pair, chosen through field-name configuration forms, and shows itself
 * as "Rename 'old' to 'new'".
 */
using System;
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Extensions;
using valreza.Recognition.ConfigurationForms;
using valreza.Data.ScriptDB;

namespace valreza.Recognition.PostScriptActions
{
    [Serializable]
    public class RenameFields : PostScriptActionBase
    {
        /// <summary>
        /// Serialized into the script; null means no renames are done.
        /// </summary>
        private OldFieldNewField[] oldFieldNewField;

        [SerializeToScript(null)]
        public OldFieldNewField[] OldFieldNewField
        {
            get { return oldFieldNewField; }
            set { oldFieldNewField = value; }
        }

        public override string ToString()
        {
            return "Rename Fields";
        }

        public override void Process()
        {
            // Nothing happens when no pairs are configured or there are no results.
            if(oldFieldNewField != null && _results != null)
            {
                // Pairs are applied in array order, so a later pair sees the names left by earlier
                // ones.
                foreach(var ofnf in oldFieldNewField)
                {
                    _results.RenameMergedResult(ofnf.OldField, ofnf.NewField);
                }
            }
        }
    }

    [Serializable]
    public class OldFieldNewField
    {
        private string oldField;
        private string newField;

        public override string ToString()
        {
            return "Rename '" + oldField + "' to '" + newField + "'";
        }

        [SerializeToScript(null)]
        [ShowConfiguration(typeof(FieldnameConfiguration), "", "", "Please select the old field name:", 0)]
        public string OldField
        {
            get
            {
                return oldField;
            }

            set
            {
                oldField = value;
            }
        }

        [SerializeToScript(null)]
        [ShowConfiguration(typeof(FieldnameConfiguration), "", "", "Please select the new field name:", 1)]
        public string NewField
        {
            get
            {
                return newField;
            }

            set
            {
                newField = value;
            }
        }
    }
}
