/*
 * Extracts one field value from a plain-text mail body. The field name is mapped to a label, and
 * the body is scanned line by line for the first line whose text after that label gives a
 * non-blank value. Any exception, including an unsupported field name or a null body, is logged
 * and gives an empty string.
 */
using System;
using valreza.CaptureThis.Common.Extensions;

namespace valreza.EmailConnector.Services
{
    public class eAssistentValueFromMailParser
    {
        private static readonly AF.Common.Logging.ILog _log = AF.Common.Logging.LogManager.GetLogger(typeof(eAssistentValueFromMailParser));

        public string Parse(string mailBody, string internalNameOfField)
        {
            var result = string.Empty;

            try
            {
                string searchFor;

                // Both workflow-step user names share one label. Any other name throws, and the
                // catch below turns that into an empty result.
                switch (internalNameOfField)
                {
                    case "Barcode":
                        searchFor = @"Barcode:";
                        break;

                    case "ExternalClientNumber":
                        searchFor = @"Mandantennr.:";
                        break;

                    case "TransactionType":
                        searchFor = @"Belegart:";
                        break;

                    case "WorkflowStep1User":
                    case "JalretorWorkflowStep1User":
                        searchFor = @"Benutzer:";
                        break;

                    default:
                        throw new ArgumentOutOfRangeException("internalNameOfField", internalNameOfField, $@"Value is not supported!");
                }

                // Splitting on CR and LF separately and dropping empty entries means CRLF endings
                // leave no blank lines.
                var lines = mailBody.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);

                for (var i = 0; i < lines.Length; i++)
                {
                    var line = lines[i];

                    var startOfValue = line.IndexOf(searchFor);

                    if (startOfValue > -1)
                    {
                        var temp = line.Substring(startOfValue);

                        // Replace removes every occurrence of the label in the rest of the line,
                        // not only the first.
                        result = temp.Replace(searchFor, "")
                            .Trim()
                            .ReadUntilChar(' ')
                            .ReadUntilChar('\r')
                            .ReadUntilChar('\n');

                        // A label followed by a blank value does not end the search, so later
                        // lines are still tried.
                        if (!string.IsNullOrWhiteSpace(result))
                        {
                            _log.InfoFormat($@"Found {result} for {searchFor} on line #{i + 1} {line}");

                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The result keeps whatever it held when the exception was thrown.
                _log.Error(e);
            }

            return result;
        }
    }
}
