using System;

namespace valreza.AF.Common.Exceptionhandling.Exceptions
{
    /// <summary>
    /// Die CSV-Import/Export-Einstellungen passen nicht zur Datei oder sind unvollständig.
    /// </summary>
    public class CSVConfigurationException : Exception
    {
        public CSVConfigurationException(string message) : base(message)
        {
        }
    }
}
