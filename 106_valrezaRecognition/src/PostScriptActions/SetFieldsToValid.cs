/*
 * Marks results Safe with source RuleApi. With a Fieldname set, only that result is marked,
 * without any check. Without one, every result is checked by the type in its field configuration.
 * Amounts must convert with GetCulture, dates must be dd.MM.yyyy and in the valid range, and bank
 * codes are only cleaned and keep their validity. Every other result, including one with no
 * configuration, is marked directly.
 */
using System;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using valreza.Data.ScriptDB;
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.Recognition.ConfigurationForms;
using valreza.Recognition.Attributes;
using valreza.CaptureThis.Common.Recognition;
using valreza.AF.Common.Recognition;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using System.Globalization;

namespace valreza.Recognition.PostScriptActions
{
    [Serializable]
    public class SetFieldsToValid : PostScriptActionBase
    {
        public override string ToString()
        {
            return "Set fields to valid";
        }

        private string fieldName;

        [SerializeToScript(null)]
        [ShowConfiguration(typeof(StringConfiguration), "", "", "Fieldname:", 0)]
        public string Fieldname
        {
            get { return fieldName; }
            set { fieldName = value; }
        }

        public override void Process()
        {
            if(_results != null)
            {
                if (string.IsNullOrEmpty(fieldName))
                {
                    FieldConfiguration fConfig = null;

                    // Results are changed in place during enumeration; no dictionary entries are
                    // added or removed.
                    foreach (var ex in _results.Fields)
                    {
                        fConfig = GetFieldConfiguration(ex.Value.ItemName);

                        if (fConfig != null && fConfig.Fieldtype == FieldType.Amount)
                        {
                            // A null conversion leaves the amount's validity as it was.
                            var convResult = ex.Value.Text.ConvertAmount(GetCulture());

                            if (convResult != null)
                            {
                                ex.Value.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.RuleApi);
                            }
                        }

                        else if (fConfig != null && fConfig.Fieldtype == FieldType.Date)
                        {
                            try
                            {
                                // A two-two-four digit text with dots passes the pattern; one with
                                // a two-digit year or another separator keeps its validity. Parse
                                // errors are swallowed with the same effect.
                                if(System.Text.RegularExpressions.Regex.IsMatch(ex.Value.Text, @"^\d{2}\.\d{2}\.\d{4}$"))
                                {
                                    DateTime date = DateTime.ParseExact(ex.Value.Text, "dd.MM.yyyy", CultureInfo.CurrentCulture);
                                    if (DateTimeMinMaxHelper.IsDateTimeInValidRange(date))
                                    {
                                        ex.Value.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.RuleApi);
                                    }
                                }
                            }
                            catch(Exception)
                            {

                            }
                           
                        }
                        else if (fConfig != null && fConfig.Fieldtype == FieldType.BankCode)
                        {
                            // Each "0E" (zero, then E) becomes "OE" (letter O, then E); the
                            // validity is not changed here.
                            ex.Value.Text = ex.Value.Text.Replace("0E", "OE");
                        }
                        else
                        { 
                            // Also reached when no field configuration exists for the item name.
                            ex.Value.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.RuleApi);
                        }
                    }
                } 
                else
                {
                    RecognitionResult result = _results.GetResult(fieldName);

                    // A missing result is ignored.
                    if(result != null)
                    {
                        result.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.RuleApi);
                    }
                }
            }
        }
    }
}
