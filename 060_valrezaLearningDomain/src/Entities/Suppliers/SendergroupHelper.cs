/*
 * Turns a sender number into its integer id. Blank input throws, input starting with K or D is
 * rejected as out of range, and a leading G is stripped. What remains must parse as an int, or an
 * OperationCanceledException is thrown.
 */
using System;

namespace valreza.Learning.Domain.Entities.Suppliers
{
    public class SendergroupHelper
    {
        public static int GetId(string senderNumber)
        {
            if (string.IsNullOrWhiteSpace(senderNumber))
            {
                throw new ArgumentNullException("senderNumber");
            }

            if (senderNumber.StartsWith("K"))
            {
                throw new ArgumentOutOfRangeException("senderNumber", senderNumber, "Is Kreditor!?");
            }

            if (senderNumber.StartsWith("D"))
            {
                throw new ArgumentOutOfRangeException("senderNumber", senderNumber, "Is Debitor!?");
            }

            if (senderNumber.StartsWith("G"))
            {
                // TrimStart removes every leading G, so "GG12" becomes "12".
                senderNumber = senderNumber.TrimStart('G');
            }

            int id;
            if (!int.TryParse(senderNumber, out id))
            {
                throw new OperationCanceledException(string.Format(@"Can not parse {0} for Id", senderNumber));
            }

            return id;
        }
    }
}
