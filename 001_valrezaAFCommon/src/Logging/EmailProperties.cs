/*
 * Process-wide settings for the mail appender: the subject's profile name and the resend window,
 * four hours by default.
 */
using System;

namespace valreza.AF.Common.Logging
{
    public static class EmailProperties {
        static private TimeSpan _resendErrorsAfter = new TimeSpan(0,4,0,0);
        public static String ProfileName;
        public static TimeSpan ResendErrorsAfter {
            get { return _resendErrorsAfter; }
            set { _resendErrorsAfter = value; }
        }
    }
}
