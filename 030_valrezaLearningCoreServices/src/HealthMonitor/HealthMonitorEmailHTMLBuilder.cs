/*
 * Builds the HTML body of a health-monitor email from a resource template. It sorts the documents
 * by creation time and renders them as a table. When any document's barcode is blank or missing
 * from that table, it appends a localized warning to the message. It then replaces the template
 * markers with the hint, message, headline, table and document-count line. The translation service
 * is resolved once per instance, when the field is initialized.
 */
using valreza.Learning.Domain.ValueObjects.Workflow;
using valreza.AF.Common;
using valreza.Learning.Core.Services.Properties;
using valreza.Translation;
using valreza.Translation.Service;
using Ninject;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace valreza.Learning.Core.Services.HealthMonitor
{
    public class HealthMonitorEmailHTMLBuilder : HealthMonitorEmailBuilderBase, IHealthMonitorEmailBuilder
    {
        public string GetText(IEnumerable<HealthMonitorDocument> documentsForEmail, string headline, string message)
        {

            var body = Resources.HealthMonitorTemplate;

            // Sorts ascending, oldest first, and materializes the list so the source is enumerated
            // only once, even though the list is read three more times below.
            var newDocumentsForEmail = documentsForEmail.OrderBy(x => x.CreationTime).ToList();

            string table = GetTable(newDocumentsForEmail);

            var linefeed = System.Environment.NewLine + System.Environment.NewLine;

            // Encodes the barcode the same way GetTable does, so the Contains check compares like
            // with like.
            if (newDocumentsForEmail.Any(d => string.IsNullOrWhiteSpace(d.Barcode) || !table.Contains(WebUtility.HtmlEncode(d.Barcode))))
            {
                var inompleteText = _translationService.Translate(TranslationKeys.Information_unvollstaendig);
                var checkSuppliertext = _translationService.Translate(TranslationKeys.DokumentMonitor_nachsehen);
                // The message gains a blank line, the incomplete-information text, a line break,
                // the check-supplier text and another blank line.
                message += linefeed + inompleteText + Environment.NewLine + checkSuppliertext + linefeed;
            }

            // The replacements run in sequence on the growing body, so any marker text inside an
            // inserted value can be matched by a later Replace.
            body = body.Replace(TEXT_PLACEHOLDER.AUTOMAILINFO, GetAutomaticMailHint());
            body = body.Replace(TEXT_PLACEHOLDER.MESSAGE, message);
            body = body.Replace(TEXT_PLACEHOLDER.CAPTION, headline);
            body = body.Replace(TEXT_PLACEHOLDER.MAINTABLE, table);
            
           
            // The sorted list's count chooses the singular or plural list-info text in the base
            // class.
            var docInfo = GetDocumentListinfo(newDocumentsForEmail.Count());
            body = body.Replace(TEXT_PLACEHOLDER.LISTINFO, docInfo);

            return body;
        }

        /// <summary>
        /// Writes a header row with translated column titles, then one row per document, numbered
        /// from 1 in the order given. Barcode, client and sender are HTML-encoded, and CreationTime
        /// uses its current-culture ToString. Empty input gives only the header and an empty tbody.
        /// </summary>
        private string GetTable(IEnumerable<HealthMonitorDocument> documentsForEmail)
        {
            string txtImported, txtBarcode, txtSupplier, txtSender;

            txtImported = _translationService.Translate(TranslationKeys.Importiert);
            txtBarcode = _translationService.Translate(TranslationKeys.Barcode);
            txtSupplier = _translationService.Translate(TranslationKeys.Firma);
            txtSender = _translationService.Translate(TranslationKeys.Absender);


            var result = "<table id=\"maintable\"><thead><tr><th id=\"numberTH\">#</th><th>"
                     + txtImported + "</th><th>"
                     + txtBarcode + "</th><th>"
                     + txtSupplier + "</th><th>"
                     + txtSender + "</th></tr></thead><tbody>";
            int index = 0;
            foreach (var item in documentsForEmail)
            {
                index++;
                var line = "<tr>" + Environment.NewLine;
                line += " <td>" + index.ToString() + "</td>" + Environment.NewLine;
                line += " <td>" + item.CreationTime.ToString() + "</td>" + Environment.NewLine;
                line += " <td>" + WebUtility.HtmlEncode(item.Barcode) + "</td>" + Environment.NewLine;
                line += " <td>" + WebUtility.HtmlEncode(item.Client) + "</td>" + Environment.NewLine;
                line += " <td>" + WebUtility.HtmlEncode(item.Sender) + "</td>" + Environment.NewLine;
                line += "</tr>" + Environment.NewLine;
                result += line;
            }
            result += " </tbody>" + Environment.NewLine + "</table>";
            return result;
        }

        #region fields

        /// <summary>
        /// Taken from the global kernel when the instance is created and shared by GetText and
        /// GetTable.
        /// </summary>
        private ITranslationService _translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();

        #endregion
    }
}
