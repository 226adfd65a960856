/*
 * Normalizes position numbers and rewrites transactions in a custom export hook, with a test
 * fixture that checks the formatter against sample inputs. Run walks every account assignment: it
 * normalizes the position number in Comment1 through PositionNumberFormatter, using allowed
 * lengths read from a profile setting, clears Comment2 and Comment3, and copies the cleaned
 * receipt number into the first open-item entry. For USD transactions whose creditor posting
 * exceeds 500, it blanks the currency, sets a workflow step comment and moves every
 * foreign-currency amount into the local amount fields. Exceptions are logged and swallowed, so
 * Run returns the same transaction object even when it is only partly modified.
 */
using System.Linq;
using valreza.Jalretor.WebServiceClients.TransactionExchange.CustomExport;
using valreza.Jalretor.WebServiceClients.Domain;
using valreza.Jalretor.WebServiceClients.JalretorIIBTransactionService;
using valreza.CaptureThis.Common.Assemblies;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.AF.Common.Logging;
using System;
using valreza.CaptureThis.Common.Tools;
using NUnit.Framework;

namespace Solratro
{
    [TestFixture]
    public class PositionNumberFormatterTest
    {
        /// <summary>
        /// Trace of the second case: "5B1234567B90" becomes "SB1234567B90", then "1234567B90" after
        /// the prefix is stripped, then "1234567890" after B becomes 8. Ten digits is an allowed
        /// length, so the value is kept. Twelve, nine or fifteen digits are not allowed and give
        /// "".
        /// </summary>
        [Test]
        [TestCase("5B1234567890", "1234567890")]
        [TestCase("5B1234567B90", "1234567890")]
        [TestCase("SB1234567890", "1234567890")]
        [TestCase("SB12345678901", "12345678901")]
        [TestCase("SB123456789012", "")]
        [TestCase("SB123456789", "")]
        [TestCase("SB1234567890123", "1234567890123")]
        [TestCase("SB12345678901234", "12345678901234")]
        [TestCase("SB123456789012345", "")]
        [TestCase("SB123456789012", "")]
        public void TestSampleFiles(string belegnummerDokument, string belegnummerNorm)
        {
            var positionsnummer = PositionNumberFormatter.Format(belegnummerDokument, allowedLength: new[] { 10, 13, 11, 14 });
            Assert.AreEqual(belegnummerNorm, positionsnummer);
        }
    }

    /// <summary>
    /// Das gleiche, wie beim DocumentNumber wird von Solratro leider widerholt bei den PositionsNumbers gemacht.
    /// Keine Längenmerkmale hard definiert
    /// </summary>
    public class PositionNumberFormatter
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(PositionNumberFormatter));

        /// <summary>
        /// An empty allowedLength array turns off the length check. Null or whitespace-only input
        /// is returned unchanged, so null stays null.
        /// </summary>
        public static string Format(string positionsnummer, params int[] allowedLength)
        {
            if (!String.IsNullOrWhiteSpace(positionsnummer))
            {
                positionsnummer = positionsnummer.Replace(" ", "");

                // "5B" is rewritten to "SB" so that the next step strips both prefixes. The prefix
                // must go before the letter substitutions below, or "SB" would turn into "58" and
                // stay in the number.
                if (positionsnummer.StartsWith("5B"))
                {
                    positionsnummer = "SB" + positionsnummer.Substring(2);
                }

                if (positionsnummer.StartsWith("SB"))
                {
                    positionsnummer = positionsnummer.Substring(2);
                }

                // The substitutions are case-sensitive, so lowercase letters are not converted.
                // Whatever remains after substitution goes to the helper.
                positionsnummer = positionsnummer.Replace("I", "1");
                positionsnummer = positionsnummer.Replace("Z", "2");
                positionsnummer = positionsnummer.Replace("S", "5");
                positionsnummer = positionsnummer.Replace("G", "6");
                positionsnummer = positionsnummer.Replace("B", "8");
                positionsnummer = RemoveNotAllowedCharsHelper.RemoveNonNumbers(positionsnummer);

                // A mismatch is logged and yields "". For example, "SB123456789012345" leaves 15
                // digits, which is not in {10, 13, 11, 14}.
                if (allowedLength.Any() && !allowedLength.Contains(positionsnummer.Length))
                {
                    _log.Error(string.Format("Positionsnummer: {0} hat nicht das erwartete Format (Length:{1})", positionsnummer, positionsnummer.Length));
                    positionsnummer = "";
                }
            }

            return positionsnummer;
        }
    }

    [Programmability("Solratro JalretorExport", 999999)]
    public class SolratroJalretorExport : ICustomJalretorExport
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(SolratroJalretorExport));

        public IIBTransaction Run(IIBTransaction transaction, JalretorTransactionContainer doc, Profile profile)
        {
            // Threshold for the USD rule. It is compared with the creditor posting amount of the
            // document, not with the assignment amounts.
            var debitLimit = 500;

            try
            {
                foreach (var accountAssignment in transaction.AccountAssignmentTab)
                {
                    FormatPositionNumber(accountAssignment, profile);
                    accountAssignment.Comment2 = "";
                    accountAssignment.Comment3 = "";

                    if (accountAssignment.OIDataTab != null && accountAssignment.OIDataTab.Length > 0)
                    {
                        // Only the first open-item entry receives the receipt number.
                        var oi = accountAssignment.OIDataTab[0];

                        if (oi != null)
                        {
                            try
                            {
                                // This runs once for each assignment and overwrites
                                // doc.Belegnummer each time, so later assignments clean an already
                                // cleaned value. If Belegnummer is null, ToUpper throws, and the
                                // catch copies the unchanged value.
                                var belegnumber = doc.Belegnummer.ToUpper().Replace(" ", "");
                                doc.Belegnummer = RemoveNotAllowedCharsHelper.RemoveNonNumberAndText(belegnumber);
                                oi.AdditionalField1 = doc.Belegnummer;
                            }
                            catch (Exception e2)
                            {
                                _log.Error(e2);
                                oi.AdditionalField1 = doc.Belegnummer;
                            }
                        }
                    }
                }

                // An exact, case-sensitive match. Any other currency leaves the amounts untouched.
                if (transaction.Currency == "USD")
                {
                    if (doc.KreditorenBuchung.Amount > debitLimit)
                    {
                        var ws_user = doc.WorkflowSteps.GetOrCreate(1); //erstellt Workflow-Schritts 1 für User
                        ws_user.Comment = "DTG - Termingeschäft"; // Text in der Kommentarzeile darstellen.

                        // The currency is blanked before the amounts move, which marks the
                        // transaction as no longer foreign-currency.
                        transaction.Currency = "";
                        foreach (var accountAssignment in transaction.AccountAssignmentTab)
                        {
                            try
                            {
                                // The foreign amounts become the local Credit and Debit. The
                                // Specified flags are set so the local fields count as present and
                                // the foreign ones as absent.
                                accountAssignment.Credit = accountAssignment.FCCredit;
                                accountAssignment.CreditSpecified = true;
                                accountAssignment.Debit = accountAssignment.FCDebit;
                                accountAssignment.DebitSpecified = true;
                                accountAssignment.FCCredit = 0.0M;
                                accountAssignment.FCCreditSpecified = false;
                                accountAssignment.FCDebit = 0.0M;
                                accountAssignment.FCDebitSpecified = false;
                                // auch kostenleitungen ersetzen
                                try
                                {
                                    // Cost lines get the same swap. This inner try means a failure
                                    // here does not undo the assignment amounts already moved
                                    // above.
                                    if (accountAssignment.CAccDataTab != null)
                                    {
                                        foreach (var cacc in accountAssignment.CAccDataTab)
                                        {
                                            cacc.Amount = cacc.FCAmount;
                                            cacc.AmountSpecified = true;
                                            cacc.FCAmount = 0.0M;
                                            cacc.FCAmountSpecified = false;
                                        }
                                    }
                                }
                                catch (Exception exc)
                                {
                                    _log.Error(exc);
                                }
                            }
                            catch (Exception e)
                            {
                                // A failure on one assignment is logged and the loop continues
                                // with the next one.
                                _log.Error(e);
                            }
                        }
                    }
                }
            }
            catch (Exception e3)
            {
                // Catches anything else. The transaction is still returned, possibly
                // half-processed.
                _log.Error(e3);
            }

            return transaction;
        }

        private static void FormatPositionNumber(AccountAssignment accountAssignment, Profile profile)
        {
            // Comment1 carries the raw position number, and its formatted result is written back
            // there.
            var belegnumber = accountAssignment.Comment1;
            var profileSettingName = "SolraTro_AllowedPositionNumberLength";
            var allowedPositionNumberLength = profile.GetCustomSettingValues(profileSettingName);
            int[] allowedLength;

            try
            {
                // Each setting value must parse as an integer. If any one fails, the catch falls
                // back to {11, 14}, and an empty setting also falls back to {11, 14}. For example,
                // settings "10" and "13" give {10, 13}.
                allowedLength = allowedPositionNumberLength.Select(x=> int.Parse(x)).ToArray();
                if (allowedLength.Length == 0)
                {
                    _log.Warn(profileSettingName + " is empty");
                    allowedLength = new int[] { 11, 14 };
                }
            }
            catch (Exception)
            {
                _log.Error("Can not parse: " + profileSettingName + " with: " + string.Join(";", allowedPositionNumberLength));
                allowedLength = new[] { 11, 14 };
            }


            // A number whose length is not allowed ends up as "" in Comment1.
            accountAssignment.Comment1 = PositionNumberFormatter.Format(belegnumber, allowedLength);
        }
    }
}
