/*
 * Post-script step that marks invalid results of the configured fields by appending " Not Valid"
 * to their names. It does this in the document-level results and in each page's results.
 */
using valreza.AF.Common.Attributes;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.Attributes;
using valreza.Recognition.PostScriptActions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Recognition.Recognition.PostScriptActions
{
    public class RenameNotValidFields : PostScriptActionBase
    {
        private string[] fields;

        public override string ToString()
        {
            return "Rename not valid fields";
        }

        [SerializeToScript()]
        [Configurable(ConfigurationType.Fieldname)]
        public string[] Fields
        {
            get { return fields; }
            set { fields = value; }
        }

        public override void Process()
        {
            // Nothing happens when no fields are configured. A field with no document-level
            // result, or a valid one, is left alone on every page too.
            if(Fields!=null)
            {
                foreach(var field in Fields)
                {
                    var result = Results.GetResult(field);
                    if(result!=null)
                    {
                        if (!result.Valid)
                        {
                            Results.RenameResult(result.ItemName, result.ItemName + " Not Valid");
                            result.OriginalName = result.ItemName;

                            // Page entries are keyed by name, so each one is removed and re-added
                            // under its new name. The Contains check keeps the suffix from being
                            // appended twice.
                            foreach (var p in Results.PageResults)
                            {
                                if (p.Value.ContainsKey(field) && !p.Value[field].Valid)
                                {
                                    var r = p.Value[field];
                                    if (!r.ItemName.Contains("Not Valid"))
                                    {
                                        r.ItemName = r.ItemName + " Not Valid";
                                        r.OriginalName = r.ItemName;
                                    }

                                    p.Value.Remove(field);
                                    p.Value.Add(r.ItemName, r);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
