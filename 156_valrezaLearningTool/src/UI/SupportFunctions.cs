using System;
using System.Linq;

namespace valreza.LearningTool.UI
{
    public class SupportFunctions
    {
        /// <summary>
        /// Ermittelt die Properties von einem Objekt und sucht dann das Propertie mit dem übergebenen Wert
        /// </summary>
        /// <param name="propertyName">Übergebener Property-Name</param>
        /// <param name="item">Objekt</param>
        public static IComparable OrderByProperty<T>(string propertyName, T item) where T : class
        {
            // The lookup is case-sensitive and ordinal. First throws if no property has that name,
            // and a null item throws before that.
            var properties = item.GetType().GetProperties();
            // The cast throws if the property type does not implement IComparable. A null property
            // value is returned as null.
            return (IComparable)properties.First(v => v.Name.Equals(propertyName, StringComparison.Ordinal)).GetValue(item, null);
        }
    }
}
