/*
 * Removes every space character from a document's invoice number when the profile's custom setting
 * REMOVE_SPACES_FROM_INVOICENUMBER is true, and does nothing otherwise. It first cleans the header
 * result whose internal name is InvoiceNumber. It then walks every line item table, finds a column
 * named InvoiceNumber by internal name or name, and cleans that cell in each row. In both places
 * InternalValue is overwritten with the cleaned Text, so the two are equal afterwards; for example
 * "AB 12 345" becomes "AB12345".
 */
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Workflow.Core;
using System;

namespace valreza.CaptureIntelligence.Services.Normalizations
{
    public class InvoiceNumberNormalisation
    {
        public void Normalize(DocumentContainer currentDocument, Profile profile)
        {
            if (currentDocument == null)
                throw new ArgumentNullException(nameof(currentDocument));
            if (profile == null)
                throw new ArgumentNullException(nameof(profile));

            // Checked before any lookup, so with the setting off neither the header nor the line
            // items are touched.
            var removeSpaces = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.REMOVE_SPACES_FROM_INVOICENUMBER);
            if (removeSpaces)
            {
                var documentResult = currentDocument.GetResultByInternalName("InvoiceNumber");

                if (documentResult != null)
                {
                    // Only the plain space is replaced; tabs and other whitespace remain. A null
                    // Text is skipped but still copied, leaving InternalValue null.
                    if (documentResult.Text != null)
                        documentResult.Text = documentResult.Text.Replace(" ", "");

                    documentResult.InternalValue = documentResult.Text;
                }

                if (currentDocument.LineItemData != null)
                {
                    foreach (var item in currentDocument.LineItemData.Values)
                    {
                        var column = item.GetColumnByInternalNameOrName("InvoiceNumber");
                        // Tables without a matching column are skipped, and a row lacking a cell
                        // for it is skipped by the null check below.
                        if (column != null)
                        {
                            foreach (LineItemDataRow row in item)
                            {
                                var cell = row.GetCellByColumn(column);

                                if (cell != null)
                                {
                                    if (cell.Text != null)
                                        cell.Text = cell.Text.Replace(" ", "");

                                    cell.InternalValue = cell.Text;
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
