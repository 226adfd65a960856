/*
 * Checks a line-item column against a document amount field by summing the column's cell values,
 * with discount-style rows counted as negative, and comparing the sum to the field's parsed amount
 * within a tolerance. Validate(table, classBase) stores the service, finds the column by
 * ColumnName and the field result by Fieldname, then goes through CheckAmount. CheckAmount tries
 * the cell texts as read, then with a repair pass that inserts a decimal comma. On a match every
 * cell in the column is marked Safe with an internal source.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;

namespace valreza.CaptureIntelligence.Services.Validations
{
    [Serializable]
    public class ColumnAmountValidator
    {
        private string field = null;
        private string grossField = null;
        private string columnName = null;
        /// <summary>
        /// Set by each Validate(table, classBase) call; GetBestResult reads it, so it needs that
        /// call first.
        /// </summary>
        private CiClassBaseService classBase = null;

        public override string ToString()
        {
            return "Validate column amounts";
        }

        public string Fieldname
        {
            get
            {
                return field;
            }
            set
            {
                field = value;
            }
        }

        public string GrossField
        {
            get
            {
                return grossField;
            }
            set
            {
                grossField = value;
            }
        }

        public string ColumnName
        {
            get
            {
                return columnName;
            }
            set
            {
                columnName = value;
            }
        }

        /// <summary>
        /// Defaults to true, which selects the branch that checks the field amount whatever its
        /// validity; false checks only a field whose validity is Safe.
        /// </summary>
        public bool JustLearning
        {
            get
            {
                return justLearning;
            }
            set
            {
                justLearning = value;
            }
        }

        private RecognitionResult GetBestResult(string name)
        {
            // The lookup key is the Fieldname value held in the field member; a missing key yields
            // null, and the column then stays unvalidated.
            if (classBase.Document.Results.ContainsKey(field))
            {
                return classBase.Document.Results[field];
            }
            else
                return null;
        }

        /// <summary>
        /// LCID 1031 is German (Germany), so amounts are parsed and written with a comma as decimal
        /// separator, e.g. "1.234,56".
        /// </summary>
        System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo(1031);
        private bool justLearning = true;
        private decimal discount = 0.0M;

        /// <summary>
        /// Die Validierung ist nur durchzuführen, wenn es mindestens einen gültige Spalte gibt
        /// bestehende, für die Validierung aber nicht relevante  werden ignoriert
        /// nicht bestehende führen zu Abbruch
        /// </summary>
        public void Validate(LineItemDataTable table, CiClassBaseService classBase)
        {
            // Without the service nothing is stored or checked.
            if (classBase == null)
                return;

            this.classBase = classBase;

            if (table != null)
            {
                bool isOk = false;
                LineItemDataColumn column = table.Columns[columnName];

                if (column != null)
                {
                    RecognitionResult discountResult = null;
                    discount = 0;

                    RecognitionResult br = GetBestResult(Fieldname);

                    if (br != null)
                    {
                        // The amount field is linked to the column even when the sums later fail
                        // to match.
                        column.RelatedAmountField = br;
                    }
                    List<OcrItem> badItems = new List<OcrItem>();
                    if (br != null && br.LinkedOcrItem != null)
                    {
                        badItems.Add(br.LinkedOcrItem);
                    }

                    decimal? value = 0;

                    if (justLearning)
                    {
                        if (br != null)
                        {

                            // A text that ConvertAmount cannot parse gives null, which skips the
                            // check and leaves isOk false.
                            value = br.Text.ConvertAmount(ci);

                            if (value != null)
                            {
                                isOk = CheckAmount(value, column, table, badItems);
                            }

                            if (!isOk && value != null)
                            {
                                if (discount != 0)
                                {
                                    isOk = CheckAmount(value - discount, column, table, badItems);
                                }
                            }
                        }
                    }

                    // Reached only with justLearning false, where isOk is still false, and only a
                    // field whose validity state is Safe is checked.
                    if (!justLearning)
                    {
                        if (!isOk)
                        {
                            if (br != null && br.Validity.State == ValidityState.Safe)
                            {
                                value = br.Text.ConvertAmount(ci);

                                if (value != null)
                                {
                                    isOk = CheckAmount(value - discount, column, table, badItems);

                                    if (discount != 0)
                                    {
                                        if (discountResult != null)
                                            discountResult.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Internal, MatchingValidity.None);
                                    }

                                    if (!isOk)
                                    {
                                        isOk = CheckAmount(value + discount, column, table, badItems);
                                    }
                                }
                            }

                        }


                    }

                    // Cells are marked only on a match; a failed check leaves their validity
                    // untouched, though discount-row texts may already have been rewritten.
                    if (isOk)
                    {
                        foreach (LineItemDataCell cell in column)
                        {
                            cell.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Internal, MatchingValidity.None);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tries the texts as read first, then the repaired form; only when the repaired form
        /// matches are the cell texts replaced by it, so later readers see e.g. "12,50" instead of
        /// "1250". A null amount returns false.
        /// </summary>
        private bool CheckAmount(decimal? amount, LineItemDataColumn column, LineItemDataTable table, List<OcrItem> badItems)
        {
            bool isOk = false;

            if (amount != null)
            {
                isOk = Validate(false, amount.Value, column, table, badItems);

                if (!isOk)
                {
                    isOk = Validate(true, amount.Value, column, table, badItems);

                    if (isOk)
                    {
                        foreach (LineItemDataCell cell in column)
                        {
                            cell.Text = ConvertAmount(cell.Text, true);
                        }
                    }
                }
            }
            return isOk;
        }

        /// <summary>
        /// With convertAmount false the text is returned as is. Otherwise "12;50" or "12:50" become
        /// "12,50", and a run of 3 to 6 digits gets a comma before its last two, e.g. "1250"
        /// becomes "12,50" and "123456" becomes "1234,56"; "12" and "12,50" come back unchanged.
        /// </summary>
        private string ConvertAmount(string text, bool convertAmount)
        {
            if (convertAmount)
            {
                if (Regex.IsMatch(text, @"^\d{2,4}(\;|\:)\d{2}$"))
                {
                    text = text.Replace(";", ",");
                    text = text.Replace(":", ",");
                }

                if (Regex.IsMatch(text, @"^\d{3,6}$"))
                {
                    return text.Substring(0, text.Length - 2) + "," + text.Substring(text.Length - 2, 2);
                }
                else
                {
                    return text;
                }

            }
            return text;
        }

        private decimal tolerance = 0.0M; 
        public bool Validate(bool convertAmount, decimal amount, LineItemDataColumn column, LineItemDataTable table, List<OcrItem> badItems)
        {
            bool isOk = false;
            // The tolerance is reset to 0.02 on every call, so the initial 0.0 never reaches
            // IsSimilar.
            this.tolerance = 0.02M;

            // Starts at 0, so a column with no data cells is compared as a sum of 0.
            decimal? value = new Decimal(0);
            foreach (LineItemDataCell cell in column)
            {
                decimal? valueHelper = ConvertAmount(cell.Text, convertAmount).ConvertAmount(ci);
                // A single unreadable cell fails the whole column; header cells without a table
                // row are not checked here.
                if (valueHelper == null && cell.ArrayIndex != -1)
                {
                    return false;
                }

                if (cell.ArrayIndex == -1)
                    continue;

                //Nachlass- und Rabattzeilen werden als negativer Betrag gezählt
                if (table.Rows[cell.ArrayIndex]["Description"] != null)
                {
                    if (Regex.IsMatch(table.Rows[cell.ArrayIndex]["Description"].Text, "(Nachlass|rabatt)$|Kulanzanteil", RegexOptions.IgnoreCase))
                    {
                        // This yields minus the absolute value either way: 5 gives 5 - 10 = -5,
                        // and -5 gives 5 - 10 = -5; writing it back makes a repeat pass read the
                        // same negative value.
                        valueHelper = Math.Abs(valueHelper.Value) - Math.Abs((valueHelper.Value * 2));
                        cell.Text = valueHelper.Value.ToString(ci);
                    }
                }

                value += valueHelper;
            }

            // The sum is compared with amount plus discount using the 0.02 tolerance; e.g. rows of
            // 10,00 and 20,00 plus a row described "Rabatt" at 5,00 sum to 25,00, which is checked
            // against an amount of 25,00.
            if (value.Value.IsSimilar(amount + discount ,this.tolerance))
            {
                isOk = true;
            }

            return isOk;
        }
    }
}
