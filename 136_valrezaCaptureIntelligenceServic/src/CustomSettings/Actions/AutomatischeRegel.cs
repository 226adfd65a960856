/*
 * Builds deduction rows into a line-item table named "Abzüge" from the condition results of a
 * custom setting. Run finds or creates that table on the container and branches on RuleName.
 * "Diff. Abzug" subtracts the number parsed from CheckValue. "Abzug" subtracts zero, and adds
 * nothing when CheckValue names the field "UPE". Both branches hand off to RunSubstraction, which
 * turns each matched amount into one row and takes its label texts from RuleDescriptionFactory.
 * RuleDescriptionFactory derives those texts from whether the field is "UPE" and from substrings
 * of the source table's name; GetPossibleRules and GetPossibleValuesForDropDown supply the choices
 * that Run later reads back.
 */
using System;
using System.Collections.Generic;
using valreza.Learning.Core.IServices.CaptureIntelligence;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.Workflow.Core;
using valreza.Learning.Domain.Entities.CI;
using valreza.Translation;
using valreza.Translation.Service;
using valreza.AF.Common.Tools;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.AF.Common;
using valreza.Learning.Core.IServices;
using System.Data;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureIntelligence.Services.CustomSettings.Conditions;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using Ninject;

namespace valreza.CaptureIntelligence.Services.CustomSettings.Actions
{
    [CustomSettingAction("Automatische Regel", "", CustomSettingControlType.ManualRule)]
    public class AutomatischeRegel : CustomSettingActionBase
    {
        public override CustomSettingReaction Run(DocumentContainer container, CustomSetting customSetting, CustomSettingAction customSettingAction, InternalCustomSettingsResult internalResult)
        {
            LineItemDataTable table = null;
            // If several tables carry the name "Abzüge", the loop does not stop early, so the last
            // one found is used.
            foreach (LineItemDataTable t in container.LineItemData.Values)
            {
                if (t.TableName == "Abzüge")
                {
                    table = t;
                }
            }
            // Creates the table once with the eight columns RunSubstraction fills, and registers
            // it on the container so a later run of this action finds it instead of creating
            // another.
            if (table == null)
            {
                table = new LineItemDataTable();
                table.TableName = "Abzüge";
                table.Columns.Add("Oberkategorie");
                table.Columns.Add("Beschreibungstext");
                table.Columns.Add("Beschreibung");
                table.Columns.Add("Gruppe");
                table.Columns.Add("Abzugsberechnung");
                table.Columns.Add("Abzugsbetrag");
                table.Columns.Add("Übersichtsbezeichnung");
                table.Columns.Add("Abzugstyp");
                table.TableId = 1000;
                container.AddResult(table);
            }
            if (customSettingAction.RuleName == "Diff. Abzug")
            {
                // CheckValue is parsed with the current culture and a non-numeric value throws.
                // Example: CheckValue "50" and an amount of 320 give an Abzugsbetrag of "270".
                decimal valueToSubstract = decimal.Parse(customSettingAction.CheckValue);
                RunSubstraction(internalResult, valueToSubstract, table, "Diff. Abzug", "", "", "");
            }
            else if (customSettingAction.RuleName == "Abzug")
            {
                // Here CheckValue is a field name, matching the names GetPossibleValuesForDropDown
                // offers. A name with no field gives null, which still leads to rows being added.
                Field f = IoC_Kernel.Kernel.Instance.Get<IFieldService>().GetField(customSettingAction.CheckValue);
                if (f == null || f.Name != "UPE")
                {
                    RunSubstraction(internalResult, decimal.Zero,table,"Abzug","","","");                        
                }
            }
            // Every path, including a RuleName that matches neither branch, returns this same
            // reaction; an unmatched RuleName only guarantees that the table exists.
            CustomSettingReaction reaction = new CustomSettingReaction() { NextStep = -1, ReactionType = CustomSettingReactionType.Default };
            return (reaction);
        }

        /// <summary>
        /// Appends one row to table for each amount found in the condition results: the value minus
        /// valueToSubstract, plus description texts. A result with a DocumentField yields at most
        /// one row. A result with only FoundRows yields one row per found row and per amount field.
        /// Results with neither add nothing.
        /// </summary>
        private static void RunSubstraction(InternalCustomSettingsResult internalResult, decimal valueToSubstract, LineItemDataTable table,string abzugsTyp,string detailPrefix,string fieldName,string fieldValue)
        {
            foreach (ConditionResult r in internalResult.ConditionResults)
            {
                if (r.DocumentField != null)
                {
                    DocumentField df = r.DocumentField as DocumentField;
                    // CheckedFieldNames and CheckedFieldIsAmount are parallel lists, so the
                    // position of the field's name selects its amount flag; a field missing from
                    // the checked names adds no row.
                    int fieldIndex = r.CheckedFieldNames.IndexOf(df.FieldName);
                    if (fieldIndex > -1)
                    {
                        if (r.CheckedFieldIsAmount[fieldIndex])
                        {
                            LineItemDataRow row = new LineItemDataRow();
                            table.Rows.Add(row);
                            RuleDescriptionFactory f = new RuleDescriptionFactory();
                            // No table is passed here, so OverviewDescription becomes "Abzüge",
                            // and BottomGroup falls back to "Abzüge" only if no field is found for
                            // FieldId.
                            RuleDescription description = f.GetDescription(IoC_Kernel.Kernel.Instance.Get<IFieldService>().GetField(df.FieldId), null);
                           
                            row.AddDataCell("Oberkategorie", description.MainCategory, null);
                            row.AddDataCell("Beschreibungstext", description.TopDescription, null);
                            row.AddDataCell("Beschreibung", description.RowDetail, null);
                            row.AddDataCell("Gruppe", description.BottomGroup, null);
                            row.AddDataCell("Abzugsberechnung", detailPrefix + df.FieldName + " " + df.Text, null);
                            // The field's already converted InternalValue is used, not its text;
                            // the amount column gets the difference written as a string.
                            row.AddDataCell("Abzugsbetrag", ((decimal)df.InternalValue - valueToSubstract).ToString(), null);
                            row.AddDataCell("Übersichtsbezeichnung", description.OverviewDescription, null);
                            row.AddDataCell("Abzugstyp", abzugsTyp, null);
                        }
                    }
                }
                else if(r.FoundRows!=null)
                {
                    foreach (LineItemDataRow ldr in r.FoundRows)
                    {
                        // index tracks the position in CheckedFieldNames and advances for every
                        // name, amount or not, keeping it aligned with CheckedFieldIsAmount.
                        int index = 0;
                        foreach (string s in r.CheckedFieldNames)
                        {
                            if (r.CheckedFieldIsAmount[index])
                            {
                                LineItemDataRow row = new LineItemDataRow();
                                table.Rows.Add(row);
                                RuleDescriptionFactory f = new RuleDescriptionFactory();
                                // Passing the row's own table definition lets the table name
                                // decide OverviewDescription, and also BottomGroup when no field
                                // is found for s.
                                RuleDescription description = f.GetDescription(IoC_Kernel.Kernel.Instance.Get<IFieldService>().GetField(s), IoC_Kernel.Kernel.Instance.Get<ILineItemService>().GetTable(ldr.DataTable.TableId));
                                Field field = IoC_Kernel.Kernel.Instance.Get<IFieldService>().GetField(s);
                                row.AddDataCell("Oberkategorie", description.MainCategory, null);
                                row.AddDataCell("Beschreibungstext", description.TopDescription, null);
                                row.AddDataCell("Beschreibung", description.RowDetail, null);
                                row.AddDataCell("Gruppe", description.BottomGroup, null);
                                row.AddDataCell("Abzugsberechnung", detailPrefix + s + " " + ldr[s].Text, null);
                                // Unlike the document-field branch, the amount is converted from
                                // the cell text through IValueService using the field definition.
                                row.AddDataCell("Abzugsbetrag", ((decimal)IoC_Kernel.Kernel.Instance.Get<IValueService>().GetInternalValue(field, ldr[s].Text) - valueToSubstract).ToString(), null);
                                row.AddDataCell("Übersichtsbezeichnung", description.OverviewDescription, null);
                                row.AddDataCell("Abzugstyp", abzugsTyp, null);
                                row.AddDataCell("Row", abzugsTyp, null);
                            }
                            index++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// These two strings are exactly the RuleName values Run tests for.
        /// </summary>
        public override List<string> GetPossibleRules(CustomSettingAction currentAction, CustomSetting customSetting, valreza.Learning.Domain.Entities.Profiles.Profile profile)
        {
            return new List<string>() { "Diff. Abzug", "Abzug" };
        }
        /// <summary>
        /// Offers the names of the fields used by FieldCondition conditions of the same setting;
        /// Run's "Abzug" branch looks these names up again.
        /// </summary>
        public override List<string> GetPossibleValuesForDropDown(CustomSettingAction currentAction, CustomSetting customSetting, valreza.Learning.Domain.Entities.Profiles.Profile profile)
        {
            List<string> possiblevalues = new List<string>();
           
                IFieldService fs = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                foreach (CustomSettingCondition c in customSetting.Conditions)
                {
                    // A condition counts only if its stored TypeName equals FieldCondition's
                    // assembly-qualified name exactly.
                    if ((c.TypeName == typeof(FieldCondition).AssemblyQualifiedName))
                    {
                        // For a FieldCondition, Settings holds a numeric field id; a non-numeric
                        // value throws, and an id with no field is skipped.
                        int fieldId = int.Parse(c.Settings);
                        Field field = fs.GetField(fieldId);
                        if (field != null)
                            possiblevalues.Add(field.Name);
                    }
                }
           
            return possiblevalues;
        }

        public override string ToString()
        {
            return "Automatische Regel";
        }

        public override string GetTextForDataTable(Dictionary<int, string> fieldDisplayNames, CustomSettingAction action)
        {
            return "Automatische Regel";
        }
    }

    public class RuleDescriptionFactory
    {
        /// <summary>
        /// Every label is derived independently from the same field and table, and either argument
        /// may be null.
        /// </summary>
        public RuleDescription GetDescription(Field field,LineItemTable table)
        {
            RuleDescription rd = new RuleDescription();
            rd.MainCategory = GetMainCategoy(field,table);
            rd.OverviewDescription = GetOverviewDescription(field, table);
            rd.BottomGroup = GetBottomGroup(field,table);
            rd.TopDescription = GetTopDescription(field,table);
            return rd;
        }

        /// <summary>
        /// A non-null field wins with its own name. Otherwise the table name is searched for
        /// substrings in a fixed, case-sensitive order and the first match decides, so "Arbeit
        /// Ersatz" yields "Arbeitslohn". No table gives "Abzüge", and no match gives "Sonstiges".
        /// </summary>
        private string GetBottomGroup(Field field,LineItemTable table)
        {
            if (field != null)
            {
                return field.Name;
            }
            else
            {
                if (table == null)
                    return "Abzüge";
                else
                {
                    if (table.TableName.IndexOf("Arbeit") > -1)
                        return "Arbeitslohn";
                    else if (table.TableName.IndexOf("Ersatz") > -1)
                        return "Ersatzteile";
                    else if (table.TableName.IndexOf("Lack") > -1)
                        return "Lackmaterial";
                    else if (table.TableName.IndexOf("Neben") > -1)
                        return "Nebenkosten";
                    else
                        return "Sonstiges";

                }
            }
            
        }

        private string GetMainCategoy(Field field, LineItemTable table)
        {
            // A null field is treated like any field other than UPE, as GetBottomGroup also
            // allows null.
            if (field != null && field.Name == "UPE")
            {
                return "Ersatzteilpreise";
            }
            else
            {
                return "Sonstige Abzüge";
            }
        }

        /// <summary>
        /// Uses the same "UPE" test as GetMainCategoy, so the two texts always change together.
        /// </summary>
        private string GetTopDescription(Field field, LineItemTable table)
        {
            if (field != null && field.Name == "UPE")
            {
                return "In der Kalkulation ist ein Ersatzteilpreisaufschag enthalten. Dieser wird in Abzug gebracht";
            }
            else
            {
                return "Folgende Positionen werden in Abzug gebracht";
            }
        }

        /// <summary>
        /// Uses the same substring order as GetBottomGroup but ignores the field, so only the table
        /// decides.
        /// </summary>
        private string GetOverviewDescription(Field field, LineItemTable table)
        {
            {
                if (table == null)
                    return "Abzüge";
                else if (table.TableName.IndexOf("Arbeit") > -1)
                    return "Arbeitslohn";
                else if (table.TableName.IndexOf("Ersatz") > -1)
                    return "Ersatzteile";
                else if (table.TableName.IndexOf("Lack") > -1)
                    return "Lackmaterial";
                else if (table.TableName.IndexOf("Neben") > -1)
                    return "Nebenkosten";
                else
                    return "Sonstiges";

            }
        }
    }

    public class RuleDescription
    {
        public string MainCategory { get; set; }
        public string TopDescription { get; set; }
        public string RowDetail { get; set; }
        public string BottomGroup { get; set; }
        public string OverviewDescription { get; set; }

    }
}
