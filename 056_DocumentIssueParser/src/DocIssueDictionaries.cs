using System.Collections.Generic;

namespace DocumentIssueParser
{
    public class DocIssueDictionaries
    {
        public Dictionary<string, DocumentIssueResolveAction> DocumentIssuesResolveActions =
            new Dictionary<string, DocumentIssueResolveAction>(); //Kürzel Aktion

        public Dictionary<string, DocumentIssueToken> DocumentIssuesTokensList =
            new Dictionary<string, DocumentIssueToken>(); //Kürzel Aktion

        public Dictionary<string, ConstantAndExample>
            DocumentIssueConstants = new Dictionary<string, ConstantAndExample>(); //Kürzel Aktion

        public Dictionary<string, ConstantAndExample> TranslationKeys =
            new Dictionary<string, ConstantAndExample>(); //Kürzel Aktion

        public Dictionary<string, ConstantAndExample> BookingConstants =
            new Dictionary<string, ConstantAndExample>(); //Kürzel Aktion

        public Dictionary<string, string> LogEntryTypes = new Dictionary<string, string>(); //Kürzel Aktion
    }
}
