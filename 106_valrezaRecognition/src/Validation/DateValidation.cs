using System;
using System.Linq;
using valreza.CaptureThis.Common.Recognition;
using System.Xml.Serialization;
using System.Windows.Forms;
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.Recognition.Improvements;
using valreza.Recognition.ConfigurationForms;
using valreza.Recognition.Attributes;
using System.Globalization;
namespace valreza.Recognition.Validation
{
    [Serializable]
    public class DateValidation : ValidationBase
    {


        bool allowPresentDate = false;
        [SerializeToScript]
        [ShowConfiguration(typeof(BooleanConfiguration), "", "", "Allow present dates?:", 0)]
        public bool AllowPresentDate
        {
            get { return allowPresentDate; }
            set { allowPresentDate = value; }
        }

        int tolerance = 0;
        [SerializeToScript]
        [ShowConfiguration(typeof(IntegerConfiguration), "", "", "The tolerance in days for present dates:", 0)]
        public int Tolerance
        {
            get { return tolerance; }
            set { tolerance = value; }
        }


        /// <summary>
        /// The field name for looking up the value to validate.
        /// </summary>
        string fieldName;
        /// <summary>
        /// Gets or sets the name of the field.
        /// </summary>
        /// <value>The name of the field.</value>
        [ShowConfiguration(typeof(FieldnameConfiguration), "", "", "The fieldname:", 0)]
        [SerializeToScript]
        [Configurable(ConfigurationType.Fieldname)]
        public string FieldName
        {
            get { return fieldName; }
            set { fieldName = value; }
        }


        /// <summary>
        /// Validates the <see cref="RecognitionResult"/> of the configured field.
        /// </summary>
        /// <returns>The <see cref="ValidationResult"/>.</returns>
        public override ValidationResult Validate()
        {
            try
            {

				if (string.IsNullOrEmpty(fieldName))
					return null;

				RecognitionResult result = GetRecognitionResult(fieldName);


				if (Improvement != null)
					(Improvement as IImprove).PreSetRecognitionObjects(this); 



				if (result == null)
                    return null;

                // Only states ordered below Excluded are checked; excluded fields are left as they
                // are.
                if (result.Validity.State < ValidityState.Ignore)
                {
                    if (ImproveAndNormalize && Improvement != null)
                    {
                        (Improvement as IImprove)?.Improve(result);
                    }


                    string d = result.Text;

                    System.DateTime date;
                    if (IsDate(d, out date, LCID))
                    {
                        // Normalised to ISO form, e.g. "31.12.2023" becomes "2023-12-31", with the
                        // parsed value kept in InternalValue.
                        result.Text = date.ToString("yyyy-MM-dd");
                        result.InternalValue = date;
                        if (allowPresentDate)
                        {
                            result.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Formal, MatchingValidity.Format, null);
                        }
                        else if (date < DateTime.Now.AddDays(tolerance))
                        {
                            result.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Formal, MatchingValidity.Format, null);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CleanUp();
            }
            finally
            {
                // Runs on every path, including the early null return, to pair with the
                // PreSetRecognitionObjects call above.
                var improve = base.Improvement as IImprove;
                if (improve != null)
                    improve.PostSetRecognitionObjects(this);
            }
            return null;
        }
        /// <summary>
        /// Final validations on the date string, eg. the final length etc.
        /// </summary>
        /// <param name="str">The string for name of the field.</param>
        /// <param name="parsedDate">The parsed DateTime if the string can be interpreted as date or <see cref="DateTime.Now"/> if the result can not be interpreted as a date.</param>
        /// <returns></returns>
        public static bool IsDate(string str, out System.DateTime parsedDate)
        {
            return IsDate(str, out parsedDate, 0);
        }
        /// <summary>
        /// Final validations on the date string, eg. the final length etc.
        /// </summary>
        /// <param name="str">The string for name of the field.</param>
        /// <param name="parsedDate">The parsed DateTime if the string can be interpreted as date or <see cref="DateTime.Now"/> if the result can not be interpreted as a date.</param>
        /// <param name="lcid">The LCID for parsing the culture specific DateTimes.</param>
        /// <returns></returns>
        public static bool IsDate(string str, out System.DateTime parsedDate, int lcid)
        {
            bool result = true;
            DateTime returnValue = System.DateTime.Now;
            
            try
            {
                //We try a bit to find a well known date option, replace all the expected split characters.

                string str_norm = str.Replace(".", "").Replace(",", "").Replace("/", "").Replace("-", "");

				// An lcid of 0 means German (1031). German and French (1036) skip culture parsing
				// and go straight to the fixed formats.
				if (lcid == 0)
					lcid = 1031;
				//Thanks to .NET we will get an error if we want to parse a date like DateTime.Parse("1/1/2016 13:01:01,");
				System.Globalization.CultureInfo cult = new System.Globalization.CultureInfo(lcid);
                switch(lcid)
				{
					case 1031:
					case 1036:
						break;
					default:
						{
							try
							{
								// Other cultures first try a full culture parse; if that fails
								// they fall through to the German fixed formats.
								parsedDate = System.DateTime.Parse(str, cult);
                                return CaptureThis.Common.Recognition.DateTimeMinMaxHelper.IsDateTimeInValidRange(parsedDate);
							}
							catch (Exception)
							{
							}

						}
                        break;
                }

                cult = new CultureInfo(1031);

                // Six digits are read as ddMMyy, else as MMyyyy (e.g. "122023" gives 1 December
                // 2023). If both fail, the outer catch returns false.
                if (str_norm.Length == 6)
                {
                    try
                    {
                        parsedDate = System.DateTime.ParseExact(str_norm, "ddMMyy", cult);
                    }
                    catch (System.FormatException)
                    {
                        parsedDate = System.DateTime.ParseExact(str_norm, "MMyyyy", cult);
                    }
                }
                else if (str_norm.Length == 8)
                {
                    try
                    {
                        parsedDate = System.DateTime.ParseExact(str_norm, "ddMMyyyy", cult);
                    }
                    catch (System.FormatException)
                    {
                        parsedDate = System.DateTime.ParseExact(str_norm, "yyyyMMdd", cult);
                    }
                }
                else
                {
                    parsedDate = returnValue;
                    return false;
                }

            }
            catch (Exception)
            {
                parsedDate = returnValue;
                result = false;
            }

            // Years up to 1753 are rejected. Failed parses report the current time in parsedDate.
            if (parsedDate.Year <= 1753)
            {
                parsedDate = returnValue;
                result = false;
            }
            if (!CaptureThis.Common.Recognition.DateTimeMinMaxHelper.IsDateTimeInValidRange(parsedDate))
            {
                parsedDate = returnValue;
                result = false;
            }
            return result;
        }
    }
}
