using System;

namespace valreza.AF.Common.Exceptionhandling.Exceptions
{
    /// <summary>
    /// Die Datensätze konnten nicht als CSV ausgegeben werden.
    /// </summary>
    public class CSVDataExportException : Exception
    {
        public CSVDataExportException(string message) : base(message)
        {
        }
    }
}
