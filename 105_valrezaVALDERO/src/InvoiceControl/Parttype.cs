/*
 * Holds two-letter party-type codes as string constants, one for each role such as sender,
 * receiver or goods recipient.
 */
namespace valreza.VALDERO.InvoiceControl
{
    public static class Parttype
    {
        public const string Sender = "LF";
        public const string Receiver = "RE";
        public const string ReceiverOfGoods = "WE";
        public const string SenderOfGoods = "WL";
        public const string CompanyOrganizationvalreZa4 = "BA";
    }
}
