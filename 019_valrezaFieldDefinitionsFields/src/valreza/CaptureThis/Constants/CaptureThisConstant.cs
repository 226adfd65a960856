namespace valreza.CaptureThis.Constants
{
	/// <summary>
	/// Names of the document types and categories that the field definitions list; the values are the
	/// same strings that the definitions without constants write out (RequestForPayment stands where
	/// those lists hold "Zahlungsavis").
	/// </summary>
	public static class CaptureThisConstant
	{
		public const string Global = "Global";
		public const string DocumentProperties = "Dokumenteneigenschaften";

		public const string Invoice = "Rechnung";
		public const string PartialInvoice = "Teilrechnung";
		public const string FinalInvoice = "Schlussrechnung";
		public const string CreditNote = "Gutschrift";
		public const string Order = "Bestellung";
		public const string OrderConfirmation = "Auftragsbestätigung";
		public const string DeliveryNote = "Lieferschein";
		public const string Reminder = "Mahnung";
		public const string RequestForPayment = "Zahlungsavis";
		public const string DirectdebitNotification = "Lastschriftavis";
		public const string AccountStatement = "Kontoauszug";
		public const string DocumentAttachment = "Beleganhang";
		public const string Other = "Sonstige";
	}
}
