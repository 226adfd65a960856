/*
 * Holds one document issue as a plain record of strings, a revision and a timestamp. It builds two
 * text views from them: a short "class, description" label and a two-line details block. Nothing
 * is checked on assignment, and both views are rebuilt on every read.
 */
using System;
using System.Linq;
using System.Text;
using valreza.CaptureThis.Common.Extensions;

namespace valreza.Learning.Domain.Entities.Log
{
    public class DocumentIssue
    {
        #region Properties
        public long Id { get; set; }

        /// <summary>
        /// Short identification {EMP}
        /// </summary>
        public string DocumentIssueClass { get; set; }

        // {Empfaengererkennung}
        public string Description { get; set; }

        // Tooltip for the DocumentIssue
        public string DocumentIssueTooltip { get; set; }

        // Used for the Caption[..]
        public string DocumentIssueResolveAction { get; set; }

        // Where did the LogEntry come from
        public string Origin { get; set; }

        // $(BatchId), $(Barcode), $(InvoiceRootId)
        public string MessageParameter { get; set; }

        // Prefix for the Message
        public string MessagePrefix { get; set; }

        // Text displayed in the GUI.
        public string Message { get; set; }

        public string Title { get; set; }

        // Revision from Log!
        public int Revision { get; set; }

        public DateTime TimeStamp { get; set; }

        public string LogType { get; set; }
        /// <summary>
        /// Plain concatenation, so a null class or description becomes empty text; class "EMP" with
        /// description "x" gives "EMP, x".
        /// </summary>
        public string DisplayText => (DocumentIssueClass + ", " + Description);

        public string FullDetails
        {
            get
            {
                var stringBuilder = new StringBuilder();
                // The first line joins the timestamp (formatted by the ToStringByDefaultLogFormat
                // extension), log type, class and description with single spaces. The second line
                // is prefix, a space, then the message. AppendLine ends each with
                // Environment.NewLine, so the result ends in a line break.
                stringBuilder.AppendLine(TimeStamp.ToStringByDefaultLogFormat() + " " + LogType + " " + DocumentIssueClass + " " + Description);
                stringBuilder.AppendLine(MessagePrefix + " " + Message);
                var returnValue = stringBuilder.ToString();
                return returnValue;
            }
        }
        #endregion
        #region Methods

        public string ToString()
        {
            return DisplayText;
        }

        #endregion
    }
}
