/*
 * Holds a save outcome: a success flag and an internal transaction number.
 */
namespace valreza.Jalretor.WebServiceClients.TransactionExchange
{
    public class JalretorSaveToREBResult
    {
        public bool Successfull { get; set; }
        public string InternalTransNo { get; set; }
    }
}
