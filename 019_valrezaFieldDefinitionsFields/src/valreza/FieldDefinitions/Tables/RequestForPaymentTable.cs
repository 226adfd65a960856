/*
 * Declares the request-for-payment line item table, trainable for one doctype, with the four
 * global and three RequestForPayment line types.
 */
using System.Collections.Generic;
using valreza.Translation;

namespace valreza.FieldDefinitions.Tables
{
	public class RequestForPaymentTable : TableDefinition
	{
		#region public Properties

		public override string InternalName => "RequestForPayment Line Items";
		public override string DisplayNameKey => TranslationKeys.Mahnungstabelle;
		public override bool IsTrainable => true;

		/// <summary>
		/// AccountingPeriod also lists this doctype, so that field and this table apply to the same
		/// documents.
		/// </summary>
		public override List<string> Doctypes => new List<string>
		{
			"Mahnung"
		};

		public override List<TableLineType> TableLineTypes => new List<TableLineType>
		{
			TableLineType.GlobalStart,
			TableLineType.GlobalHeadline,
			TableLineType.GlobalFooter,
			TableLineType.GlobalEnd,
			TableLineType.RequestForPaymentBlockHeadline,
			TableLineType.RequestForPaymentData,
			TableLineType.RequestForPaymentBlockSum,
		};

		#endregion
	}
}
