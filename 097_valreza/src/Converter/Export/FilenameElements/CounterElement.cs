/*
 * A name element that emits a running number of at least eight digits, decorated according to
 * CounterStyle. The number comes from one static field shared by every instance, so all counter
 * elements in the process draw from the same sequence. Each instance also carries a Guid that
 * Clone copies and CompareTo checks. As a result, a clone counts as the same counter, while
 * separately created instances never do.
 */
#region

using System;
using valreza.Import.Export;
using valreza.Converter.Export.NameElements;

#endregion

namespace valreza.Converter.Export.FilenameElements
{
    [Serializable]
    public class CounterElement : ElementBase
    {
        #region Private fields
        private Guid _counterGuid = Guid.NewGuid();
        /// <summary>
        /// This field is static and is only ever incremented in this class. Its values keep rising
        /// across packages and instances for the lifetime of the process, and the first call yields
        /// 1.
        /// </summary>
        private static int counter;

        private CounterStyle _counterStyle = CounterStyle.None;
        #endregion

        #region Properties

        public CounterStyle CounterStyle
        {
            get { return _counterStyle; }
            set { _counterStyle = value; }
        }

        public Guid CounterGuid
        {
            get { return _counterGuid; }
            set { _counterGuid = value; }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Worked example: if the shared field holds 41, the call raises it to 42 and D8 gives
        /// "00000042". With Brackets the result is "(00000042)"; with Point it is ".00000042".
        /// Numbers above eight digits are not cut, so 123456789 stays nine digits. Unknown and None
        /// leave the digits bare, and any other enum value throws.
        /// </summary>
        public override string GetElement(Import.FilePackage package, Import.PackageFile file, Import.PackageFilePage page)
        {
            counter++;
            string formatter = "D8";
            string ret = counter.ToString(formatter);
            switch (this.CounterStyle)
            {
                case CounterStyle.Unknown:
                    break;
                case CounterStyle.None:
                    break;
                case CounterStyle.Brackets:
                    ret = "(" + ret + ")";
                    break;
                case CounterStyle.Point:
                    ret = "." + ret;
                    break;
                case CounterStyle.Minus:
                    ret = "-" + ret;
                    break;
                case CounterStyle.UnderScore:
                    ret = "_" + ret;
                    break;
                case CounterStyle.Whitespace:
                    ret = " " + ret;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            return ret;
        }
        #endregion

        #region Overrides of ElementBase

        public override object Clone()
        {
            var ret = new CounterElement();
            WriteDataTo(ret);
            return ret;
        }

        public void WriteDataTo(CounterElement other)
        {
            other.UseCounter = UseCounter;
            other._counterGuid = _counterGuid;
            other._counterStyle = _counterStyle;
            if (Counter != null) other.Counter = (INameElement)Counter.Clone();
        }

        public override string ToString()
        {
            var tmp = base.ToString();
            if (tmp != "") return tmp;
            return "Zähler";
        }

        /// <summary>
        /// The base check ensures the cast succeeds. Only the Guid decides here, so the style is
        /// compared only indirectly, through copies made by Clone.
        /// </summary>
        public override bool CompareTo(INameElement other)
        {
            if (!base.CompareTo(other)) return false;
            var tmp = other as CounterElement;
            return tmp._counterGuid == _counterGuid;
        }
        #endregion
    }
}
