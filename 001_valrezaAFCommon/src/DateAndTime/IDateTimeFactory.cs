/*
 * Interface for reading the current local time, UTC time and date.
 */
using System;

namespace valreza.AF.Common.DateAndTime
{
    public interface IDateTimeFactory
    {
        DateTime Now { get; }
        DateTime UtcNow { get; }
        DateTime Today { get; }
    }
}
