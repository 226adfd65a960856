
/*
 * Models a posting to a personal account, an account-assignment line whose Personenkonto is kept
 * in the inherited Konto slot and shown in ToString.
 */
namespace valreza.Jalretor.WebServiceClients.Domain
{
    public class BuchungAufPersonenkonto : Belegkontierung
    {
        public BuchungAufPersonenkonto(string personenkonto, decimal? amount)
        {
            Personenkonto = personenkonto;
            Amount = amount;
        }

        /// <summary>
        /// Personenkonto gives the base Konto property a second name, so setting either one changes
        /// the same value.
        /// </summary>
        public string Personenkonto
        {
            get { return Konto; }
            set { Konto = value; }
        }

        public override string ToString()
        {
            return string.Format("Personenkonto: {0} > {1}", Personenkonto, base.ToString());
        }
    }
}
