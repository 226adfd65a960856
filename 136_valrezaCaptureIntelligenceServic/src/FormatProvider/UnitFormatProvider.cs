using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Ninject;
using valreza.AF.Common;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.CaptureThis.FormatProvider;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using IFormatProvider = valreza.Learning.Domain.ValueObjects.CI.IFormatProvider;
namespace valreza.CaptureIntelligence.Services.FormatProvider
{
    /// <summary>
    ///     Format provider for units e.g. pcs. in "5 pcs" could be validated against an value list.
    /// </summary>
    public class UnitFormatProvider : FormatProviderBase
    {
        /// <summary>
        /// ctor
        /// </summary>
        public UnitFormatProvider(int valueListId)
        {
            ValueListId = valueListId;
            DefaultOcrNormalizations = new List<OcrNormalizationBase>();
            RunDefaultOcrNormalizations = true;
        }

        /// <summary>
        /// ctor
        /// </summary>
        public UnitFormatProvider()
            : this(-1)
        {
        }

        /// <summary>
        /// Returns null when the value list id is not positive, the input is not a string, or no
        /// row matches. Otherwise it returns a holder for the matched row id and ParentFormatId.
        /// </summary>
        public override object Parse(object input)
        {
            var required = input as string;
            // A ValueListId of -1, as the parameterless constructor sets it, skips the lookup, so
            // a null list leads to a -1 row and a null result.
            var valueList = ValueListId > 0 ? IoC_Kernel.Kernel.Instance.Get<IValueListService>().GetValueList(ValueListId) : null;

            string remainingInput;
            var matchingRow = GetMatchingValueListRow(required, valueList, out remainingInput);

            return matchingRow > 0 ? new GenericValueAndValueListInternalFormat(matchingRow, ParentFormatId) : null;
        }

        /// <summary>
        /// Looks for any value list row that matching this search input.
        /// </summary>
        /// <param name="input">the search pattern</param>
        /// <param name="list">the value list in which we are searching</param>
        /// <param name="remainingInput">the value that was not found in this input.</param>
        /// <returns>-1 if nothing was found or the value list row id that contains the found value.</returns>
        int GetMatchingValueListRow(string input, IValueList list, out string remainingInput)
        {
            // set this output param to the same input so i can ignore it if needed here.
            remainingInput = input;

            // With no list or no input there is nothing to match, and remainingInput stays equal to the input.
            if (list == null || input == null) return -1;

            var matchingRows = new List<StringValueListRowMatch>();

            foreach (var row in IoC_Kernel.Kernel.Instance.Get<IValueListServiceTemp>().LoadRows(list, ValueListRow.ValueListRowGroupLoadType.WithAttributes))
            {
                // Name and synonym columns are looked up once per row, and GetColumnIndex throws
                // if either column is missing from the list, so a list needs both.
                var name = list.ValueListDescription.GetByColumnType(ValueListColumnType.Text);
                var synonym = list.ValueListDescription.GetByColumnType(ValueListColumnType.Synonyms);

                var pk = list.GetColumnIndex(name.ColumnName, throwExceptionOnNotFind: true);
                var sk = list.GetColumnIndex(synonym.ColumnName, throwExceptionOnNotFind: true);

                //this loads all possible strings for the name and synonym list
                //then we create a pattern with regex to find all matches
                var searchStrings = new List<string>();

                var name1 = row.Values[pk]?.ToString() ?? "";
                if (!string.IsNullOrWhiteSpace(name1))
                {
                    searchStrings.Add(name1);
                }

                var synonyms = row.Values[sk]?.ToString() ?? "";
                if (!string.IsNullOrWhiteSpace(synonyms))
                {
                    // Synonyms are stored in a single cell separated by ';'. Blank entries are
                    // dropped so they never become empty alternatives in the pattern.
                    var splitted = synonyms.Split(';');
                    searchStrings.AddRange(splitted.Where(v => !string.IsNullOrWhiteSpace(v)));
                }

                // The terms are joined escaped, so characters such as '.' or '+' in a name or
                // synonym match literally. A row with no terms is skipped.
                if (searchStrings.Count == 0) continue;
                var sb = new StringBuilder();
                for (var i = 0; i < searchStrings.Count; i++)
                {
                    if (i > 0) sb.Append('|');
                    sb.Append(Regex.Escape(searchStrings[i]));
                }

                // ReSharper disable LocalizableElement
                var pattern = $@"((\s|[0-9])({sb})(\s)*$)|(^(\s)*({sb})(\s|[0-9])*$)";
                // The first alternative finds the unit at the end after a space or digit, e.g. "5
                // pcs". The second finds it at the start followed only by spaces or digits, e.g.
                // "pcs 5". Case is ignored.
                var match = Regex.Match(input, pattern, RegexOptions.IgnoreCase);
                // ReSharper restore LocalizableElement

                if (match.Success)
                {
                    // Every matching row is collected, so one input can hit several rows, e.g. "s"
                    // and "pcs".
                    var rowMatch = new StringValueListRowMatch { RowId = row.Id };

                    //group 3 is the find at the end
                    if (match.Groups[3].Success)
                    {
                        rowMatch.MatchedValue = match.Groups[3].Value;
                        // RemainingString is the input with the matched unit cut out, e.g. "5 pcs"
                        // gives "5 ".
                        rowMatch.RemainingString = input.Remove(match.Groups[3].Index, match.Groups[3].Length);
                    }

                    //group 7 is the find at the beginning
                    if (match.Groups[7].Success)
                    {
                        // If both groups succeed, the start match overwrites the end match.
                        rowMatch.MatchedValue = match.Groups[7].Value;
                        rowMatch.RemainingString = input.Remove(match.Groups[7].Index, match.Groups[7].Length);
                    }

                    matchingRows.Add(rowMatch);
                }
            }

            if (matchingRows.Any())
            {
                //we just take the longest match remaining. its the most robust way
                var maxMatch = matchingRows.OrderByDescending(v => v.MatchedValue.Length).FirstOrDefault();
                if (maxMatch != null)
                {
                    remainingInput = maxMatch.RemainingString;
                    return maxMatch.RowId;
                }
            }

            return -1;
        }

        public override string ToString(object internalObject)
        {
            if (internalObject == null) return "";

            var idHolder = internalObject as GenericValueAndValueListInternalFormat;

            if (idHolder == null)
            {
                return "";
            }

            var final = "";
            var list = ValueListId > 0 ? IoC_Kernel.Kernel.Instance.Get<IValueListService>().GetValueList(ValueListId) : null;
            // A row is only fetched for a positive row id and a loaded list. Otherwise the result
            // is an empty string.
            var row = list != null && idHolder.ValueListRowId > 0 ? IoC_Kernel.Kernel.Instance.Get<IValueListServiceTemp>().GetValueListRowById(idHolder.ValueListRowId, list) : null;

            if (row != null)
            {
                var name = list.ValueListDescription.GetByColumnType(ValueListColumnType.Text);
                var pk = list.GetColumnIndex(name.ColumnName, throwExceptionOnNotFind: true);
                final += row.Values[pk]?.ToString();
            }
            
            return final;
        }

        public override FormatResult IsMatch(object input)
        {
            var output = Parse(input);
            // A match exists exactly when Parse returns a non-null value.
            return new FormatResult(output != null, output);
        }

        public override object Clone()
        {
            // The copy starts from the parameterless constructor with ValueListId -1, and
            // WriteDataTo then copies the real id over it.
            var clone = new UnitFormatProvider();
            WriteDataTo(clone);
            return clone;
        }

        void WriteDataTo(UnitFormatProvider target)
        {
            target.CompletionMask = CompletionMask;
            target.CultureInfo = CultureInfo;
            target.Description = Description;
            target.InternalName = InternalName;
            target.IsDefault = IsDefault;
            target.Lcid = Lcid;
            target.ParentFormatId = ParentFormatId;
            target.Name = Name;
            target.RunDefaultOcrNormalizations = RunDefaultOcrNormalizations;
            target.Sample = Sample;
            target.ValueListId = ValueListId;
        }

        public override string CreateSampleString(object input)
        {
            var parsedValue = Parse(input);
            if (parsedValue != null)
                return parsedValue.ToString();

            return "";
        }

        public override bool CompareTo(IFormatProvider other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;

            var typedOther = other as UnitFormatProvider;
            if (typedOther == null) return false;
            
            // CultureInfo is compared with Equals on this instance's value, so a null CultureInfo
            // here throws.
            return string.Equals(Sample, typedOther.Sample)
                   && string.Equals(CompletionMask, typedOther.CompletionMask)
                   && CultureInfo.Equals(typedOther.CultureInfo)
                   && string.Equals(Description, typedOther.Description)
                   && string.Equals(InternalName, typedOther.InternalName)
                   && IsDefault == typedOther.IsDefault
                   && Lcid == typedOther.Lcid
                   && ParentFormatId == typedOther.ParentFormatId
                   && string.Equals(Name, typedOther.Name)
                   && RunDefaultOcrNormalizations == typedOther.RunDefaultOcrNormalizations
                   && ValueListId == typedOther.ValueListId;
        }

        public override IFormatProviderBase Translate()
        {
            throw new NotImplementedException();
        }
    }
}
