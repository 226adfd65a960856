/*
 * Process-wide store for a list of Address objects; it is never initialized here, so Values stays
 * null until some caller assigns a list.
 */
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Serialization;
using valreza.Learning.Core.Services;
using valreza.Learning.Core.IServices;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Recognition.Static
{
    public static class AddressList
    {
        private static List<Address> _values;

        public static List<Address> Values
        {
            get { return _values; }
            set { _values = value;}
        }
    }
}
