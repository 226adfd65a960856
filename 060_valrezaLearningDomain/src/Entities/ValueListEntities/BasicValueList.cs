using valreza.Learning.Domain.Entities.Recognition.ValueLists;

namespace valreza.Learning.Domain.Entities.ValueListEntities
{
	/// <summary>
	/// The columns that every basic value list carries besides its key; each property reads and
	/// writes the column named like it.
	/// </summary>
	public class BasicValueList : ValueListEntityBase
	{
		public BasicValueList( IValueList valueList ) : base(valueList)
		{
		}

		public BasicValueList( IValueList valueList, valreza.CaptureThis.Common.Recognition.ValueLists.ValueListRow valueListRow ) : base(valueList, valueListRow)
		{
		}

		public string CompanyOrganizationalUnit3 { get => GetValue<string>(); set => SetValue(value); }
	}
}
