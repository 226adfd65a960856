/*
 * Holds one MT940 statement: its header fields, its balances and its bookings. The parser fills it
 * tag by tag.
 */
using System.Collections.Generic;

namespace valreza.Mt940
{
    public class Mt940Block
    {

        public string TransactionReference;
        public string ReferenceNumber;
        public string AccountNumber;
        public string BLZ;
        public string Currency;
        public string StatementNumber;
        public string SheetNo;
        public string StatementNumber2;
        public string SheetNo2;
        public Balance OpeningBalance;

        public Balance InterimBalance60;

        public List<Mt940Transaction> Transactions;

        public Balance ClosingBalance;

        public Balance InterimBalance62;

        public override string ToString()
        {
            // Shows the :28C: statement and sheet numbers, e.g. "00001/001".
            return StatementNumber2 + '/' + SheetNo2;
        }
    }
}
