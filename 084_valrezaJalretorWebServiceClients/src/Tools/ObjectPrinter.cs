using System;
using System.Collections;
using System.Linq;
using System.Reflection;

namespace valreza.Jalretor.WebServiceClients.Tools
{
    /// <summary>
    /// Writes what a Jalretor service returned to the console: each object with its public
    /// properties that hold a value, each element of an array in turn.
    /// </summary>
    public static class ObjectPrinter
    {
        public static void Print(this object obj)
        {
            if (obj == null) return;

            if (obj is IEnumerable enumerable && !(obj is string))
            {
                foreach (var item in enumerable) Print(item);
                return;
            }

            Console.WriteLine(obj.GetType().Name);
            foreach (var property in obj.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanRead && p.GetIndexParameters().Length == 0))
            {
                var value = property.GetValue(obj, null);
                if (value != null) Console.WriteLine("  {0}: {1}", property.Name, value);
            }
        }
    }
}
