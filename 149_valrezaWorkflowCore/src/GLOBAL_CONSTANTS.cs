using System;
using System.ServiceModel;

namespace valreza.Workflow.Core
{
	/// <summary>
	/// Globale Konstanten
	/// </summary>
	public static class GLOBAL_CONSTANTS
	{
		/// <summary>
		/// Der Bestandteil des Schlüssel für den Header der in Bytearray zu serialisierten Dokudaten
		/// </summary>
		public const string DOC_AS_BYTEARRAY_DICT_KEY__HEADER = "header";

		/// <summary>
		/// Der Bestandteil des Schlüssel für DocumentFile der in Bytearray zu serialisierten Dokudaten
		/// </summary>
		public const string DOC_AS_BYTEARRAY_DICT_KEY__DOCFILE = "docfile";

		/// <summary>
		/// Der Bestandteil des Schlüssel für die OCR-Datei der in Bytearray zu serialisierten Dokudaten
		/// </summary>
		public const string DOC_AS_BYTEARRAY_DICT_KEY__OCRFILE = "ocrxml";

		/// <summary>
		/// Der Bestandteil des Schlüssel für die PageCollection der in Bytearray zu serialisierten Dokudaten
		/// </summary>
		public const string DOC_AS_BYTEARRAY_DICT_KEY__PAGES = "pages";

		/// <summary>
		/// Der Bestandteil des Schlüssel für die FieldCollection der in Bytearray zu serialisierten Dokudaten
		/// </summary>
		public const string DOC_AS_BYTEARRAY_DICT_KEY__FILEDS = "fields";

		/// <summary>
		/// Der Bestandteil des Schlüssel für die PropertyCollection der in Bytearray zu serialisierten Dokudaten
		/// </summary>
		public const string DOC_AS_BYTEARRAY_DICT_KEY__PROPS = "props";

		/// <summary>
		/// Der Bestandteil des Schlüssel für die LineItemCollection der in Bytearray zu serialisierten Dokudaten
		/// </summary>
		public const string DOC_AS_BYTEARRAY_DICT_KEY__LINEITEMS = "lineitems";

		/// <summary>
		/// Der Bestandteil des Schlüssel für die Extendedinfo der in Bytearray zu serialisierten Dokudaten
		/// </summary>
		public const string DOC_AS_BYTEARRAY_DICT_KEY__EXTENDED = "extdata";

		/// <summary>
		/// Unlike the constants above, this is a static field that can be changed at run time.
		/// </summary>
		public static string MAGICSTRING_STD_DOC = "CS";
	}

	/// <summary>
	/// Maps each BookingTableToUse value to the questions of which table applies and whether
	/// positions are grouped.
	/// </summary>
	public static class BookingTableToUseExtensions
	{
		/// <summary>
		/// Checks if LineItems must be used
		/// </summary>
		/// <param name="bookingTableToUse"></param>
		/// <returns></returns>
		public static bool AreLineItems(this BookingTableToUse bookingTableToUse)
		{
			// LineItemsNotGrouped also counts as line items. Grouping is a separate question
			// answered by MustGroup.
			switch (bookingTableToUse)
			{
				case BookingTableToUse.LineItems:
				case BookingTableToUse.LineItemsNotGrouped:
					return true;
					default:
					return false;
			}
		}

		/// <summary>
		/// Checks if ERP must be used
		/// </summary>
		/// <param name="bookingTableToUse"></param>
		/// <returns></returns>
		public static bool IsERP(this BookingTableToUse bookingTableToUse)
		{
			switch (bookingTableToUse)
			{
				case BookingTableToUse.ERPGrouped:
				case BookingTableToUse.ERPNotGrouped:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Checks if positional data must be grouped depending on <paramref name="bookingTableToUse"/>
		/// </summary>
		/// <param name="bookingTableToUse"></param>
		/// <returns>Null = undefined or unknown, true = grouping required, false = no grouping</returns>
		public static Boolean? MustGroup(this BookingTableToUse bookingTableToUse)
		{
			// Undefined, None and any value not listed give null, meaning the grouping is not
			// known. A caller must not read null as false.
			switch (bookingTableToUse)
			{
				case BookingTableToUse.LineItems:
				// The grouped variants of both tables agree with AreLineItems and IsERP, so each
				// pair covers one table.
				case BookingTableToUse.ERPGrouped:
					return true;
				case BookingTableToUse.LineItemsNotGrouped:
				case BookingTableToUse.ERPNotGrouped:
					return false;
				case BookingTableToUse.Undefined:
				case BookingTableToUse.None:
				default:
					return null;
			}
		}

		/// <summary>
		/// Gets the translated display name.
		/// 
		/// </summary>
		/// <param name="bookingTableToUse"></param>
		/// <returns></returns>
		public static string GetTranslatedName(this BookingTableToUse bookingTableToUse)
		{
			// The enum name and its type are used to look up the display attribute on the enum
			// member.
			string fieldName = bookingTableToUse.ToString();
			Type objType = bookingTableToUse.GetType();
			return CaptureThis.Common.Presentation.DisplayNameAttributeHelper.GetTranslatedName(objType, fieldName);
		}

		/// <summary>
		/// Gets the display name.
		/// 
		/// </summary>
		/// <param name="bookingTableToUse"></param>
		/// <returns></returns>
		public static string GetDisplayName(this BookingTableToUse bookingTableToUse)
		{
			string fieldName = bookingTableToUse.ToString();
			Type objType = bookingTableToUse.GetType();
			return CaptureThis.Common.Presentation.DisplayNameAttributeHelper.GetDisplayName(objType, fieldName);
		}
	}
}
