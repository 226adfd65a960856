namespace valreza.AF.Common.Logging.Formatters
{
    /// <summary>
    /// Interface für einen LogFormatierer
    /// </summary>
    public interface ILogFormatter
    {
        /// <summary>
        /// Formatiert einen LogEntry
        /// Diese Methode gibt den fertig formatierten String zurück...
        /// </summary>
        /// <param name="log">log</param>
        /// <returns>string</returns>
        string Format(LogEntry log);
    }
}
