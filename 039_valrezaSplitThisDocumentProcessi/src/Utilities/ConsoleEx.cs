using System;

namespace valreza.SplitThis.DocumentProcessing.Utilities
{
    /// <summary>
    /// Writes to the console when the process has one; a service has none.
    /// </summary>
    public static class ConsoleEx
    {
        public static void WriteLine(string text)
        {
            if (Environment.UserInteractive)
            {
                Console.WriteLine(text);
            }
        }
    }
}
