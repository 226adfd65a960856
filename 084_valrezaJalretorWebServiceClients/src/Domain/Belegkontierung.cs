using System.Collections.Generic;

namespace valreza.Jalretor.WebServiceClients.Domain
{
    public enum CreditOrDebit
    {
        Credit,
        Debit,
    }

    /// <summary>
    /// The kind of account an account assignment books on.
    /// </summary>
    public enum AccountType
    {
        PersAccount,
        GenLedgAccount,
    }

    /// <summary>
    /// One account assignment of a document: the account, its amount and its side.
    /// </summary>
    public class Belegkontierung
    {
        public string Konto { get; set; }

        public decimal? Amount { get; set; }

        public CreditOrDebit CreditOrDebit { get; set; }

        public int? SteuerCode { get; set; }

        public string Buchungstext { get; set; }

        public string Comment1 { get; set; }

        public string Comment2 { get; set; }

        public string Comment3 { get; set; }

        public override string ToString()
        {
            return string.Format("Konto: {0} Betrag: {1} {2} Steuercode: {3} Text: {4}", Konto, Amount, CreditOrDebit, SteuerCode, Buchungstext);
        }
    }

    /// <summary>
    /// A booking on a G/L account with its cost-accounting records.
    /// </summary>
    public class SachkontoBuchung : Belegkontierung
    {
        public SachkontoBuchung(string sachkontoNummer, int? steuerCode)
        {
            Konto = sachkontoNummer;
            SteuerCode = steuerCode;
            Kostenrechnungsdaten = new List<Kostenrechnungsdaten>();
        }

        public string SachkontoNummer
        {
            get { return Konto; }
        }

        public List<Kostenrechnungsdaten> Kostenrechnungsdaten { get; private set; }
    }

    /// <summary>
    /// A cost-accounting record of a G/L booking: cost centre, object, project and cost element.
    /// </summary>
    public class Kostenrechnungsdaten
    {
        public Kostenrechnungsdaten(string costCentreNo, decimal? amount, int? steuerCode, string costObject, string project, string costElement)
        {
            CostCentreNo = costCentreNo;
            Amount = amount;
            SteuerCode = steuerCode;
            CostObject = costObject;
            Project = project;
            CostElement = costElement;
        }

        public string CostCentreNo { get; set; }

        public decimal? Amount { get; set; }

        public int? SteuerCode { get; set; }

        public string CostObject { get; set; }

        public string Project { get; set; }

        public string CostElement { get; set; }

        public CreditOrDebit CreditOrDebit { get; set; }

        public decimal? Quantity { get; set; }

        public string QuantityUnit { get; set; }
    }

    /// <summary>
    /// The payment terms of a document: key, value date, due date and up to three cash discounts.
    /// </summary>
    public class PaymentCondition
    {
        public string Key { get; set; }

        public string Text { get; set; }

        public string Note { get; set; }

        public System.DateTime? Valuedate { get; set; }

        public System.DateTime? DueDate { get; set; }

        public System.DateTime? CDiscount1Deadline { get; set; }

        public decimal? CDiscount1Percent { get; set; }

        public System.DateTime? CDiscount2Deadline { get; set; }

        public decimal? CDiscount2Percent { get; set; }

        public System.DateTime? CDiscount3Deadline { get; set; }

        public decimal? CDiscount3Percent { get; set; }
    }
}
