/*
 * Returns the enum value declared after the given one, wrapping to the first value after the last,
 * and throws ArgumentException for non-enum types.
 */
using System;
using System.Windows.Forms;

namespace valreza.Completion.Layouts
{
  public static class EnumExtensions
  {
    public static T Next<T>(this T src) where T : struct
    {
      if (!typeof(T).IsEnum) throw new ArgumentException(string.Format("Argumnent {0} is Not an Enum", typeof(T).FullName));

      T[] Arr = (T[])Enum.GetValues(src.GetType());
      int j = Array.IndexOf<T>(Arr, src) + 1;
      return (Arr.Length == j) ? Arr[0] : Arr[j];
    }

  }
  
}
