/*
 * Enriches a recognized DocumentContainer just before export. Prepare is the entry point, and it
 * runs a fixed sequence of steps. It copies the barcode and input date from the stored document
 * and flattens address value rows into sender, receiver, company and personal account fields. It
 * turns the validity of order and delivery numbers into OK flags and check texts on the header and
 * on line-item and accounting rows, then derives VAT columns, tax rates, VAT amounts and tax rate
 * keys from the accounting table before rewriting doctype and input-type values into export codes.
 * Profile custom settings, read per external client number, can force the formal, order/delivery
 * or calculation results instead. All per-document state lives in the container passed in, and
 * SetFileNameByFileType and ResetExportFileFieldNames are separate public calls that maintain
 * comma-separated export file name fields.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Enums;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects;
using valreza.Translation;
using valreza.Translation.Service;
using valreza.Workflow.Core;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Doctypes;
using System.Drawing;
using valreza.CaptureThis.Common.Doctypes;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Extensions;
using Ninject;
using valreza.Workflow.Core.Util;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport
{
    /// <summary>
    /// Holds only service references and a static logger and keeps no per-document data between
    /// calls, so one instance can prepare several containers one after another.
    /// </summary>
    public class StandardExportFieldPreparer
    {
        private readonly IAddressService _addressService;
        private readonly IDocumentService _documentService;
        private readonly ITranslationService _translationService;
        private readonly ITaxRateService _taxRateService;
        /// <summary>
        /// Supplies field definitions by internal name. Several methods use the definition's Name
        /// as a line-item column name, and when the lookup returns null those steps write nothing.
        /// </summary>
        private readonly IFieldService _fieldService;
        private readonly IClientService _clientService;
        private readonly IProfileService _profileService;
        private readonly IValueListService _valueListService;
        private readonly IDoctypeService _doctypeService;

        /// <summary>
        /// Static so that the static helpers further down, such as GetIValueRowFromDocumentField
        /// and SetTaxRateKey, can log through the same logger.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(StandardExportFieldPreparer));

        /// <summary>
        /// Resolves each of the nine services from Kernel.Instance at the moment of the call and
        /// returns a new instance each time; the services are passed in the same order the
        /// constructor declares them.
        /// </summary>
        public static StandardExportFieldPreparer Create()
        {
            return new StandardExportFieldPreparer(

                Kernel.Instance.Get<IAddressService>(),
                Kernel.Instance.Get<IDocumentService>(), 
                Kernel.Instance.Get<ITranslationService>(), 
                Kernel.Instance.Get<ITaxRateService>(),
                Kernel.Instance.Get<IFieldService>(),
                Kernel.Instance.Get<IClientService>(),
                Kernel.Instance.Get<IProfileService>(),
                Kernel.Instance.Get<IValueListService>(),
                Kernel.Instance.Get<IDoctypeService>());
        }

        /// <summary>
        /// Stores the services without null checks. Some call sites guard with ?. (document, field
        /// and client service in places), while others dereference their service directly.
        /// </summary>
        public StandardExportFieldPreparer(
            IAddressService addressService,
            IDocumentService documentService,
            ITranslationService translationService,
            ITaxRateService taxRateService,
            IFieldService fieldService,
            IClientService clientService,
            IProfileService profileService,
            IValueListService valueListService,
            IDoctypeService doctypeService
            )
        {
            _addressService = addressService;
            _documentService = documentService;
            _translationService = translationService;
            _taxRateService = taxRateService;
            _fieldService = fieldService;
            _clientService = clientService;
            _profileService = profileService;
            _valueListService = valueListService;
            _doctypeService = doctypeService;
        }

        /// <summary>
        /// Fills export fields on the container in place and returns nothing. The order of the
        /// steps matters: address flattening reads the original PersonalAccount field before it is
        /// replaced, the UStG14 and check flags are computed before the profile overrides, and the
        /// VAT column is filled before VAT amounts and tax rate keys are derived from it. Both
        /// container and profile must be non-null; imageFileName is optional.
        /// </summary>
        public void Prepare(DocumentContainer container, Profile profile, string imageFileName = null)
        {
            if (container == null) { throw new ArgumentNullException("container"); }
            if (profile == null) { throw new ArgumentNullException("profile"); }

            // A blank or null image file name skips SetFileName entirely, so OriginalFileName is
            // then not written either.
            if (!string.IsNullOrWhiteSpace(imageFileName))
            {
                SetFileName(container, imageFileName);
            }

            // The id is compared as a string against the empty Guid's string. For example, a
            // container with ImportBatchNumber "B1" and an all-zero DocumentId is treated as a
            // grouped batch document and gets no database lookup, barcode or input date.
            var documentId = container.Header.DocumentId.ToString();
            if (!string.IsNullOrWhiteSpace(container.ImportBatchNumber) && documentId.Equals(Guid.Empty.ToString()))
            {
                _log.InfoFormat("Gruppiertes Dokument für Stapel {0} wird nicht in der Datenbank gesucht.", container.ImportBatchNumber);
            }
            else
            {
                // With a null document service the lookup yields null, and the else branch logs
                // the id as not found instead of throwing.
                var document = _documentService?.GetById(documentId);
                if (document != null)
                {
                    // The barcode goes in as both display text and internal value, marked
                    // SafeByImport, with trimText false.
                    FillFieldFromDocumentHelper.CreateAndFill(
                        InternalNameFieldMapper.Barcode,
                        document.Barcode,
                        document.Barcode,
                        container,
                        ValidityContainer.SafeByImport,
                        false);
                    // The creation time is stored as text through DateTime.ToString with the
                    // current culture, while the internal value keeps the DateTime itself.
                    FillFieldFromDocumentHelper.CreateAndFill(
                        InternalNameFieldMapper.DocumentInputDate,
                        document.CreationTime.ToString(),
                        document.CreationTime,
                        container,
                        ValidityContainer.SafeByImport,
                        false);
                }
                else
                {
                    _log.ErrorFormat("Dokument mit der ID: {0} nicht in der Datenbank gefunden!", documentId);
                }
            }

            // Runs before SetPersonalAccountDetails on purpose in sequence: that later step
            // renames the original PersonalAccount field to a Backup name and puts a modified
            // clone under the original name, so the sender fields here still read the untouched
            // value row.
            SetSenderDataFields(container);
            SetReceiverFields(container);
            SetClientDetails(container);
            // Derives UStG14 from FormalCheckStatus first; the Disable_ExportOfUstG14Result branch
            // below overwrites UStG14, its text and the formal check status when the setting is
            // on.
            SetUstg14FieldValues(container);
            SetPersonalAccountDetails(container);
            SetCompanyDetails(container);
            SetSenderOfGoodsDetails(container);
            SetReceiverOfGoodsDetails(container);
            SetReceiverOfInvoiceDetails(container);

            // Both tables are found by literal internal name, and either may be null. The check
            // loops below guard against null, as do FillVatColumn, RefreshVatAmountFields and the
            // table lookups in SetTaxRateKey.
            var tableLineItems = container.LineItemData.Values.FirstOrDefault(c => c.InternalName == "Invoice Line Items");
            var tableBooking = container.LineItemData.Values.FirstOrDefault(c => c.InternalName == "AccountingTable");


            // Empty when the header has no positive ClientId, the client isn't found, or the
            // lookup throws. The same value is handed to every client-or-global setting lookup
            // below with a default of false.
            var externalClientNumber = GetExternalClientNumber(container);

            var disableUStG14Check = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.Disable_ExportOfUstG14Result, false, externalClientNumber);
            if (disableUStG14Check)
            {
                _log.Info("Status der Formalen Prüfung wird nicht exportiert");
                // SetValue writes the header field and also a cell in every row of any table that
                // already has a column named after the field, so line items and accounting rows
                // get the forced values too.
                SetValue(container, true, InternalNameFieldMapper.UStG14);
                SetValue(container, string.Empty, InternalNameFieldMapper.UStG14_Text);

                SetValue(container, FormalCheckStatus.FORMALCHECK_OK, InternalNameFieldMapper.FormalCheckStatus);
                // The formal check text is taken from the translation service for the OK key
                // rather than from any recognized text, keeping status and text consistent.
                var checkText = _translationService.Translate(TranslationKeys.FormalCheckText_FORMALCHECK_OK);
                SetValue(container, checkText, InternalNameFieldMapper.FormalCheckText);
            }

            var disableOrderAndDeliveryNumberCheck = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.Disable_ORDER_AND_DELIVERY_CHECK, false, externalClientNumber);
            if (disableOrderAndDeliveryNumberCheck)
            {
                // das Check-Ergebnis auf OK setzen, da bei der bestehenden Abfrage kein exaktes Ergebnis ermittelt werden kann (manueller Prozess notwendig.)

                SetValue(container, true, InternalNameFieldMapper.OrderNoOK, InternalNameFieldMapper.DeliveryNoteNumberOK);
                SetValue(container, string.Empty, InternalNameFieldMapper.OrderCheckText, InternalNameFieldMapper.DeliveryCheckText);
                SetValue(container, "OK", InternalNameFieldMapper.OrderCheckStatus, InternalNameFieldMapper.DeliveryCheckStatus);
            }
            else
            {
                // The flag is passed as overrideExistingValue. With its default false, a check
                // text is only written where the target text is still blank, so earlier texts
                // survive; true replaces them with the source field's validity message.
                var overrideTextByValidityMessage = profile.GetCustomSettingValueForClientOrGlobal("OverrideFacutalTextByValidityMessage", false, externalClientNumber);

                // Header order number: the OK flag comes from the validity of the OrderNo result
                // field, and the text from its validity message.
                FillValidFlagFromField(InternalNameFieldMapper.OrderNo, InternalNameFieldMapper.OrderNoOK, container);
                FillTextFromField(InternalNameFieldMapper.OrderNo, InternalNameFieldMapper.OrderCheckText, container, overrideTextByValidityMessage);

                FillValidFlagFromField(InternalNameFieldMapper.DeliveryNoteNumber, InternalNameFieldMapper.DeliveryNoteNumberOK, container);
                FillTextFromField(InternalNameFieldMapper.DeliveryNoteNumber, InternalNameFieldMapper.DeliveryCheckText, container, overrideTextByValidityMessage);

                // Für einzelne LineItem Werte CheckText und CheckOK füllen

                if (tableLineItems != null)
                {
                    foreach (LineItemDataRow tableLineItem in tableLineItems.Rows)
                    {
                        // Creates or fills a Text cell for each Status cell of the row before the
                        // order and delivery flags and texts are written for that same row.
                        FillTextFromValidityStatus(tableLineItem);

                        FillValidFlagFromField(InternalNameFieldMapper.OrderNo, InternalNameFieldMapper.OrderNoOK, tableLineItem);
                        FillValidFlagFromField(InternalNameFieldMapper.DeliveryNoteNumber, InternalNameFieldMapper.DeliveryNoteNumberOK, tableLineItem);

                        FillTextFromField(InternalNameFieldMapper.OrderNo, InternalNameFieldMapper.OrderCheckText, tableLineItem, overrideTextByValidityMessage);
                        FillTextFromField(InternalNameFieldMapper.DeliveryNoteNumber, InternalNameFieldMapper.DeliveryCheckText, tableLineItem, overrideTextByValidityMessage);
                    }
                }

                // die Accounting Einträge gleichbehandeln
                if (tableBooking != null)
                {
                    // Accounting rows get exactly the same treatment as invoice line items: status
                    // texts, order and delivery OK flags, and check texts.
                    foreach (LineItemDataRow tableLineItem in tableBooking.Rows)
                    {
                        FillTextFromValidityStatus(tableLineItem);

                        FillValidFlagFromField(InternalNameFieldMapper.OrderNo, InternalNameFieldMapper.OrderNoOK, tableLineItem);
                        FillValidFlagFromField(InternalNameFieldMapper.DeliveryNoteNumber, InternalNameFieldMapper.DeliveryNoteNumberOK, tableLineItem);

                        FillTextFromField(InternalNameFieldMapper.OrderNo, InternalNameFieldMapper.OrderCheckText, tableLineItem, overrideTextByValidityMessage);
                        FillTextFromField(InternalNameFieldMapper.DeliveryNoteNumber, InternalNameFieldMapper.DeliveryCheckText, tableLineItem, overrideTextByValidityMessage);
                    }
                }

                // Runs after the validity-based flags above, so wherever a matching check status
                // exists on the header or in a table row, the OK flag derived from that status
                // replaces the validity-based one.
                SetOldOkStatesForERP(container, profile);
            }

            var disableCalculationCheck = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.EXPORT_SET_CALCULATION_OK, false, externalClientNumber);
            if (disableCalculationCheck)
            {
                // Inside this branch disableCalculationCheck is true, so CalculationOK is set to
                // true on the header and on every row of tables that carry that column.
                SetValue(container, disableCalculationCheck, InternalNameFieldMapper.CalculationOK);
            }
            else
            {
                // Without the setting, only rows get CalculationOK, from the validity of
                // TotalPrice on line items and of PostingGross on accounting rows; the header
                // field isn't touched here.
                if (tableLineItems != null)
                {
                    foreach (LineItemDataRow tableLineItem in tableLineItems.Rows)
                    {
                        FillValidFlagFromField(InternalNameFieldMapper.TotalPrice, InternalNameFieldMapper.CalculationOK, tableLineItem);
                    }
                }
                if (tableBooking != null)
                {
                    foreach (LineItemDataRow tableLineItem in tableBooking.Rows)
                    {
                        FillValidFlagFromField(InternalNameFieldMapper.PostingGross, InternalNameFieldMapper.CalculationOK, tableLineItem);
                    }
                }

            }

            FillVatIdOfSender(container, profile);

            FillSenderBankData(container);

            // Replaces the DocumentInputType value with a short code string, so it runs only after
            // SetSenderDataFields has already branched on the input type.
            ChangeDocumentInputType(container);

            ChangeDoctypeValue(container, profile);

            // Order matters here: FillVatColumn writes the PostingVat column that
            // RefreshVatAmountFields sums, and SetTaxRates may fill TaxRate1 to TaxRate3, which
            // both RefreshVatAmountFields and SetTaxRateKey read from the container.
            FillVatColumn(tableLineItems, tableBooking);
            SetTaxRates(container, tableBooking, profile, externalClientNumber);
            RefreshVatAmountFields(container, tableBooking, profile);
            SetTaxRateKey(container, tableBooking, profile);
        }

        /// <summary>
        /// Flattens the ReceiverOfGoods value row into separate export fields. It returns quietly
        /// after the helper has logged a warning when the field or its value row is missing.
        /// </summary>
        private void SetReceiverOfGoodsDetails(DocumentContainer documentContainer)
        {
            var ioValueRow = GetIValueRowFromDocumentField(documentContainer, InternalNameFieldMapper.ReceiverOfGoods);
            // Fill companyOrName-Fields
            if (ioValueRow == null)
            {
                return;    
            }

            // CompanyData and DescriptionData both receive the same text: the Company column, or
            // else salutation, title, first name and surname joined by spaces.
            SetDocumentFieldByCompanyOrNamePartsColumnValues(documentContainer, ioValueRow, InternalNameFieldMapper.ReceiverOfGoodsCompanyData);
            SetDocumentFieldByCompanyOrNamePartsColumnValues(documentContainer, ioValueRow, InternalNameFieldMapper.ReceiverOfGoodsDescriptionData);

            // Each of these calls copies one column of the value row into the named target field
            // and skips columns that are absent or blank, so a partial address fills only the
            // parts present.
            SetDocumentFieldByValueListRowColumnValue(documentContainer, ioValueRow, InternalNameFieldMapper.ReceiverOfGoodsSalutationData, InternalNameFieldMapper.Salutation);
            SetDocumentFieldByValueListRowColumnValue(documentContainer, ioValueRow, InternalNameFieldMapper.ReceiverOfGoodsTitleData, InternalNameFieldMapper.Title);
            SetDocumentFieldByValueListRowColumnValue(documentContainer, ioValueRow, InternalNameFieldMapper.ReceiverOfGoodsFirstNameData, InternalNameFieldMapper.FirstName);
            SetDocumentFieldByValueListRowColumnValue(documentContainer, ioValueRow, InternalNameFieldMapper.ReceiverOfGoodsSurnameData, InternalNameFieldMapper.Surname);
            SetDocumentFieldByValueListRowColumnValue(documentContainer, ioValueRow, InternalNameFieldMapper.ReceiverOfGoodsStreetData, InternalNameFieldMapper.Street);
            SetDocumentFieldByValueListRowColumnValue(documentContainer, ioValueRow, InternalNameFieldMapper.ReceiverOfGoodsZipData, InternalNameFieldMapper.Zipcode);
            SetDocumentFieldByValueListRowColumnValue(documentContainer, ioValueRow, InternalNameFieldMapper.ReceiverOfGoodsCityData, InternalNameFieldMapper.City);
            SetDocumentFieldByValueListRowColumnValue(documentContainer, ioValueRow, InternalNameFieldMapper.ReceiverOfGoodsCountryData, InternalNameFieldMapper.Country);
        }

        /// <summary>
        /// Same flattening as for the goods receiver, applied to the ReceiverOfInvoice value row
        /// and its own set of target fields.
        /// </summary>
        private void SetReceiverOfInvoiceDetails(DocumentContainer documentContainer)
        {
            var ioValueRow = GetIValueRowFromDocumentField(documentContainer, InternalNameFieldMapper.ReceiverOfInvoice);
            // Fill companyOrName-Fields
            if (ioValueRow == null)
            {
                return;
            }

            SetDocumentFieldByCompanyOrNamePartsColumnValues(documentContainer, ioValueRow, InternalNameFieldMapper.ReceiverOfInvoiceCompanyData);
            SetDocumentFieldByCompanyOrNamePartsColumnValues(documentContainer, ioValueRow, InternalNameFieldMapper.ReceiverOfInvoiceDescriptionData);

            SetDocumentFieldByValueListRowColumnValue(documentContainer, ioValueRow, InternalNameFieldMapper.ReceiverOfInvoiceSalutationData, InternalNameFieldMapper.Salutation);
            SetDocumentFieldByValueListRowColumnValue(documentContainer, ioValueRow, InternalNameFieldMapper.ReceiverOfInvoiceTitleData, InternalNameFieldMapper.Title);
            SetDocumentFieldByValueListRowColumnValue(documentContainer, ioValueRow, InternalNameFieldMapper.ReceiverOfInvoiceFirstNameData, InternalNameFieldMapper.FirstName);
            SetDocumentFieldByValueListRowColumnValue(documentContainer, ioValueRow, InternalNameFieldMapper.ReceiverOfInvoiceSurnameData, InternalNameFieldMapper.Surname);
            SetDocumentFieldByValueListRowColumnValue(documentContainer, ioValueRow, InternalNameFieldMapper.ReceiverOfInvoiceStreetData, InternalNameFieldMapper.Street);
            SetDocumentFieldByValueListRowColumnValue(documentContainer, ioValueRow, InternalNameFieldMapper.ReceiverOfInvoiceZipData, InternalNameFieldMapper.Zipcode);
            SetDocumentFieldByValueListRowColumnValue(documentContainer, ioValueRow, InternalNameFieldMapper.ReceiverOfInvoiceCityData, InternalNameFieldMapper.City);
            SetDocumentFieldByValueListRowColumnValue(documentContainer, ioValueRow, InternalNameFieldMapper.ReceiverOfInvoiceCountryData, InternalNameFieldMapper.Country);
        }

        /// <summary>
        /// Same flattening applied to the SenderOfGoods value row; a missing field or value row
        /// leaves all SenderOfGoods target fields unset.
        /// </summary>
        private void SetSenderOfGoodsDetails(DocumentContainer documentContainer)
        {
            var ioValueRow = GetIValueRowFromDocumentField(documentContainer, InternalNameFieldMapper.SenderOfGoods);
            // Fill companyOrName-Fields
            if (ioValueRow == null)
            {
                return;
            }

            SetDocumentFieldByCompanyOrNamePartsColumnValues(documentContainer, ioValueRow, InternalNameFieldMapper.SenderOfGoodsCompanyData);
            SetDocumentFieldByCompanyOrNamePartsColumnValues(documentContainer, ioValueRow, InternalNameFieldMapper.SenderOfGoodsDescriptionData);

            SetDocumentFieldByValueListRowColumnValue(documentContainer, ioValueRow, InternalNameFieldMapper.SenderOfGoodsSalutationData, InternalNameFieldMapper.Salutation);
            SetDocumentFieldByValueListRowColumnValue(documentContainer, ioValueRow, InternalNameFieldMapper.SenderOfGoodsTitleData, InternalNameFieldMapper.Title);
            SetDocumentFieldByValueListRowColumnValue(documentContainer, ioValueRow, InternalNameFieldMapper.SenderOfGoodsFirstNameData, InternalNameFieldMapper.FirstName);
            SetDocumentFieldByValueListRowColumnValue(documentContainer, ioValueRow, InternalNameFieldMapper.SenderOfGoodsSurnameData, InternalNameFieldMapper.Surname);
            SetDocumentFieldByValueListRowColumnValue(documentContainer, ioValueRow, InternalNameFieldMapper.SenderOfGoodsStreetData, InternalNameFieldMapper.Street);
            SetDocumentFieldByValueListRowColumnValue(documentContainer, ioValueRow, InternalNameFieldMapper.SenderOfGoodsZipData, InternalNameFieldMapper.Zipcode);
            SetDocumentFieldByValueListRowColumnValue(documentContainer, ioValueRow, InternalNameFieldMapper.SenderOfGoodsCityData, InternalNameFieldMapper.City);
            SetDocumentFieldByValueListRowColumnValue(documentContainer, ioValueRow, InternalNameFieldMapper.SenderOfGoodsCountryData, InternalNameFieldMapper.Country);
        }

        /// <summary>
        /// Company fields get only the company-or-name text and the street, zip, city and country
        /// columns. Unlike the goods and invoice parties, no salutation, title or name parts are
        /// copied.
        /// </summary>
        private void SetCompanyDetails(DocumentContainer documentContainer)
        {
            var ioValueRow = GetIValueRowFromDocumentField(documentContainer, InternalNameFieldMapper.CompanyOrganizationvalreZa3);
            // Fill companyOrName-Fields
            if (ioValueRow == null)
            {
                return;
            }

            SetDocumentFieldByCompanyOrNamePartsColumnValues(documentContainer, ioValueRow, InternalNameFieldMapper.CompanyNameData);

            SetDocumentFieldByValueListRowColumnValue(documentContainer, ioValueRow, InternalNameFieldMapper.CompanyStreetData, InternalNameFieldMapper.Street);
            SetDocumentFieldByValueListRowColumnValue(documentContainer, ioValueRow, InternalNameFieldMapper.CompanyZipData, InternalNameFieldMapper.Zipcode);
            SetDocumentFieldByValueListRowColumnValue(documentContainer, ioValueRow, InternalNameFieldMapper.CompanyCityData, InternalNameFieldMapper.City);
            SetDocumentFieldByValueListRowColumnValue(documentContainer, ioValueRow, InternalNameFieldMapper.CompanyCountryData, InternalNameFieldMapper.Country);
        }

        /// <summary>
        /// Flattens the PersonalAccount value row and splits the account into type and number. Any
        /// exception is caught and logged, so a failure here leaves Prepare running.
        /// </summary>
        private void SetPersonalAccountDetails(DocumentContainer documentContainer)
        {
            try
            {
                // Checks field and value row up front, so SetPersonalAccountType below never
                // receives null from this path.
                var personalAccountDocumentField = GetDocumentFieldWithValueRow(documentContainer, InternalNameFieldMapper.PersonalAccount);
                if (personalAccountDocumentField == null)
                {
                    return;
                }
                // The value row is captured before SetPersonalAccountType renames the original
                // field, so the address columns below still come from the original row.
                var ioValueRow = GetIValueRowFromDocumentField(documentContainer, InternalNameFieldMapper.PersonalAccount);

                SetPersonalAccountType(documentContainer, personalAccountDocumentField);

                SetDocumentFieldByCompanyOrNamePartsColumnValues(documentContainer, ioValueRow, InternalNameFieldMapper.PersonalAccountNameData);

                // Number2 is copied only for the personal account and the sender; the other
                // address parties have no Number2 target.
                SetDocumentFieldByValueListRowColumnValue(documentContainer, ioValueRow, InternalNameFieldMapper.PersonalAccountNumber2Data, InternalNameFieldMapper.Number2);

                SetDocumentFieldByValueListRowColumnValue(documentContainer, ioValueRow, InternalNameFieldMapper.PersonalAccountStreetData, InternalNameFieldMapper.Street);
                SetDocumentFieldByValueListRowColumnValue(documentContainer, ioValueRow, InternalNameFieldMapper.PersonalAccountZipData, InternalNameFieldMapper.Zipcode);
                SetDocumentFieldByValueListRowColumnValue(documentContainer, ioValueRow, InternalNameFieldMapper.PersonalAccountCityData, InternalNameFieldMapper.City);
                SetDocumentFieldByValueListRowColumnValue(documentContainer, ioValueRow, InternalNameFieldMapper.PersonalAccountCountryData, InternalNameFieldMapper.Country);
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled) _log.Error(ex);
            }
        }

        /// <summary>
        /// Public and static so other code can reuse it. It returns the value row attached to the
        /// field with the given internal name, or null, logging a warning when the field is missing
        /// or has no value row; the message names the archive id and barcode.
        /// </summary>
        public static IValueRow GetIValueRowFromDocumentField(DocumentContainer documentContainer, string internalFieldName)
        {
            var documentField = documentContainer.GetFieldByInternalName(internalFieldName);
            if (documentField == null)
            {
                if (_log.IsWarnEnabled) _log.WarnFormatOrConsole("No " + internalFieldName + " on document for archiveId '" + documentContainer.ArchiveId + "' / '" + documentContainer.Barcode + "'");

                return null;
            }

            var ioValueRow = documentField.InternalValueRow;
            if (ioValueRow == null)
            {
                if (_log.IsWarnEnabled) _log.WarnFormatOrConsole(internalFieldName + " on document with archiveId '" + documentContainer.ArchiveId + "' / '" + documentContainer.Barcode + "' has no IValueRow.");
                return null;
            }

            return ioValueRow;
        }

        /// <summary>
        /// Same two checks as GetIValueRowFromDocumentField, but it returns the DocumentField
        /// itself, which SetPersonalAccountType needs in order to clone and rename it.
        /// </summary>
        private DocumentField GetDocumentFieldWithValueRow(DocumentContainer documentContainer, string intenalFieldName)
        {
            var documentField = documentContainer.GetFieldByInternalName(intenalFieldName);
            if (documentField == null)
            {
                if (_log.IsWarnEnabled) _log.WarnFormat("No {1} on document with archiveId '{0}'", documentContainer.ArchiveId, intenalFieldName);
                return null;
            }

            if (documentField.InternalValueRow == null)
            {
                if (_log.IsWarnEnabled) _log.WarnFormat("{1} on document with archiveId '{0}' has no IValueRow.", documentContainer.ArchiveId, intenalFieldName);
                return null;
            }

            return documentField;
        }

        /// <summary>
        /// Writes one display name into the target field: the Company column when it holds
        /// non-blank text, otherwise the joined person-name parts. When both are blank, nothing is
        /// written.
        /// </summary>
        private void SetDocumentFieldByCompanyOrNamePartsColumnValues(
            DocumentContainer documentContainer, IValueRow valueRow, string internalFieldName
        )
        {
            var textFilled = false;
            var text = string.Empty;
            // A non-blank Company value takes precedence, and the name parts are read only when it
            // is missing or blank.
            if (valueRow.RowData.TryGetValue(InternalNameFieldMapper.Company, out object valueCompany))
            {
                text = valueCompany?.ToString();
                textFilled = !string.IsNullOrWhiteSpace(text);
            }

            if (!textFilled)
            {
                valueRow.RowData.TryGetValue(InternalNameFieldMapper.Salutation, out object valueSalutation);
                valueRow.RowData.TryGetValue(InternalNameFieldMapper.Title, out object valueTitle);
                valueRow.RowData.TryGetValue(InternalNameFieldMapper.FirstName, out object valueFirstName);
                valueRow.RowData.TryGetValue(InternalNameFieldMapper.Surname, out object valueSurname);
                // string.Join treats null items as empty. For example, salutation "Mr", no title,
                // first name "A" and surname "B" give "Mr  A B" with a double space, while four
                // missing parts give three spaces, which counts as blank.
                text = string.Join(" ", valueSalutation?.ToString(), valueTitle?.ToString(), valueFirstName?.ToString(), valueSurname?.ToString());
                textFilled = !string.IsNullOrWhiteSpace(text);
            }

            if (textFilled)
            {
                // An existing result field is updated through Set; otherwise a new field is
                // created with UnsafeByDatabase validity and trimText false.
                var documentField = documentContainer.GetResultByInternalName(internalFieldName);
                if (documentField == null)
                {
                    FillFieldFromDocumentHelper.CreateAndFill(internalFieldName, text, text, documentContainer, ValidityContainer.UnsafeByDatabase, false);
                }
                else
                {
                    documentField.Set(text);
                }
            }
        }

        /// <summary>
        /// Writes the column value after ChopAtStart(1) into the target field with trimText true; a
        /// missing, null or blank result writes nothing.
        /// </summary>
        private void WriteNumberWithoutPrefixToDocumentFieldByValueListRowColumnValue(
            DocumentContainer documentContainer, IValueRow valueRow, string targetFieldInternalName, string valueRowColumnName
        )
        {
            var textFilled = false;
            var text = string.Empty;
            if (valueRow.RowData.TryGetValue(valueRowColumnName, out object valueObject))
            {
                // When valueObject is null, the ?. short-circuits the whole chain, ChopAtStart
                // isn't called and text stays null, which counts as not filled.
                text = valueObject?.ToString().ChopAtStart(1);
                textFilled = !string.IsNullOrWhiteSpace(text);
            }

            if (textFilled)
            {
                FillFieldFromDocumentHelper.CreateAndFill(targetFieldInternalName,text, text, documentContainer, ValidityContainer.UnsafeByDatabase, trimText: true);
            }

        }
        /// <summary>
        /// Looks up an OrganizationvalreZaAddressType from the column value and writes its Prefix;
        /// an unknown type yields a null prefix and nothing is written.
        /// </summary>
        private void WriteAddressTypePrefixToDocumentFieldByValueListRowColumnValue(
            DocumentContainer documentContainer, IValueRow valueRow, string targetFieldInternalName, string valueRowColumnName
        )
        {
            var textFilled = false;
            var text = string.Empty;
            if (valueRow.RowData.TryGetValue(valueRowColumnName, out object valueObject))
            {
                text = OrganizationvalreZaAddressType.GetAddressType(valueObject?.ToString())?.Prefix;
                textFilled = !string.IsNullOrWhiteSpace(text);
            }

            if (textFilled)
            {
                FillFieldFromDocumentHelper.CreateAndFill(targetFieldInternalName, text, text, documentContainer, ValidityContainer.UnsafeByDatabase, trimText:true);
            }

        }

        /// <summary>
        /// Same prefix lookup as the column-based variant, but for a plain string;
        /// SetSenderDataFields passes the container's SenderNumber here.
        /// </summary>
        private void WriteAddressTypePrefixToDocumentFieldByValue(DocumentContainer documentContainer, string value, string targetFieldInternalName)
        {
            var text = OrganizationvalreZaAddressType.GetAddressType(value)?.Prefix;

            if (string.IsNullOrEmpty(text))
            {
                return;
            }

            FillFieldFromDocumentHelper.CreateAndFill(targetFieldInternalName, text, text, documentContainer, ValidityContainer.UnsafeByDatabase, trimText: true);
        }

        /// <summary>
        /// Public and static, and the workhorse of the address flattening: it copies one value-row
        /// column as both text and value into the target field, marked UnsafeByDatabase with
        /// trimText false, and does nothing for an absent, null or blank column.
        /// </summary>
        public static void SetDocumentFieldByValueListRowColumnValue(
            DocumentContainer documentContainer, IValueRow valueRow, string targetFieldInternalName, string valueRowColumnName
        )
        {
            bool inputFilled = false;
            string text = string.Empty;
            bool trimText = false;
            if (valueRow.RowData.TryGetValue(valueRowColumnName, out object valueObject))
            {
                text = valueObject?.ToString();
                inputFilled = !string.IsNullOrWhiteSpace(text);
            }

            if(!inputFilled)
            {
                return;
            }

            // The returned field is then compared with the collection entry that carries the same
            // internal field name, and is added under its internal field name when that entry has
            // no internal value but the new field does.
            var doumentField = FillFieldFromDocumentHelper.CreateAndFill(targetFieldInternalName, text, text, documentContainer, ValidityContainer.UnsafeByDatabase, trimText);
                if(documentContainer.FieldCollection.FirstOrDefault(x => x.Value.InternalFieldName == doumentField.InternalFieldName).Value.InternalValue == null)
            {
                if(doumentField.InternalValue != null)
                {
                    documentContainer.FieldCollection.Add(doumentField.InternalFieldName, doumentField);
                }                
            }
        }

        /// <summary>
        /// Splits the personal account into a Backup copy of the original field, a replacement
        /// under the original name holding the shortened key, and a PersonalAccountType field. It
        /// is only called from SetPersonalAccountDetails, after the value row has been checked.
        /// </summary>
        private void SetPersonalAccountType(DocumentContainer documentContainer, DocumentField personalAccountDocumentField)
        {
            if (personalAccountDocumentField == null)
            {
                throw new ArgumentNullException(nameof(personalAccountDocumentField));
            }

            // The clone is taken before the rename, so it keeps the original FieldName and
            // InternalFieldName.
            DocumentField documentFieldClone = (DocumentField)personalAccountDocumentField.Clone();

            // Both names get the suffix, so lookups by the original internal name no longer find
            // this field.
            personalAccountDocumentField.FieldName += "Backup";
            personalAccountDocumentField.InternalFieldName += "Backup";

            // FieldCollection is keyed by FieldName. For a field named F, the original is now
            // stored under "FBackup", and the next line overwrites the entry under "F" with the
            // clone.
            documentContainer.FieldCollection[personalAccountDocumentField.FieldName] = personalAccountDocumentField;
            documentContainer.FieldCollection[documentFieldClone.FieldName] = documentFieldClone;

            // Only the out value is used; the boolean result of TryGetFirstCharAsString isn't
            // checked, and valCharString feeds PersonalAccountType below.
            documentFieldClone.InternalValueRow.Key.TryGetFirstCharAsString(out var valCharString);

            // The clone's value becomes the key passed through ChopAtStart(1), while the Backup
            // field keeps the full value row.
            documentFieldClone.Set(documentFieldClone.InternalValueRow.Key.ChopAtStart(1));

            // An existing PersonalAccountType result is overwritten. Otherwise the field is
            // created with a cloned ValidityContainer of the account, so the two fields don't
            // share the same validity instance.
            var patField = documentContainer.GetResultByInternalName(InternalNameFieldMapper.PersonalAccountType);

            if (patField == null)
            {
                var validity = (ValidityContainer)documentFieldClone.Validity.Clone();
                FillFieldFromDocumentHelper.CreateAndFill(InternalNameFieldMapper.PersonalAccountType, valCharString, valCharString, documentContainer, validity, false);
            }
            else
            {
                patField.Set(valCharString);
            }
        }

        /// <summary>
        /// For each cell whose internal name contains "Status", it makes sure a matching "Text"
        /// column and cell exist on the row and fills that cell with the status cell's validity
        /// message. Errors are logged per cell and for the whole row.
        /// </summary>
        private void FillTextFromValidityStatus(LineItemDataRow tableLineItem)
        {
            try
            {
                List<string> internalNames = InternalNameFieldMapper.GetAllInternalNames();

                // A snapshot of the cells is taken because the loop adds new text cells to
                // LinkedDataCells, and enumerating the live collection while adding to it would
                // throw.
                List<LineItemDataCell> cells = tableLineItem.LinkedDataCells.ToList();

                foreach (var cell in cells)
                {
                    if (string.IsNullOrWhiteSpace(cell.InternalNameOfField))
                    {
                        continue;
                    }

                    try
                    {
                        // Replace swaps every occurrence. For example, "OrderCheckStatus" becomes
                        // "OrderCheckText", while a name without "Status" comes back unchanged and
                        // is skipped by the next check.
                        string textFieldInternalName = cell.InternalNameOfField.Replace("Status", "Text");
                        // Nur weitermachen falls das Feld Status enthielt (sonst haben wir die Abfrage unnötig ausgeführt)
                        if (textFieldInternalName == cell.InternalNameOfField)
                        {
                            continue;
                        }

                        // The derived name must be among the internal names known to
                        // InternalNameFieldMapper and must also resolve through the field service;
                        // otherwise the status has no text counterpart.
                        var containsInternalName = internalNames.Contains(textFieldInternalName);
                        if (!containsInternalName)
                        {
                            // CT-Feld für Text des LineItem-Validity-Status nicht zugeordnet/unbekannt in der Anwendung
                            continue;
                        }

                        // Feld an LineItem zuordnen

                        var backBuildField = _fieldService.GetFieldByInternalName(textFieldInternalName);
                        // Without a field definition there is no Id or Name for a new column or
                        // cell, so this status cell is skipped.
                        if (backBuildField == null)
                        {
                            continue;
                        }


                        // An existing text column is reused. A new one gets the field's internal
                        // name, Id and Name, so later lookups by either internal name or column
                        // name find it.
                        var textColumn = tableLineItem.DataTable.GetColumnByInternalName(textFieldInternalName);
                        if (textColumn == null)
                        {
                            textColumn = new LineItemDataColumn()
                            {
                                InternalNameOfField = textFieldInternalName,
                                FieldId = backBuildField.Id,
                                ColumnName = backBuildField.Name
                            };
                            tableLineItem.DataTable.Columns.Add(textColumn);
                        }

                        var textCell = tableLineItem.LinkedDataCells.FirstOrDefault(x => x.InternalNameOfField == textFieldInternalName);
                        if (textCell == null)
                        {
                            // A new text cell is recorded with RecognitionSource.ValidityMessage
                            // and attached to the text column before it is added to the row.
                            textCell = new LineItemDataCell(new RecognitionResult(RecognitionSource.ValidityMessage, backBuildField.Id, backBuildField.Name, backBuildField.InternalName));
                            textCell.ParentColumn = textColumn;
                            tableLineItem.LinkedDataCells.Add(textCell);
                        }

                        // Status-Werte an Text-Felder zuweisen

                        if (string.IsNullOrWhiteSpace(textCell.Text) && !string.IsNullOrWhiteSpace(cell.Validity.Message))
                        {
                            // A text that is already present is kept. Only a blank text cell with
                            // a non-blank message receives a copy of the status cell's validity,
                            // so the two cells don't share one validity object, together with the
                            // message as its value.
                            textCell.Validity = cell.Validity.Copy();
                            textCell.Set(cell.Validity.Message);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure on one cell is logged and the loop moves on to the remaining
                        // cells of the row.
                        _log.Error(ex);
                    }
                }
            }
            catch (Exception ex) { _log.Error(ex); }

        }

        /// <summary>
        /// Returns the client's ExternalNumber, or an empty string when the header ClientId isn't
        /// positive or the client isn't found. It resolves IClientService from the kernel on each
        /// call and doesn't catch lookup errors.
        /// </summary>
        protected string GetClientExternalNumber(DocumentContainer documentContainer)
        {
            string ExternalNumber = "";

            if (documentContainer.Header.ClientId > 0)
            {
                var service = Kernel.Instance.Get<IClientService>();
                var client = service.Get(documentContainer.Header.ClientId);
                if (client != null) ExternalNumber = client.ExternalNumber;
            }

            return ExternalNumber;
        }

        /// <summary>
        /// Derives boolean OK fields from the delivery, order and job number check statuses on the
        /// header and on every table. Each pair is handled by SetOkFieldByCheckStatus, which logs
        /// its own errors.
        /// </summary>
        private void SetOldOkStatesForERP(DocumentContainer documentContainer, Profile profile)
        {
            try
            {
                SetOkFieldByCheckStatus(documentContainer, InternalNameFieldMapper.DeliveryCheckStatus, InternalNameFieldMapper.DeliveryNoteNumberOK);
                SetOkFieldByCheckStatus(documentContainer, InternalNameFieldMapper.OrderCheckStatus, InternalNameFieldMapper.OrderNoOK);
                SetOkFieldByCheckStatus(documentContainer, InternalNameFieldMapper.JobNumberCheckStatus, InternalNameFieldMapper.JobNumberOK);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Needs field definitions for both the status and the OK field. For each table holding
        /// both columns, every row with a status cell gets an OK cell set from
        /// InternalNameCheckStatusMapper.IsOK, and the header OK field is set the same way when a
        /// header status exists.
        /// </summary>
        private void SetOkFieldByCheckStatus(DocumentContainer documentContainer, string internalNameForStatusField, string internalNameForOkField)
        {
            try
            {
                var statusField = _fieldService?.GetFieldByInternalName(internalNameForStatusField);
                var okField = _fieldService?.GetFieldByInternalName(internalNameForOkField);
                if (okField != null && statusField!=null)
                {
                    foreach (var tableLineItem in documentContainer.LineItemData.Values)
                    {
                        // Tables lacking either column are skipped, so the booking or line-item
                        // table is only touched when it carries both the status and the OK column.
                        var statusColumn = tableLineItem.GetColumn(statusField);
                        if (statusColumn == null) continue;

                        var okColumn = tableLineItem.GetColumn(okField);
                        if (okColumn == null) continue;

                        foreach (LineItemDataRow tableRow in tableLineItem.Rows)
                        {
                            var statusCell = tableRow.GetCellByColumn(statusColumn);
                            if (statusCell != null)
                            {
                                // The OK cell is obtained through GetOrCreateCell, so rows that
                                // had no OK cell yet get one whenever a status cell is present.
                                var okCell = tableRow.GetOrCreateCell(okColumn);
                                var isOk = InternalNameCheckStatusMapper.IsOK(statusCell.InternalValue as IValueRow);
                                okCell.Set(isOk);
                            }
                        }
                    }

                    var statusFieldOnHead = documentContainer.GetResultByInternalName(internalNameForStatusField);
                    if(statusFieldOnHead != null)
                    {
                        var targetField = documentContainer.GetOrCreateDocumentField(okField);
                        // The status value is passed as IValueRow; a status stored as anything
                        // else reaches IsOK as null.
                        var isOk = InternalNameCheckStatusMapper.IsOK(statusFieldOnHead.InternalValue as IValueRow);
                        targetField.Set(isOk);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Fills an empty header tax rate from the first configured rate that also occurs in the
        /// accounting table's net amounts per rate. The header amount is compared with the table
        /// sum only to log a warning, and the amount itself is never changed.
        /// </summary>
        private void CheckOrFillAmountAndTaxRate(DocumentContainer container, Dictionary<decimal?, decimal?> netAmountPerTaxRateFromTable, string netAmountInternalFieldName, string taxRateInternalFieldName, params decimal?[] taxRates)
        {
            try
            {
                var docFieldAmount = container.GetOrCreateDocumentField(netAmountInternalFieldName);

                var docFieldRate = container.GetOrCreateDocumentField(taxRateInternalFieldName);

                // A rate field whose text is blank, "0", "0.00" or "0,00", or whose value isn't a
                // non-zero decimal, counts as empty. Only then is the rate filled or cleared; an
                // existing rate is left as it is.
                if (IsAmountNullOrEmpty(docFieldRate))
                {
                    if (!IsAmountNullOrEmpty(docFieldAmount))
                    {
                        // Rates are tried in parameter order, so the standard rate wins over its
                        // alternative when both occur in the table.
                        foreach (var taxRate in taxRates)
                        {
                            if (docFieldRate.IsEmpty)
                            {
                                // For example, rates (19, 16) against table keys {7: 50, 16: 200}
                                // skip 19, set the rate to 16 and compare the header Net with 200.
                                // A null rate is skipped, since HasValue is checked first.
                                if (taxRate.HasValue && netAmountPerTaxRateFromTable.ContainsKey(taxRate))
                                {
                                    docFieldRate.Set(taxRate);

                                    var amountFromTable = netAmountPerTaxRateFromTable[taxRate];
                                    var amountFromHead = docFieldAmount.DecimalValue();

                                    // A difference between header and table amount only produces a
                                    // warning; the rate is still set and the loop stops at the
                                    // first match.
                                    if (amountFromHead != amountFromTable)
                                    {
                                        _log.Warn($"{netAmountInternalFieldName}-Betrag ggf. nicht OK? Head:{amountFromHead} vs Table:{amountFromTable}");
                                    }
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        docFieldRate.Set(null); // Ausschalten falls wir keine Ursprünglichen Header-Werte hatten, aber es von der Tabelle gefüllt wurde 
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Treats a missing field, a blank or zero-looking text, or a value that isn't a non-zero
        /// decimal as empty. For example, text "12,50" with a string internal value still counts as
        /// empty because the decimal cast yields null.
        /// </summary>
        private static bool IsAmountNullOrEmpty(DocumentField documentField)
        {
            if (documentField == null)
                return true;

            var text = documentField.Text;
            if (string.IsNullOrWhiteSpace(text) || text == "0" || text == "0.00" || text == "0,00")
            {
                return true;
            }

            var value = documentField.InternalValue as decimal?;
            if (value == null || value == 0m)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same result as GetClientExternalNumber but through the injected client service, and any
        /// lookup error is logged and turned into an empty string.
        /// </summary>
        private string GetExternalClientNumber(DocumentContainer container)
        {
            var ExternalClientNumber = string.Empty;

            try
            {
                if (container.Header.ClientId > 0)
                {
                    var client = _clientService.Get(container.Header.ClientId);
                    if (client != null) ExternalClientNumber = client.ExternalNumber;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
            return ExternalClientNumber;
        }

        /// <summary>
        /// Public, so it can also be called outside Prepare. Each name is written independently
        /// with SafeByImport validity, and a blank image name still lets OriginalFileName be
        /// written from the container.
        /// </summary>
        public void SetFileName(DocumentContainer container, string imageFileName)
        {
            if (!string.IsNullOrWhiteSpace(imageFileName))
            {
                FillFieldFromDocumentHelper.CreateAndFill(InternalNameFieldMapper.FileName, imageFileName, imageFileName, container, ValidityContainer.SafeByImport, false);
            }
            if (!string.IsNullOrWhiteSpace(container.OriginalDocumentFileName))
            {
                FillFieldFromDocumentHelper.CreateAndFill(InternalNameFieldMapper.OriginalFileName, container.OriginalDocumentFileName, container.OriginalDocumentFileName, container, ValidityContainer.SafeByImport, false);
            }
        }

        /// <summary>
        /// Writes one value to the header field of each given internal name and adds a matching
        /// cell to every row of every table that has a column named after the field. Names with no
        /// field definition are skipped without a log entry.
        /// </summary>
        private void SetValue(DocumentContainer container, object value, params string[] internalNames)
        {
            foreach (var internalName in internalNames)
            {
                var field = _fieldService.GetFieldByInternalName(internalName);
                if (field == null)
                {
                    continue;
                }
                var documentField = container.GetOrCreateDocumentField(field);
                documentField.Set(value);
                foreach (var tableLineItem in container.LineItemData.Values)
                {
                    foreach (var row in tableLineItem.Rows)
                    {
                        // The column is looked up by the field's Name, not its internal name.
                        // AddDataCell receives the value's string form as text, with an empty
                        // string for null, and the raw value as the internal value.
                        if (row.DataTable.Columns[field.Name] != null)
                        {
                            row.AddDataCell(field.Name, value?.ToString() ?? "", value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes ExternalClientNumber2 even when it is empty, with a null validity and no
        /// trimming; lookup errors are logged and the field is then left unset.
        /// </summary>
        private void SetClientDetails(DocumentContainer container)
        {
            try
            {
                var externalNumber2 = GetExternalNumber2ForClient(container);
                FillFieldFromDocumentHelper.CreateAndFill(InternalNameFieldMapper.ExternalClientNumber2, externalNumber2, externalNumber2, container, null, trimText: false);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Maps FormalCheckStatus to the boolean strings "True" or "False" in UStG14 and copies
        /// FormalCheckText into UStG14_Text. The status field's validity is carried over, and
        /// nothing is written when FormalCheckStatus is absent.
        /// </summary>
        private void SetUstg14FieldValues(DocumentContainer container)
        {
            try
            {
                var formalCheckStatusDocField = container.GetFieldByInternalName(InternalNameFieldMapper.FormalCheckStatus);

                if (formalCheckStatusDocField != null)
                {
                    // FormalCheckStatus Value Row als Wert oder als Text mit InternalName "FORMALCHECK_OK" oder "FORMALCHECK_NOT_OK"
                    if (formalCheckStatusDocField.InternalValue is IValueRow formalCheckStatusValueRow)
                    {
                        // A value-row key matching FORMALCHECK_OK in any letter case gives "True",
                        // and any other key gives "False".
                        string checkStatus = (formalCheckStatusValueRow?.Key.Equals(FormalCheckStatus.FORMALCHECK_OK,
                                                  StringComparison.OrdinalIgnoreCase) ?? false)
                            ? bool.TrueString
                            : bool.FalseString;

                        FillFieldFromDocumentHelper.CreateAndFill(InternalNameFieldMapper.UStG14, checkStatus,
                            checkStatus, container,
                            formalCheckStatusDocField.Validity, false);
                    }
                    else
                    {
                        _log.Warn($"{formalCheckStatusDocField.InternalValue} for {formalCheckStatusDocField.InternalNameOfField} is no ValueRow");

                        // The text fallback compares ordinally and case-sensitively. Exactly
                        // FORMALCHECK_OK gives "True", exactly FORMALCHECK_NOK gives "False", and
                        // anything else, including null rendered as empty, gives "False" with a
                        // warning.
                        var textValue = formalCheckStatusDocField.InternalValue?.ToString() ?? "";
                        string checkStatus;
                        if (textValue == FormalCheckStatus.FORMALCHECK_OK)
                        {
                            checkStatus = bool.TrueString;
                        }
                        else if (textValue == FormalCheckStatus.FORMALCHECK_NOK)
                        {
                            checkStatus = bool.FalseString;
                        }
                        else
                        {
                            _log.Warn($"TextValue {textValue} for {formalCheckStatusDocField.InternalNameOfField} is not supported");
                            checkStatus = bool.FalseString;
                        }

                        FillFieldFromDocumentHelper.CreateAndFill(InternalNameFieldMapper.UStG14, checkStatus, checkStatus, container,
                            formalCheckStatusDocField.Validity, false);

                    }

                    // UStG14_Text copies text, internal value and validity from FormalCheckText,
                    // but only while the status field exists, since this sits inside that check.
                    var ustG14_Text = container.GetFieldByInternalName(InternalNameFieldMapper.FormalCheckText);
                    if (ustG14_Text != null)
                    {
                        FillFieldFromDocumentHelper.CreateAndFill(InternalNameFieldMapper.UStG14_Text, ustG14_Text.Text, ustG14_Text.InternalValue, container, ustG14_Text.Validity, false);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Unlike the external-number lookups, this doesn't require a positive ClientId. A null
        /// service or an unknown client yields an empty string.
        /// </summary>
        private string GetExternalNumber2ForClient(DocumentContainer container)
        {
            var clientId = container.Header.ClientId;
            var client = _clientService?.Get(clientId);

            var externalNumber2 = client != null ? client.ExternalNumber2 : string.Empty;
            return externalNumber2;
        }

        /// <summary>
        /// Chooses the sender's value row by input type: PersonalAccount for Person and CreditCard,
        /// CompanyOrganizationvalreZa3 for Company, and nothing for other types. It then copies
        /// company, address and Number2 into the sender fields and derives SenderType from
        /// SenderNumber.
        /// </summary>
        private void SetSenderDataFields(DocumentContainer documentContainer)
        {
            try
            {
                var documentInputType = documentContainer.GetDocumentInputType();
                IValueRow ioValueRow = null;

                if (documentInputType == DocumentInputType.Person || documentInputType == DocumentInputType.CreditCard)
                {
                    ioValueRow = GetIValueRowFromDocumentField(documentContainer, InternalNameFieldMapper.PersonalAccount);
                }
                else if (documentInputType == DocumentInputType.Company)
                {
                    ioValueRow = GetIValueRowFromDocumentField(documentContainer, InternalNameFieldMapper.CompanyOrganizationvalreZa3);
                }
                if (ioValueRow == null)
                {
                    return;
                }
                // A blank SenderNumber is only logged. The address fields are still written, and
                // the SenderType step then receives the blank number.
                if (string.IsNullOrWhiteSpace(documentContainer.SenderNumber))
                    _log.ErrorFormatOrConsole("SenderNumber not set for " + documentContainer.Barcode);

                SetDocumentFieldByValueListRowColumnValue(documentContainer, ioValueRow,
                    InternalNameFieldMapper.SenderCompanyData, InternalNameFieldMapper.Company);

                SetDocumentFieldByValueListRowColumnValue(documentContainer, ioValueRow,
                    InternalNameFieldMapper.SenderStreetData, InternalNameFieldMapper.Street);

                SetDocumentFieldByValueListRowColumnValue(documentContainer, ioValueRow,
                    InternalNameFieldMapper.SenderZipData, InternalNameFieldMapper.Zipcode);

                SetDocumentFieldByValueListRowColumnValue(documentContainer, ioValueRow,
                    InternalNameFieldMapper.SenderCityData, InternalNameFieldMapper.City);

                SetDocumentFieldByValueListRowColumnValue(documentContainer, ioValueRow,
                    InternalNameFieldMapper.SenderCountryData, InternalNameFieldMapper.Country);

                SetDocumentFieldByValueListRowColumnValue(documentContainer, ioValueRow,
                    InternalNameFieldMapper.SenderNumber2, InternalNameFieldMapper.Number2);

                WriteAddressTypePrefixToDocumentFieldByValue(documentContainer, documentContainer.SenderNumber, InternalNameFieldMapper.SenderType);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Copies the ReceiverOrganizationvalreZa3 value row into the receiver address fields. It
        /// returns after the helper's warning when the field or its value row is missing, and logs
        /// any exception.
        /// </summary>
        private void SetReceiverFields(DocumentContainer documentContainer)
        {
            try
            {
                var ioValueRow = GetIValueRowFromDocumentField(documentContainer, InternalNameFieldMapper.ReceiverOrganizationvalreZa3);
                if (ioValueRow == null)
                {
                    return;
                }

                SetDocumentFieldByValueListRowColumnValue(documentContainer, ioValueRow, InternalNameFieldMapper.ReceiverCompanyData, InternalNameFieldMapper.Company);
                SetDocumentFieldByValueListRowColumnValue(documentContainer, ioValueRow, InternalNameFieldMapper.ReceiverStreetData, InternalNameFieldMapper.Street);
                SetDocumentFieldByValueListRowColumnValue(documentContainer, ioValueRow, InternalNameFieldMapper.ReceiverZipData, InternalNameFieldMapper.Zipcode);
                SetDocumentFieldByValueListRowColumnValue(documentContainer, ioValueRow, InternalNameFieldMapper.ReceiverCityData, InternalNameFieldMapper.City);
                SetDocumentFieldByValueListRowColumnValue(documentContainer, ioValueRow, InternalNameFieldMapper.ReceiverCountryData, InternalNameFieldMapper.Country);
                // The ReceiverOrganizationalUnit3 column feeds two fields: DebitorNumber gets the
                // value after ChopAtStart(1), and ReceiverType gets the address type prefix of the
                // same value.
                WriteNumberWithoutPrefixToDocumentFieldByValueListRowColumnValue(documentContainer, ioValueRow, InternalNameFieldMapper.DebitorNumber, InternalNameFieldMapper.ReceiverOrganizationalUnit3);
                WriteAddressTypePrefixToDocumentFieldByValueListRowColumnValue(documentContainer, ioValueRow, InternalNameFieldMapper.ReceiverType, InternalNameFieldMapper.ReceiverOrganizationalUnit3);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Recomputes VAT1 to VAT3 from the accounting table's PostingVat per header tax rate,
        /// aligns their sign with the other header amounts, clears zero VAT fields and may add a
        /// VAT3 of 0.00. Without an accounting table it returns at once; other errors are logged.
        /// </summary>
        private void RefreshVatAmountFields(DocumentContainer container, LineItemDataTable tableBooking, Profile profile)
        {
            if (tableBooking == null) return;

            try
            {
                var GrossDocumentField = container.GetOrCreateDocumentFieldByInternalFieldName(InternalNameFieldMapper.Gross);
                var NetTotalDocumentField = container.GetOrCreateDocumentFieldByInternalFieldName(InternalNameFieldMapper.NetTotal);

                var taxRateColumn = tableBooking.GetColumnByInternalNameOrName(InternalNameFieldMapper.TaxRate);
                var postingVatColumn = tableBooking.GetColumnByInternalNameOrName(InternalNameFieldMapper.PostingVat);

                var Net1DocumentField = container.GetOrCreateDocumentFieldByInternalFieldName(InternalNameFieldMapper.Net);
                var Net2DocumentField = container.GetOrCreateDocumentFieldByInternalFieldName(InternalNameFieldMapper.Net2);
                var Net3DocumentField = container.GetOrCreateDocumentFieldByInternalFieldName(InternalNameFieldMapper.Net3);

                var Vat1DocumentField = container.GetOrCreateDocumentFieldByInternalFieldName(InternalNameFieldMapper.VAT);
                var Vat2DocumentField = container.GetOrCreateDocumentFieldByInternalFieldName(InternalNameFieldMapper.VAT2);
                var Vat3DocumentField = container.GetOrCreateDocumentFieldByInternalFieldName(InternalNameFieldMapper.VAT3);

                var VatTotalDocumentField = container.GetOrCreateDocumentFieldByInternalFieldName(InternalNameFieldMapper.VatTotal);


                // The sign checks only look at fields holding a decimal. With no such values, or
                // only zeros, All() is true for both checks, and neither sign is then forced.
                var allValuesArePositve = GetDecimalValues(container,
                    InternalNameFieldMapper.Net,
                    InternalNameFieldMapper.Net2,
                    InternalNameFieldMapper.Net3,
                    InternalNameFieldMapper.NetTotal,
                    InternalNameFieldMapper.VAT,
                    InternalNameFieldMapper.VAT2,
                    InternalNameFieldMapper.VatTotal
                    ).All(x => x >= decimal.Zero);
                var allValuesAreNegative = GetDecimalValues(container,
                    InternalNameFieldMapper.Net,
                    InternalNameFieldMapper.Net2,
                    InternalNameFieldMapper.Net3,
                    InternalNameFieldMapper.NetTotal,
                    InternalNameFieldMapper.VAT,
                    InternalNameFieldMapper.VAT2,
                    InternalNameFieldMapper.VatTotal
                    ).All(x => x <= decimal.Zero);
                // Both flags are true only when there are no decimal values or all of them are
                // zero. Without this reset, ToPositive and then ToNegative would both run on each
                // sum, and the later one would decide the sign.
                if (allValuesArePositve && allValuesAreNegative)
                {
                    allValuesArePositve = false;
                    allValuesAreNegative = false;
                }


                // The recomputation needs both the TaxRate and the PostingVat column. Without
                // either, only the zero-clearing and VAT3 handling below run.
                if (postingVatColumn != null && taxRateColumn != null)
                {
                    // This overload takes the header ClientId, while SetTaxRates calls the
                    // overload that takes the external client number string.
                    var taxRateContainer = _taxRateService.GetTaxRateContainer(profile, container.Header.ClientId);

                    if (Vat1DocumentField != null)
                    {
                        // A header TaxRate1 that isn't a decimal falls back to the container's
                        // configured TaxRate1. A null fallback makes GetPostingVatForTaxRate
                        // return null, and VAT1 is then left unchanged.
                        var taxRate1 = container.GetResultInternalValue(InternalNameFieldMapper.TaxRate1) as decimal?;
                        if (!taxRate1.HasValue) taxRate1 = taxRateContainer.TaxRate1;

                        // For example, with Net 100, VAT 19 and NetTotal 100 all positive and rows
                        // at rate 19 summing to -19.00 because of credit-side signs, ToPositive is
                        // applied to -19.00 before it is compared with VAT1.
                        var vatSum = GetPostingVatForTaxRate(tableBooking, taxRateColumn, taxRate1, postingVatColumn);
                        if(vatSum.HasValue)
                        {
                            if(allValuesArePositve)
                            {
                                vatSum = vatSum.ToPositive();
                            }
                            if(allValuesAreNegative)
                            {
                                vatSum = vatSum.ToNegative();
                            }

                            // VAT1 is only written, and the change logged, when its current
                            // decimal value differs from the computed sum; a non-decimal current
                            // value always counts as different.
                            if(Vat1DocumentField.InternalValue as decimal? != vatSum)
                            {
                                _log.InfoFormat("Set {0} to Vat1", vatSum);
                                Vat1DocumentField.Set(vatSum);
                            }
                        }
                    }
                    if (Vat2DocumentField != null)
                    {
                        var taxRate2 = container.GetResultInternalValue(InternalNameFieldMapper.TaxRate2) as decimal?;
                        if (!taxRate2.HasValue) taxRate2 = taxRateContainer.TaxRate2;

                        var vatSum = GetPostingVatForTaxRate(tableBooking, taxRateColumn, taxRate2, postingVatColumn);

                        if (vatSum.HasValue)
                        {
                            if (allValuesArePositve)
                            {
                                vatSum = vatSum.ToPositive();
                            }
                            if (allValuesAreNegative)
                            {
                                vatSum = vatSum.ToNegative();
                            }

                            if (Vat2DocumentField.InternalValue as decimal? != vatSum)
                            {
                                _log.InfoFormat("Set {0} to Vat2", vatSum);
                                Vat2DocumentField.Set(vatSum);
                            }
                        }
                    }

                    if (Vat3DocumentField != null)
                    {
                        var taxRate3 = container.GetResultInternalValue(InternalNameFieldMapper.TaxRate3) as decimal?;
                        if (!taxRate3.HasValue) taxRate3 = taxRateContainer.TaxRate3;

                        var vatSum = GetPostingVatForTaxRate(tableBooking, taxRateColumn, taxRate3, postingVatColumn);

                        if (vatSum.HasValue)
                        {
                            if (allValuesArePositve)
                            {
                                vatSum = vatSum.ToPositive();
                            }
                            if (allValuesAreNegative)
                            {
                                vatSum = vatSum.ToNegative();
                            }

                            if (Vat3DocumentField.InternalValue as decimal? != vatSum)
                            {
                                _log.InfoFormat("Set {0} to Vat3", vatSum);
                                Vat3DocumentField.Set(vatSum);
                            }
                        }
                    }
                }

                // VAT1 and VAT2 fields whose value is decimal zero are emptied, whether or not the
                // sums above set them.
                SetToNullIfValueIsZero(Vat1DocumentField);
                SetToNullIfValueIsZero(Vat2DocumentField);

                if (Vat3DocumentField != null)
                {
                    // Equals on two boxed decimals compares the amounts, so equal gross and net
                    // totals keep VAT3 here.
                    if (GrossDocumentField == null || NetTotalDocumentField == null || !Equals(GrossDocumentField.InternalValue, NetTotalDocumentField.InternalValue))
                    {
                        // VAT3 is emptied only when gross and net total differ, or either is
                        // missing, and Net3 is missing, blank or zero; otherwise its value stays,
                        // zero included.
                        if (IsAmountNullOrZero(container, InternalNameFieldMapper.Net3))
                        {
                            SetToNullIfValueIsZero(Vat3DocumentField);
                        }
                    }
                }
                else
                {
                    // When no VAT3 field is available but gross equals the net total or Net3, by
                    // internal value or by text, VAT3 is created and set to 0.00. For example,
                    // gross 100.00 with net total 100.00 yields an explicit VAT3 of 0.00.
                    var net3ResultField = container.GetResultByInternalName(InternalNameFieldMapper.Net3);
                    if (ValuesAreEqual(GrossDocumentField, NetTotalDocumentField) || ValuesAreEqual(GrossDocumentField, net3ResultField))
                    {
                        var vat3Field = _fieldService.GetFieldByInternalName(InternalNameFieldMapper.VAT3);
                        Vat3DocumentField = vat3Field != null
                            ? container.GetOrCreateDocumentField(vat3Field)
                            : container.GetOrCreateDocumentField(InternalNameFieldMapper.VAT3);
                        if (Vat3DocumentField != null)
                        {
                            Vat3DocumentField.Set(0.00m);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

        }

        /// <summary>
        /// Collects only the fields that yield a decimal value, skipping fields returned as null or
        /// without one, so an empty result makes both All() checks in the caller true.
        /// </summary>
        private IEnumerable<decimal> GetDecimalValues(DocumentContainer container, params string[] internalNames)
        {
            List<decimal> list = new List<decimal>();
            foreach (var n in internalNames)
            {
                var df = container.GetOrCreateDocumentFieldByInternalFieldName(n);
                var decimalValue = df?.DecimalValue();
                if (decimalValue != null) list.Add(decimalValue.Value);
            }

            return list;
        }

        /// <summary>
        /// Two missing fields count as equal. Otherwise the fields are equal when their internal
        /// values are Equal, or failing that when their texts are Equal, so "100" and a decimal 100
        /// with text "100" match.
        /// </summary>
        private static bool ValuesAreEqual(DocumentField a, DocumentField b)
        {
            if (a == null && b == null) return true;
            if (a == null || b == null) return false;
            var retVal = Equals(a.InternalValue, b.InternalValue);
            if (!retVal) retVal = Equals(a.Text, b.Text);
            return retVal;
        }

        /// <summary>
        /// Only a decimal value equal to zero triggers the reset. Text or other value types are
        /// left alone, so a field whose text is "0" but whose value isn't a decimal stays as it is.
        /// </summary>
        private static void SetToNullIfValueIsZero(DocumentField documentField)
        {
            if (documentField != null)
            {
                var isSet = false;
                var value = documentField.InternalValue as decimal?;
                if (value.HasValue)
                {
                    if (value.Value == 0.0m)
                    {
                        isSet = true;
                    }
                }

                if (isSet)
                {
                    documentField.Set("", null);
                }
            }
        }

        /// <summary>
        /// Sums PostingVat over accounting rows whose TaxRate cell equals the given rate,
        /// subtracting credit-side rows. It returns null, not zero, when the rate is null or no
        /// matching row has a decimal VAT, so callers can tell "no rows" from "sums to zero".
        /// </summary>
        private decimal? GetPostingVatForTaxRate(LineItemDataTable tableBooking, LineItemDataColumn taxRateColumn, decimal? taxRateToCheck, LineItemDataColumn postingVatColumn)
        {
            if (!taxRateToCheck.HasValue) return null;

            decimal? vatSum = null;
            foreach (var row in tableBooking.Rows)
            {
                // Rows whose DataTable reference isn't this table are re-pointed to it, so cell
                // access by column name on the row runs against the table being iterated; with a
                // debugger attached it also breaks there.
                if (!ReferenceEquals(row.DataTable, tableBooking))
                {
                    row.DataTable = tableBooking;
                    if (Debugger.IsAttached) DebugTools.BreakIfDebuggerIsAttached();
                    _log.DebugFormat("Set Row {0} to Table {1}", row, tableBooking);
                }
                var taxRateCell = row.GetOrCreateCell(taxRateColumn.ColumnName);
                // Decimal equality compares values, so a cell holding 19.00 matches a rate of 19.
                if ((decimal?)taxRateCell.InternalValue == taxRateToCheck)
                {
                    var postingCell = row.GetOrCreateCell(postingVatColumn.ColumnName);
                    if (postingCell.InternalValue is decimal postingVatValue)
                    {
                        // The sum starts at zero only when the first matching row has a decimal
                        // VAT, which keeps the null result for tables without usable rows.
                        if (!vatSum.HasValue) vatSum = 0.0m;

                        var isCreditSideContra = false;
                        var cellDC = row.GetCellByInternalName(InternalNameFieldMapper.DebitAndCreditSign);
                        if (cellDC != null)
                        {
                            if (cellDC.InternalValue is IValueRow ivr && ivr.Key == "S")    //DebitAndCredit: S=Soll, H=Haben => Credit-Seite bekommt ein zu negierendes/gegenteilige Vorzeichen
                                isCreditSideContra = true;
                        }

                        if (isCreditSideContra)
                            vatSum -= postingVatValue; // addiere den Wert nicht, sondern subtrahiere
                        else
                            vatSum += postingVatValue;
                    }
                }
            }

            return vatSum;
        }
        /// <summary>
        /// Builds net amounts per tax rate from the accounting table's PostingNet column and lets
        /// CheckOrFillAmountAndTaxRate fill each empty header tax rate from its standard or
        /// alternative configured rate. Any exception, including one from a missing booking table,
        /// is logged.
        /// </summary>
        private void SetTaxRates(DocumentContainer container, LineItemDataTable tableBooking, Profile profile, string externalClientNumber)
        {
            try
            {
                var taxRateService = Kernel.Instance.Get<ITaxRateService>();

                var taxRateContainer = taxRateService.GetTaxRateContainer(profile, externalClientNumber);
                var valuesPerTaxRate = tableBooking.GetColumnAmountPerTaxRate(InternalNameFieldMapper.PostingNet);

                // Each pair is checked independently: Net with TaxRate1, Net2 with TaxRate2, and
                // Net3 with TaxRate3, each trying the standard rate before its alternative.
                CheckOrFillAmountAndTaxRate(container, valuesPerTaxRate, InternalNameFieldMapper.Net, InternalNameFieldMapper.TaxRate1, taxRateContainer.TaxRate1, taxRateContainer.TaxRate1Alternative);
                CheckOrFillAmountAndTaxRate(container, valuesPerTaxRate, InternalNameFieldMapper.Net2, InternalNameFieldMapper.TaxRate2, taxRateContainer.TaxRate2, taxRateContainer.TaxRate2Alternative);
                CheckOrFillAmountAndTaxRate(container, valuesPerTaxRate, InternalNameFieldMapper.Net3, InternalNameFieldMapper.TaxRate3, taxRateContainer.TaxRate3, taxRateContainer.TaxRate3Alternative);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Fills TaxRateKey1 to TaxRateKey3 for the header rates TaxRate1 to TaxRate3. It returns
        /// at once without a profile, and the key columns are null when there is no accounting
        /// table.
        /// </summary>
        private void SetTaxRateKey(DocumentContainer container, LineItemDataTable tableBooking, Profile profile)
        {
            if(profile == null)
            {
                return;
            }

            var taxRateColumn = tableBooking?.GetColumnByInternalNameOrName(InternalNameFieldMapper.TaxRate);
            var taxRateKeyColumn = tableBooking?.GetColumnByInternalNameOrName(InternalNameFieldMapper.TaxRateKey);
            // Only fields that the profile service lists as relevant for the profile can be
            // created, so a profile lacking a TaxRateKey field leaves that key unset.
            var fields = _profileService.GetRelevantFieldsForProfile(profile);

            var clientId = container.Header.ClientId;
            var valueListService = _valueListService;
            SetTaxRateKey(container, tableBooking, profile, clientId, taxRateColumn, taxRateKeyColumn, InternalNameFieldMapper.TaxRateKey1, valueListService, fields, InternalNameFieldMapper.TaxRate1);
            SetTaxRateKey(container, tableBooking, profile, clientId, taxRateColumn, taxRateKeyColumn, InternalNameFieldMapper.TaxRateKey2, valueListService, fields, InternalNameFieldMapper.TaxRate2);
            SetTaxRateKey(container, tableBooking, profile, clientId, taxRateColumn, taxRateKeyColumn, InternalNameFieldMapper.TaxRateKey3, valueListService, fields, InternalNameFieldMapper.TaxRate3);
        }

        /// <summary>
        /// Sets one tax rate key field. A missing or non-decimal tax rate, or a zero or missing
        /// matching net amount, skips it, and an existing key with a value is kept.
        /// </summary>
        private static void SetTaxRateKey(DocumentContainer container, LineItemDataTable tableBooking, Profile profile,
            int clientId, LineItemDataColumn taxRateColumn, LineItemDataColumn taxRateKeyColumn, string internalNameOfField,
            IValueListService valueListService, List<Field> fields,
            string taxRateInternalNameOfField)
        {
            var taxRate = container.GetResultInternalValue(taxRateInternalNameOfField) as decimal?;
            if (!taxRate.HasValue)
            {
                _log.Debug("No TaxRate for TaxRateField: " + internalNameOfField);
                return;
            }

            if (SkipTaxRateKey(container, internalNameOfField)) return;

            var documentField = container.GetResultByInternalName(internalNameOfField);
            // A key field that is present with a non-null value is kept. Only a missing field or a
            // null value leads to a lookup.
            if (documentField == null || documentField.InternalValue == null)
            {
                var field = fields.FirstOrDefault(x => x.InternalName == internalNameOfField);
                if (field != null)
                {
                    IValueRow ivr;
                    // With an accounting table the key must be unique over all rows at this rate;
                    // without one, the value list service's default key for profile, rate, field
                    // and client is used.
                    if (tableBooking != null)
                    {
                        var ivrGU = GetUniqueTaxRateKeyForTaxRate(tableBooking, taxRate.Value, taxRateKeyColumn, taxRateColumn);
                        ivr = ivrGU;
                    }
                    else
                    {
                        ivr = valueListService.GetDefaultTaxRateKey(profile, taxRate.Value, field, clientId);
                    }

                    // The field is created even when no key was found; it then carries a null
                    // display value and value row and is logged at debug level as not set.
                    documentField = field.CreateDocumentField(ivr?.DisplayValue, 0, Rectangle.Empty, clientId, ivr,
                        ValidityContainer.Default, RecognitionSource.BackBuilding);

                    if (documentField != null)
                    {
                        container.AddOrReplaceDocumentField(documentField);
                        if(documentField.InternalValue != null)
                        {
                            _log.DebugFormat("Ein Steuerschlüssel für {0} wurde auf {1} gesetzt!", taxRate.Value, documentField.InternalValue);
                        }
                        else
                        {
                            _log.DebugFormat("Ein Steuerschlüssel für {0} wurde nicht gesetzt! ggf. ist der Steuersatz nicht vorhanden oder es sind mehrere Steuerschlüssel vorhanden", taxRate.Value);
                        }
                    }
                    else
                    {
                        _log.ErrorFormat("Ein Steuerschlüssel für {0} wurde nicht gesetzt!", taxRate.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Pairs each key with its net amount: TaxRateKey1 with Net, TaxRateKey2 with Net2 and
        /// TaxRateKey3 with Net3. Any other internal name is never skipped.
        /// </summary>
        private static bool SkipTaxRateKey(DocumentContainer container, string internalNameOfField)
        {
            if (internalNameOfField == InternalNameFieldMapper.TaxRateKey1 && IsAmountNullOrZero(container, InternalNameFieldMapper.Net))
            {
                return true;
            }

            if (internalNameOfField == InternalNameFieldMapper.TaxRateKey2 && IsAmountNullOrZero(container, InternalNameFieldMapper.Net2))
            {
                return true;
            }

            if (internalNameOfField == InternalNameFieldMapper.TaxRateKey3 && IsAmountNullOrZero(container, InternalNameFieldMapper.Net3))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Unlike IsAmountNullOrEmpty, this looks the field up by result name and treats a
        /// non-decimal value with non-blank text as present. For example, text "0" with a string
        /// value counts as present here but as empty there.
        /// </summary>
        private static bool IsAmountNullOrZero(DocumentContainer container, string internalNameOfField)
        {
            var field = container.GetResultByInternalName(internalNameOfField);
            if (field == null || string.IsNullOrWhiteSpace(field.Text) || field.InternalValue as decimal? == 0.0m)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the value row from the first row at the given rate that has one in its tax rate
        /// key column, or null when none does or a table or column is missing.
        /// </summary>
        private static IValueRow GetFirstTaxRateKeyForTaxRate(LineItemDataTable tableBooking, decimal taxRate, 
            LineItemDataColumn taxRateKeyColumn, LineItemDataColumn taxRateColumn)
        {
            IValueRow ioValueRow = null;
            if (tableBooking != null && taxRateKeyColumn != null && taxRateColumn != null)
            {
                foreach (var row in tableBooking.Rows)
                {
                    if (!ReferenceEquals(row.DataTable, tableBooking))
                    {
                        row.DataTable = tableBooking;
                        if (Debugger.IsAttached) DebugTools.BreakIfDebuggerIsAttached();
                        _log.DebugFormat("Set Row {0} to Table {1}", row, tableBooking);
                    }
                    var taxRateCell = row.GetOrCreateCell(taxRateColumn.ColumnName);
                    if ((decimal?)taxRateCell.InternalValue == taxRate)
                    {
                        var taxRateKeyCell = row.GetOrCreateCell(taxRateKeyColumn.ColumnName);
                        if (taxRateKeyCell != null)
                        {
                            ioValueRow = taxRateKeyCell.InternalValue as IValueRow;
                            if (ioValueRow != null)
                            {
                                break;
                            }
                        }
                        else
                        {
                            _log.DebugFormat("Steuerschlüssel wurde nicht gesetzt!");
                        }
                    }
                    else { _log.DebugFormat("Steuersatz passt nicht! {0} zu {1} -> weitersuchen...", taxRateCell.InternalValue, taxRate); }
                }
            }

            return ioValueRow;
        }

        /// <summary>
        /// Returns the key only when every row at the given rate carries a value row and all their
        /// keys are equal. For example, keys K1, K1 at 19 give K1; K1, K2 give null; and one row at
        /// 19 without a key gives null as well.
        /// </summary>
        private static IValueRow GetUniqueTaxRateKeyForTaxRate(LineItemDataTable tableBooking, decimal taxRate, LineItemDataColumn taxRateKeyColumn, LineItemDataColumn taxRateColumn)
        {
            IValueRow ioValueRow = null;
            if (tableBooking != null && taxRateKeyColumn != null && taxRateColumn != null)
            {
                foreach (var row in tableBooking.Rows)
                {
                    if (!ReferenceEquals(row.DataTable, tableBooking))
                    {
                        row.DataTable = tableBooking;
                        if (Debugger.IsAttached) DebugTools.BreakIfDebuggerIsAttached();
                        _log.DebugFormat("Set Row {0} to Table {1}", row, tableBooking);
                    }
                    var taxRateCell = row.GetOrCreateCell(taxRateColumn.ColumnName);
                    if ((decimal?)taxRateCell.InternalValue == taxRate)
                    {
                        var taxRateKeyCell = row.GetOrCreateCell(taxRateKeyColumn.ColumnName);
                        if (taxRateKeyCell != null)
                        {
                            var newIvr = taxRateKeyCell.InternalValue as IValueRow;
                            if (newIvr == null)
                            {
                                _log.Debug($"Steuerschlüssel für Position {row.Index} wurde nicht gesetzt!");
                                // A single matching row without a key ends the search with null,
                                // even when earlier rows agreed on one.
                                return null;
                            }
                            if (ioValueRow != null)
                            {
                                if (ioValueRow.Key != newIvr.Key)
                                {
                                    _log.Debug($"Steuerschlüssel für Position {row.Index} weicht von vorherigen Positionen ab!");
                                    return null;
                                }
                            }
                            ioValueRow = newIvr;
                        }
                        else
                        {
                            _log.Debug($"Steuerschlüssel für Position {row.Index} wurde nicht gesetzt!");
                            return null;
                        }
                    }
                    else { _log.DebugFormat("Steuersatz passt nicht! {0} zu {1} -> weitersuchen...", taxRateCell.InternalValue, taxRate); }
                }
            }

            return ioValueRow;
        }

        /// <summary>
        /// Writes a VAT cell on every row of both tables from gross minus net or from rate times
        /// net, first adding the VAT column when a table lacks it. Exceptions from a row reach the
        /// caller after being logged at debug level.
        /// </summary>
        private void FillVatColumn(LineItemDataTable tableLineItems, LineItemDataTable tableBooking)
        {
            if (tableBooking != null)
            {
                var grossColumn = tableBooking.GetColumnByInternalNameOrName(InternalNameFieldMapper.PostingGross);
                var netColumn = tableBooking.GetColumnByInternalNameOrName(InternalNameFieldMapper.PostingNet);
                var taxRateColumn = tableBooking.GetColumnByInternalNameOrName(InternalNameFieldMapper.TaxRate);
                var vatColumn = tableBooking.GetColumnByInternalNameOrName(InternalNameFieldMapper.PostingVat);
                // A new PostingVat column uses the internal name as its column name too, so the
                // lookups by internal name or name in RefreshVatAmountFields find it.
                if (vatColumn == null) //fall nicht auf BackBuildTable vorhanden sein sollte
                {
                    vatColumn = new LineItemDataColumn() { ColumnName = InternalNameFieldMapper.PostingVat, InternalNameOfField = InternalNameFieldMapper.PostingVat };
                    tableBooking.Columns.Add(vatColumn);
                    _log.DebugFormat("Add Column {0} to Table {1}", vatColumn, tableBooking);
                }

                foreach (var row in tableBooking.Rows)
                {
                    if (!ReferenceEquals(row.DataTable, tableBooking))
                    {
                        row.DataTable = tableBooking;
                        if (Debugger.IsAttached) DebugTools.BreakIfDebuggerIsAttached();
                        _log.DebugFormat("Set Row {0} to Table {1}", row, tableBooking);
                    }
                    WriteVatColumnValue(taxRateColumn, netColumn, grossColumn, vatColumn, row);
                }
            }

            if (tableLineItems != null)
            {
                var grossColumn = tableLineItems.GetColumnByInternalNameOrName(InternalNameFieldMapper.TotalPriceGross);
                var netColumn = tableLineItems.GetColumnByInternalNameOrName(InternalNameFieldMapper.TotalPrice);
                var taxRateColumn = tableLineItems.GetColumnByInternalNameOrName(InternalNameFieldMapper.TaxRate);
                var vatColumn = tableLineItems.GetColumnByInternalNameOrName(InternalNameFieldMapper.TotalPriceVat);
                if (vatColumn == null) //fall nicht auf BackBuildTable vorhanden sein sollte
                {
                    vatColumn = new LineItemDataColumn() { ColumnName = InternalNameFieldMapper.TotalPriceVat, InternalNameOfField = InternalNameFieldMapper.TotalPriceVat };
                    tableLineItems.Columns.Add(vatColumn);
                    _log.DebugFormat("Add Column '{0}' to Table '{1}'", vatColumn, tableLineItems);
                }

                foreach (var row in tableLineItems.Rows)
                {
                    if (!ReferenceEquals(row.DataTable, tableLineItems))
                    {
                        row.DataTable = tableLineItems;
                        // For line-item rows the re-pointing is logged as a warning and doesn't
                        // break into the debugger, unlike the accounting rows above.
                        _log.WarnFormat("Set Row '{0}' to Table '{1}'", row, tableLineItems);
                    }
                    WriteVatColumnValue(taxRateColumn, netColumn, grossColumn, vatColumn, row);
                }
            }
        }

        /// <summary>
        /// Computes one row's VAT into the VAT cell, preferring gross minus net over rate times
        /// net. Neither pair present, or non-decimal values, leaves a null value and empty text in
        /// the cell.
        /// </summary>
        private void WriteVatColumnValue(LineItemDataColumn taxRateColumn,
            LineItemDataColumn netColumn, LineItemDataColumn grossColumn, LineItemDataColumn vatColumn, LineItemDataRow row)
        {
            if (row == null) throw new ArgumentNullException(nameof(row));
            try
            {
                if (vatColumn != null)
                {
                    var grossCell = row.GetCellByColumn(grossColumn);
                    var netCell = row.GetCellByColumn(netColumn);
                    var taxRateCell = row.GetCellByColumn(taxRateColumn);

                    decimal? assumedValueToWrite = null;

                    // When both gross and net cells exist, this path is taken even if one value
                    // isn't a decimal, and the null result then overwrites the VAT cell.
                    if (grossCell != null && netCell != null) // betrag1 - betrag2
                    {
                        var grossDecimal = grossCell.InternalValue as decimal?;
                        var netDecimal = netCell.InternalValue as decimal?;
                        assumedValueToWrite = grossDecimal - netDecimal;
                    }
                    else if (taxRateCell != null && netCell != null) // Satz * Betrag
                    {
                        var netDecimal = netCell.InternalValue as decimal?;

                        var taxRateDecimal = taxRateCell.InternalValue as decimal?;
                        // Rates above 1 are read as percentages. For example, 19 becomes 0.19, and
                        // with net 100.00 the result is 19.00 after rounding to two places, while
                        // a rate of 0.07 is used as it stands.
                        if (taxRateDecimal != null && taxRateDecimal > 1.0m)
                        {
                            taxRateDecimal = taxRateDecimal / (100.0m);
                        }

                        assumedValueToWrite = taxRateDecimal * netDecimal;
                        if (assumedValueToWrite != null)
                            assumedValueToWrite = assumedValueToWrite.Round(2);
                    }
                    // The VAT cell is overwritten in every case, so a previously recognized VAT
                    // value in this column is replaced by the computed one or by null.
                    var vatCell = row.GetOrCreateCell(vatColumn.ColumnName);
                    vatCell.Text = assumedValueToWrite.ToString() ?? "";
                    vatCell.InternalValue = assumedValueToWrite;
                }
            }
            catch (Exception ex)
            {
                // The error is logged at debug level only and then rethrown unchanged, so
                // FillVatColumn and Prepare see the original exception.
                if (_log.IsDebugEnabled) _log.DebugFormat("WriteVatValue: {0}", row.DataTable.Columns, ex);
                throw;
            }
        }

        /// <summary>
        /// Replaces the value of every field carrying a positive DoctypeId with the doctype's
        /// export name from the profile, and moves the field to the Doctype internal name. Unknown
        /// doctype ids are logged and the field is left unchanged.
        /// </summary>
        private void ChangeDoctypeValue(DocumentContainer container, Profile profile)
        {
            try
            {
                var doctypes = _doctypeService.GetDoctypesForProfile(profile);

                foreach (var documentField in container.FieldCollection.Values)
                {
                    if (documentField.DoctypeId > 0)
                    {
                        var field = doctypes.FirstOrDefault(x => x.Id == documentField.DoctypeId);
                        if (field != null)
                        {
                            var exportName = field.ExportValue;
                            // With the setting at its default of true, invoice doctypes export as
                            // "Rechnung" and credit notes as "Gutschrift"; other doctypes keep
                            // their ExportValue.
                            if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.Export_OnlySimpleInvoiceDoctypes, true))
                            {
                                if (field.StandardDoctype.IsInvoice())
                                {
                                    exportName = "Rechnung";
                                }
                                else if (field.StandardDoctype.IsCreditNote())
                                {
                                    exportName = "Gutschrift";
                                }
                                else
                                {
                                    if (_log.IsDebugEnabled) _log.DebugFormat("ExportName: {0}", exportName);
                                }
                            }

                            documentField.Text = exportName;
                            documentField.InternalValue = exportName;
                            // Changing InternalNameOfField means later lookups by the Doctype
                            // internal name return this field, whichever internal name it had
                            // before.
                            documentField.InternalNameOfField = InternalNameFieldMapper.Doctype;
                        }
                        else
                        {
                            var errorMessage = $"Dokumenttyp '{documentField.DoctypeId}' ist nicht auf dem Profil vorhanden!";
                            _log.Error(errorMessage);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Converts the input type into a short export code. It reads the enum from the field, or
        /// else the default profile's DefaultDocumentInputType setting with Person as the fallback,
        /// and writes "A" for Company, "E" for Person and an empty string for any other type such
        /// as CreditCard.
        /// </summary>
        private void ChangeDocumentInputType(DocumentContainer container)
        {
            var documentInputTypeField = container.GetResultByInternalName(InternalNameFieldMapper.DocumentInputType);
            DocumentInputType documentInputType;

            if (documentInputTypeField?.InternalValue is DocumentInputType)
            {
                documentInputType = (DocumentInputType)documentInputTypeField.InternalValue;
            }
            else
            {
                documentInputType = _profileService.GetDefaultProfile().GetCustomSettingValue(
                    ProfileCustomSettingConstants.DefaultDocumentInputType, DocumentInputType.Person);
            }
            var sageCode = string.Empty;
            if (documentInputType == DocumentInputType.Company)
            {
                sageCode = "A";
            }
            else if (documentInputType == DocumentInputType.Person)
            {
                sageCode = "E";
            }

            // An existing field loses its enum value and holds the code string as both text and
            // value. A new field gets the code as text but keeps the enum as its internal value.
            if (documentInputTypeField != null)
            {
                documentInputTypeField.Text = sageCode;
                documentInputTypeField.InternalValue = sageCode;
            }
            else
                FillFieldFromDocumentHelper.CreateAndFill(InternalNameFieldMapper.DocumentInputType,
                    sageCode, documentInputType, container, ValidityContainer.Default, false);
        }

        /// <summary>
        /// Writes "true" or "false" into the flag field from the source result's validity and
        /// copies that validity onto the flag. Nothing is written when the source field has no
        /// definition or no result on the header.
        /// </summary>
        private void FillValidFlagFromField(string internalName, string fieldToSetValidInternalName, DocumentContainer container)
        {
            var source = _fieldService?.GetFieldByInternalName(internalName);
            if (source != null)
            {
                var ordernumberDocumentField = container.GetResultByInternalName(internalName);
                if (ordernumberDocumentField != null)
                {
                    if (IsValidByUserDatabaseOrCalculation(ordernumberDocumentField.Validity))
                    {
                        FillFieldFromDocumentHelper.CreateAndFill(
                            fieldToSetValidInternalName, "true", true, container, ordernumberDocumentField.Validity, false);
                    }
                    else
                    {
                        FillFieldFromDocumentHelper.CreateAndFill(
                            fieldToSetValidInternalName, "false", false, container, ordernumberDocumentField.Validity, false);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the source field's validity message into the text field, creating the target when
        /// needed. The source is obtained with GetOrCreateDocumentField when it has a definition,
        /// and only looked up otherwise; a blank message writes nothing.
        /// </summary>
        private void FillTextFromField(string internalNameForSource, string internalNameForText, DocumentContainer container, bool overrideExistingValue = true)
        {
            try
            {
                var target = _fieldService.GetFieldByInternalName(internalNameForText);
                var documentFieldTarget = target != null
                    ? container.GetOrCreateDocumentField(target)
                    : container.GetOrCreateDocumentField(internalNameForText);

                if (overrideExistingValue || string.IsNullOrWhiteSpace(documentFieldTarget.Text))
                {
                    var source = _fieldService.GetFieldByInternalName(internalNameForSource);
                    var documentFieldSource = source != null
                        ? container.GetOrCreateDocumentField(source)
                        : container.GetFieldByInternalName(internalNameForSource);

                    if (!string.IsNullOrWhiteSpace(documentFieldSource?.Validity?.Message))
                    {
                        documentFieldTarget.Set(documentFieldSource.Validity?.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Row variant: it needs a source definition and a source cell in the row, adds the text
        /// column when missing and writes the source cell's validity message. Unlike the header
        /// variant, it writes the message even when it is blank.
        /// </summary>
        private void FillTextFromField(string internalNameForSource, string internalNameForText, LineItemDataRow row, bool overrideExistingValue = true)
        {
            var source = _fieldService?.GetFieldByInternalName(internalNameForSource);
            var target = _fieldService?.GetFieldByInternalName(internalNameForText);
            var textColumnName = target?.Name ?? internalNameForText;

            if (source != null)
            {
                var cell = row[source.Name];
                if (cell != null)
                {
                    if (row.DataTable.Columns[textColumnName] == null)
                    {
                        row.DataTable.Columns.Add(textColumnName);
                    }
                    var textCell = row.GetOrCreateCell(textColumnName);
                    if (overrideExistingValue || string.IsNullOrWhiteSpace(textCell.Text))
                    {
                        var message = cell.Validity.Message;
                        textCell.Set(message);
                    }
                }
            }
        }

        /// <summary>
        /// Row variant of the validity flag: with a source definition and a source cell present, it
        /// adds the flag column when missing and adds a "true"/true or "false"/false cell. A row
        /// without the source cell gets no flag.
        /// </summary>
        private void FillValidFlagFromField(string internalName, string fieldToSetValidInternalName, LineItemDataRow row)
        {
            var source = _fieldService?.GetFieldByInternalName(internalName);
            var target = _fieldService?.GetFieldByInternalName(fieldToSetValidInternalName);
            var targetFieldColumnName = target?.Name ?? fieldToSetValidInternalName;

            if (source != null)
            {
                bool isValid = false;
                var cell = row[source.Name];
                if (cell != null)
                {
                    isValid = IsValidByUserDatabaseOrCalculation(cell.Validity);

                    if (row.DataTable.Columns[targetFieldColumnName] == null)
                    {
                        row.DataTable.Columns.Add(targetFieldColumnName);
                    }
                    if (isValid)
                    {
                        row.AddDataCell(targetFieldColumnName, "true", true);
                    }
                    else
                    {
                        row.AddDataCell(targetFieldColumnName, "false", false);
                    }
                }

            }
        }

        /// <summary>
        /// Valid means the validity is safe and came from the user, an exact database comparison or
        /// a profile correction; any other source, however safe, counts as not valid.
        /// </summary>
        private static bool IsValidByUserDatabaseOrCalculation(ValidityContainer validityContainer)
        {
                var IsValid = validityContainer.IsSafe()
                              && (validityContainer.Source == ValiditySource.User || validityContainer.Source == ValiditySource.DataBaseComparisonExact || validityContainer.Source == ValiditySource.CorrectedByProfile);
            
            return IsValid;
        }

        /// <summary>
        /// ExportHelper supplies both the sender VAT id and the validity to attach to it. An empty
        /// or null id leaves VatIdOfSender unwritten.
        /// </summary>
        private void FillVatIdOfSender(DocumentContainer container, Profile profile)
        {
            string vatIdToExport = ExportHelper.GetSenderVatIdToExport(container, profile, out ValidityContainer validityContainer);

            if (!string.IsNullOrEmpty(vatIdToExport))
            {
                FillFieldFromDocumentHelper.CreateAndFill(InternalNameFieldMapper.VatIdOfSender, vatIdToExport, vatIdToExport, container, validityContainer, false);
            }
        }

        /// <summary>
        /// When bank data checked OK and the account found on the document is also in the database,
        /// the check text gets the found bank data appended. Otherwise the four fields, obtained
        /// through GetOrCreateDocumentField, are left as they are.
        /// </summary>
        private void FillSenderBankData(DocumentContainer container)
        {
            var bankdataCheckStatusDocField = container.GetOrCreateDocumentField(InternalNameFieldMapper.BankDataCheckStatus);
            var bankdataCheckTextDocField = container.GetOrCreateDocumentField(InternalNameFieldMapper.BankDataCheckText);
            var fromDbFoundOnDocumentField = container.GetOrCreateDocumentField(InternalNameFieldMapper.SenderBankDataFromDbFoundOnDocument);
            var foundOnDocumentField = container.GetOrCreateDocumentField(InternalNameFieldMapper.SenderBankDataFoundOnDocument);

            // The check text must still hold the untranslated OK key, and "true" is compared
            // case-insensitively via ToLower. After the Set below the text is translated, so a
            // second call no longer matches and doesn't append twice.
            if (bankdataCheckStatusDocField.Text.Equals(BankDataCheckStatus.BANKDATA_OK) &&
                !string.IsNullOrWhiteSpace(bankdataCheckTextDocField.Text) &&
                bankdataCheckTextDocField.Text.Equals(TranslationKeys.BankDataCheckText_BANKDATA_OK) &&
                fromDbFoundOnDocumentField.Text.ToLower().Equals("true") &&
                !string.IsNullOrWhiteSpace(foundOnDocumentField.Text)
               )
            {
                var bankdata_Text = foundOnDocumentField.Text;
                // For example, a translation "OK" and found bank data "X" give the text "OK : X",
                // while the internal value becomes the previous value's string plus " : X".
                var bankDataCheckTextOut = _translationService.Translate(bankdataCheckTextDocField.Text) + " : " + bankdata_Text;
                var bankDataCheckTextInternalValue = bankdataCheckTextDocField.InternalValue?.ToString() + " : " + bankdata_Text;
                bankdataCheckTextDocField.Set(bankDataCheckTextOut, bankDataCheckTextInternalValue);
            }
        }

        /// <summary>
        /// Appends fileName to the per-type file name field and to the matching aggregate field,
        /// both kept as comma-separated lists. Types without a mapping only produce a warning.
        /// </summary>
        public void SetFileNameByFileType(DocumentContainer document, string fileName, FileType fileType)
        {
            List<string> internalNames = new List<string>();
            switch (fileType)
            {
                case FileType.Pdf:
                    internalNames.Add(InternalNameFieldMapper.PdfFilenames);
                    internalNames.Add(InternalNameFieldMapper.AllPdfFiles);
                    break;
                case FileType.Tiff:
                    internalNames.Add(InternalNameFieldMapper.TiffFilenames);
                    internalNames.Add(InternalNameFieldMapper.AllTiffFiles);
                    break;
                case FileType.Xml:
                    internalNames.Add(InternalNameFieldMapper.XmlFileNames);
                    internalNames.Add(InternalNameFieldMapper.AllXmlFiles);
                    break;
                case FileType.ZugferdCii:
                    internalNames.Add(InternalNameFieldMapper.ZugferdPdfFilename);
                    internalNames.Add(InternalNameFieldMapper.AllPdfFiles);
                    break;
                case FileType.ZugferdCiiHumanReadableRepresentation:
                    internalNames.Add(InternalNameFieldMapper.ZugferdHumanReadableRepresentationFileName);
                    internalNames.Add(InternalNameFieldMapper.AllHumanReadableRepresentationFiles);
                    break;
                case FileType.ZugferdXml:
                    internalNames.Add(InternalNameFieldMapper.ZugferdXmlFilename);
                    internalNames.Add(InternalNameFieldMapper.AllXmlFiles);
                    break;
                case FileType.XRechnungUbl:
                    internalNames.Add(InternalNameFieldMapper.XRechnungXmlFilename);
                    internalNames.Add(InternalNameFieldMapper.AllXmlFiles);
                    break;
                case FileType.XRechnungCii:
                    internalNames.Add(InternalNameFieldMapper.XRechnungPdfFilename);
                    internalNames.Add(InternalNameFieldMapper.AllHumanReadableRepresentationFiles);
                    break;
                // These types only add to the aggregate XML list and have no per-type file name
                // field.
                case FileType.XRechnungSubset1:
                case FileType.XRechnungSubset3:
                case FileType.PEPPOLBxxl:
                case FileType.PEPPOLBxxx:
                    internalNames.Add(InternalNameFieldMapper.AllXmlFiles);
                    break;
                case FileType.Eml:
                    internalNames.Add(InternalNameFieldMapper.AllEmlFiles);
                    break;
                default:
                    _log.Warn($"Unsupported FileType: {fileType} for {fileName}");
                    break;
            }

            // Each list field is read as text, extended by AppendFileName and written back with
            // SafeByImport validity, so repeated calls build up the list.
            foreach (var exportFileFieldInternalName in internalNames)
            {
                if (exportFileFieldInternalName != null)
                {
                    var field = document.GetFieldByInternalName(exportFileFieldInternalName);
                    var fileNamesCSV = field?.Text ?? "";
                    fileNamesCSV = AppendFileName(fileNamesCSV, fileName);
                    FillFieldFromDocumentHelper.CreateAndFill(exportFileFieldInternalName, fileNamesCSV, fileNamesCSV, document, ValidityContainer.SafeByImport, false);
                    _log.InfoFormatOrConsole($"{exportFileFieldInternalName}={fileNamesCSV} by {fileName} for {fileType}");
                }
            }
        }

        /// <summary>
        /// Skips names already in the list and otherwise appends with a comma. For example, "" plus
        /// "a.pdf" gives "a.pdf", adding "b.pdf" gives "a.pdf,b.pdf", and adding "a.pdf" again
        /// leaves it unchanged.
        /// </summary>
        private string AppendFileName(string fileNamesCSV, string containerDocumentFileName)
        {
            if (fileNamesCSV.Contains(containerDocumentFileName))
            {
                return fileNamesCSV;
            }

            if (!string.IsNullOrEmpty(fileNamesCSV))
            {
                fileNamesCSV += ",";
            }
            fileNamesCSV += containerDocumentFileName;
            return fileNamesCSV;
        }

        /// <summary>
        /// Empties every export file name field before a new round of SetFileNameByFileType calls.
        /// </summary>
        public void ResetExportFileFieldNames(DocumentContainer document)
        {
            var exportFileNames = InternalNameFieldMapper.GetExportFileNames();

            foreach (var exportFileName in exportFileNames)
            {
                FillFieldFromDocumentHelper.CreateAndFill(exportFileName, string.Empty, string.Empty, document, ValidityContainer.SafeByImport, false);
                var documentField = document.GetFieldByInternalName(exportFileName);
                // The field is first created or filled with empty text so that the lookup finds
                // it, and Reset is then called on it.
                documentField.Reset();
            }
        }
    }
}
