using System.Collections.Generic;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices.ValueLists;

namespace valreza.Learning.Core.Services.ValueLists
{
	public class SetFieldByValueListData : ISetFieldByValueListData
	{
		public string InternalFieldName { get; set;}

		public string FieldName { get; set; }

		public string Text { get; set; }

		public RecognitionSource RecognitionSource { get; set; }

		public ValidityContainer ValidityContainer { get; set; }

		/// <summary>
		/// ValidityContainer is compared through its own Equals; a null ValidityContainer equals only
		/// another null ValidityContainer. GetHashCode is not overridden, so hash-based collections do not use
		/// this equality.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj is SetFieldByValueListData splvd)
			{
				if (splvd.InternalFieldName != InternalFieldName ||
				    splvd.FieldName != FieldName ||
				    splvd.Text != Text ||
				    splvd.RecognitionSource != RecognitionSource ||
				    !object.Equals(splvd.ValidityContainer, ValidityContainer)
				    )
				{
					return false;
				}

				return true;
			}

			return false;
		}
	}

	public class SetFieldByValueListDataList : List<SetFieldByValueListData>
	{
	}
}
