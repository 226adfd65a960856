using System;
using System.Globalization;

namespace valreza.CaptureThis.FormatProvider
{
    /// <summary>
    /// An abstract generic base implementation of an IVS format provider.
    /// </summary>
    [Serializable]
    public abstract class FormatProviderBase:IFormatProviderBase,ICloneable
    {
            /// <summary>
            /// The LCID of the target culture.
            /// </summary>
            private int _lcid;
            /// <summary>
            /// The culture information used by this object.
            /// </summary>
            private CultureInfo cultureInfo;
            /// <summary>
            /// The name of this object.
            /// </summary>
            private string name;
            /// <summary>
            /// The description of this object.
            /// </summary>
            private string description;

            /// <summary>
            /// The completion mask of this object.
            /// </summary>
            private string _completionMask;

            /// <summary>
            /// The sample string of this object.
            /// </summary>
            private string _sample;

            /// <summary>
            /// Abstract Method for defining the Parsing Rule. It's the required to implemt for
            /// any derived class.
            /// </summary>
            /// <param name="input">The input object to be evaluated.</param>
            /// <returns>The internal object, that can be used to be assigned to the target property
            /// of the Datacontext.</returns>
            public abstract object Parse(object input);

            /// <summary>
            /// Abstract Method for converting internal objects to Strings. It's the required to implement for.
            /// any derived class.
            /// </summary>
            /// <param name="internalObject">The input object to be converted. This object is normaly the 
            /// object that was created by the overriden Parse method.</param>
            /// <returns>A well known, formatted, string representation of the input object.</returns>
            public abstract string ToString(object internalObject);


            /// <summary>
            /// Abstract Method for cloning. It's the required to implemt for
            /// any derived class.
            /// </summary>
            /// <returns>A clone of this object.</returns>
            public abstract object Clone();

            /// <summary>
            /// Abstract Method for sample generation. It's the required to implemt for
            /// any derived class.
            /// </summary>
            /// <param name="input">The input object to be converted.
            /// object that was created by the overriden Parse method.</param>
            /// <returns>A well known ,formatted, string representation of the input object
            /// using this format provider.</returns>
            public abstract string CreateSampleString(object input);



            /// <summary>
            /// FCIN. Can be set to the target culture LCID.
            /// </summary>
            public virtual int Lcid
            {
                // Zero means Initialize uses the current culture; any other value is turned into a
                // CultureInfo there.
                get
                {                    
                    return _lcid;
                }
                set
                {
                    _lcid = value;

                }
            }

            /// <summary>
            /// Null until Initialize runs or a value is assigned; Initialize overwrites any
            /// assigned value.
            /// </summary>
            public CultureInfo CultureInfo
            {
                get {
                    return cultureInfo;
                }
                set {
                    cultureInfo = value;
                }
            }
            /// <summary>
            /// Name
            /// </summary>
            public virtual string Name
            {
                get
                {
                    // The getter prefers the sample rendered by CreateSampleString. A stored name
                    // is only returned when that result is null or empty or the call throws. Every
                    // exception is swallowed here.
                    try
                    {
                        String t = CreateSampleString(Sample);
                        if (!String.IsNullOrEmpty(t))
                        {
                            return t;
                        }
                    }
                    catch
                    {
                    }

                    return name;
                }
                set
                {
                    // The stored value only shows through the getter when the sample gives no
                    // text.
                    name = value;
                }
            }

            /// <summary>
            /// Description of this object.
            /// </summary>
            public virtual string Description
            { 
                get
                {
                    return description;
                }
                set
                {
                    description = value;
                }
            }


            /// <summary>
            /// Getter/Setter. The completion mask of this object.
            /// </summary>
            public virtual string CompletionMask
            {
                get
                {
                    return _completionMask;
                }
                set
                {
                    _completionMask = value;
                }
            }



            /// <summary>
            /// Initializes the <c>IFormatProviderBase</c> object as required to inplement
            /// and checks the parameters like FCIN or CultureInformation.
            /// </summary>
            public virtual void Initialize()
            {
                // The current culture is read at call time, so a later change of the thread
                // culture is not picked up until Initialize runs again. An unknown non-zero LCID
                // makes the CultureInfo constructor throw.
                if (this.Lcid == 0)
                {
                    cultureInfo = CultureInfo.CurrentCulture;
                
                }
                else
                {
                    cultureInfo = new CultureInfo(this.Lcid);
                }
            }

            /// <summary>
            /// True when the other provider is of the same type and gives the same name, sample,
            /// LCID and completion mask. Providers with own settings compare them in their override.
            /// </summary>
            public virtual bool CompareTo(IFormatProviderBase other)
            {
                return other != null && other.GetType() == GetType() && other.Lcid == Lcid &&
                       ((FormatProviderBase)other).Name == Name && other.Sample == Sample &&
                       other.CompletionMask == CompletionMask;
            }

            /// <summary>
            /// A sample string that is created by passing it through.
            /// this format provider.
            /// </summary>
            public string Sample
            {
                // Raw input that Name passes through CreateSampleString; it is stored as given and
                // not checked.
                get
                {
                    return _sample;
                }
                set
                {
                    _sample = value;
                }
            }




        }
}
