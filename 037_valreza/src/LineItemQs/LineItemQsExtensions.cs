/*
 * Text helpers for matching line-item rows. NormalizeText reduces cell text to a canonical form.
 * The Compare overloads test cells column by column on that form. CheckLinkedRow pairs a row with
 * the first free recognition row and records the pair in a caller-owned dictionary, so each row on
 * either side is linked at most once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Recognition;
using Ninject;
using valreza.AF.Common;

namespace valreza.LineItemQs
{
    public static class LineItemQsExtensions
    {
        /// <summary>
        /// Drops every '.' and then turns ',' into '.', e.g. "1.234,56" becomes "1234.56"; a text
        /// without a comma only loses its dots.
        /// </summary>
        public static string CorrectMoney(this string value)
        {
            return value.Replace(".", "").Replace(",", ".");
        }

        public static bool CheckLinkedRow(this LineItemDataRow row, LineItemDataTable tableRecognition,
                                          Dictionary<LineItemDataRow, LineItemDataRow> linkedRowPairs, params Column[] columns)
        {
            // A row already linked as a key is never paired again.
            if (linkedRowPairs.ContainsKey(row))
                return false;

            var columnNames = columns.Select(x => x.ColumnName).ToArray();

            if (tableRecognition != null)
            {
                // With exactly one column, the row's own cell must exist and normalize to
                // non-empty text. With several columns this check is skipped, and with none any
                // free row matches.
                if (columnNames.Length == 1)
                {
                    var currentCell = row[columnNames[0]];
                    if (currentCell != null)
                    {
                        var text = currentCell.Text.NormalizeText();
                        if (string.IsNullOrEmpty(text))
                        {
                            // empty does not match (until now)
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }

                }

                // Compare runs from the candidate's side over all column names; rows already used
                // as values are skipped, so the first free match wins.
                var secondRow =
                    tableRecognition.Rows.FirstOrDefault(
                        r => !linkedRowPairs.ContainsValue(r) && Compare(r, row, columnNames));
                if (secondRow != null)
                {
                    linkedRowPairs.Add(row, secondRow);
                    return true;
                }
            }

            return false;
        }

        public static bool Compare(this LineItemDataRow row, LineItemDataRow other, string columnName)
        {
            var cell1 = row[columnName];
            var cell2 = other[columnName];

            // If both are null, we'll say that they match
            if (cell1 == null && cell2 == null)
                return true;

            // If just cell1 is null, they won't match
            if (cell1 != null && cell2 == null)
                return false;

            // If just cell2 is null, they won't match
            if (cell1 == null && cell2 != null)
                return false;
            
            // Both cells exist here; NormalizeText returns null for null text, and two nulls
            // compare equal.
            var normalized1 = cell1.Text.NormalizeText();
            var normalized2 = cell2.Text.NormalizeText();

            return string.Equals(normalized1, normalized2, StringComparison.InvariantCultureIgnoreCase);
        }

        public static bool Compare(this LineItemDataRow row, LineItemDataRow other, params string[] columns)
        {
            // Every column must match; an empty column list returns true.
            foreach (var column in columns)
            {
                if (!Compare(row, other, column))
                {
                    return false;
                }
            }
            return true;
        }

        public static string NormalizeText(this string text)
        {
            if (text == null)
                return null;

            // The prefix is removed only in this exact upper-case form and before upper-casing, so
            // "k " stays.
            if (Regex.IsMatch(text, "^K "))
            {
                text = Regex.Replace(text, "^K ", "");
            }

            // Example: "K 0012 34" loses its prefix, becomes "001234" once spaces and
            // Environment.NewLine are removed, then "1234" after trimming leading zeros; "000"
            // ends up empty.
            return text.ToUpper().Replace(" ", "").Replace(Environment.NewLine, "").TrimStart(new char[] { '0' });
        }
    }
}
