/*
 * Converts between DateTime values and Unix time in whole seconds.
 */
using System;

namespace valreza.CaptureThis.Common.Tools
{
  public class UnixTimeFactory
  {
    public long GetCurrentUnixTimeInSeconds()
    {
      return ConvertDateTimeToUnixTime(DateTime.UtcNow);
    }

    public long ConvertDateTimeToUnixTime(DateTime dateTime)
    {
      // The cast treats a Utc value as having zero offset and a Local or Unspecified value as
      // local time. GetCurrentUnixTimeInSeconds therefore passes UtcNow so that no offset shift is
      // applied.
      var offset = (DateTimeOffset)dateTime;
      long unixTime = offset.ToUnixTimeSeconds();
      return unixTime;
    }

    public DateTime ConvertUnixTimeToDateTime(long unixTime)
    {
      var offset = DateTimeOffset.FromUnixTimeSeconds(unixTime);
      // The result has Kind Utc and holds UTC time; example: 0 gives 1970-01-01 00:00:00.
      var date = offset.UtcDateTime;
      return date;
    }
  }
}
