/*
 * Adds a default-valued result for each configured field that has no result yet, but only when the
 * parent script processor's configuration enables CreateDefaultValues. It walks every field of
 * every field group. Multi-fields are checked through their multi-results, and single fields by
 * item name and then by export name. New results take the field's DefaultValue, or a formatted
 * zero for amount fields, and go straight into Results.Fields.
 */
using System;
using System.Windows.Forms;
using valreza.Data.ScriptDB;
using valreza.CaptureThis.Common.Recognition;
using valreza.AF.Common.Logging;
using valreza.Recognition.Attributes;

namespace valreza.Recognition.PostScriptActions
{ 
    [Serializable]
    public class CreateDefaultValues : PostScriptActionBase
    {

        public override string ToString()
        {
            return "Create default values";
        }

        public override void Process()
        {
            var parentScriptProcessor = FindParentScriptProcessor();

            // Without a parent processor or its configuration the option cannot be read, so
            // nothing is created.
            if (parentScriptProcessor == null || parentScriptProcessor.Configuration == null)
                return;

            if (parentScriptProcessor.Configuration.CreateDefaultValues == false)
                return;

            if (Results != null && FieldConfiguration != null && FieldConfiguration.FieldGroups != null)
            {
                foreach (var fg in FieldConfiguration.FieldGroups)
                {
                    if (fg != null)
                    {
                        foreach (var f in fg.Fields)
                        {
                            if (f.MultiField)
                            {
                                var result = Results.GetMultiResultsFromFields(f.ItemName);

                                if (result == null || result.Count == 0)
                                {
                                    var value = f.DefaultValue;

                                    if (f.AmountDefault)
                                    {
                                        // Zero formatted with "n" in the invariant culture gives
                                        // "0.00", so amount defaults do not depend on the
                                        // machine's culture.
                                        value = decimal.Parse("0").ToString("n", System.Globalization.CultureInfo.InvariantCulture);
                                    }

                                    // This runs only when no multi-result exists, so exactly one
                                    // default entry is added; its validity is left as created.
                                    var newResult = Results.CreateMultiRecognitionResult(value, RecognitionType.ExternalSet, null, 1, Guid.NewGuid(), 1, f.ItemName);

                                    Results.Fields.Add(newResult.ItemName, newResult);
                                }
                            }
                            else
                            {
                                // The new result is named by the export name when one is set,
                                // while the lookup below tries the item name first.
                                string name = f.ItemName;

                                if(!string.IsNullOrEmpty(f.ExportName))
                                {
                                    name = f.ExportName;
                                }

                                var ex = Results.GetResult(f.ItemName);

                                if(ex == null && !string.IsNullOrEmpty(f.ExportName))
                                {
                                    ex = _results.GetResult(f.ExportName);
                                }

                                if (ex == null)
                                {
                                    var value = f.DefaultValue;

                                    if (f.AmountDefault)
                                    {
                                        value = decimal.Parse("0").ToString("n", System.Globalization.CultureInfo.InvariantCulture);
                                    }

                                    ex = Results.CreateRecognitionResult(value, name, RecognitionType.ExternalSet, null, 1, Guid.NewGuid());

                                    // Single-field defaults are explicitly marked Valid with
                                    // source RuleApi, unlike the multi-field ones.
                                    ex.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.RuleApi);
                                    Results.Fields.Add(ex.ItemName, ex);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
