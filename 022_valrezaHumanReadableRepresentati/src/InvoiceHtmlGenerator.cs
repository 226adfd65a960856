/*
 * Builds one invoice as HTML by filling file-based templates and keeping the page being built in
 * _currentState, which each public method rewrites in turn. LoadDocumentLevelObject fills header
 * placeholders from one object. LoadLineItemLevelObjects replaces {{LineItemBlock}} with one block
 * per group of line items. CreateAppendix replaces {{AppendixHTML}} with a table of unmapped
 * fields. CreateInvoice must come last: it fills the document labels, then strips every
 * placeholder still present, so a marker whose method runs afterwards finds nothing to replace.
 */
using valreza.HumanReadableRepresentation.Conversion;
using valreza.HumanReadableRepresentation.Model;
using valreza.HumanReadableRepresentation.Model.Labels;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;

namespace valreza.HumanReadableRepresentation.HTML
{

    /// <summary>
    /// One appendix row; each of the four values is HTML-encoded before insertion, and a null
    /// Description becomes an empty string.
    /// </summary>
    public class UnmappedField
    {
        public string Key { get; set; }
        public string Value { get; set; }
        public string PositionNumber { get; set; }
        public string Description { get; set; }
    }

    public class InvoiceHtmlGenerator
    {
        /// <summary>
        /// Starts as the base layout and is overwritten by every step, so an instance builds
        /// exactly one invoice.
        /// </summary>
        private string _currentState = File.ReadAllText("base_layout.html");
        /// <summary>
        /// Each template is read once per instance, by a path relative to the process working
        /// directory.
        /// </summary>
        private readonly string _lineItemTemplate = File.ReadAllText("line_item_layout.html");
        private readonly string _lineItemBlockTemplate = File.ReadAllText("position_layout.html");
        private readonly string _appendixTemplate = File.ReadAllText("appendix.html");
        private readonly string _appendixLineTemplate = File.ReadAllText("appendix_line_template.html");

        private HumanReadableRepresentationConfiguration _humanReadableRepresentationConfiguration = null;

        public InvoiceHtmlGenerator(HumanReadableRepresentationConfiguration humanReadableRepresentationConfiguration)
        {
            _humanReadableRepresentationConfiguration = humanReadableRepresentationConfiguration;
        }

        public void LoadDocumentLevelObject(object obj)
        {
            _currentState = PlaceholderProcessor.ReplacePlaceholders(_currentState, obj, _humanReadableRepresentationConfiguration);
        }

        public void LoadLineItemLevelObjects(IEnumerable<IGroupableInvoiceItem> objects)
        {
            // Group key is the pair of both numbers, so each distinct pair gets its own block.
            var groups = objects.GroupBy(x => new { x.OrderPositionNumber, x.JobPositionNumber });
            var groupProcessedHTML = new List<string>();

            foreach (var group in groups)
            {
                var lineItemProcessedHTMLs = new List<string>();

                foreach(var lineItem in group)
                {
                    lineItemProcessedHTMLs.Add(PlaceholderProcessor.ReplacePlaceholders(_lineItemTemplate, lineItem, _humanReadableRepresentationConfiguration));
                }

                // Rendered items are joined with no separator. Because the group's placeholders
                // are filled after the items are inserted, any placeholder the items left open is
                // also filled from the group's first item.
                var htmlBlockWithAmount = _lineItemBlockTemplate.Replace("{{LineItems}}", lineItemProcessedHTMLs.Aggregate((a, b) => a + b));
                htmlBlockWithAmount = PlaceholderProcessor.ReplacePlaceholders(htmlBlockWithAmount, group.First(), _humanReadableRepresentationConfiguration);
                
                groupProcessedHTML.Add(htmlBlockWithAmount);
            }

            // Aggregate throws on an empty sequence, so no line items clears the marker instead;
            // otherwise blocks A and B become "A<br>B".
            if (groupProcessedHTML.Count == 0)
            {
                _currentState = _currentState.Replace("{{LineItemBlock}}", string.Empty);
            }
            else
                _currentState = _currentState.Replace("{{LineItemBlock}}", groupProcessedHTML.Aggregate((a, b) => a + "<br>" + b));
        }

        public void CreateAppendix(List<UnmappedField> fields)
        {
            var appendixHTML = _appendixTemplate;
            // A null or empty list puts the literal text Keine in place of the rows.
            if(fields != null && fields.Any())
            {
                var lines = new List<string>();
                foreach (UnmappedField field in fields)
                {
                    var line = _appendixLineTemplate.Replace("{{Key}}", WebUtility.HtmlEncode(field.Key));
                    line = line.Replace("{{Value}}", WebUtility.HtmlEncode(field.Value));
                    line = line.Replace("{{PosNr}}", WebUtility.HtmlEncode(field.PositionNumber));
                    line = line.Replace("{{Description}}", WebUtility.HtmlEncode(field.Description ?? ""));
                    lines.Add(line);
                }

                appendixHTML = appendixHTML.Replace("{{AppendixLines}}", lines.Aggregate((a, b) => a + b));
            } else
            {
                appendixHTML = appendixHTML.Replace("{{AppendixLines}}", "Keine");
            }

            _currentState = _currentState.Replace("{{AppendixHTML}}", appendixHTML);
        }

        public string CreateInvoice()
        {
            // The labels come from a new DocumentLabels, so only their own values appear; the
            // cleanup then also removes placeholders no step filled.
            _currentState = PlaceholderProcessor.ReplacePlaceholders(_currentState, new DocumentLabels(), _humanReadableRepresentationConfiguration);
            _currentState = PlaceholderProcessor.CleanupPlaceholders(_currentState);
            return _currentState;
        }
    }
}
