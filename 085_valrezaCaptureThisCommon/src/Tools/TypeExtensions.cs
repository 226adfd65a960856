using System;
using System.Reflection;

namespace valreza.CaptureThis.Common.Tools
{
    public static class TypeExtensions
    {
        /// <summary>
        /// Returns the default value of the specified type, or null if the default value is null.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static T GetDefault<T>()
        {

            return (T)GetDefault(typeof(T));
        }

        /// <summary>
        /// defaults an type Default with Nullable types to TypeDefault type 
        /// <code>int -> 0
        /// int? -> 0</code>
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static T GetDefaultNotNull<T>()
        {
            Type realType = Nullable.GetUnderlyingType(typeof(T));
            if (realType != null)
                return (T)Activator.CreateInstance(realType);
            else
                return (T)Activator.CreateInstance(typeof(T));
        }


        /// <summary>
        /// Returns the default value of the specified type, or null if the default value is null.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static object GetDefault(this Type type)
        {
            // Reference types, void and null all yield null, since the default of a reference type
            // is null.
            if (type == null || !type.IsValueType || type == typeof(void))
                return null;
            if (type.ContainsGenericParameters)
            {
                throw new System.ArgumentException(
                    "{"
                    + System.Reflection.MethodBase.GetCurrentMethod()
                    + "} Error:\n\nThe supplied value type <" + type + "> contains generic parameters, so the default value cannot be retrieved");
            }

            // Non-public value types that are not primitive are rejected rather than created
            // through reflection.
            if (type.IsPrimitive || !type.IsNotPublic)
            {
                try
                {
                    return Activator.CreateInstance(type);
                }
                catch (Exception e)
                {
                    throw new System.ArgumentException(
                        "{"
                        + System.Reflection.MethodBase.GetCurrentMethod()
                        + "} Error:\n\nThe Activator.CreateInstance method could not "
                        + "create a default instance of the supplied value type <" + type +
                        "> (Inner Exception message: \"" + e.Message + "\")", e);
                }
            }
            else
            {
                throw new System.ArgumentException(
                    "{"
                    + System.Reflection.MethodBase.GetCurrentMethod()
                    + "} Error:\n\nThe supplied value type <" + type + "> is not a publicly-visible type, so the default value cannot be retrieved");
            }
        }


    }
}
