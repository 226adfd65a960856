using System.Collections.Generic;

namespace DocumentIssueParser
{
    public class DocumentIssueLogEntry
    {
        public string DocumentIssuesToken { get; set; } = "Nicht gesetzt";

        public string DocumentIssuesTokenDescription { get; set; } = "Nicht gesetzt";

        public string Message { get; set; } = "Nicht gesetzt";

        public string DocumentIssueResolveAction { get; set; } = "Nicht gesetzt";

        public string OriDescription { get; set; } = "";

        public string DocumentIssueTokenVariableName { get; set; } = "";

        public string DocumentIssueTokenComment { get; set; } = "Nicht gesetzt";

        public string ResolveActionVariableName { get; set; } = "Nicht gesetzt";

        public Origin Origin { get; set; } = new Origin();

        public string LogEntryType { get; set; } = "Nicht gesetzt";

        public string FileName { get; set; } = "Nicht gesetzt";

        public string ClassName { get; set; } = "Nicht gesetzt";

        public string ClassNameDescription { get; set; } = "Nicht gesetzt";

        public string MethodName { get; set; } = "Nicht gesetzt";

        public string MethodNameDescription { get; set; } = "Nicht gesetzt";

        public string LineNumber { get; set; } = "Nicht gesetzt";

        public List<string> Custom { get; set; } = new List<string>();
    }
}
