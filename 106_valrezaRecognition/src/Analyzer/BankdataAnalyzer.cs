/*
 * Searches the bottom fifth of an OCR page for German bank code labels and pairs each bank code
 * found with a nearby account number. Analyze collects two kinds of label words: standalone labels
 * whose digits follow as separate words, and words where the label and digits are fused.
 * GetPossibleCombinations joins the digits to the right of standalone labels, and GetFullBankCode
 * strips fused words down to digits. Both then hand off to GetAccountNo, which tries left, above,
 * below and right in that order. Distinct new pairs are stored by AddCombisToResults, and
 * base.Analyze runs even when the search throws.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.FormatProvider;

namespace valreza.Recognition.Analyzer
{
    public class BankdataAnalyzer : AnalyzerBase
    {
        /// <summary>
        /// Result field names for bank codes and account numbers; AddCombisToResults reads and
        /// writes both under the same array index so a pair stays linked.
        /// </summary>
        private string accountNoField = "AccountNo";
        private string bankCodeField = "BankCode";
        /// <summary>
        /// Matches a standalone bank code label, optionally in parentheses and with a trailing dot,
        /// colon or semicolon, such as BLZ: or (BLZ). Case is ignored wherever it is applied.
        /// </summary>
        private string bankCodeRegex = @"^\(?(BLZ|BU|BANKLEITZAHL|BIZ|BL2|SLZ)\.?\:?\;?\)?$";
        /// <summary>
        /// Each capital O in the pattern is replaced by (O|C), so a C read in place of an O still
        /// matches, e.g. KCNTO. Used for labels found left or right of the bank code label.
        /// </summary>
        private string accountNoRegex = @"^(KONTO|K?ONTONR|KONTONU...?E.|KTO( )?(NR|NO)|KTONR|KLONR|KOT\.?|KTO)\.?\:?\;?$".Replace("O", "(O|C)");
        /// <summary>
        /// Like accountNoRegex but also accepts NR followed by at most one character; used by the
        /// searches above and below the label.
        /// </summary>
        private string accountNoRegexAbove = @"^(KONTO|K?ONTONR|KONTONU...?E.|KTO( )?(NR|NO)|KTONR|KOT\.?|KLONR|NR.?|KTO)\.?\:?\;?$".Replace("O", "(O|C)");
        /// <summary>
        /// A bank code counts as complete at 8 to 11 digits, while shortBankCodeRegex accepts any 1
        /// to 11 digit fragment, so a code split over several OCR words can be joined piece by
        /// piece.
        /// </summary>
        private string completeBankCodeRegex = @"^\d{8,11}$";
        private string shortBankCodeRegex = @"^\d{1,11}$";
        /// <summary>
        /// Matches one word holding both label and 8 to 11 digits, with at most one character
        /// between them, e.g. BLZ:37050198; it is tested after S and O are swapped for 5 and 0.
        /// </summary>
        private string bankCodeRegexFull = @"^\(?(BLZ|BU|BANKLEITZAHL|BIZ|BL2|SLZ)\.?\:?\;?\)?.?\d{8,11}$";
        private bool initialized = false;

        public override string ToString()
        {
            return "Find German Bank Combinations";
        }
        /// <summary>
        /// Only sets the initialized flag; calling it again changes nothing.
        /// </summary>
        public void Initialize()
        {
            if (!initialized)
            {
                initialized = true;
            }
        }

        public override bool Analyze()
        {
            try
            {
                // Without OCR results for this page the search is skipped and only base.Analyze
                // runs.
                var reader = ocrResults.GetPage(this.Page);
                if (reader != null)
                {
                    this.Initialize();
                    // Only words in the bottom fifth are searched: for an image 3500 high the
                    // rectangle starts at y 2800, is 700 high and spans the full width.
                    var firstItems = reader.GetItemsAtRectangle(
                    new Rectangle(0, reader.ImageHeight - reader.ImageHeight / 5, reader.ImageWidth, reader.ImageHeight / 5),
                    valreza.AF.Common.PageOcr.WordType.Word);

                    if (firstItems != null)
                    {
                        // These queries are lazy: the standalone filter runs when
                        // GetPossibleCombinations iterates it, the fused filter when Any and the
                        // loop below read it.
                        var bankCodeLabelWords =
                            firstItems.Where(v => Regex.IsMatch(v.Text, bankCodeRegex, RegexOptions.IgnoreCase));

                        var bankCodeLabelWordsFull =
                            firstItems.Where(v => Regex.IsMatch(v.CleanText.Replace('S', '5').Replace('O', '0'), bankCodeRegexFull,
                                RegexOptions.IgnoreCase));
                        var findings = GetPossibleCombinations(reader, bankCodeLabelWords);

                        if(bankCodeLabelWordsFull != null && bankCodeLabelWordsFull.Any())
                            {
                            if (findings == null)
                                findings = new List<BankCombination>();
                            foreach (var item in bankCodeLabelWordsFull)
                            {
                                // For a fused word its own inner items stand in for the bank code
                                // items, so the account number scan stops when it reaches them.
                                var cNo = GetAccountNo(item,
                                    this.GetFullBankCode(item.CleanText),
                                    item.InnerItems, reader);
                                if (cNo != null)
                                {
                                    // The digits left after the swap and removal of the label and
                                    // non digits are the bank code.
                                    var finding = new BankCombination(){ BankCode = this.GetFullBankCode(item.CleanText),
                                        AccountNo=cNo.Text};
                                    findings.Add(finding);
                                }
                            }
                        }

                        // Distinct uses the struct's default value equality, so findings with the
                        // same bank code and account number text collapse into one.
                        if (findings != null && findings.Count > 0)
                        {
                            findings = findings.Distinct().ToList();
                            if (findings.Count > 0)
                            {
                                this.AddCombisToResults(findings);

                            }
                        }
                    }



                }
            }
            catch
            {
            }

            // Reached after success, after an early exit and after a swallowed exception alike, so
            // the base analysis always runs.
            var b = base.Analyze();

            return b;
        }
        /// <summary>
        /// Returns an empty list, not null, when no label yields both a complete bank code and an
        /// account number.
        /// </summary>
        private List<BankCombination> GetPossibleCombinations(SinglePageResultReader reader, IEnumerable<OcrItem> bankCodeLabels)
        {
            var findings = new List<BankCombination>();
            foreach (var bankCodeLabel in bankCodeLabels)
            {
                var bankCodeItems = bankCodeLabel.GetRightWords(reader, WordType.Word, 15);

                if (bankCodeItems != null)
                {
                    string code = "";
                    var itemsUsed = new List<OcrItem>();
                    var bankCodes = new List<string>();
                    foreach (var item in bankCodeItems)
                    {
                        // Digit fragments are appended in order, and each time the running string
                        // reaches 8 to 11 digits it is recorded. Example: 370, 501, 98 give 370,
                        // 370501, 37050198, and only the last is recorded.
                        if (Regex.IsMatch(item.Text.TrimEnd(')'),
                                shortBankCodeRegex))
                        {
                            code += item.Text.TrimEnd(')');
                            itemsUsed.Add(item);
                            if (Regex.IsMatch(code,
                                    completeBankCodeRegex))
                            {
                                bankCodes.Add(code);
                            }
                        }
                        else if (!string.IsNullOrEmpty(code))
                        {
                            // A non-digit word ends the code once digits have started; non-digit
                            // words before the first digit are passed over.
                            break;
                        }
                        // A word ending in ) closes a parenthesised code, so no later word is
                        // joined to it.
                        if (item.Text.EndsWith(")"))
                        {
                            break;
                        }
                    }

                    if (bankCodes.Count > 0)
                    {
                        // Codes are recorded in growing length, so the last one is the longest
                        // complete code.
                        var bankCode = bankCodes.Last();
                        // The joined digit items are passed along so the account number scan stops
                        // before reading into them.
                        var check = GetAccountNo(bankCodeLabel, code, itemsUsed, reader);
                        if (check != null)
                        {
                            var result = new BankCombination();
                            result.BankCode = bankCode;
                            result.AccountNo = check.Text;
                            findings.Add(result);

                        }
                    }

                }
            }
            return findings;
        }
        /// <summary>
        /// Reduces a fused word to its digits: S and O become 5 and 0, the leading label is removed
        /// with bankCodeRegex minus its end anchor so it still matches only at the start, then non
        /// digits are stripped. Example: BLZ:37O5O198 gives 37050198.
        /// </summary>
        private string GetFullBankCode(string text)
        {
            var swapped = text.Replace('S', '5').Replace('O', '0');
            var withoutLabel = Regex.Replace(swapped, bankCodeRegex.TrimEnd('$'), "", RegexOptions.IgnoreCase);
            return withoutLabel.RemoveNonNumberChars();
        }
        /// <summary>
        /// Drops every hyphen, then trailing commas and then trailing periods, so 123-456, becomes
        /// 123456.
        /// </summary>
        private string ReplaceForAccountNo(string input)
        {
            return input.Replace("-", "")
                       .TrimEnd(',')
                       .TrimEnd('.');
        }
        /// <summary>
        /// Candidate account number labels are short groups to the right of the bank code label,
        /// tried from the one farthest right; digits are then read to the right of each candidate.
        /// </summary>
        private OcrItem GetAccountNoRight(OcrItem bankCodeLabel,
            string bankCode,
            List<OcrItem> bankCodeItems,
            SinglePageResultReader reader)
        {
            var leftWords2 = bankCodeLabel.GetRightWords(reader, WordType.ShortGroup);
            if (leftWords2 != null)
            {
                var leftAccountNoLabels2 =
                    leftWords2.Where(v => Regex.IsMatch(v.CleanText, accountNoRegex, RegexOptions.IgnoreCase))
                        .OrderByDescending(v => v.Region.Right);

                if (leftAccountNoLabels2 != null && leftAccountNoLabels2.Any())
                {
                    foreach (var leftItem in leftAccountNoLabels2)
                    {
                        var acId = leftItem.GetRightWords(reader, WordType.Word, 15);
                        if (acId != null)
                        {
                            string accountNo = "";
                            var items = new List<OcrItem>();
                            foreach (var item in acId)
                            {
                                if (item.Region.IntersectsWithItem(bankCodeItems) ||
                                    item.Region.IntersectsWith(bankCodeLabel.Region))
                                {
                                    break;
                                }
                                if (Regex.IsMatch(
                                        item.Text.TrimEnd(',')
                                            .TrimEnd('.')
                                            .TrimEnd(')'),
                                    shortBankCodeRegex))
                                {
                                    accountNo += item.Text;
                                    items.Add(item);
                                    // Reading stops once the joined text exceeds 12 characters;
                                    // the word that crossed the limit is kept.
                                    if (accountNo.Length > 12)
                                    {
                                        break;
                                    }
                                }
                                else if (!string.IsNullOrEmpty(accountNo))
                                {
                                    break;
                                }
                            }
                            // A single character is never accepted as an account number; the next
                            // candidate label is tried instead.
                            if (!string.IsNullOrEmpty(accountNo) && accountNo.Length > 1)
                            {
                                var foundAccountNo = items.CreateNewItem(accountNo
                                    .TrimEnd(',')
                                    .TrimEnd('.')
                                    .TrimEnd(')'));
                                return foundAccountNo;
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Candidates are words left of the bank code label, ordered by right edge descending so
        /// the one nearest the bank code is tried first. The first candidate that yields at least
        /// two characters wins.
        /// </summary>
        private OcrItem GetAccountNoLeft(OcrItem bankCodeLabel,
            string bankCode,
            List<OcrItem> bankCodeItems,
            SinglePageResultReader reader)
        {
            var leftWords2 = bankCodeLabel.GetLeftWords(reader, default(valreza.AF.Common.PageOcr.WordType));
            if (leftWords2 != null)
            {
                var leftAccountNoLabels2 =
                    leftWords2.Where(v => Regex.IsMatch(v.CleanText, accountNoRegex, RegexOptions.IgnoreCase))
                        .OrderByDescending(v => v.Region.Right);

                if (leftAccountNoLabels2 != null && leftAccountNoLabels2.Any())
                {
                    foreach (var leftItem in leftAccountNoLabels2)
                    {
                        var acId = leftItem.GetRightWords(reader, WordType.Word, 15);
                        if (acId != null)
                        {
                            string accountNo = "";
                            var items = new List<OcrItem>();
                            foreach (var item in acId)
                            {
                                // Reading rightward from a label left of the bank code would
                                // otherwise run into the bank code label and its digits; touching
                                // either ends the number.
                                if (item.Region.IntersectsWithItem(bankCodeItems) ||
                                    item.Region.IntersectsWith(bankCodeLabel.Region))
                                {
                                    break;
                                }
                                // Each word is tested with trailing comma, period and parenthesis
                                // trimmed but appended as read; only the end of the joined text is
                                // trimmed afterwards.
                                if (Regex.IsMatch(
                                        item.Text.TrimEnd(',')
                                            .TrimEnd('.')
                                            .TrimEnd(')'),
                                    shortBankCodeRegex))
                                {
                                    accountNo += item.Text;
                                    items.Add(item);
                                    if (accountNo.Length > 12)
                                    {
                                        break;
                                    }
                                }
                                else if (!string.IsNullOrEmpty(accountNo))
                                {
                                    // Non-digit words before the first digit are skipped, but one
                                    // after digits have started ends the number.
                                    break;
                                }
                            }
                            if (!string.IsNullOrEmpty(accountNo) && accountNo.Length > 1)
                            {
                                var foundAccountNo = items.CreateNewItem(accountNo
                                    .TrimEnd(',')
                                    .TrimEnd('.')
                                    .TrimEnd(')'));
                                return foundAccountNo;
                            }
                        }
                    }
                }
            }
            return null;
        }
        
        /// <summary>
        /// Searches a band three label heights tall directly above the bank code label, starting
        /// one label height to its left and three label widths wide. Example: a label at x 500, y
        /// 3000, 60 wide and 20 high gives x 480, y 2940, 180 by 60. Candidates are tried leftmost
        /// first, narrower first on ties.
        /// </summary>
        private OcrItem GetAccountNoAbove(OcrItem bankCodeLabel,
            string bankCode,
            List<OcrItem> bankCodeItems,
            SinglePageResultReader reader)
        {

            var searchRegion = new Rectangle(bankCodeLabel.Region.Left - bankCodeLabel.Region.Height,
                bankCodeLabel.Region.Y - bankCodeLabel.Region.Height * 3,
                bankCodeLabel.Region.Width * 3,
                bankCodeLabel.Region.Height * 3);

            var searchRegionWords = reader.GetItemsAtRectangle(searchRegion, valreza.AF.Common.PageOcr.WordType.Word);
            if (searchRegionWords != null)
            {
                var leftAccountNoLabels =
                    searchRegionWords.Where(v => Regex.IsMatch(v.CleanText, accountNoRegexAbove, RegexOptions.IgnoreCase))
                        .OrderBy(v => v.Region.Left).ThenBy(v => v.Region.Width);

                if (leftAccountNoLabels != null && leftAccountNoLabels.Any())
                {
                    foreach (var leftItem in leftAccountNoLabels)
                    {
                        var acId = leftItem.GetRightWords(reader, WordType.Word, 15);
                        if (acId != null)
                        {
                            string accountNo = "";
                            var items = new List<OcrItem>();
                            foreach (var item in acId)
                            {
                                if (item.Region.IntersectsWithItem(bankCodeItems) ||
                                    item.Region.IntersectsWith(bankCodeLabel.Region))
                                {
                                    break;
                                }
                                if (Regex.IsMatch(
                                        item.Text.TrimEnd(',')
                                            .TrimEnd('.')
                                            .TrimEnd(')'),
                                    shortBankCodeRegex))
                                {
                                    accountNo += item.Text;
                                    items.Add(item);
                                    if (accountNo.Length > 12)
                                    {
                                        break;
                                    }
                                }
                                else if (!string.IsNullOrEmpty(accountNo))
                                {
                                    break;
                                }
                            }
                            if (!string.IsNullOrEmpty(accountNo) && accountNo.Length > 1)
                            {
                               
                                var foundAccountNo = items.CreateNewItem(accountNo
                                    .TrimEnd(',')
                                    .TrimEnd('.')
                                    .TrimEnd(')'));
                                return foundAccountNo;
                            }
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Searches a band three label heights tall starting at the label's bottom edge, reaching
        /// twenty label heights left and twenty-two label widths across; the 60 by 20 label at x
        /// 500 gives x 100 to 1420.
        /// </summary>
        private OcrItem GetAccountNoBelow(OcrItem bankCodeLabel,
            string bankCode,
            List<OcrItem> bankCodeItems,
            SinglePageResultReader reader)
        {

            var searchRegion = new Rectangle(bankCodeLabel.Region.Left - bankCodeLabel.Region.Height*20,
                bankCodeLabel.Region.Bottom,
                bankCodeLabel.Region.Width*22,
                bankCodeLabel.Region.Height * 3);

            var searchRegionWords = reader.GetItemsAtRectangle(searchRegion, valreza.AF.Common.PageOcr.WordType.Word);
            if (searchRegionWords != null)
            {
                var leftAccountNoLabels =
                    searchRegionWords.Where(v => Regex.IsMatch(v.CleanText, accountNoRegexAbove, RegexOptions.IgnoreCase))
                        .OrderBy(v => v.Region.Left).ThenBy(v => v.Region.Width);

                if (leftAccountNoLabels != null && leftAccountNoLabels.Any())
                {
                    foreach (var leftItem in leftAccountNoLabels)
                    {
                        var acId = leftItem.GetRightWords(reader, WordType.Word, 15);
                        if (acId != null)
                        {
                            string accountNo = "";
                            var items = new List<OcrItem>();
                            foreach (var item in acId)
                            {
                                if (item.Region.IntersectsWithItem(bankCodeItems) ||
                                    item.Region.IntersectsWith(bankCodeLabel.Region))
                                {
                                    break;
                                }
                                // Here hyphens are removed before the digit test and from the
                                // result, so 1234-5678 is accepted as 12345678; the 12 character
                                // limit still counts the hyphens.
                                if (Regex.IsMatch(
                                        this.ReplaceForAccountNo(item.Text).TrimEnd(')'),
                                    shortBankCodeRegex))
                                {
                                    accountNo += item.Text;
                                    items.Add(item);
                                    if (accountNo.Length > 12)
                                    {
                                        break;
                                    }
                                }
                                else if (!string.IsNullOrEmpty(accountNo))
                                {
                                    break;
                                }
                            }
                            if (!string.IsNullOrEmpty(accountNo) && accountNo.Length > 1)
                            {
                                var foundAccountNo = items.CreateNewItem(this.ReplaceForAccountNo(accountNo).TrimEnd(')'));
                                return foundAccountNo;
                            }
                        }
                    }
                }
            }
            return null;
        }
        
        /// <summary>
        /// Tries left, above, below and right in that order and returns the first item found, or
        /// null when all four fail, so the order decides which label wins when several are near.
        /// </summary>
        private OcrItem GetAccountNo(OcrItem bankCodeLabel,
            string bankCode,
            List<OcrItem> bankCodeItems,
            SinglePageResultReader reader)
        {
            var found= this.GetAccountNoLeft(bankCodeLabel, bankCode, bankCodeItems, reader);
            if (found != null)
                return found;
            found= this.GetAccountNoAbove(bankCodeLabel, bankCode, bankCodeItems, reader);
            if (found != null)
                return found;
            found= this.GetAccountNoBelow(bankCodeLabel, bankCode, bankCodeItems, reader);
            if (found != null)
                return found;
            found = this.GetAccountNoRight(bankCodeLabel, bankCode, bankCodeItems, reader);
            if (found != null)
                return found;

            return null;
        }

        /// <summary>
        /// Rebuilds the pairs already stored by matching each bank code result with the account
        /// number at the same index and page, then stores only pairs not among them. Both values of
        /// a new pair get one index from GetNextIndex on the bank code field, which is what the
        /// rebuild step matches on.
        /// </summary>
        private void AddCombisToResults(List<BankCombination> combis)
        {
            List<BankCombination> recombis= new List<BankCombination>();
            var bankCodes = _results.GetMultiResults(bankCodeField);
            foreach (var bankCode in bankCodes)
            {
                // A stored bank code with no account number at its index is left out, so a pair
                // containing that bank code can still be added.
                var accountNo = _results.GetMultiResult(accountNoField, bankCode.ArrayIndex, bankCode.Page);
                if (accountNo != null)
                {
                    var fetchedCombi = new BankCombination();
                    fetchedCombi.AccountNo = accountNo.Text;
                    fetchedCombi.BankCode = bankCode.Text;
                    recombis.Add(fetchedCombi);
                }
            }
            foreach (var combi in combis)
            {
                if (!recombis.Contains(combi))
                {
                    var nextIndex = this._results.GetNextIndex(bankCodeField);
                    var pCombi1 = _results.CreateMultiRecognitionResult(combi.BankCode, RecognitionType.TemplateMulti,
                        null, Page, Identifier, nextIndex, bankCodeField);
                    var pCombi2 = _results.CreateMultiRecognitionResult(combi.AccountNo, RecognitionType.TemplateMulti,
                        null, Page, Identifier, nextIndex, accountNoField);
                }
            }
        }



    }

    /// <summary>
    /// Relies on default value equality over both string fields, which Distinct and Contains in the
    /// analyzer use; a default value has both fields null.
    /// </summary>
    public struct BankCombination
    {
        private string accountNo;
        private string bankCode;
        public string AccountNo
        {
            get
            {
                return accountNo;
            }

            set
            {
                accountNo = value;
            }
        }

        public string BankCode
        {
            get
            {
                return bankCode;
            }

            set
            {
                bankCode = value;
            }
        }
    }
}
