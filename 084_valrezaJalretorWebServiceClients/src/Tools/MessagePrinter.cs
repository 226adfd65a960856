using System;
using valreza.AF.Common.Logging;
using valreza.Jalretor.WebServiceClients.JalretorIIBTransactionService;


namespace valreza.Jalretor.WebServiceClients.Tools
{
    /// <summary>
    /// Statische Klasse, deren Aufgabe es ist die Ausgabe der Meldungen vom Jalretor-WebService zu übernehmen.
    /// </summary>
    public static class MessagePrinter
    {
        #region Fields

        private static readonly ILog _log = LogManager.GetLogger(typeof(MessagePrinter));

        /// <summary>
        /// Read once when the class loads; only interactive processes echo the messages to the
        /// console.
        /// </summary>
        private static readonly bool PrintOnConsole = Environment.UserInteractive;

        #endregion

        #region Services

        /// <summary>
        /// Schreibt eine Jalretor-Nachricht (IIBTransaction) in das Log.
        /// </summary>
        public static void WriteMessages(Message[] messages)
        {
            // Formatting is left to MessageFormatter, so all overloads write the same layout to
            // the log and the console.
            string formattedMessage = MessageFormatter.FormatMessage(messages);

            _log.Info(formattedMessage);

            if (PrintOnConsole)
            {
                Console.WriteLine(formattedMessage);
            }
        }
        /// <summary>
        /// Schreibt eine Jalretor-Nachricht (Transaction) in das Log.
        /// </summary>
        public static void WriteMessages(JalretorTransaction.Message[] messages)
        {
            string formattedMessage = MessageFormatter.FormatMessage(messages);

            _log.Info(formattedMessage);

            if (PrintOnConsole)
            {
                Console.WriteLine(formattedMessage);
            }
        }
        /// <summary>
        /// Schreibt eine Jalretor-Nachricht (Company) in das Log.
        /// </summary>
        public static void WriteMessages(JalretorCompany.Message[] messages)
        {
            string formattedMessage = MessageFormatter.FormatMessage(messages);

            _log.Info(formattedMessage);

            if (PrintOnConsole)
            {
                Console.WriteLine(formattedMessage);
            }
        }
        /// <summary>
        /// Schreibt eine Jalretor-Nachricht (Taxcode) in das Log.
        /// </summary>
        public static void WriteMessages(JalretorTaxCode.Message[] messages)
        {
            string formattedMessage = MessageFormatter.FormatMessage(messages);

            _log.Info(formattedMessage);

            if (PrintOnConsole)
            {
                Console.WriteLine(formattedMessage);
            }
        }

        #endregion
    }
}
