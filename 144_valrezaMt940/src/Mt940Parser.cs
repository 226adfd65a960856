/*
 * Parses an MT940 text file line by line into statement blocks. ReadMt940 opens the file, splits
 * it into blocks at lines that are exactly "-", and passes each line to AddBlock, which acts on
 * the field tag at the start of the line. The two private fields carry state from one call to the
 * next: the transaction most recently opened by a :61: line, and whether :86: continuation lines
 * are being collected. That state lives on the instance and persists across ReadMt940 calls on the
 * same parser.
 */
using System.IO;
using System.Linq;

namespace valreza.Mt940
{
    public class Mt940Parser
    {
        /// <summary>
        /// True from an :86: line until the next line starting with ':'. Lines read in between are
        /// appended to _booking.IntendedUse.
        /// </summary>
        private bool _isIntendedUseLine;
        private Mt940Transaction _booking;

        public ListMt940Block ReadMt940(string file)
        {

            var lstMt940Block = new ListMt940Block();
            lstMt940Block.Mt940File = new FileInfo(file);
            var block = new Mt940Block {Transactions = new System.Collections.Generic.List<Mt940Transaction>()};
            using (var streamReader = new StreamReader(file))
            {
                while (streamReader.ReadLine() is { } line)
                {

                    // A line of just "-" closes the current block: the block is stored and
                    // replaced by a fresh one with an empty transaction list. The "-" line itself
                    // still goes on to AddBlock with the new block.
                    if (line.Equals("-"))
                    {
                        lstMt940Block.Mt940Blocks.Add(block);
                        block = new Mt940Block(){Transactions = new System.Collections.Generic.List<Mt940Transaction>()};

                    }

                    AddBlock(line, block);

                }


                // Blocks are stored only when a "-" line follows them, so a file with no separator
                // would otherwise yield nothing. In that case the single block that was read is
                // added here.
                if (!lstMt940Block.Mt940Blocks.Any())
                {
                    lstMt940Block.Mt940Blocks.Add(block);
                }
            }

            return lstMt940Block;
        }

        public void AddBlock(string line, Mt940Block block)
        {
            // Any tag line ends a running :86: text, so the collected text is split into subfields
            // here, before the new tag is handled. This is the only place SetIntendedUseLines is
            // called.
            if (line.StartsWith(":"))
            {
                if (_isIntendedUseLine)
                {
                    _booking.SetIntendedUseLines();
                }
                _isIntendedUseLine = false;
            }
            else
            if (_isIntendedUseLine)
            {
                // Continuation lines are joined with no separator, so a subfield split across two
                // lines comes back together as one value.
                _booking.IntendedUse += line;
                return;
            }

            // Tag lines that match no case below are ignored. Lines without a tag that are outside
            // an :86: text are ignored too.
            switch (line)
            {
                case {}  when line.StartsWith(Mt940Fields.TransactionReference):
                    block.TransactionReference = line.Substring(Mt940Fields.TransactionReference.Length);
                    break;
                case { } when line.StartsWith(Mt940Fields.ReferenceNumber):
                    block.ReferenceNumber = line.Substring(Mt940Fields.ReferenceNumber.Length);
                    break;
                case { } when line.StartsWith(Mt940Fields.AccountNumber):
                    // The field text must contain '/'. The part before it goes to BLZ and the part
                    // after it to the account number. If that part contains "EUR", its last three
                    // characters are dropped and Currency is set. For example,
                    // "12345678/1234567890EUR" gives BLZ "12345678", account "1234567890" and
                    // currency "EUR". Otherwise Currency stays unset.
                    var accountLine = line.Substring(Mt940Fields.AccountNumber.Length);
                    var splitAccount = accountLine.Split('/');
                    block.BLZ = splitAccount[0];
                    var accountNo = splitAccount[1];
                    if (accountNo.Contains("EUR"))
                    {
                        block.AccountNumber = accountNo.Substring(0, accountNo.Length - 3);
                        block.Currency = "EUR";
                    }
                    else
                        block.AccountNumber = accountNo;
                    break;
                // The "/" sheet part is optional; without it the sheet number is null.
                case { } when line.StartsWith(Mt940Fields.StatementNumber):
                    var numberLine = line.Substring(Mt940Fields.StatementNumber.Length);
                    var splitStatementNumber = numberLine.Split('/');
                    block.StatementNumber = splitStatementNumber[0];
                    block.SheetNo = splitStatementNumber.ElementAtOrDefault(1);
                    break;
                // Split the same way as :28:. For example, "00001/001" gives statement "00001" and
                // sheet "001".
                case { } when line.StartsWith(Mt940Fields.StatementNumber2):
                    var numberLine2 = line.Substring(Mt940Fields.StatementNumber2.Length);
                    var splitStatementNumber2 = numberLine2.Split('/');
                    block.StatementNumber2 = splitStatementNumber2[0];
                    block.SheetNo2 = splitStatementNumber2.ElementAtOrDefault(1);
                    break;
                case { } when line.StartsWith(Mt940Fields.OpeningBalance):
                    block.OpeningBalance = new Balance(line.Substring(Mt940Fields.OpeningBalance.Length));
                    break;
                case { } when line.StartsWith(Mt940Fields.InterimBalance60):
                    block.InterimBalance60 = new Balance(line.Substring(Mt940Fields.InterimBalance60.Length));
                    break;
                case { } when line.StartsWith(Mt940Fields.TransactionDetails):
                    // The new transaction becomes the target for the :86: lines that follow it.
                    _booking = new Mt940Transaction (line.Substring(Mt940Fields.TransactionDetails.Length));
                    block.Transactions.Add(_booking);
                    break;
                case { } when line.StartsWith(Mt940Fields.IntendedUse):
                    // Needs an earlier :61: line in this parser, since _booking must be set. The
                    // text after the tag starts the intended-use string that continuation lines
                    // extend.
                    _booking.IntendedUse = line.Substring(Mt940Fields.IntendedUse.Length);
                    _isIntendedUseLine = true;

                    break;
                case { } when line.StartsWith(Mt940Fields.ClosingBalance):
                    block.ClosingBalance = new Balance (line.Substring(Mt940Fields.ClosingBalance.Length));
                    break;
                case { } when line.StartsWith(Mt940Fields.InterimBalance62):
                    block.InterimBalance62 = new Balance(line.Substring(Mt940Fields.InterimBalance62.Length));
                    break;
            }
        }
    }
}
