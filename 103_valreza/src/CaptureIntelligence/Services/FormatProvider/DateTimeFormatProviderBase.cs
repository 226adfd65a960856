using System;
using System.Globalization;
using valreza.CaptureThis.FormatProvider;

namespace valreza.CaptureIntelligence.Services.FormatProvider
{
    /// <summary>
    /// Base implementation for any date time format provider.
    /// </summary>
    [Serializable]
    public class DateTimeFormatProviderBase : FormatProviderBase
    {
        private string formatString;

        /// <summary>
        /// The current format string that is used for whole conversion process.
        /// </summary>
        public String FormatString
        {
            get
            {
                return formatString;
            }
            set
            {
                formatString = value;
            }
        }


        /// <summary>
        /// Parses a given input object to an internal DateTime object, if
        /// possible.
        /// </summary>
        /// <param name="input">The input object, normally a string represntation of an
        /// date time value.</param>
        /// <returns>A DateTime object if input could be parsed.</returns>
        public override object Parse(object input)
        {
            if (input == null)
                return null;

            DateTime result;
             
            // Parsing uses CultureInfo; a null CultureInfo means the current culture.
            if (DateTime.TryParseExact(input.ToString(), formatString, this.CultureInfo, System.Globalization.DateTimeStyles.None, out result))
            {
                // The text must equal the value formatted again. With "d.M.yyyy" the input
                // "01.02.2012" parses, but it is rejected because it renders as "1.2.2012".
                var t = ToString(result);

                if (t == input.ToString())
                {
                    return result;
                }
            }
            return null;
        }

        /// <summary>
        /// Converts a DateTime object to the well known string format defined by
        /// the current format string.
        /// </summary>
        /// <param name="internalObject">The internal DateTime object to be converted.</param>
        /// <returns>A valid string representation of a Datetime value using the format
        /// defined by the current format string.</returns>
        public override String ToString(Object internalObject)
        {
            if (internalObject == null)
                return null;

            // Only a boxed DateTime is formatted; other types give null.
            if (internalObject.GetType() != typeof(DateTime))
                return null;

            // Formats with CultureInfo; a null CultureInfo means the current culture.
            return ((DateTime)internalObject).ToString(this.formatString, this.CultureInfo);
            

        }




        /// <summary>
        /// Special Method that will create a string definition for samples in the user interface.
        /// </summary>
        /// <param name="input">A string representation of a DateTime value that must be used as source.</param>
        /// <returns>A sample for the defined DateTime format, e.g. "31.01.2012"</returns>
        public override String CreateSampleString(Object input)
        {
            if (input == null)
                return "";

            DateTime d;

            // Unlike Parse, there is no round-trip check; the sample is the value rendered in the
            // format.
            if (DateTime.TryParseExact(input.ToString(), formatString, this.CultureInfo, System.Globalization.DateTimeStyles.None, out d))
            {
                return d.ToString(this.formatString, this.CultureInfo);
            }

            return "";
        }

            /// <summary>
        ///		Clone.
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            var result = new DateTimeFormatProviderBase(); 
            WriteDataTo(result);
            return result;
        }

        /// <summary>
        /// Writes data of this instance to another instance.
        /// </summary>
        /// <param name="target">The instance to be written to.</param>
        public virtual void WriteDataTo(DateTimeFormatProviderBase target)
        {
            if (target == null)
                return;

            target.Lcid = this.Lcid;
            target.Sample = this.Sample;
            target.CompletionMask = this.CompletionMask;
            // this.Name returns the rendered sample when there is one, so that text, not the
            // stored name, is copied.
            target.Name = this.Name;
            if (this.CultureInfo != null)
            {
                // Cloned so the copy holds its own CultureInfo instance.
                target.CultureInfo = (CultureInfo)this.CultureInfo.Clone();
            }
            target.formatString = this.formatString;           
        }
        public override bool CompareTo(IFormatProviderBase other)
        {
            return CompareTo(other as DateTimeFormatProviderBase);
        }


        /// <summary>
        /// Compares this instance to another instance. No additional checks are made, like
        /// types or subtypes. Only direct properties are checked.
        /// </summary>
        /// <param name="other">The other instance, that must also be an instance of this.GetType().</param>
        /// <returns>True, if both objects look like each other.</returns>
        public virtual bool CompareTo(DateTimeFormatProviderBase other)
        {
            // Null or a different runtime type compares unequal.
            if (other == null)
                return false;

            if (other.GetType() != GetType())
                return false;

            var p = other as DateTimeFormatProviderBase;

            if (other.Lcid != Lcid)
                return false;

            if (other.Name != Name)
                return false;

            if (other.Sample != Sample)
                return false;

            // Ordinal comparison of the format strings.
            if (p.formatString != formatString)
                return false;

            if (p.CompletionMask != CompletionMask)
                return false;

            return true;
        }
    }
}
