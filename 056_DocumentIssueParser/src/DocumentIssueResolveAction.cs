namespace DocumentIssueParser
{
    public class DocumentIssueResolveAction
    {
        public string Action { get; set; }
        public string DocumentIssueToken { get; set; }
    }
}
