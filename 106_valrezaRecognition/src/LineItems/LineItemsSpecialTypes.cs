/*
 * Line-item enums: border styles are combinable bit flags, while field types and amount types are
 * plain Serializable values.
 */
using System;

namespace valreza.Recognition.LineItems
{
	[Flags]
	[Serializable]
	public enum LineItemBorderStyle
	{
		Right = 1,
		Left = 2,
		Center = 4,
		NoBorder = 8
	}

	[Serializable]
	public enum LineItemFieldType
	{
		Custom = 0,
		Amount = 1,
		Date = 2,
		Description = 3,
		Unit = 4
	}

	[Serializable]
	public enum LineItemAmountType
	{
		TotalPrice = 0,
		UnitPrice = 1,
		Discount = 2,
		Quantity = 3
	}
}
