using System;

namespace valreza.Installer.Helper
{
    /// <summary>
    /// Parameter checks that throw before work starts with a missing value.
    /// </summary>
    public static class Checker
    {
        public static void StringParameter(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
                throw new ArgumentException("Parameter darf nicht leer sein", nameof(value));
        }
    }
}
