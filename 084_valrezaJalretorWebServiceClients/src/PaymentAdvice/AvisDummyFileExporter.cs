/*
 * Writes a payment advice to a text file named after the barcode in the given directory. The file
 * has three parts: a header block with the advice's type, number, date and amount; the
 * advice-level added fields as "name: value" lines; and a pipe-separated table of advice items.
 * The table header takes its extra column names from the first item's added fields. Rows are
 * sorted by item number and amounts are written with two decimals.
 */
using System;
using System.IO;
using System.Linq;
using valreza.Jalretor.WebServiceClients.JalretorAdvice;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Jalretor.WebServiceClients.PaymentAdvice
{
    public class AvisDummyFileExporter
    {
        /// <summary>
        /// Starts from the string value, then each typed value whose Specified flag is set
        /// overrides it, checked in the order int, date, decimal. When several flags are set, the
        /// decimal value wins.
        /// </summary>
        string GetAddedFieldValue(AddedField addedField)
        {
            string result = addedField.StringValue;
            if (addedField.IntValueSpecified) result = addedField.IntValue.ToString() ?? "";
            if (addedField.DateTimeValueSpecified) result = addedField.DateTimeValue.ToString() ?? "";
            if (addedField.DecimalValueSpecified) result = addedField.DecimalValue.ToString() ?? "";
            return result;
        }

        public void ExportAsJalretorFileDummy(string directoryName, Profile profile, Advice advice, string barcode)
        {
            // For example, directory "out" and barcode "4711" give "out\4711.avistxt". The
            // StreamWriter(path) constructor overwrites an existing file of that name.
            string fileName = Path.Combine(directoryName, barcode + ".avistxt");
            using (StreamWriter txt = new StreamWriter(fileName))
            {

                txt.WriteLine("#Kopfdaten: ");
                txt.WriteLine("Type: {0}", advice.Type);
                txt.WriteLine("AdviceNumber: {0}", advice.AdviceNumber);
                txt.WriteLine("AdviceDate: {0}", advice.AdviceDate);
                txt.WriteLine("Amount: {0}", advice.Amount);
                txt.WriteLine();
                txt.WriteLine("#AddedFieldTab: ");

                foreach (AddedField addedField in advice.AddedFieldTab)
                {
                    txt.Write(addedField.Name + ": " + GetAddedFieldValue(addedField));
                    txt.WriteLine();
                }
                txt.WriteLine();
                txt.WriteLine("#Avispositionen: ");
                txt.Write("Type|ItemNumber|S/H|Amount");

                // The break stops after the first item, so only its added field names become extra
                // header columns. With no items, the header keeps just the four fixed columns.
                foreach (AdviceItem adviceItem in advice.AdviceItemTab)
                {
                    foreach (var addedFiled in adviceItem.AddedFieldTab)
                    {
                        txt.Write("|" + addedFiled.Name);
                    }
                    break;
                }
                txt.WriteLine();

                foreach (AdviceItem adviceItem in advice.AdviceItemTab.OrderBy(x => x.ItemNumber))
                {
                    txt.Write("{0}|{1}|{2}|{3}", adviceItem.ItemNumber, adviceItem.Type, adviceItem.DebitCredit, AdjustAmount(adviceItem.Amount));

                    // Values are appended in each item's own added-field order, one pipe-prefixed
                    // cell per field.
                    foreach (var addedFiled in adviceItem.AddedFieldTab)
                    {
                        txt.Write("|" + GetAddedFieldValue(addedFiled));
                    }
                    txt.WriteLine();
                }

                txt.WriteLine();
            }
        }

        /// <summary>
        /// A null amount becomes "0.00" and 12.5 becomes "12.50". The decimal separator follows the
        /// current culture.
        /// </summary>
        private string AdjustAmount(decimal? amount)
        {
            if (amount.HasValue) return amount.Value.ToString("0.00");
            else return "0.00";

        }

    }
}
