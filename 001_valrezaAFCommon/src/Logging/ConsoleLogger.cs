/*
 * Logger that accepts every level and prints each entry as one console line.
 */
using System;

namespace valreza.AF.Common.Logging
{
    /// <summary>
    /// Schreibt alle Einträge auf die Konsole (Designer-Host, Unit-Tests).
    /// </summary>
    public class ConsoleLogger : LoggerBase
    {
        public ConsoleLogger()
        {
        }

        public ConsoleLogger(Type type)
        {
            TypeToLogFor = type;
        }

        protected override bool IsEnabled(LogLevel level) => true;

        protected override void Write(LogLevel level, object message, Exception exception)
        {
            // Example: a warning "Disk full" for type Job at 14:03:07.250 prints "14:03:07.250
            // WARN Job Disk full". A null TypeToLogFor leaves that field empty, and an exception
            // follows on the next line.
            Console.WriteLine("{0:HH:mm:ss.fff} {1} {2} {3}{4}", DateTime.Now, level.ToString().ToUpper(), TypeToLogFor?.Name,
                message, exception == null ? string.Empty : Environment.NewLine + exception);
        }
    }
}
