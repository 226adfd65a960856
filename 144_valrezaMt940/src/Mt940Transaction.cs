/*
 * Holds one booking parsed from an MT940 :61: line, along with its :86: intended-use text. The
 * constructor slices the :61: text at fixed positions and at the written length of the amount. The
 * parser then fills IntendedUse and calls SetIntendedUseLines, which splits it into '?nn'
 * subfields and gathers the ?20–?29 text into AllIntendedUse. GetBookingText and the date getters
 * read those fields afterwards.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace valreza.Mt940 { 

public class Mt940Transaction
    {
        public string ValutaDate;
        public string BookingDate;
        public string DebitCreditIdentifier;
        public string CurrencyType;
        public string BookingKey;
        public string Reference;
        public string BankReference;
        public string IntendedUse;
        public string AllIntendedUse;


        public double TransactionAmount;

        public List<Mt940IntendedUseLine> IntendedUseLines;



        public Mt940Transaction() { }

        /// <summary>
        /// For example, "2301310131C1234,56NTRFNONREF" gives value date "230131", booking date
        /// "0131", mark "C", amount 1234.56, key "NTRF" and reference "NONREF". The amount ends at
        /// the first 'N'.
        /// </summary>
        public Mt940Transaction(string line)
        {
            ValutaDate = line.Substring(0, 6);
            BookingDate = line.Substring(6,4);
            DebitCreditIdentifier = line.Substring(10, 1);
            // The comma decimal is read independently of the current culture.
            TransactionAmount = Convert.ToDouble(GetAmount(line.Substring(11)).Replace(',', '.'), CultureInfo.InvariantCulture);
            // The key is found by the length of the amount as written in the source.
            BookingKey = line.Substring(11 + GetAmount(line.Substring(11)).Length, 4);
            Reference = line.Substring(15 + GetAmount(line.Substring(11)).Length);
        }

        /// <summary>
        /// Returns everything before the first 'N', or the whole string when it has no 'N'.
        /// </summary>
        private string GetAmount(string amountString)
        {
            var amount = amountString.Split('N');
            return amount[0];
        }

        public string GetBookingText()
        {
           // Needs SetIntendedUseLines to have run first. Each '+' becomes a space, and the ?32
           // and then ?33 values are put in front, each followed by a space. For example, ?32
           // "SHOP" with ?20 "INV+42" gives "SHOP INV 42".
           var useSimple= AllIntendedUse.Replace( "+", " " );
            var nameValue = string.Empty;
            foreach (var name in Mt940IntendedUseFields.Name)
            {
                foreach (var intendedUseLine in IntendedUseLines)
                {
                    if (intendedUseLine.Key.Equals(name))
                    {
                        nameValue += intendedUseLine.Value +" ";
                    }
                }
            }

            useSimple = nameValue + useSimple;

            return string.IsNullOrEmpty(useSimple) ? AllIntendedUse: useSimple;
        }

        /// <summary>
        /// Holds only MMDD from the :61: line, so the year is taken from the value date.
        /// </summary>
        public DateTime GetBookingDate()
        {
            //year
            int.TryParse(ValutaDate.Substring(0, 2), out var year);
            //month
            int.TryParse(BookingDate.Substring(0, 2), out var month);
            //day
            int.TryParse(BookingDate.Substring(2, 2), out var day);
            // For example, value date "230131" with booking date "0201" gives 1 February 2023. A
            // part that is not numeric parses as 0, and a month or day of 0 makes the DateTime
            // constructor throw.
            return new DateTime(year + 2000, month, day);
        }

        public DateTime GetValutaDate()
        {
            //year
            int.TryParse(ValutaDate.Substring(0, 2), out var year);
            //month
            int.TryParse(ValutaDate.Substring(2, 2), out var month);
            //day
            int.TryParse(ValutaDate.Substring(4, 2), out var day);
            // The two-digit year maps into 2000–2099, so "230131" is 31 January 2023.
            return new DateTime(year + 2000, month, day);
        }

        public void SetIntendedUseLines()
        {
            IntendedUseLines = new List<Mt940IntendedUseLine>();
            // A key is '?' followed by two digits, and its value runs up to the next '?'. Text
            // before the first key, and keys whose value is empty, produce no entry.
            var stpAt = "(?<Key>[?][0-9][0-9])(?<Value>[^?]+)";
            var rg = new Regex(stpAt);
            var matches = rg.Matches(IntendedUse);


            foreach (Match m in matches)
            {
                var intendedUse = new Mt940IntendedUseLine();
                intendedUse.Key = m.Groups["Key"].Value;
                intendedUse.Value = m.Groups["Value"].Value;
                IntendedUseLines.Add(intendedUse);

            }

            // The ?20–?29 values are joined in order of appearance with no separator. They are
            // appended to AllIntendedUse, which is not cleared first.
            foreach (var intendedUseLine in IntendedUseLines)
            {
                if (Mt940IntendedUseFields.IntendedUse.Contains(intendedUseLine.Key))
                {
                    AllIntendedUse += intendedUseLine.Value;
                }
            }
        }

        public override string ToString()
        {
            // Formatted with the current culture, so the decimal mark depends on the machine's
            // settings.
            return TransactionAmount.ToString(CultureInfo.CurrentCulture);
        }
    }
}
