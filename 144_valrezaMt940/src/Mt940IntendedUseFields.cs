namespace valreza.Mt940
{
    /// <summary>
    /// Subfield keys inside the :86: text, each a "?" followed by two digits.
    /// </summary>
    public class Mt940IntendedUseFields
    {
        /// <summary>
        /// Buchungstext
        /// </summary>
        public const string BookingText = "?00";
        /// <summary>
        /// PrimanotenNo
        /// </summary>
        public const string PrimanotenNr = "?10";
        /// <summary>
        /// Als Buchungstext (soweit Buchungstext leer ist)
        /// </summary>
        public static string[] IntendedUse = { "?20", "?21", "?22", "?23", "?24", "?25", "?26", "?27", "?28", "?29" };
        /// <summary>
        /// Bank Id (= BLZ)
        /// </summary>
        public const string BankId = "?30";
        /// <summary>
        /// Kontonummer
        /// </summary>
        public const string AccountNumber = "?31";
        /// <summary>
        /// Als Buchungstext (soweit nach Buchungstext und Verwendungszweck leer ist)
        /// </summary>
        public static string[] Name = { "?32", "?33" };
        /// <summary>
        /// Textschlüssel - Ergänzung
        /// </summary>
        public const string TextKeyAddition = "?34";


        /// <summary>
        /// Instance field, unlike the other key sets, and not read by the shown code.
        /// </summary>
        public string[] IntendedUse2 = { "?60", "?61", "?63" }; 
    }
}
