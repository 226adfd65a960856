/*
 * Marker strings and a separator character that tag, delimit and split check message text.
 */
namespace valreza.Learning.Domain.Entities.Log
{
    public static class DocumentIssueControlConstants
    {
        /// <summary>
        /// Prefix für das Splitting der Prüfmeldungs-TXTs
        /// Anwendbar für Rechnung, Stammdaten-Updates, eMail
        /// </summary>
        public static string Prefix_SplitMessage = "SplitMessagePrefix";
        /// <summary>
        /// Joined with a rule id between them, the two parts give "Regel #{7} &gt; ".
        /// </summary>
        public static string RuleIdPrefix_1 = "Regel #{";
        public static string RuleIdPrefix_2 = "} > ";
        public static char SeparatorChar = '|';

        public static string NEWLINE = "NEWLINE";
        public static string DUP_DETAILS = "DUP_DETAILS";
        /// <summary>
        /// Both end in "=", so an id written right after forms key=value.
        /// </summary>
        public static string FIELD_ID = "FIELD_ID=";
        public static string DOCUMENT_ID = "DOCUMENT_ID=";
    }
}
