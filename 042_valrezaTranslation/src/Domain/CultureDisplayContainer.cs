using System;
using System.Globalization;

namespace valreza.Translation.Domain
{
    /// <summary>
    /// A culture with the name shown for it in a language selection.
    /// </summary>
    public class CultureDisplayContainer
    {
        public CultureDisplayContainer(CultureInfo cultureInfo, String displayName)
        {
            CultureInfo = cultureInfo;
            DisplayName = displayName;
        }

        public CultureInfo CultureInfo { get; }

        public String DisplayName { get; }

        public Int32 LCID
        {
            get { return CultureInfo.LCID; }
        }

        public override string ToString()
        {
            return DisplayName;
        }
    }
}
