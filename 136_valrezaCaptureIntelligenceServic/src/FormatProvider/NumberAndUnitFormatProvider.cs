/*
 * Reads and writes numbers that may carry a unit or label from a value list, such as "12 kg".
 * Parse first looks for a value list row whose key or semicolon-separated search texts sit at the
 * start or end of the input. It cuts that text out and hands the rest to StringNumberAnalyzer,
 * which parses it with styles and symbols built from the NumberAnalyzationSettings. ToString works
 * the other way: it formats the decimal, moves the negative sign or drops the leading zero as the
 * settings ask, checks the text with PostValidate and appends the row's key text.
 * GenericValueAndValueListInternalFormat carries the value and row id between the two directions,
 * and TextFormatProvider is a separate pass-through format for free text.
 */
using Ninject;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.CaptureThis.FormatProvider;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.CI;
using IFormatProvider = valreza.Learning.Domain.ValueObjects.CI.IFormatProvider;

namespace valreza.CaptureIntelligence.Services.FormatProvider
{
    public class NumberAndUnitFormatProvider : FormatProviderBase
    {
        /// <summary>
        /// The Name getter uses these sample values, and no other member does, to show how 1100 and
        /// -1100 look in this format.
        /// </summary>
        private static readonly decimal SamplePositiveNumber = 1100;
        private static readonly decimal SampleNegativeNumber = -1100;

        /// <summary>
        /// The settings drive parsing, formatting and validation alike. The setter is private, but
        /// WriteDataTo can still assign it on another instance of this class.
        /// </summary>
        public NumberAnalyzationSettings AnalyzationSettings { get; private set; }

        public NumberAndUnitFormatProvider(NumberAnalyzationSettings analyzationSettings)
        {
            AnalyzationSettings = analyzationSettings;
            // Each instance starts with the simple number OCR normalization switched on, and Clone
            // relies on this through the parameterless constructor.
            DefaultOcrNormalizations = new List<OcrNormalizationBase> { new OcrNormalizations.NormalizationProvider.SimpleNumberNormalizationProvider() };
            RunDefaultOcrNormalizations = true;
        }

        /// <summary>
        /// This constructor leaves AnalyzationSettings null, and Clone sets the settings from the
        /// source afterwards.
        /// </summary>
        public NumberAndUnitFormatProvider() : this(null)
        {

        }

        

        public override string Name
        {
            get
            {
                // With no Lcid the stored name is used as it is. Otherwise the name is built from
                // formatted samples: "<1100> oder <-1100> oder <0.95>", with " Invariant" appended
                // for the invariant culture and each sample included only when its setting
                // applies.
                if (Lcid == 0)
                    return base.Name;

                var iValueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
                var valueList = ValueListId > 0 ? iValueListService.GetValueList(ValueListId) : null;

                string returnValue = "";
                var internalFormat = new GenericValueAndValueListInternalFormat { InternalValue = SamplePositiveNumber };
                if (valueList != null)
                {
                    IDatabaseSearchCache cache = iValueListService.CreateDatabaseSearchCache(valueList);
                    // When a value list is set, the sample takes the id the search cache returns
                    // first, so ToString appends that row's key text to each sample.
                    internalFormat.ValueListRowId = cache.GetFirstIdValue(null);
                }
                // ToString yields "" when PostValidate rejects a sample, so " oder " is only added
                // once some text has been written.
                returnValue += ToString(internalFormat);
                // The negative sample appears only when a negative sign is configured and allowed
                // at one end or both.
                if (!string.IsNullOrEmpty(AnalyzationSettings.NegativeSign) && (AnalyzationSettings.EndsWithNegativeSign || AnalyzationSettings.StartsWithNegativeSign))
                {
                    if (!string.IsNullOrEmpty(returnValue))
                        returnValue += " oder ";

                    internalFormat.InternalValue = SampleNegativeNumber;
                    returnValue += ToString(internalFormat);
                }
                
                if (AnalyzationSettings.NoDigitsBeforeDecimalSeperator)
                {
                    if (!string.IsNullOrEmpty(returnValue))
                        returnValue += " oder ";

                    // 0.95 shows the dropped leading zero, e.g. ",95" rather than "0,95" with a
                    // comma separator.
                    internalFormat.InternalValue = 0.95M;
                    returnValue += ToString(internalFormat);
                }

                if (AnalyzationSettings.CultureIsInvariant)
                {
                    returnValue += " Invariant";
                }

                return returnValue;
            }
            set
            {
                // The value goes to base.Name, which the getter returns only while Lcid is 0.
                base.Name = value;
            }
        }

        /// <summary>
        /// A non-string input leaves inputString null. The row id is -1 when no list is configured
        /// or no row matched, and null is returned when the remaining text is not a number under
        /// the settings. For example, "12 kg" with a row keyed "kg" yields 12 with that row's id.
        /// </summary>
        public override object Parse(object input)
        {
            IValueList valueList = null;
            var inputString = input as string;
            if (ValueListId > 0)
                valueList = IoC_Kernel.Kernel.Instance.Get<IValueListService>().GetValueList(ValueListId);

            string remainingInput;
            // The unit text is removed first so it does not reach the number parser.
            var rowId = GetMatchingValueListRow(inputString, valueList, out remainingInput);

            decimal output;

            if (StringNumberAnalyzer.TryParse(remainingInput, AnalyzationSettings, out output))
            {
                return new GenericValueAndValueListInternalFormat(output, rowId, ParentFormatId);
            }
            return null;
        }

        /// <summary>
        /// Tries each row of the list and returns the id of the row with the longest matched text,
        /// setting remainingInput to the input minus that text. Without a list or a match it
        /// returns -1 and leaves the input unchanged.
        /// </summary>
        private int GetMatchingValueListRow(string input, IValueList list, out string remainingInput)
        {
            remainingInput = input;
            if (list == null)
                return -1;

            List<StringValueListRowMatch> rows = new List<StringValueListRowMatch>();

            foreach (var loadRow in IoC_Kernel.Kernel.Instance.Get<IValueListServiceTemp>().LoadRows(list, ValueListRow.ValueListRowGroupLoadType.AllRowsMultidimensional))
            {
                var codeColumn = list.ValueListDescription.GetByColumnType(Learning.Domain.ValueObjects.ValueLists.ValueListColumnType.Key);
                var searchPatternColumn = list.ValueListDescription.GetByColumnType(Learning.Domain.ValueObjects.ValueLists.ValueListColumnType.SearchText);

                int codeColIndex = list.GetColumnIndex(codeColumn.ColumnName);
                int searchPatternColIndex = list.GetColumnIndex(searchPatternColumn.ColumnName);


                // The candidates are the key column value plus each non-blank entry of the
                // semicolon-separated search text, e.g. key "kg" with search text "kilo;Kilogramm"
                // gives "kg|kilo|Kilogramm".
                var splittedValues = new List<string>(); // Splitted values in der SearchPattern
                var value = loadRow.Values[codeColIndex]?.ToString()??"";
                if (!string.IsNullOrWhiteSpace(value))
                {
                    splittedValues.Add(value);
                }

                var values = loadRow.Values[searchPatternColIndex]?.ToString() ?? "";
                if (!string.IsNullOrWhiteSpace(values))
                {
                    var spl = values.Split(';');
                    splittedValues.AddRange(spl.Where(v => !string.IsNullOrWhiteSpace(v)));
                }

                var concatStrings = new StringBuilder();
                for(int i = 0;i < splittedValues.Count; i++)
                {
                    if(i > 0)
                        concatStrings.Append('|');
                    concatStrings.Append(splittedValues[i]);
                }

                // The first alternative finds a candidate at the end, directly after whitespace or
                // a digit and followed only by whitespace (group 3). The second finds it at the
                // start, followed only by whitespace, digits or non-letters (group 7). Matching
                // ignores case, so "12 KG" matches a row keyed "kg".
                var regexString = $"((\\s|[0-9])({concatStrings})(\\s)*$)|(^(\\s)*({concatStrings})(\\s|[0-9]|\\P{{L}})*$)";
                var m = Regex.Match(input, regexString, RegexOptions.IgnoreCase);

                if (m.Success)
                {
                    var row = new StringValueListRowMatch { RowId = loadRow.Id };
                    // Groups 3 and 7 sit in different top-level alternatives, so only one of them
                    // succeeds. The matched text is removed at its own index: "12 kg" leaves "12 "
                    // and "EUR 12" leaves " 12", and the number parser accepts that surrounding
                    // whitespace.
                    if (m.Groups[3].Success)
                    {
                        row.MatchedValue = m.Groups[3].Value;
                        row.RemainingString = input.Remove(m.Groups[3].Index, m.Groups[3].Length);
                    }

                    if (m.Groups[7].Success)
                    {
                        row.MatchedValue = m.Groups[7].Value;
                        row.RemainingString = input.Remove(m.Groups[7].Index, m.Groups[7].Length);
                    }

                    rows.Add(row);
                }
            }

            // The longest matched text wins. OrderByDescending keeps load order among equal
            // lengths, so the first such row is chosen.
            var selectedRow = rows.OrderByDescending(v => v.MatchedValue.Length).FirstOrDefault();
            if (selectedRow != null)
            {
                remainingInput = selectedRow.RemainingString;
                return selectedRow.RowId;
            }

            return -1;
        }

        /// <summary>
        /// Checks that a string built by ToString has the shape the settings describe, so a value
        /// the format cannot express comes out as "" and not as a misleading text. The invariant
        /// culture skips every check.
        /// </summary>
        private bool PostValidate(string p, GenericValueAndValueListInternalFormat format)
        {
            if (format.InternalValue.GetType() != typeof(decimal))
                return false;

            var formatted = (decimal)format.InternalValue;

            if (p == null)
                return false;

            if (AnalyzationSettings.CultureIsInvariant)
                return true;

            // For values between -1 and 1, the text must begin with the decimal separator once a
            // leading negative sign is removed: ",95" and "-,95" pass, "0,95" fails.
            if (AnalyzationSettings.NoDigitsBeforeDecimalSeperator)
            {
                if (Math.Abs(formatted) < 1)
                {
                    var unsigned = !string.IsNullOrEmpty(AnalyzationSettings.NegativeSign) && p.StartsWith(AnalyzationSettings.NegativeSign) ? p.Substring(AnalyzationSettings.NegativeSign.Length) : p;
                    if (!unsigned.StartsWith(AnalyzationSettings.DecimalSeperator))
                    {
                        return false;
                    }
                }
            }

            // A negative value cannot be written when neither sign position is allowed.
            if (!AnalyzationSettings.StartsWithNegativeSign && !AnalyzationSettings.EndsWithNegativeSign)
            {
                if (formatted < 0)
                {
                    return false;
                }
            }

            // The negative sign may appear only at an end the settings allow.
            if (!AnalyzationSettings.EndsWithNegativeSign)
            {
                if (p.EndsWith(AnalyzationSettings.NegativeSign))
                    return false;
            }

            if (!AnalyzationSettings.StartsWithNegativeSign)
            {
                if (p.StartsWith(AnalyzationSettings.NegativeSign))
                    return false;
            }

            // With the sign gone and whitespace trimmed, the remaining checks look only at the
            // decimal part and the digit grouping.
            var tempString = p;
            if (!string.IsNullOrEmpty(AnalyzationSettings.NegativeSign))
            {
                tempString = tempString.Replace(AnalyzationSettings.NegativeSign, "");
            }
            tempString = tempString.Trim();

            if (AnalyzationSettings.DecimalDigitCount > 0)
            {
                // Requires exactly DecimalDigitCount digits after the separator at the end, with
                // one optional trailing space, and then drops that part. For example, "1.100,00"
                // with "," and 2 digits leaves "1.100", while "1.100,0" fails.
                Match match = Regex.Match(tempString, "\\" + AnalyzationSettings.DecimalSeperator + "\\d{" + AnalyzationSettings.DecimalDigitCount + "}( )?$");
                if (!match.Success)
                    return false;

                tempString = tempString.Substring(0, tempString.Length - match.Length);
            }

            // Without any separator in the text, the integer part may have at most 3 digits, so
            // "1100" fails when a thousands separator is configured. With separators, the first
            // group may have up to 3 digits and the later groups must have 3: "1.100" passes, and
            // "1.10.0" fails on "10".
            if (!string.IsNullOrEmpty(AnalyzationSettings.ThousandSeperator))
            {
                var tmpSplit = tempString.Split(new[] { AnalyzationSettings.ThousandSeperator }, StringSplitOptions.None);
                if (!tmpSplit.Any()) return false;
                if (tmpSplit.Count() == 1)
                {
                    if (tmpSplit[0].Length > 3) return false;
                }
                else
                {
                    foreach (var vString in tmpSplit)
                    {
                        if (vString == tmpSplit.First())
                        {
                            if (tmpSplit[0].Length > 3) return false;
                        }
                        else
                        {
                            if (vString.Length != 3) return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Returns "" for null, for another type, for a non-decimal value or for text that
        /// PostValidate rejects. Otherwise it returns the formatted number followed directly by the
        /// row's key text, with no space in between.
        /// </summary>
        public override string ToString(object internalObject)
        {
            if (internalObject == null) return "";

            GenericValueAndValueListInternalFormat format = internalObject as GenericValueAndValueListInternalFormat;

            if (format == null)
            {
                return "";
            }

            if (format.InternalValue.GetType() != typeof(decimal))
                return "";

            decimal formatted = (decimal)format.InternalValue;
            // The invariant culture uses the general decimal format with the built symbols;
            // otherwise the settings' format string decides the digits and the grouping.
            string returnString = AnalyzationSettings.CultureIsInvariant ? formatted.ToString(AnalyzationSettings.BuildFormatInfo()) : formatted.ToString(AnalyzationSettings.BuildFormatString(), AnalyzationSettings.BuildFormatInfo());
            
            // When the sign may sit at only one end, the first character of NegativeSign is
            // trimmed from both ends and the full sign is put on the allowed side. Start-only
            // turns "1.100-" into "-1.100", end-only turns "-1.100" into "1.100-", and with both
            // ends allowed the text stays as formatted.
            if (formatted < 0)
            {
                if (!string.IsNullOrEmpty(AnalyzationSettings.NegativeSign))
                {
                    if (AnalyzationSettings.StartsWithNegativeSign && !AnalyzationSettings.EndsWithNegativeSign)
                    {
                        returnString = AnalyzationSettings.NegativeSign + returnString.Trim(AnalyzationSettings.NegativeSign[0]);
                    }

                    if (AnalyzationSettings.EndsWithNegativeSign && !AnalyzationSettings.StartsWithNegativeSign)
                    {
                        returnString = returnString.Trim(AnalyzationSettings.NegativeSign[0]) + AnalyzationSettings.NegativeSign;
                    }
                }
            }
            // Drops leading zeros, so "0,95" becomes ",95" and "-0,95" becomes "-,95";
            // StringNumberAnalyzer puts the zero back when parsing a string that starts with the
            // separator.
            if (AnalyzationSettings.NoDigitsBeforeDecimalSeperator)
            {
                if (returnString.StartsWith("0"))
                {
                    returnString = returnString.TrimStart('0');
                }
                else if (!string.IsNullOrEmpty(AnalyzationSettings.NegativeSign) && returnString.StartsWith(AnalyzationSettings.NegativeSign + "0"))
                {
                    returnString = AnalyzationSettings.NegativeSign + returnString.Substring(AnalyzationSettings.NegativeSign.Length).TrimStart('0');
                }
            }
            if (PostValidate(returnString, format))
            {
                // The row text is looked up only after validation and only for a positive row id,
                // so the -1 from Parse means no unit is appended.
                var valueList = ValueListId > 0 ? IoC_Kernel.Kernel.Instance.Get<IValueListService>().GetValueList(ValueListId) : null;
                var row = valueList != null && format.ValueListRowId > 0 ? IoC_Kernel.Kernel.Instance.Get<IValueListServiceTemp>().GetValueListRowById(format.ValueListRowId, valueList) : null;
                if (row != null)
                {
                    var valueColumn = valueList.ValueListDescription.GetByColumnType(Learning.Domain.ValueObjects.ValueLists.ValueListColumnType.Key);
                    int valueColIndex = valueList.GetColumnIndex(valueColumn.ColumnName);

                    returnString += row.Values[valueColIndex]?.ToString();
                }
                return returnString;
            }

            return "";

        }

        /// <summary>
        /// Reports a match exactly when Parse returns a value, and passes the parsed object along
        /// as the result.
        /// </summary>
        public override FormatResult IsMatch(object input)
        {
            var result = Parse(input);
            return new FormatResult(result != null, result);
        }

        /// <summary>
        /// Building the copy through the parameterless constructor gives it its own default
        /// normalization list before WriteDataTo copies the properties.
        /// </summary>
        public override object Clone()
        {
            var returnValue = new NumberAndUnitFormatProvider();
            WriteDataTo(returnValue);

            return returnValue;
        }

        /// <summary>
        /// AnalyzationSettings is assigned and not rebuilt, so source and copy hold the same
        /// settings value. Name is read through this object's getter, so when Lcid is set the copy
        /// stores the computed sample text.
        /// </summary>
        private void WriteDataTo(NumberAndUnitFormatProvider target)
        {
            target.AnalyzationSettings = AnalyzationSettings;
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

        /// <summary>
        /// Returns the parsed object's ToString() result, or "" when the input does not parse.
        /// </summary>
        public override string CreateSampleString(object input)
        {
            var result = Parse(input);
            if (result != null)
                return result.ToString();
            return "";
        }

        /// <summary>
        /// This format has no plain provider of its own; a copy of it stands for itself.
        /// </summary>
        public override IFormatProviderBase Translate()
        {
            return (IFormatProviderBase)Clone();
        }

        /// <summary>
        /// Equal when the other is this same instance, or a NumberAndUnitFormatProvider whose
        /// settings are the same reference or Equals these and whose copied properties all match.
        /// Name is compared through the getters, so when Lcid is set the computed sample texts are
        /// what get compared.
        /// </summary>
        public override bool CompareTo(IFormatProvider other)
        {
            if (other == null)
                return false;

            if (ReferenceEquals(this, other)) return true;

            var castedOther = other as NumberAndUnitFormatProvider;

            if (castedOther == null) return false;

            var equal = (ReferenceEquals(castedOther.AnalyzationSettings, AnalyzationSettings) || (AnalyzationSettings != null && AnalyzationSettings.Equals(castedOther.AnalyzationSettings))) &&
                string.Equals(Sample, castedOther.Sample) && string.Equals(CompletionMask, castedOther.CompletionMask) && CultureInfo.Equals(castedOther.CultureInfo) &&
                string.Equals(Description, castedOther.Description) && string.Equals(InternalName, castedOther.InternalName) && IsDefault == castedOther.IsDefault && Lcid == castedOther.Lcid &&
                ParentFormatId == castedOther.ParentFormatId && string.Equals(Name, castedOther.Name) && RunDefaultOcrNormalizations == castedOther.RunDefaultOcrNormalizations &&
                ValueListId == castedOther.ValueListId;
            return equal;

            
        }
    }

    /// <summary>
    /// Value passed between Parse and ToString. InternalValue holds the number, and ToString
    /// accepts only a decimal here. ValueListRowId is the matched row or -1 for none, and FormatId
    /// is the parent format's id.
    /// </summary>
    public class GenericValueAndValueListInternalFormat
    {
        public object InternalValue { get; set; }
        public int ValueListRowId { get; set; }
        public int FormatId { get; set; }

        public GenericValueAndValueListInternalFormat(object internalValue, int valueListRowId, int formatId)
        {
            InternalValue = internalValue;
            ValueListRowId = valueListRowId;
            FormatId = formatId;
        }

        /// <summary>
        /// The default has no value and -1 for both ids.
        /// </summary>
        public GenericValueAndValueListInternalFormat() : this(null, -1, -1)
        {

        }

        public GenericValueAndValueListInternalFormat(int valueListRowId, int formatId) : this(null, valueListRowId, formatId)
        {

        }
    }

    /// <summary>
    /// Parses text into a decimal using symbols from BuildFormatInfo and NumberStyles chosen from
    /// the settings, after restoring a missing leading zero.
    /// </summary>
    public static class StringNumberAnalyzer
    {
        public static bool TryParse(string input, NumberAnalyzationSettings settings, out decimal output)
        {
            NumberFormatInfo formatInfo = settings.BuildFormatInfo();

            NumberStyles style = SetNumberStylesBySettings(settings);

            input = AddMissingDigitsBeforeDecimalSeperator(input, settings);

            return decimal.TryParse(input, style, formatInfo, out output);
        }

        /// <summary>
        /// Whitespace at either end is always allowed. Thousands separators and signs are allowed
        /// only when configured, and a decimal point only when DecimalDigitCount is above 0. The
        /// invariant culture replaces all of this with NumberStyles.Any.
        /// </summary>
        private static NumberStyles SetNumberStylesBySettings(NumberAnalyzationSettings settings)
        {
            var returnValue = NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite;
            if (!string.IsNullOrEmpty(settings.ThousandSeperator))
                returnValue |= NumberStyles.AllowThousands;

            if (settings.StartsWithNegativeSign && !string.IsNullOrEmpty(settings.NegativeSign))
                returnValue |= NumberStyles.AllowLeadingSign;

            if (settings.EndsWithNegativeSign && !string.IsNullOrEmpty(settings.NegativeSign))
                returnValue |= NumberStyles.AllowTrailingSign;

            if (settings.DecimalDigitCount > 0)
                returnValue |= NumberStyles.AllowDecimalPoint;

            if (settings.CultureIsInvariant)
                returnValue = NumberStyles.Any;

            return returnValue;
        }

        /// <summary>
        /// Prefixes "0" when the format drops leading zeros and the text starts with the separator,
        /// so ",95" becomes "0,95". A text starting with a sign, such as "-,95", passes unchanged.
        /// </summary>
        private static string AddMissingDigitsBeforeDecimalSeperator(string input, NumberAnalyzationSettings settings)
        {
            if (string.IsNullOrEmpty(settings.DecimalSeperator))
                return input;

            if (settings.NoDigitsBeforeDecimalSeperator && input.StartsWith(settings.DecimalSeperator))
                return "0" + input;

            return input;
        }
    }

    /// <summary>
    /// One candidate from GetMatchingValueListRow: the row id, the unit text found and the input
    /// with that text removed.
    /// </summary>
    public class StringValueListRowMatch
    {
        public int RowId { get; set; }

        public string MatchedValue { get; set; }

        public string RemainingString { get; set; }
    }

    [Serializable]
    public class TextFormatProvider : FormatProviderBase
    {
        /// <summary>
        /// Free text format: a string parses to itself, and any other input gives null and so fails
        /// IsMatch.
        /// </summary>
        public TextFormatProvider()
        {
            Sample = "Freier Text";
        }

        public override object Parse(object input)
        {
            return input as string;
        }

        public override string ToString(object internalObject)
        {
            // Null stays null here, not "".
            if (internalObject != null)
                return internalObject.ToString();

            return null;
        }

        public override void Initialize()
        {

        }

        public override FormatResult IsMatch(object input)
        {
            var result = Parse(input);
            return new FormatResult(result != null, result);
        }

        /// <summary>
        /// Returns a fresh instance without copying any property, and CompareTo treats any two
        /// TextFormatProvider instances as equal.
        /// </summary>
        public override object Clone()
        {
            return new TextFormatProvider();
        }

        public override string CreateSampleString(object input)
        {
            return input as string;
        }

        /// <summary>
        /// This format has no plain provider of its own; a copy of it stands for itself.
        /// </summary>
        public override IFormatProviderBase Translate()
        {
            return (IFormatProviderBase)Clone();
        }

        public override bool CompareTo(IFormatProvider other)
        {
            return other as TextFormatProvider != null;
        }
    }
}
