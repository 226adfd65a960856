/*
 * Repairs page BankCode results by using the raw text of the OCR item that each one is linked to.
 * When that text ends in a closing parenthesis plus digits that the bank code did not take in,
 * those digits go to the AccountNo result at the same array index. One to three digits are put in
 * front of an existing account number, and four to fifteen digits create a new account number, but
 * only if none exists. Improve stops after the first repair and returns null on every path.
 */
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using System;
using System.Text.RegularExpressions;
using valreza.Recognition;
using valreza.Recognition.Improvements;
namespace valreza.Recognition.ImproveAndNormalize
{
    [Serializable]
    public class CorrectBankData : ImprovementBase
    {
        public override string ToString()
        {
            return "Correct bank data";
        }

        public override ImprovementResult Improve()
        {
            if(_results != null)
            {
                var bankCodes = _results.GetMultiResults("BankCode", Page);
                if(bankCodes != null)
                {
                    foreach(var v in bankCodes)
                    {
                        if (v.LinkedOcrItem != null)
                        {
                            // The length check makes sure the OCR text holds more than the bank
                            // code plus the parenthesis, so there really are digits left over.
                            if (Regex.IsMatch(v.LinkedOcrItem.Text, @"\)[0-9]{1,3}$") && v.Text.Length + 1 < v.LinkedOcrItem.Text.Length)
                            {
                                //Das char ) kommt von der Endklammer von IBAN. Es kann auch sein dass der IBAN Bankcode falsch erkannt wurde setzt aber wenn die Zahlenfolge nur aus 1,2 oder 3 Chars besteht.
                                
                                var accountNo = _results.GetMultiResult("AccountNo", v.ArrayIndex, Page);
                                if(accountNo != null)
                                {
                                    var match = Regex.Match(v.LinkedOcrItem.Text, @"\)[0-9]{1,3}$");

                                    // For example, OCR text "12345678)12" with bank code
                                    // "12345678" and account "3456" gives the account "123456".
                                    accountNo.Text = match.Value.Substring(1) + accountNo.Text;
                                    // Returning here means later bank codes on the page are not
                                    // checked in this call.
                                    return null;
                                }
                            }


                            // Because both patterns are anchored at the end, this one cannot match
                            // the same text as the one to three digit case above.
                            if (Regex.IsMatch(v.LinkedOcrItem.Text, @"\)[0-9]{4,15}$") && v.Text.Length + 1 < v.LinkedOcrItem.Text.Length)
                            {
                                //Kann sein, dass die Kontonummer sofort gefunden wurde. Dann nicht ausführen.
                                var accountNo = _results.GetMultiResult("AccountNo", v.ArrayIndex, Page);
                                if (accountNo == null)
                                {
                                    var match = Regex.Match(v.LinkedOcrItem.Text, @"\)[0-9]{4,15}$");
                                    long kn = 0;
                                    if(long.TryParse(match.Value.Substring(1), out kn))
                                    {
                                        // The new result is linked to the same OCR item and array
                                        // index, so it pairs with the bank code; the digit string
                                        // is used rather than kn, which keeps leading zeros.
                                        _results.CreateMultiRecognitionResult(match.Value.Substring(1), RecognitionType.Manual, v.LinkedOcrItem, Page, Identifier, v.ArrayIndex, "AccountNo");
                                        return null;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }
    }
}
