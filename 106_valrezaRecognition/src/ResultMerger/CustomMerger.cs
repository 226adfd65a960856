/*
 * Merges per-page recognition results into one result per configured field, fills the Zip, City,
 * Name and Street _Fahrzeughalter fields, and then post-corrects the merged values. MergeResults
 * walks the field groups. Fields in unrelated groups, or in any group that contains DocType, are
 * merged one at a time, with special cases for Lackart, DocType and fields copied from another
 * field. All other groups are merged as a whole. It then calls MergeFahrzeughalter and
 * RunPostActions in that order, so text corrections, amount handling and date checks run on the
 * merged values. Both helpers read Results.PageResults, which maps a page key to that page's
 * results keyed by item name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.CaptureThis.Common.Recognition;
using valreza.AF.Common.Recognition;

namespace valreza.Recognition.ResultMerger
{
    [Serializable]
    public class CustomMerger : ResultMergerBase
    {
        #region Public Methods

        public override string ToString()
        {
            // Display name of this merger.
            return "Custom Merger";
        }

        public override object Clone()
        {
            // Builds a fresh instance instead of copying this one's properties, so a clone starts
            // without the current Results or configuration.
            return new CustomMerger();
        }

        /// <summary>
        /// Nachbehandlung der Mergeergebnisse als zusätzliches Ergebnisobjekt
        /// </summary>
        public void RunPostActions()
        {
            // Returns without doing anything unless there are results and a configuration with
            // field groups to correct.
            if (Results != null && FieldConfigurationSet != null && FieldConfigurationSet.FieldGroups != null)
            {
                foreach (FieldgroupConfiguration fieldGroup in FieldConfigurationSet.FieldGroups)
                {
                    if (fieldGroup != null)
                    {
                        // Clears the doctype export filter on every group and field it visits. Any
                        // later merge over the same FieldConfigurationSet therefore sees null
                        // ExportForDoctypes.
                        fieldGroup.ExportForDoctypes = null;

                        foreach (FieldConfiguration field in fieldGroup.Fields)
                        {
                            field.ExportForDoctypes = null;

                            if (field.MultiField)
                            {
                                // Multi-fields hold several results under one item name, so each
                                // result is handled on its own.
                                List<RecognitionResult> results = Results.GetMultiResultsFromFields(field.ItemName);

                                if (results != null && results.Count > 0)
                                {
                                    if (field.postCorrection != null)
                                    {
                                        foreach (RecognitionResult result in results)
                                        {
                                            // Manually adopted values keep their text. Every other
                                            // state gets the field's post-correction.
                                            if (result.Validity.State != ValidityState.ManuallyAdopted)
                                            {
                                                result.Text = field.postCorrection.Correct(result.Text);
                                            }

                                            if (field.Fieldtype == FieldType.Amount)
                                            {
                                                // Amount results are normalised with the document's
                                                // Lcid and the merger configuration.
                                                StandardMerger.CorrectAmount(result, Results.Lcid, Configuration);
                                            }                                            
                                        }
                                    }

                                    foreach (RecognitionResult result in results)
                                    {
                                        if (field.Fieldtype == FieldType.Amount)
                                        {
                                            StandardMerger.CorrectAmount(result, Results.Lcid, Configuration);
                                        }

                                        // Every result of the field goes through the date check,
                                        // which receives the field type.
                                        StandardMerger.CheckDate(result, field.Fieldtype, Configuration);
                                    }
                                }
                            }
                            else
                            {
                                // Single field: looks up the merged result by item name first.
                                RecognitionResult result = Results.GetResult(field.ItemName);

                                // Only states that come before ManuallyAdopted in the enum are
                                // corrected. ManuallyAdopted and any later state are left as they
                                // are.
                                if (result != null && (int)result.Validity.State < (int)ValidityState.ManuallyAdopted)
                                {
                                    if (field.postCorrection != null)
                                    {
                                        result.Text = field.postCorrection.Correct(result.Text);
                                    }
                                }
                                else if (result == null && !string.IsNullOrEmpty(field.ExportName))
                                {
                                    // If nothing is stored under the item name, falls back to the
                                    // export name. The same state rule applies to that result.
                                    result = Results.GetResult(field.ExportName);

                                    if (result != null && (int)result.Validity.State < (int)ValidityState.ManuallyAdopted)
                                    {
                                        if (field.postCorrection != null)
                                        {
                                            result.Text = field.postCorrection.Correct(result.Text);
                                        }
                                    }
                                }

                                // The amount step needs a found result. The date check below is
                                // reached even when both lookups failed.
                                if (result != null)
                                {
                                    if (field.Fieldtype == FieldType.Amount)
                                    {
                                        StandardMerger.CorrectAmount(result, Results.Lcid, Configuration);
                                    }
                                }

                                StandardMerger.CheckDate(result, field.Fieldtype, Configuration);
                            }
                        }
                    }
                }
            }
        }

        public override void MergeResults()
        {
            // Merging needs results, a configuration with field groups, and at least one page
            // result. If any is missing, only the two steps after the loop run.
            if (Results != null && FieldConfigurationSet != null && FieldConfigurationSet.FieldGroups != null && Results.PageResults.Count > 0)
            {
                foreach (FieldgroupConfiguration fieldGroup in FieldConfigurationSet.FieldGroups)
                {
                    // Unrelated groups, and any group holding DocType, merge each field
                    // independently. Related groups go to the else branch and are merged together.
                    if (!fieldGroup.FieldsRelated || fieldGroup.ContainsField("DocType"))
                    {
                        foreach (FieldConfiguration field in fieldGroup.Fields)
                        {
                            // At most one of these is set per field. A single result wins over a
                            // multi-result array when both are added below.
                            RecognitionResult result = null;
                            RecognitionResult[] results = null;

                            if (field.ItemName == "Lackart")
                            {
                                // Lackart first tries its own page scan. If that finds nothing, it
                                // uses the normal merge.
                                result = MergeLackart();

                                if (result == null)
                                {
                                    result = GetRecognitionResult(field.Mergetypes, field.ItemName, field.ExportForDoctypes, field.PriorizedDoctypes);
                                }
                            }                            
                            else if (field.ItemName == "DocType")
                            {
                                IEnumerable<string> preferedDoctypes = null;

                                if (Results.Configuration != null)
                                {
                                    // With a PreferDoctype list configured, the DocType comes from
                                    // a page whose DocType text matches an entry in that list,
                                    // checked in list order. Without such a list, the normal merge
                                    // is used.
                                    preferedDoctypes = Results.Configuration["PreferDoctype"];
                                }

                                if (preferedDoctypes != null && preferedDoctypes.Count() > 0)
                                {
                                    int mergePage = 0;

                                    Dictionary<int, string> doctypesInPages = new Dictionary<int, string>();

                                    foreach (var pageResult in Results.PageResults)
                                    {
                                        if (pageResult.Value.ContainsKey("DocType"))
                                        {
                                            // Page keys in PageResults are unique, so each page
                                            // adds at most one entry.
                                            doctypesInPages.Add(pageResult.Key, pageResult.Value["DocType"].Text);
                                        }
                                    }

                                    foreach (string doctype in preferedDoctypes)
                                    {
                                        if (doctypesInPages.ContainsValue(doctype))
                                        {
                                            // The first preferred doctype present on any page
                                            // wins. Example: preferred A then B, pages {1: B, 2:
                                            // A}; A is found first, so mergePage is 2.
                                            mergePage = doctypesInPages.Where(c => c.Value == doctype).ElementAt(0).Key;
                                            break;
                                        }
                                    }

                                    // Zero serves as the no-match value. If no preferred doctype
                                    // appears, result stays null and nothing is added for DocType.
                                    if (mergePage != 0)
                                    {
                                        result = Results.PageResults[mergePage]["DocType"];
                                    }
                                }
                                else
                                {
                                    //Normal DocType
                                    result = GetRecognitionResult(field.Mergetypes, field.ItemName, field.ExportForDoctypes, field.PriorizedDoctypes);
                                }
                            }
                            else if (field.MultiField)
                            {
                                //AddTo MultiField
                                results = GetMultiRecognitionResults(field.Mergetypes, field.ItemName, field.ExportForDoctypes, field.PriorizedDoctypes);
                            }
                            else
                            {
                                //Normal Field
                                if (!string.IsNullOrEmpty(field.GetFromField) && ClassificationResult != null)
                                {
                                    // GetFromField takes its value from another configured field.
                                    // This path is used only when a classification result exists.
                                    result = GetRecognitionResult(field.Mergetypes, field.GetFromField, field.ExportForDoctypes, field.PriorizedDoctypes);

                                    if (result != null)
                                    {
                                        // The item name is changed on the clone, not on the result
                                        // returned by the lookup, and is then set to this field's
                                        // name.
                                        result = (RecognitionResult)result.Clone();
                                        result.ItemName = field.ItemName;
                                    }
                                }
                                else
                                {
                                    result = GetRecognitionResult(field.Mergetypes, field.ItemName, field.ExportForDoctypes, field.PriorizedDoctypes);
                                }
                            }

                            if (result != null)
                            {
                                AddToResults(result, field);
                            }
                            else if (results != null)
                            {
                                AddToResults(results, fieldGroup);
                            }
                        }
                    }
                    else
                    {
                        // Related group: the distinct item names of its fields are merged as one
                        // unit, optionally restricted to a single page with ForceOnePage.
                        string[] extractFieldItemNames = fieldGroup.Fields.Select(c => c.ItemName).Distinct().ToArray();

                        RecognitionResult[] results = null;

                        if (fieldGroup.MultiField)
                        {
                            results = GetMultiRecognitionResults(fieldGroup.Mergetypes, extractFieldItemNames, fieldGroup.ForceOnePage, fieldGroup.ExportForDoctypes, fieldGroup.PriorizedDoctypes);
                        }
                        else
                        {
                            results = GetRecognitionResult(fieldGroup.Mergetypes, extractFieldItemNames, fieldGroup.ForceOnePage, fieldGroup.ExportForDoctypes, fieldGroup.PriorizedDoctypes);
                        }

                        if (results != null)
                        {
                            AddToResults(results, fieldGroup);
                        }
                    }
                }
            }

            // These run even when the merge guard above failed. RunPostActions checks its own
            // preconditions.
            MergeFahrzeughalter();

            RunPostActions();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns the Lackart result of the first page, in PageResults enumeration order, whose
        /// text is not "Unbekannt". Returns null if every page lacks one or has that text.
        /// </summary>
        private RecognitionResult MergeLackart()
        {
            //Taking first match where is not "Unbekannt"
            foreach (KeyValuePair<int, Dictionary<string, RecognitionResult>> pageResult in Results.PageResults) 
            {
                if (pageResult.Value.ContainsKey("Lackart"))
                {
                    RecognitionResult res = pageResult.Value["Lackart"];

                    if (res != null && res.Text != "Unbekannt")
                    {
                        return res;
                    }
                }
            }

            return null;
        }

        private void MergeFahrzeughalter()
        {
            try
            {
                // Collects each page's result for each source zip field, in PageResults
                // enumeration order.
                List<RecognitionResult> zipHalterDATResults = new List<RecognitionResult>();
                List<RecognitionResult> zipHalterAudatexResults = new List<RecognitionResult>();
                List<RecognitionResult> recZipCodeResults = new List<RecognitionResult>();
                List<RecognitionResult> zipAnspruchstellerResults = new List<RecognitionResult>();

                string zipHalterDATName = "Zip_Halter_DAT";
                string cityHalterDATName = "City_Halter_DAT";

                string zipHandlerAudatexName = "Zip_Halter_Audatex";
                string cityHalterAudatexName = "City_Halter_Audatex";

                string zipRecName = "RecZipCode";

                string zipAnspruchstellerName = "Zip_Anspruchsteller";
                string cityAnspruchstellerName = "City_Anspruchsteller";


                // Groups the Halter and Anspruchsteller zip results by their text. Example: zip
                // 12345 on a DAT page and again on an Anspruchsteller page gives one key with two
                // results.
                Dictionary<string, List<RecognitionResult>> pageGroups = new Dictionary<string, List<RecognitionResult>>();
                
                foreach (KeyValuePair<int, Dictionary<string, RecognitionResult>> pageResult in Results.PageResults)
                {
                    if (pageResult.Value.ContainsKey(zipHalterDATName))
                    {
                        RecognitionResult zh = pageResult.Value[zipHalterDATName];
                        zipHalterDATResults.Add(zh);

                        if (!pageGroups.ContainsKey(zh.Text))
                            pageGroups.Add(zh.Text, new List<RecognitionResult>());

                        pageGroups[zh.Text].Add(zh);
                    }

                    if (pageResult.Value.ContainsKey(zipHandlerAudatexName))
                    {
                        RecognitionResult zh = pageResult.Value[zipHandlerAudatexName];
                        zipHalterAudatexResults.Add(zh);

                        if (!pageGroups.ContainsKey(zh.Text))
                            pageGroups.Add(zh.Text, new List<RecognitionResult>());

                        pageGroups[zh.Text].Add(zh);
                    }

                    if (pageResult.Value.ContainsKey(zipRecName))
                    {
                        recZipCodeResults.Add(pageResult.Value[zipRecName]);
                    }

                    if (pageResult.Value.ContainsKey(zipAnspruchstellerName))
                    {
                        RecognitionResult zh = pageResult.Value[zipAnspruchstellerName];
                        zipAnspruchstellerResults.Add(zh);

                        if (!pageGroups.ContainsKey(zh.Text))
                            pageGroups.Add(zh.Text, new List<RecognitionResult>());

                        pageGroups[zh.Text].Add(zh);
                    }
                }

                // Source priority is Audatex, then DAT, then Anspruchsteller. Only the first
                // collected zip of the chosen source is used.
                if (zipHalterAudatexResults.Any())
                {
                    RecognitionResult zipHalterAudatexResult = zipHalterAudatexResults.FirstOrDefault();
                    // City, name and street are read from the same page as the chosen zip. Their
                    // names come from the city name: City_Halter_Audatex becomes
                    // Name_Halter_Audatex and Street_Halter_Audatex.
                    RecognitionResult cityHalterAudatexResult = GetRecognitionResult(cityHalterAudatexName, zipHalterAudatexResult.Page);
                    RecognitionResult nameHalterAudatexResult = GetRecognitionResult(cityHalterAudatexName.Replace("City", "Name"), zipHalterAudatexResult.Page);
                    RecognitionResult streetHalterAudatexResult = GetRecognitionResult(cityHalterAudatexName.Replace("City", "Street"), zipHalterAudatexResult.Page);


                    // The source values are stored under the common _Fahrzeughalter item names.
                    AddToResults(zipHalterAudatexResult, "Zip_Fahrzeughalter");
                    AddToResults(cityHalterAudatexResult, "City_Fahrzeughalter");
                    AddToResults(nameHalterAudatexResult, "Name_Fahrzeughalter");
                    AddToResults(streetHalterAudatexResult, "Street_Fahrzeughalter");
                }
                else if (zipHalterDATResults.Any())
                {
                    RecognitionResult zipHalterDATResult = zipHalterDATResults.FirstOrDefault();
                    // Same lookup as the Audatex branch, using the DAT field names and the page of
                    // the first DAT zip.
                    RecognitionResult cityHalterDATResult = GetRecognitionResult(cityHalterDATName, zipHalterDATResult.Page);
                    RecognitionResult nameHalterDATResult = GetRecognitionResult(cityHalterDATName.Replace("City", "Name"), zipHalterDATResult.Page);
                    RecognitionResult streetHalterDATResult = GetRecognitionResult(cityHalterDATName.Replace("City", "Street"), zipHalterDATResult.Page);

                    AddToResults(zipHalterDATResult, "Zip_Fahrzeughalter");
                    AddToResults(cityHalterDATResult, "City_Fahrzeughalter");
                    AddToResults(nameHalterDATResult, "Name_Fahrzeughalter");
                    AddToResults(streetHalterDATResult, "Street_Fahrzeughalter");
                }
                else if (zipAnspruchstellerResults.Any())
                {
                    RecognitionResult zipAnspruchstellerResult = zipAnspruchstellerResults.FirstOrDefault();
                    // Same lookup again, using the Anspruchsteller field names and the page of the
                    // first Anspruchsteller zip.
                    RecognitionResult cityAnspruchstellerResult = GetRecognitionResult(cityAnspruchstellerName, zipAnspruchstellerResult.Page);
                    RecognitionResult nameAnspruchstellerResult = GetRecognitionResult(cityAnspruchstellerName.Replace("City", "Name"), zipAnspruchstellerResult.Page);
                    RecognitionResult streetAnspruchstellerResult = GetRecognitionResult(cityAnspruchstellerName.Replace("City", "Street"), zipAnspruchstellerResult.Page);

                    AddToResults(zipAnspruchstellerResult, "Zip_Fahrzeughalter");
                    AddToResults(cityAnspruchstellerResult, "City_Fahrzeughalter");
                    AddToResults(nameAnspruchstellerResult, "Name_Fahrzeughalter");
                    AddToResults(streetAnspruchstellerResult, "Street_Fahrzeughalter");
                }
                else if (pageGroups.Any())
                {
                    var pageGroup = pageGroups.OrderByDescending(c => c.Value.Count).ElementAt(0);
                }
            }
            catch (Exception)
            {

            }


        }

        #endregion
    }
}
