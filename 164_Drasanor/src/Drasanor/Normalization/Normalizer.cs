/*
 * Pulls purchase-order numbers, project codes and cost centers out of free text with regular
 * expressions and rewrites each into one canonical spelling, and expands an invoice number into
 * spelling variants for lookup. Every method with out parameters sets them to an empty string
 * first, so callers get "" rather than null when nothing matches. NormalizeAvanti and
 * NormalizeProject stop at the first pattern that matches, while NormalizeAX runs all its checks
 * and lets later hits overwrite earlier ones. The methods share no state except the logger used by
 * NormalizeAX.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;

namespace Drasanor.Normalization
{
    public static class Normalizer
    {
        /// <summary>
        /// Used only by NormalizeAX, to log the exceptions it catches.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(Normalizer));

        /// <summary>
        /// Tries three patterns in turn on the input with spaces removed. Example: "AB-1234 567.89"
        /// becomes "AB-1234567.89", the first pattern takes project "AB-1234" and number "567.89",
        /// and the result is project "ab-1234" and purchase order "567.89", rebuilt with a dot
        /// after three digits.
        /// </summary>
        public static void NormalizeAvanti(string input, out string purchaseOrder, out string project)
        {
            project = "";
            purchaseOrder = "";
            if (string.IsNullOrEmpty(input))
                return;
            var find = Regex.Match(input.Replace(" ", ""),
                        @"(?<project>[A-Z]{2}([.,-])?\d{4}n?)([ .,-])?(?<purchNum>\d{3}([ .,-]?)\d{2})",
                        RegexOptions.IgnoreCase);
            if (find.Success)
            {
                project = find.Groups["project"].Value.ToLower();
                purchaseOrder = find.Groups["purchNum"].Value.Replace(".", "").Replace("-", "");
                purchaseOrder = purchaseOrder.Substring(0, 3) + "." + purchaseOrder.Substring(3, 2);
            }
            else
            {
                // Fallback for a four-digit number: "AB12345678" fails the first pattern, matches
                // project "AB1234" and "5678", and the last digit is padded to give "567.08".
                find = Regex.Match(input.Replace(" ", ""),
                    @"(?<project>[A-Z]{2}([.,-])?\d{4})([ .,-])?(?<purchNum>\d{3}([ .,-]?)\d{1})",
                    RegexOptions.IgnoreCase);
                if (find.Success)
                {
                    project = find.Groups["project"].Value.ToLower();
                    purchaseOrder = find.Groups["purchNum"].Value.Replace(".", "").Replace("-", "");
                    purchaseOrder = purchaseOrder.Substring(0, 3) + ".0" + purchaseOrder.Substring(3, 1);
                }
                else
                {
                    // Last resort with no project: "Bestellung 12345" gives purchase order
                    // "123.45" and leaves project empty.
                    find = Regex.Match(input.Replace(" ", ""), @"(?<purchNum>\d{3}([ .,-]?)\d{2})", RegexOptions.IgnoreCase);
                    if (find.Success)
                    {
                        purchaseOrder = find.Groups["purchNum"].Value.Replace(".", "").Replace("-", "");
                        purchaseOrder = purchaseOrder.Substring(0, 3) + "." + purchaseOrder.Substring(3, 2);
                    }
                }
            }
        }

        /// <summary>
        /// Later checks overwrite purchaseOrder, so the last matching format wins, and
        /// patternsToMatch is consulted only when no built-in format matched. Any exception is
        /// logged and swallowed, and purchaseOrder keeps whatever was assigned before it.
        /// </summary>
        public static void NormalizeAX(string input, List<string> receiverNumbers,List<string> patternsToMatch, out string purchaseOrder)
        {
            purchaseOrder = "";
            if (string.IsNullOrEmpty(input))
                return;

            try
            {
                input = input.TrimStart(';', ':');
                // The prefix test ignores a leading "Abruf" or "Abruf-" with an optional mark and
                // space, but Replace then swaps every occurrence in the whole input, e.g. "Abruf
                // HAl12-12345" becomes "Abruf HA112-12345".
                if (Regex.Replace(input, @"(Abruf-?)[\.\,-;´`_#°*\+~•—]?( )?", "").StartsWith("HAl"))
                {
                    input = input.Replace("HAl", "HA1");
                }

                if (Regex.Replace(input, @"(Abruf-?)[\.\,-;´`_#°*\+~•—]?( )?", "").StartsWith("B11"))
                {
                    input = input.Replace("B11", "BI1");
                }
               
                if (Regex.Replace(input, @"(Abruf-?)[\.\,-;´`_#°*\+~•—]?( )?", "").StartsWith("Bil"))
                {
                    input = input.Replace("Bil", "BI1");
                }
                
                if (Regex.Replace(input, @"(Abruf-?)[\.\,-;´`_#°*\+~•—]?( )?", "").StartsWith("Bl1"))
                {
                    input = input.Replace("Bl1", "BI1");
                }

                // This test and those for "V11" and "K0" below look at the raw input, so they fire
                // only when the text itself starts with the prefix.
                if (input.StartsWith("811"))
                {
                    input = input.Replace("811", "BI1");
                }
                
                if (Regex.Replace(input, @"(Abruf-?)[\.\,-;´`_#°*\+~•—]?( )?", "").StartsWith("v11"))
                {
                    input = input.Replace("v11", "VL1");
                }

                if (Regex.Replace(input, @"(Abruf-?)[\.\,-;´`_#°*\+~•—]?( )?", "").StartsWith("V11"))
                {
                    input = input.Replace("V11", "VL1");
                }

                if (input.StartsWith("V11"))
                {
                    input = input.Replace("V11", "VL1");
                }

                if (input.StartsWith("K0"))
                {
                    input = input.Replace("K0", "KO");
                }

                // Accepts "AB12-12345", optionally after "Abruf" or "Abruf-", stored upper-cased
                // without spaces, e.g. "abruf-ab12-12345" becomes "ABRUF-AB12-12345".
                if (Regex.IsMatch(input.Replace(" ", ""), @"^(abruf-?)?[A-Z]{2}\d{2}-\d{5}$",
                    RegexOptions.IgnoreCase))
                {
                    purchaseOrder = input.ToUpper().Replace(" ", "");
                }
                // The same call-off number written without separators: a cleaned value such as
                // "AbrufAB1212345" is cut at offsets 5 and 9 into "ABRUF-AB12-12345".
                if (Regex.IsMatch(input.Replace(" ", "").RemoveSpecialChars(true), @"(Abruf)[A-Z]{2}\d{2}\d{5}$",
                    RegexOptions.IgnoreCase))
                {
                    var inputtemp = input.Replace(" ", "").RemoveSpecialChars(true);
                    purchaseOrder = "ABRUF-" + inputtemp.Substring(5, 4) + "-" + inputtemp.Substring(9, 5);
                }

                //SRG-00001
                if (Regex.IsMatch(input.Replace(" ", ""), @"^SRG-\d{5}$",
                    RegexOptions.IgnoreCase))
                {
                    purchaseOrder = input.ToUpper().Replace(" ", "");
                }
                // Input emptied by the TrimStart above stops here with purchaseOrder still empty.
                if (string.IsNullOrEmpty(input))
                {
                    return;
                }
                // Accepts forms like "AB-12-123-1234" or "AB12-123-1234A".
                if (Regex.IsMatch(input.Replace(" ", ""), @"^[A-Z]{2}(-| )?\d{2}-\d{3}-\d{4}A?$",
                    RegexOptions.IgnoreCase))
                {
                    purchaseOrder = input.ToUpper().Replace(" ","");
                }

                string pattern = @"\d{3}[A-Z]{2}\d{8}";
                var inputTemp = input.RemoveSpecialChars(true).Replace(" ", "");
                // A leading "8" or "13" after three digits is turned into "B": "1238E12345678"
                // becomes "123BE12345678", which the search below splits after seven characters
                // into "123BE12-345678".
                if (Regex.IsMatch(inputTemp, @"^\d{3}8e", RegexOptions.IgnoreCase))
                {
                    inputTemp = inputTemp.Substring(0, 3) + "B" + inputTemp.Substring(4);
                }
                if (Regex.IsMatch(inputTemp, @"^\d{3}13e", RegexOptions.IgnoreCase))
                {
                    inputTemp = inputTemp.Substring(0, 3) + "B" + inputTemp.Substring(5);
                }
                var match = Regex.Match(inputTemp, pattern, RegexOptions.IgnoreCase);
                if (match.Success)
                {
                    purchaseOrder = (match.Value.Substring(0, 7) + "-" + match.Value.Substring(7, 6)).ToUpper();
                }

              // Receiver numbers become one anchored alternation, used as regex text as given,
              // followed by six digits; with "100" and "200", "200123456" gives "200-123456". The
              // split is always after three characters.
              if(receiverNumbers.Any())
                {
                    var numbers = receiverNumbers.Aggregate((x, y) => x + "|" + y);
                    pattern = @"^(" + numbers + ")\\d{6}";
                    match = Regex.Match(inputTemp, pattern, RegexOptions.IgnoreCase);
                    if (match.Success)
                    {
                        purchaseOrder = (match.Value.Substring(0, 3) + "-" + match.Value.Substring(3, 6)).ToUpper();
                    }
                }
                

                // Caller patterns are a fallback; a match takes the whole corrected input, not the
                // matched part, and blank patterns are skipped.
                if (string.IsNullOrWhiteSpace(purchaseOrder) && patternsToMatch.Any())
                {
                    foreach (var regEx in patternsToMatch)
                    {
                        if (string.IsNullOrWhiteSpace(regEx))
                        {
                            continue;
                        }
                        if (Regex.IsMatch(input, regEx ?? "", RegexOptions.IgnoreCase))
                        {
                            purchaseOrder = input;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
        }

        /// <summary>
        /// First hit returns: "GM" plus nine digits, then "GM" with optional separator, six digits
        /// and optional letter, then any two letters, four digits and optional "n". "Projekt
        /// GM-123456a" matches the second and becomes "gm123456a"; the last branch removes only
        /// hyphens, so "AB.1234" stays "ab.1234".
        /// </summary>
        public static void NormalizeProject(string input, out string project)
        {
            project = "";
            if (string.IsNullOrEmpty(input))
                return;

            var projectPattern = "";
            projectPattern = @"(?<project>((g|G)(m|M))( ?)(\d{9})\b)";
            var find = Regex.Match(input.Replace(" ", ""), projectPattern, RegexOptions.IgnoreCase);
            if (find.Success)
            {
                project = find.Groups["project"].Value.ToLower().Replace("-", "").RemoveSpecialChars(true);
                return;
            }

            projectPattern = @"(?<project>GM([.,-])?\d{6}[a-z]?)";
            find = Regex.Match(input.Replace(" ", ""), projectPattern, RegexOptions.IgnoreCase);
            if (find.Success)
            {
                project = find.Groups["project"].Value.ToLower().Replace("-", "").RemoveSpecialChars(true);
                return;
            }
            
            projectPattern = @"(?<project>([A-Z]{2})([.,-]?)(\d{4})(n?))";
            find = Regex.Match(input.Replace(" ", ""), projectPattern, RegexOptions.IgnoreCase);
            if (find.Success)
            {
                project = find.Groups["project"].Value.ToLower().Replace("-", "");
            }
        }

        /// <summary>
        /// Needs a keyword such as KST or Kostenstelle, an optional dot, a colon or space, one
        /// optional space and six digits: "Kostenstelle: 123456" gives "123456", but "KST:  123456"
        /// with two spaces does not match.
        /// </summary>
        public static void NormalizeCostCenter(string input, out string costCenter)
        {
            costCenter = "";
            if (string.IsNullOrEmpty(input))
                return;

            var find = Regex.Match(input, @"((KST)|(Kost)|(KOST)|(Kostenstelle)|(KOSTENSTELLE)|(Kst)|(KSt)|(KS1)|(Ks1))\.?(\:| )( )?(?<costCenter>\d{6})", RegexOptions.IgnoreCase);
            if (find.Success)
            {
                costCenter = find.Groups["costCenter"].Value;
            }
        }


        /// <summary>
        /// Input must not be null, since ToUpper is called on it. Each loop reads the count before
        /// starting, so it transforms only earlier entries and the list grows 3, 6, 12, 24 before
        /// duplicates are removed; the last stage adds each form with leading zeros trimmed, e.g.
        /// "00123" gives "123".
        /// </summary>
        public static List<string> NormalizeInvoiceNumber(string input)
        {
            var ausgabe = new List<string>();
            ausgabe.Add(input);
            ausgabe.Add(input.ToUpper());
            ausgabe.Add(input.ToLower());

            var c = ausgabe.Count;
            for (int index = 0; index < c; index++)
            {
                ausgabe.Add(ausgabe[index].RemoveSpecialChars(true).Replace(" ",""));
            }

            c = ausgabe.Count;
            for (int index = 0; index < c; index++)
            {
                ausgabe.Add(ausgabe[index].RemoveNonNumberChars().Replace(" ",""));
            }

            c = ausgabe.Count;
            for (int index = 0; index < c; index++)
            {
                ausgabe.Add(ausgabe[index].TrimStart('0'));
            }
            return ausgabe.Distinct().ToList();
        }
    }
}
