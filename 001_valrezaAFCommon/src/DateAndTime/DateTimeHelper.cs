/*
 * Gives static access to the current local time through one shared DateTimeFactory.
 */
using System;

namespace valreza.AF.Common.DateAndTime
{
    public static class DateTimeHelper
    {
        private static readonly IDateTimeFactory _factory = new DateTimeFactory();

        public static DateTime Now => _factory.Now;
    }
}
