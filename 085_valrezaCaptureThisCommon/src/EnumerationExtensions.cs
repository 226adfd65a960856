/*
 * Treats enum values as int bit flags by unboxing both operands to int through object, which works
 * only for enums whose underlying type is int. Has and Is return false when that cast fails, while
 * Add and Remove rethrow it as ArgumentException.
 */
using System;

namespace valreza.CaptureThis.Common
{
  public static class EnumerationExtensions
  {
    public static Boolean Has<T>(this Enum type, T value)
    {
        try
        {
            // Example: type 6 and value 4 give 6 & 4 = 4, so the result is true. A value of 0
            // always counts as contained.
            return (((int)(object)type & (int)(object)value) == (int)(object)value);
        }
        catch { return false; }
    }

    public static Boolean Is<T>(this Enum type, T value)
    {
        try
        {
            return (int)(object)type == (int)(object)value;
        }
        catch { return false; }
    }

    public static T Add<T>(this Enum type, T value)
    {
        try
        {
            return (T)(object)(((int)(object)type | (int)(object)value));
        }
        catch (Exception ex)
        {
            throw new ArgumentException(string.Format("Could not append value from enumerated type '{0}'.", typeof(T).Name), ex);
        }
    }

    public static T Remove<T>(this Enum type, T value)
    {
        try
        {
            return (T)(object)(((int)(object)type & ~(int)(object)value));
        }
        catch (Exception ex)
        {
            throw new ArgumentException(string.Format("Could not remove value from enumerated type '{0}'.", typeof(T).Name), ex);
        }
    }
  }
}
