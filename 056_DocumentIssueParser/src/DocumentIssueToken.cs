namespace DocumentIssueParser
{
    public class DocumentIssueToken
    {
        public string Token { get; set; }

        public string Description { get; set; }
        public string CommentDescription { get; set; }
    }
}
