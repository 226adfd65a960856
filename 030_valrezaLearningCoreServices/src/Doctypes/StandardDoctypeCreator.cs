/*
 * Attaches standard fields to a Doctype. AddMandatoryFields links three fixed fields plus any
 * caller-named ones, and ConfigureDoctype decides per StandardDoctype value which field groups to
 * attach. Both entry points first resolve IFieldService and IDoctypeService from the IoC kernel
 * into instance fields, and the private helpers read those fields, so the helpers only work after
 * an entry point has set them. Every field goes through GetOrCreateField, which searches an
 * already loaded field list by internal name, then by display name, and creates a text field only
 * when neither matches. Links are made through IDoctypeService.AddFieldToDoctype, always with 0 as
 * the third argument.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common;
using valreza.CaptureThis.Common.Doctypes;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.AF.Common.Security;
using valreza.Learning.Core.IServices;
using valreza.CaptureThis.Common.Tools;
using Ninject;

namespace valreza.Learning.Core.Services.Doctypes
{
    public class StandardDoctypeCreator
    {
        /// <summary>
        /// Set by AddMandatoryFields and ConfigureDoctype on each call, then read by
        /// CreateAndAttachInvoiceFields and GetOrCreateField.
        /// </summary>
        private IFieldService _fieldService;

        private IDoctypeService _doctypeService;

        #region Fieldnames Invoice

        /// <summary>
        /// Display names passed to GetOrCreateField, where each is paired with a fixed internal
        /// name, such as this one with InvoiceNumber; the internal name is matched first and these
        /// names only as a fallback or when creating.
        /// </summary>
        private string _documentNumberFieldName = "Belegnummer";
        private string _documentDateFieldName = "Belegdatum";
        private string _grossFieldName = "Bruttobetrag";
        private string _serviceDateFieldName = "Leistungsdatum";
        private string _netFieldName = "Nettobetrag";
        private string _vatFieldName = "Umsatzsteuerbetrag";

        /// <summary>
        /// A second net and VAT amount pair, attached alongside the first under the internal names
        /// Net2 and VAT2.
        /// </summary>
        private string _netFieldName2 = "Nettobetrag_2";
        private string _vatFieldName2 = "Umsatzsteuerbetrag_2";

        #endregion

        #region Fieldnames InvoiceMM

        private string _tableNameMM = "Tabelle MM";
        private string _articleNoFieldName = "Artikelnummer";
        private string _poNumberFieldName = "Bestellnummer";
        private string _quantityFieldName = "Menge";
        private string _descriptionFieldname = "Bezeichnung";
        private string _discountFieldname = "Rabatt";
        private string _unitPriceFieldName = "E-Preis";
        private string _totalPriceFieldName = "G-Preis";

        #endregion

        #region Dokumentstypen und -profile

        private string _invoiceFiName = "Rechnung FI";
        private string _invoiceMMName = "Rechnung MM";
        private string _invoiceMMFIName = "Rechnung MM/FI";
        private string _creditNoteFiName = "Gutschrift FI";
        private string _creditNoteMMName = "Gutschrift MM";
        private string _creditNoteMMFIName = "Gutschrift MM/FI";

        #endregion

        /// <summary>
        /// Fügt die Pflichtfelder zum Dokumententyp hinzu. 
        /// (Falls diese als Standard gepflegt sind, soll deren Eigenschaften gesetzt werden. Ansonsten werden sie angelegt.)
        /// </summary>
        public bool AddMandatoryFields(Doctype doctype, params string[] internalNamesOfMandatoryFields)
        {
            // Only doctype is checked. Leaving out the params arguments gives an empty array and
            // attaches just the three fixed fields, while an explicit null array makes the foreach
            // below throw.
            if (doctype == null)
                throw new ArgumentNullException("doctype");

            // The services are fetched anew on each call and stored in the instance fields, which
            // GetOrCreateField needs when it has to create a field.
            _fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            _doctypeService = IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();

            // Loaded once and reused for every lookup in this call, so all matches below work
            // against the same list.
            List<Field> fields = _fieldService.GetFields();

            //Das ist das Pflichtfeld MANDANT mit internem Namen ExternalClientNumber
            bool changed = _doctypeService.AddFieldToDoctype(GetOrCreateField(fields, "Mandant", "ExternalClientNumber").Id, doctype.Id, 0);

            //Das ist das Pflichtfeld LIEFERANTENREF.-ID mit internem Namen SupplierRefId
            changed = _doctypeService.AddFieldToDoctype(GetOrCreateField(fields, "SupplierRefId", "SupplierRefId").Id, doctype.Id, 0) || changed;

            //Das ist das Pflichtfeld BARCODE mit internem Namen Barcode
            changed = _doctypeService.AddFieldToDoctype(GetOrCreateField(fields, "Barcode", "Barcode").Id, doctype.Id, 0) || changed;

            // Each extra name serves as both display and internal name: passing "CostCenter" looks
            // for that internal name, then that display name, and creates the field if neither
            // exists.
            foreach (var internalNameOfMandatoryField in internalNamesOfMandatoryFields)
            {
                // The call sits to the left of || so it runs every time; with changed on the left,
                // short-circuiting would skip every attach after the first one that reported a
                // change.
                changed = _doctypeService.AddFieldToDoctype(GetOrCreateField(fields, internalNameOfMandatoryField, internalNameOfMandatoryField).Id, doctype.Id, 0) || changed;
            }

            // True if any AddFieldToDoctype call returned true, false only if all of them returned
            // false.
            return changed;
        }

        /// <summary>
        /// The three MM/FI variants get only the header and amount fields, while the other listed
        /// types also go through CreateAndAttachInvoiceLineItems. Any StandardDoctype value without
        /// a case here throws ArgumentOutOfRangeException.
        /// </summary>
        internal void ConfigureDoctype(StandardDoctype doctypeType, Doctype doctype)
        {
            // Resolved here as well, because this method can be reached without AddMandatoryFields
            // and the helpers called below read these fields.
            _fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            _doctypeService = IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();

            switch (doctypeType)
            {
                case StandardDoctype.Invoice:
                    CreateAndAttachInvoiceFields(doctype);
                    CreateAndAttachInvoiceLineItems(doctype);
                    break;

                case StandardDoctype.InvoiceFi:
                    CreateAndAttachInvoiceFields(doctype);
                    CreateAndAttachInvoiceLineItems(doctype);
                    break;

                case StandardDoctype.InvoiceMM:
                    CreateAndAttachInvoiceFields(doctype);
                    CreateAndAttachInvoiceLineItems(doctype);
                    break;

                case StandardDoctype.InvoiceMMFI:
                    CreateAndAttachInvoiceFields(doctype);
                    break;

                case StandardDoctype.CreditNote:
                    CreateAndAttachInvoiceFields(doctype);
                    CreateAndAttachInvoiceLineItems(doctype);
                    break;

                case StandardDoctype.SwitzerlandInvoice:
                    CreateAndAttachInvoiceFields(doctype);
                    CreateAndAttachInvoiceLineItems(doctype);
                    break;

                case StandardDoctype.SwitzerlandInvoiceMM:
                    CreateAndAttachInvoiceFields(doctype);
                    CreateAndAttachInvoiceLineItems(doctype);
                    break;

                case StandardDoctype.SwitzerlandInvoiceMMFI:
                    CreateAndAttachInvoiceFields(doctype);
                    break;

                case StandardDoctype.SwitzerlandCreditNoteFI:
                    CreateAndAttachInvoiceFields(doctype);
                    CreateAndAttachInvoiceLineItems(doctype);
                    break;

                case StandardDoctype.SwitzerlandCreditNoteMM:
                    CreateAndAttachInvoiceFields(doctype);
                    CreateAndAttachInvoiceLineItems(doctype);
                    break;

                case StandardDoctype.SwitzerlandCreditNoteMMFI:
                    CreateAndAttachInvoiceFields(doctype);
                    break;

                default:
                    throw new ArgumentOutOfRangeException("profileType");
            }
        }

        /// <summary>
        /// Resolves eight fields against one loaded list: the number and the two dates first, then
        /// net, VAT and gross, then the second net/VAT pair. Each is linked to the doctype. The
        /// return values of AddFieldToDoctype are not used, so ConfigureDoctype reports nothing
        /// about whether a link changed.
        /// </summary>
        private void CreateAndAttachInvoiceFields(Doctype doctype)
        {
            List<Field> fields = _fieldService.GetFields();

            Field documentNumber = GetOrCreateField(fields, _documentNumberFieldName, "InvoiceNumber");
            Field documentDate = GetOrCreateField(fields, _documentDateFieldName, "InvoiceDate");
            Field serviceDate = GetOrCreateField(fields, _serviceDateFieldName, "ServiceDate");

            _doctypeService.AddFieldToDoctype(documentNumber.Id, doctype.Id, 0);
            _doctypeService.AddFieldToDoctype(documentDate.Id, doctype.Id, 0);
            _doctypeService.AddFieldToDoctype(serviceDate.Id, doctype.Id, 0);

            Field net = GetOrCreateField(fields, _netFieldName, "Net");
            Field vat = GetOrCreateField(fields, _vatFieldName, "VAT");
            Field gross = GetOrCreateField(fields, _grossFieldName, "Gross");
            Field net2 = GetOrCreateField(fields, _netFieldName2, "Net2");
            Field vat2 = GetOrCreateField(fields, _vatFieldName2, "VAT2");

            _doctypeService.AddFieldToDoctype(net.Id, doctype.Id, 0);
            _doctypeService.AddFieldToDoctype(vat.Id, doctype.Id, 0);
            _doctypeService.AddFieldToDoctype(gross.Id, doctype.Id, 0);
            _doctypeService.AddFieldToDoctype(net2.Id, doctype.Id, 0);
            _doctypeService.AddFieldToDoctype(vat2.Id, doctype.Id, 0);
        }

        private void CreateAndAttachInvoiceLineItems(Doctype doctype)
        {
        }

        /// <summary>
        /// Lookup order matters: internal name first, display name only as a fallback. A field
        /// found by display name is returned unchanged even if its internal name differs. For
        /// example, an existing field named Belegnummer with internal name DocNo is returned for
        /// the request (Belegnummer, InvoiceNumber) and keeps DocNo.
        /// </summary>
        private Field GetOrCreateField(ICollection<Field> fields, string fieldName, string internalName)
        {
            var theField = fields.FirstOrDefault(c => c.InternalName == internalName);

            if (theField == null)
            {
                theField = fields.FirstOrDefault(c => c.Name == fieldName);

                if (theField == null)
                {
                    string sentence = string.Format("Feld {0} nicht gefunden!", fieldName);
                    DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(sentence);

                    // Created with data type "Text" under the display name. Its internal name is
                    // then set on the returned object, so the caller gets the internal name it
                    // asked for.
                    Field newField = _fieldService.CreateNewField(fieldName, "Text");
                    newField.InternalName= internalName;

                    return newField;
                }
            }

            return theField;
        }
    }
}
