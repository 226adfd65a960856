using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace valreza.CaptureThis.Common.Recognition
{
    /// <summary>
    /// Basis der Namenslisten: die Werte der öffentlichen string-Konstanten einer Klasse sind ihre internen Namen.
    /// </summary>
    public class InternalNameBase
    {
        public static List<string> GetAllInternalNames(Type type)
        {
            return type.GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy)
                .Where(x => x.IsLiteral && x.FieldType == typeof(string))
                .Select(x => (string)x.GetRawConstantValue())
                .ToList();
        }
    }
}
