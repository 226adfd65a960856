using System;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.DuplicateCheck;
using valreza.Workflow.Core.Document;

namespace valreza.Learning.Core.Services
{
    /// <summary>
    /// Builds the record that the duplicate check (<see cref="DuplicateChecker"/>) compares.
    /// </summary>
    public class DuplicateRecordFactory
    {
        /// <summary>
        /// A station's request carries only the barcode, so the record holds the barcode and the
        /// time of the check.
        /// </summary>
        public DuplicateRecord Create(DuplicateRecordDto duplicateRecordDto)
        {
            if (duplicateRecordDto == null) throw new ArgumentNullException(nameof(duplicateRecordDto));

            return new DuplicateRecord { Barcode = duplicateRecordDto.Barcode, EntryCreationDate = DateTime.Now };
        }

        /// <summary>
        /// The record that the export station (050) stores for an exported document, from the
        /// fields that the duplicate check compares: client (level 3, else the external client
        /// number), personal account, doctype, invoice number, date and gross amount.
        /// </summary>
        public DuplicateRecord Create(valreza.Workflow.Core.DocumentContainer container)
        {
            if (container == null) throw new ArgumentNullException(nameof(container));

            string clientNumber = container.GetValueByInternalName<IValueRow>("CompanyOrganizationvalreZa3")?.Key;
            if (string.IsNullOrWhiteSpace(clientNumber))
            {
                clientNumber = container.GetFieldByInternalName("ExternalClientNumber")?.Text ?? "";
            }
            string senderNumber = container.GetValueByInternalName<IValueRow>("PersonalAccount")?.Key ?? "";
            return new DuplicateRecord(container.Barcode, container.ArchiveId, clientNumber, senderNumber,
                container.GetFieldByInternalName("Doctype")?.Text ?? "", container.GetFieldByInternalName("InvoiceNumber")?.Text ?? "",
                container.GetFieldByInternalName("InvoiceDate")?.InternalValue as DateTime?,
                container.GetFieldByInternalName("Gross")?.InternalValue as decimal?) { EntryCreationDate = DateTime.Now };
        }
    }
}
