using System;
using System.Collections.Generic;
using System.Text;

namespace valreza.CaptureThis.Common.SQL
{
    public class CommandSplitter
    {
        public const string COMMENT_PREFIX = "--";
        public const string COMMENT_START = "/*";
        public const string COMMENT_END = "*/";
        private const string CommandEnd = "GO";

        public ICollection<SqlCommandRow> Execute(string fileContent, bool runBatchInOneStatement = false)
        {
            if (fileContent == null) throw new ArgumentNullException(nameof(fileContent));
            if (runBatchInOneStatement)
            {
                return new List<SqlCommandRow>() {new SqlCommandRow(0, fileContent)} ;
            }
            var lines = fileContent.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            return Execute(lines);
        }

        public ICollection<SqlCommandRow> Execute(IList<string> lines)
        {
            if (lines == null) throw new ArgumentNullException(nameof(lines));
            var commandBatches = new List<SqlCommandRow>();
            StringBuilder sb = new StringBuilder();
            int commentStartCount = 0;

            for (int i = 0; i < lines.Count; i++)
            {
                var line = lines[i];
                var sqlLine = line.Trim();

                if (sqlLine.StartsWith(COMMENT_PREFIX))
                {
                    //ignore rows like: `--IF NULL etc`
                    continue;
                }

                if (sqlLine.StartsWith(COMMENT_START))
                {
                    commentStartCount++;
                    if (sqlLine.EndsWith(COMMENT_END))
                    {
                        //"/* comment.*/";
                        commentStartCount--;
                    }
                    
                    continue;
                }

                if (commentStartCount > 0 && sqlLine.EndsWith(COMMENT_END))
                {
                    commentStartCount--;
                    continue;
                }

                if (commentStartCount != 0)
                {
                    continue;
                }
                // current clause row founde
                {
                    var command = sqlLine.Trim();
                    if (!string.IsNullOrEmpty(command))
                    {
                        sb.AppendLine(command);
                    }
                }


                if (sqlLine.EndsWith(CommandEnd))
                {
                    commandBatches.Add(new SqlCommandRow(i, sb.ToString()));
                    sb = new StringBuilder();
                    continue;
                }
            }

            var command1 = sb.ToString().Trim();
            if (!string.IsNullOrEmpty(command1))
            {
                commandBatches.Add(new SqlCommandRow(lines.Count, command1));
            }

            return commandBatches;
        }
    }
}
