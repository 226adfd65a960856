/*
 * Gives typed access to one row of the payment condition value list: three pairs of discount
 * percent and discount days, the due days, a designation and synonyms. The two constructors hand
 * the value list, and optionally an existing row, to the base class. All further reads and writes
 * go through the base class's GetValue and SetValue.
 */
using valreza.Learning.Domain.Entities.Recognition.ValueLists;

namespace valreza.Learning.Domain.Entities.ValueListEntities
{
	/// <summary>
	/// The columns of the payment condition value list (field PaymentConditionDocument); each
	/// property reads and writes the column named like it.
	/// </summary>
	public class PaymentConditions : ValueListEntityBase
	{
		public PaymentConditions( IValueList valueList ) : base(valueList)
		{
		}

		/// <summary>
		/// Wraps an existing row of the list, whereas the other constructor passes only the list.
		/// </summary>
		public PaymentConditions( IValueList valueList, valreza.CaptureThis.Common.Recognition.ValueLists.ValueListRow valueListRow ) : base(valueList, valueListRow)
		{
		}

		/// <summary>
		/// The discount and due values are typed as object, so callers get whatever the column
		/// holds and must convert it themselves.
		/// </summary>
		public object DiscountPercent1 { get => GetValue<object>(); set => SetValue(value); }
		public object DiscountDays1 { get => GetValue<object>(); set => SetValue(value); }
		public object DiscountPercent2 { get => GetValue<object>(); set => SetValue(value); }
		public object DiscountDays2 { get => GetValue<object>(); set => SetValue(value); }
		public object DiscountPercent3 { get => GetValue<object>(); set => SetValue(value); }
		public object DiscountDays3 { get => GetValue<object>(); set => SetValue(value); }
		public object DueDays { get => GetValue<object>(); set => SetValue(value); }
		public string Designation { get => GetValue<string>(); set => SetValue(value); }
		public string Synonyms { get => GetValue<string>(); set => SetValue(value); }
	}
}
