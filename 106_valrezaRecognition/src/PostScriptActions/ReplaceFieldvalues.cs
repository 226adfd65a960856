/*
 * Replaces a field's whole text with a fixed value when that text matches one of several
 * configured old values. Initialize prepares the old values once. Process then checks each
 * FieldValueReplacement against the result named by its Fieldname, by substring or by exact match,
 * with or without case.
 */
using System;
using System.Windows.Forms;
using valreza.Data.ScriptDB;
using valreza.CaptureThis.Common.Recognition;
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.Recognition.ConfigurationForms;
using valreza.Recognition.Attributes;

namespace valreza.Recognition.PostScriptActions
{
    [Serializable]
    public class ReplaceFieldvalues: PostScriptActionBase
    {
        /// <summary>
        /// Guards the in-place uppercasing so that it happens only once per instance.
        /// </summary>
        private bool initialized = false;

        private FieldValueReplacement[] replacements;

        [SerializeToScript(null)]
        public FieldValueReplacement[] Replacements
        {
            get
            {
                return replacements;
            }

            set
            {
                replacements = value;
            }
        }

        private void Initialize()
        {
            if (initialized == false)
            {
                if (replacements != null)
                {
                    foreach (FieldValueReplacement r in replacements)
                    {
                        // For case-insensitive entries the OldValues array itself is uppercased.
                        // After the first run the configured values therefore hold uppercase text,
                        // and only the field text needs ToUpper at compare time.
                        if (!r.CaseSensitive)
                        {
                            if (r.OldValues != null)
                            {
                                for (int i = 0; i < r.OldValues.Length; i++)
                                {
                                    r.OldValues[i] = r.OldValues[i].ToUpper();
                                }
                            }
                        }
                    }
                }

                initialized = true;
            }
        }

        public override void Process()
        {
            Initialize();

            if (replacements != null)
            {
                // Entries run in order, and several entries on the same field chain, each seeing
                // the text left by the one before.
                foreach (FieldValueReplacement r in replacements)
                {
                    RecognitionResult result = GetRecognitionResult(r.Fieldname);

                    if (result != null)
                    {
                        if (r.OldValues != null)
                        {
                            string value = result.Text;
                            if (!r.CaseSensitive)
                            {
                                value = value.ToUpper();
                            }

                            // Like mode matches when an old value occurs anywhere in the text, and
                            // then the whole text is replaced, not just that part. Example: a
                            // case-insensitive old value GMBH and the text "ab GmbH" compare as AB
                            // GMBH, which contains GMBH, so the text becomes NewValue. An empty
                            // old value matches any text.
                            if (r.UseLike)
                            {
                                foreach (string s in r.OldValues)
                                {

                                    if (value.IndexOf(s) > -1)
                                    {
                                        result.Text = r.NewValue;
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                // Exact mode needs the whole text, uppercased if the entry is
                                // case-insensitive, to equal an old value; the first hit wins.
                                foreach (string s in r.OldValues)
                                {
                                    if (s == value)
                                    {
                                        result.Text = r.NewValue;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    [Serializable]
    public class FieldValueReplacement
    {
        private string fieldName;
        private string[] oldValues;
        private string newValue;
        /// <summary>
        /// Defaults: substring matching is on and case sensitivity is off.
        /// </summary>
        bool useLike = true;
        bool caseSensitive = false;

        [SerializeToScript(null)]
        [ShowConfiguration(typeof(FieldnameConfiguration), "", "", "Select the field name:", 0)]
        [Configurable(ConfigurationType.Fieldname)]
        public string Fieldname
        {
            get { return fieldName; }
            set { fieldName = value; }
        }

        [SerializeToScript(null)]
        public string[] OldValues
        {
            get { return oldValues; }
            set { oldValues = value; }
        }

        [SerializeToScript(null)]
        [ShowConfiguration(typeof(StringConfiguration), "", "", "Specify the new field value:", 1)]
        public string NewValue
        {
            get { return newValue; }
            set { newValue = value; }
        }

        [SerializeToScript(null)]
        [ShowConfiguration(typeof(BooleanConfiguration), "", "", "Use like to replace field contents", 2)]
        public bool UseLike
        {
            get { return useLike; }
            set { useLike = value; }
        }

        [SerializeToScript(null)]
        [ShowConfiguration(typeof(BooleanConfiguration), "", "", "Case sensitive", 3)]
        public bool CaseSensitive
        {
            get { return caseSensitive; }
            set { caseSensitive = value; }
        }
    }
}
