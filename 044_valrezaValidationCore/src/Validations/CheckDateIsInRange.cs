/*
 * Tests whether a document's service period touches a reference period. The first two overloads
 * unwrap ValidationInputField values and supply Settings.Default. The core overload copies a
 * missing bound from the other bound, then accepts if either tested date lies within the reference
 * range widened by ToleranceInDays on both sides.
 */
using System;
using valreza.Learning.Domain.Validation;

namespace valreza.Validation.Core.Validations
{
    public class CheckDateIsInRange
    {
       public bool CheckDate(  DateTime? refDataServerDateFrom,  DateTime? refDataServiceDateTo, ValidationInputField<DateTime?> serviceDateStartFromDocument,  ValidationInputField<DateTime?> serviceDateEndFromDocument)
		{
			return CheckDate(refDataServerDateFrom, refDataServiceDateTo, serviceDateStartFromDocument.Value, serviceDateEndFromDocument.Value);
		}
		public bool CheckDate(  DateTime? refDataServerDateFrom,  DateTime? refDataServiceDateTo, DateTime? serviceDateStartFromDocument, DateTime? serviceDateEndFromDocument)
		{
			return CheckDate(refDataServerDateFrom, refDataServiceDateTo, serviceDateStartFromDocument, serviceDateEndFromDocument, Settings.Default);
		}
		
		public bool CheckDate(  DateTime? reqiredMinDate,  DateTime? requiredMaxDate,DateTime? minDateToTest, DateTime? maxDateToTest, Settings setting)
		{
			if (setting == null)
				setting = Settings.Default;

			if (reqiredMinDate == null && requiredMaxDate == null)
			{
				//no refDateGiven, so we cannot test anythink 
				if (setting.RefDateIsRequired)
					return false;
				return true;
			}

			// A single reference date becomes both bounds, so the range shrinks to that one day
			// plus the tolerance.
			if (reqiredMinDate == null)
			{
				reqiredMinDate = requiredMaxDate;
			}
			if (requiredMaxDate == null)
			{
				requiredMaxDate = reqiredMinDate;
			}

			if (minDateToTest == null && maxDateToTest == null)
			{
				//nothing to test, so it's false
				return false;
			}

			if (minDateToTest == null)
			{
				minDateToTest = maxDateToTest;
			}
			if (maxDateToTest == null)
			{
				maxDateToTest = minDateToTest;
			}


			// For example, with reference 1–31 March and tolerance 2, dates from 27 Feb to 2 Apr
			// pass. A period from 20 Feb to 10 Apr fails, because neither of its ends lies inside
			// the range.
			if ((reqiredMinDate.Value.AddDays(-setting.ToleranceInDays) <= minDateToTest.Value && minDateToTest.Value <= requiredMaxDate.Value.AddDays(setting.ToleranceInDays)))
				return true;
			if (reqiredMinDate.Value.AddDays(-setting.ToleranceInDays) <= maxDateToTest.Value && maxDateToTest.Value <= requiredMaxDate.Value.AddDays(setting.ToleranceInDays))
				return true;

			return false;
		}

		public class Settings
		{


			public bool RefDateIsRequired { get; set; }
			public int ToleranceInDays { get; set; }

			/// <summary>
			/// A new instance is built on each read, so changing the returned object does not
			/// affect later defaults.
			/// </summary>
			public static Settings Default
			{
				get
				{
					var s = new Settings();
					s.ToleranceInDays = 0;
					s.RefDateIsRequired = false;
					return s;
				}
			}
		}
    }
}
