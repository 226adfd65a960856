namespace DocumentIssueParser
{
    public class ConstantAndExample
    {
        public string Description { get; set; }

        public string Example { get; set; }
    }
}
