/*
 * Resolution runs in three tiers: Type.GetType in the calling context, then each loaded assembly's
 * own GetType with the exact name, and only if both fail, the first type whose simple Name equals
 * the text.
 */
using System;

namespace valreza.Recognition.ConfigurationForms
{
    /// <summary>
    /// Resolves a type name from a script or configuration (full name, assembly-qualified name or short class name)
    /// to the type among the loaded assemblies.
    /// </summary>
    public static class ConfigurationTypeCreator
    {
        public static Type GetType(string name)
        {
            // Null or empty input returns null without searching.
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            Type type = Type.GetType(name, false);
            if (type != null)
            {
                return type;
            }

            Type shortNameMatch = null;
            foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = assembly.GetType(name, false);
                if (type != null)
                {
                    return type;
                }
                // The short-name scan stops after the first assembly that yields a match and skips
                // dynamic assemblies, but the loop keeps going, so an exact full-name match in a
                // later assembly still wins over a short-name match.
                if (shortNameMatch == null && !assembly.IsDynamic)
                {
                    Type[] types;
                    try
                    {
                        types = assembly.GetTypes();
                    }
                    catch (System.Reflection.ReflectionTypeLoadException ex)
                    {
                        // When some types fail to load, ex.Types holds the ones that loaded and
                        // null in place of the rest, which the t != null test skips.
                        types = ex.Types;
                    }
                    shortNameMatch = Array.Find(types, t => t != null && t.Name == name);
                }
            }
            return shortNameMatch;
        }
    }
}
