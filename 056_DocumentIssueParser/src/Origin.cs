namespace DocumentIssueParser
{
    public class Origin
    {
        /*
         * Origin hält fest wo der Parameter her kommt - wegen mehrfachbenennungen und Übersetungsschlüssel friedlich parallel haltend
         */


        public bool BookingConstant { get; set; }

        public bool TranslationKey { get; set; }

        public bool DocumentIssueConstant { get; set; }
    }
}
