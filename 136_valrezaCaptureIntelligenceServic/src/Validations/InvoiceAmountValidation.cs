/*
 * Checks that an invoice's recognised gross, net and VAT amounts add up and marks the matching
 * recognition results as Safe. RECHNUNGSBETRÄGEALT does this on its own, using up to two net/VAT
 * pairs and fixed rates. RECHNUNGSBETRÄGE first resolves the profile's fields into instance
 * fields. It then builds one validation container per line-item source through Collect and
 * FillValidationContainer, runs each through InvoiceValidator, and writes the result with the
 * highest SafeCount back to the document. Collect and FillValidationContainer read fields that
 * only RECHNUNGSBETRÄGE sets, so they must run after that setup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.Recognition;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Doctypes;
using valreza.Learning.Domain.Entities.Doctypes;

namespace valreza.CaptureIntelligence.Services.Validations
{
    /// <summary>
    /// Static capture-intelligence rules for invoice totals, working on the document and profile
    /// held by CiClassBase.
    /// </summary>
    public class InvoiceAmountValidation : CaptureIntelligenceBase
    {
        /// <summary>
        /// Every field and column relevant to the current profile, loaded at the start of
        /// RECHNUNGSBETRÄGE and searched by internal name.
        /// </summary>
        List<Field> _fields;
        /// <summary>
        /// The header amount fields below are matched by name in RECHNUNGSBETRÄGE; each stays null
        /// when the profile has no field of that name, and GetResult then yields null for it.
        /// </summary>
        private Field _brutField;
        private Field _netField;
        private Field _vatField;
        private Field _netField2;
        private Field _vatField2;
        private Field _expensesField;
        private Field _discountField;
        private Field _vatTotal;
        private Field _usedPartsTax;
        private Field _advancePayment;
        private Field _costOfMaterial;
        private Field _costOfPainting;
        private Field _costOfLabour;
        private Field _netTotal;
        /// <summary>
        /// First relevant table of the profile, or null; when null, no line items are gathered and
        /// no table-attached fields are resolved.
        /// </summary>
        private LineItemTable _table;

        System.Globalization.CultureInfo info = new System.Globalization.CultureInfo(1031);

        public InvoiceAmountValidation(CiClassBaseService classBase)
        {
            // The given service supplies the document and profile that every rule in this class
            // reads and writes.
            CiClassBase = classBase;
        }

        [CiMainMethod(CiType.Static)]
        [CiMethodValidity(CiMethodValidity.AlwaysValid)]
        [CiCategory("Rechnungen")]
        [CiDescription("Validiert Brutto Netto und Mwst")]
        public void RECHNUNGSBETRÄGEALT()
        {
            // Rates passed to CalcVatFromNet below; they match the 1.19 and 1.07 factors used in
            // the single-rate check.
            int MWST_BRUTTO = 19;
            int MWST_NETTO = 7;
            IFieldService fieldService = ServiceFactory.Get<IFieldService>();

            // Each lookup queries GetFields again and takes the first field whose InternalName
            // matches.
            Field _fieldBrutto = fieldService.GetFields().FirstOrDefault(c => c.InternalName == "Gross");
            Field _fieldNetto = fieldService.GetFields().FirstOrDefault(c => c.InternalName == "Net");
            Field _fieldMWST = fieldService.GetFields().FirstOrDefault(c => c.InternalName == "VAT");
            Field _fieldNetto2 = fieldService.GetFields().FirstOrDefault(c => c.InternalName == "Net2");
            Field _fieldMWST2 = fieldService.GetFields().FirstOrDefault(c => c.InternalName == "VAT2");

            // Gross, Net and VAT fields are required; Net2 and VAT2 are optional. After this line
            // the null checks on those three fields always pass.
            if (_fieldBrutto == null || _fieldNetto == null || _fieldMWST == null) return;
            RecognitionResult _brutto = null;
            RecognitionResult _netto = null;
            RecognitionResult _mwst = null;
            RecognitionResult _netto2 = null;
            RecognitionResult _mwst2 = null;

            decimal? brutto;
            brutto = null;
            decimal? netto;
            netto = null;
            decimal? mwst;
            mwst = null;
            decimal? netto2;
            netto2 = null;
            decimal? mwst2;
            mwst2 = null;

            if (_fieldBrutto != null)
            {
                _brutto = CiClassBase.Document.GetFinalResult(_fieldBrutto);
                if (_brutto != null)
                {
                    brutto = (decimal) _brutto.InternalValue;
                }
            }

            if (_fieldNetto != null)
            {
                _netto = CiClassBase.Document.GetFinalResult(_fieldNetto);
                if (_netto != null)
                {
                    netto = (decimal) _netto.InternalValue;
                }
            }

            if (_fieldMWST != null)
            {
                _mwst = CiClassBase.Document.GetFinalResult(_fieldMWST);
                if (_mwst != null)
                {
                    mwst = (decimal) _mwst.InternalValue;
                }
            }

            if (_fieldNetto2 != null)
            {
                _netto2 = CiClassBase.Document.GetFinalResult(_fieldNetto2);
                if (_netto2 != null)
                {
                    netto2 = (decimal)_netto2.InternalValue;
                }
            }

            if (_fieldMWST2 != null)
            {
                _mwst2 = CiClassBase.Document.GetFinalResult(_fieldMWST2);
                if (_mwst2 != null)
                {
                    mwst2 = (decimal) _mwst2.InternalValue;
                }
            }

            // Nothing is marked unless all three amounts have a final result.
            if (netto != null && mwst != null && brutto != null)
            {
                // When net plus VAT is within 0.01 of gross, all three results get at least Valid.
                if ((netto + mwst).IsSimilar(brutto, 0.01m))
                {
                    ValidityState validityState = ValidityState.Valid;
                    // Safe is granted when gross fits one known pattern. For example, net 100.00
                    // passes with gross 119.00, 107.00, 107.60 (0.03 tolerance), or gross equal to
                    // net with zero VAT.
                    if ((netto.Value * 1.19m).IsSimilar(brutto.Value, 0.01m))
                    {
                        validityState = ValidityState.Safe;
                    }
                    else if ((netto.Value * 1.07m).IsSimilar(brutto.Value, 0.01m))
                    {
                        validityState = ValidityState.Safe;
                    }
                    else if (brutto == netto && mwst == 0)
                    {
                        validityState = ValidityState.Safe;
                    }
                    else if ((netto.Value * 1.076m).IsSimilar(brutto.Value, 0.03m))
                    {
                        validityState = ValidityState.Safe;
                    }

                    // The same state is written to all three results, replacing any validity they
                    // had.
                    _brutto.Validity = new ValidityContainer(validityState, ValiditySource.CaptureIntelligence);
                    _netto.Validity = new ValidityContainer(validityState, ValiditySource.CaptureIntelligence);
                    _mwst.Validity = new ValidityContainer(validityState, ValiditySource.CaptureIntelligence);
                }

                // The two-pair check runs whether or not the single-pair sum matched, so its Safe
                // marks can override a Valid set above. Example: net 100, VAT 19, net2 50, VAT2
                // 3.50 sum to gross 172.50.
                if (mwst2 != null && netto2 != null)
                {
                    decimal? mal1 = netto + mwst;
                    decimal? mal2 = mal1 + netto2;
                    decimal? mal3 = mal2 + mwst2;

                    if (mal3.IsSimilar(brutto, 0.01m))
                    {
                        // Rate pairs are tried in this order: 19/7, 7/19, 0/19, 19/0. The first
                        // pair whose computed VATs both match within 0.01 marks all five results
                        // Safe and ends the method.
                        decimal? nettoMwst = netto.CalcVatFromNet(MWST_BRUTTO);
                        decimal? netto2Mwst = netto2.CalcVatFromNet(MWST_NETTO);

                        if (nettoMwst.IsSimilar(mwst, 0.01m) && netto2Mwst.IsSimilar(mwst2, 0.01m))
                        {
                            _brutto.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.CaptureIntelligence);
                            _netto.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.CaptureIntelligence);
                            _mwst.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.CaptureIntelligence);
                            _netto2.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.CaptureIntelligence);
                            _mwst2.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.CaptureIntelligence);

                            // Returning stops later rate pairs from being tested once one pair has
                            // matched.
                            return;
                        }

                        // Second attempt with the rates swapped between the two net amounts.
                        nettoMwst = netto.CalcVatFromNet(MWST_NETTO);
                        netto2Mwst = netto2.CalcVatFromNet(MWST_BRUTTO);

                        if (nettoMwst.IsSimilar(mwst, 0.01m) && netto2Mwst.IsSimilar(mwst2, 0.01m))
                        {
                            _brutto.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.CaptureIntelligence);
                            _netto.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.CaptureIntelligence);
                            _mwst.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.CaptureIntelligence);
                            _netto2.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.CaptureIntelligence);
                            _mwst2.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.CaptureIntelligence);

                            return;
                        }

                        // Third attempt: the first net carries no VAT.
                        nettoMwst = netto.CalcVatFromNet(0);
                        netto2Mwst = netto2.CalcVatFromNet(MWST_BRUTTO);

                        if (nettoMwst.IsSimilar(mwst, 0.01m) && netto2Mwst.IsSimilar(mwst2, 0.01m))
                        {
                            _brutto.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.CaptureIntelligence);
                            _netto.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.CaptureIntelligence);
                            _mwst.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.CaptureIntelligence);
                            _netto2.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.CaptureIntelligence);
                            _mwst2.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.CaptureIntelligence);

                            return;
                        }

                        // Last attempt: the second net carries no VAT. If this also fails, the
                        // results keep whatever validity the single-pair check gave them.
                        nettoMwst = netto.CalcVatFromNet(MWST_BRUTTO);
                        netto2Mwst = netto2.CalcVatFromNet(0);

                        if (nettoMwst.IsSimilar(mwst, 0.01m) && netto2Mwst.IsSimilar(mwst2, 0.01m))
                        {
                            _brutto.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.CaptureIntelligence);
                            _netto.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.CaptureIntelligence);
                            _mwst.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.CaptureIntelligence);
                            _netto2.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.CaptureIntelligence);
                            _mwst2.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.CaptureIntelligence);
                        }
                    }
                }
            }
        }

        [CiMainMethod(CiType.Static)]
        [CiMethodValidity(CiMethodValidity.AlwaysValid)]
        [CiCategory("Rechnungen")]
        [CiDescription("Validiert Brutto Netto und Mwst")]
        public void RECHNUNGSBETRÄGE()
        {
            // Services come from two locators: the field service from ServiceFactory and the rest
            // from the Ninject kernel.
            IFieldService fieldService = ServiceFactory.Get<IFieldService>();
            ICIService ciService = Kernel.Instance.Get<ICIService>();
            ILineItemService lineItemService = Kernel.Instance.Get<ILineItemService>();
            IProfileService profileService = Kernel.Instance.Get<IProfileService>();

            // This list feeds every name lookup below and, through the instance fields, Collect
            // and FillValidationContainer.
            _fields = profileService.GetRelevantFieldsAndColumnsForProfile(CiClassBase.Profile);

            // Lookups match by name only, in list order, with no table filter.
            _brutField = _fields.FirstOrDefault(c => c.InternalName == "Gross");
            _netField = _fields.FirstOrDefault(c => c.InternalName == "Net");
            _vatField = _fields.FirstOrDefault(c => c.InternalName == "VAT");
            _netField2 = _fields.FirstOrDefault(c => c.InternalName == "Net2");
            _vatField2 = _fields.FirstOrDefault(c => c.InternalName == "VAT2");
            _expensesField = _fields.FirstOrDefault(c => c.InternalName == "Expenses");
            _discountField = _fields.FirstOrDefault(c => c.InternalName == "Discount");
            _vatTotal = _fields.FirstOrDefault(c => c.InternalName == "VatTotal");
            _netTotal = _fields.FirstOrDefault(c => c.InternalName == "NetTotal");
            _costOfLabour = _fields.FirstOrDefault(c => c.InternalName == "CostOfLabour");
            _costOfPainting = _fields.FirstOrDefault(c => c.InternalName == "CostOfPainting");
            _costOfMaterial = _fields.FirstOrDefault(c => c.InternalName == "CostOfMaterial");
            _advancePayment = _fields.FirstOrDefault(c => c.InternalName == "AdvancePayment");
            _usedPartsTax = _fields.FirstOrDefault(c => c.InternalName == "UsedPartsTax");

            // TaxRate may occur several times: as a table column and as one or two header fields,
            // which are told apart below.
            var taxRateFields = _fields.Where(c => c.InternalName == "TaxRate");

            var tables = profileService.GetRelevantTablesForProfile(CiClassBase.Profile, false);
            // Only the first relevant table takes part in validation.
            _table = tables.ElementAtOrDefault(0);

            InvoiceValidator validator = new InvoiceValidator(CiClassBase);

            // Must follow the field and table assignments above, since Collect reads them.
            var data = Collect();

            List<ValidationResultContainer> results = new List<ValidationResultContainer>();

            Field taxRateColumnField = null;

            if (_table != null)
            {
                // The tax-rate column is the TaxRate field attached to the table; it stays null
                // without a table.
                taxRateColumnField =
                    taxRateFields.FirstOrDefault(c => lineItemService.IsAttachedToTable(c, _table));
            }

            // Header tax rates are the first and second TaxRate fields that are not the column.
            // With [A header, B column, C header], the column is B, field 1 is A and field 2 is C.
            // If only one header exists, field 2 is null.
            Field taxRateField1 =
                taxRateFields.FirstOrDefault(c => c != taxRateColumnField);

            Field taxRateField2 = taxRateFields.FirstOrDefault(c => c != taxRateColumnField && c != taxRateField1);

            Field recognizedTableGrossField = null;
            Field recognizedTableTotalPriceField = null;
            Field recognizedTableDebitAndCreditSignField = null;

            if (_table != null)
            {
                // Table-specific fields must be attached to the table; a header field with the
                // same name is skipped.
                recognizedTableGrossField = _fields.FirstOrDefault(c => c.InternalName == "Gross" && lineItemService.IsAttachedToTable(c, _table));
                recognizedTableTotalPriceField = _fields.FirstOrDefault(c => c.InternalName == "TotalPrice" && lineItemService.IsAttachedToTable(c, _table));
                recognizedTableDebitAndCreditSignField = _fields.FirstOrDefault(c => c.InternalName == "DebitAndCreditSign" && lineItemService.IsAttachedToTable(c, _table));
            }

            Field taxRateKeyField = _fields.FirstOrDefault(c => c.InternalName == "TaxRateKey");
            // Defaults to true and changes only when the document type resolves fully to a
            // doctype.
            var employee = true;

            // The recognised document type leads, through its FieldId, to a field whose DoctypeId
            // identifies the doctype. The flag becomes whether its standard doctype IsInvoice.
            var docType = CiClassBase.Document.GetFinalResult("Dokumenttyp");
            if (docType != null)
            {
                var field = fieldService.GetField(docType.FieldId);
                if (field != null && field.DoctypeId > 0)
                {
                    var doctypeService = Kernel.Instance.Get<IDoctypeService>();
                    var doctype = doctypeService.GetDoctype(field.DoctypeId);
                    if (doctype != null)
                    {
                        employee = doctype.StandardDoctype.IsInvoice();
                    }
                }
            }

            // The document's own input type is used unless it was detected and a DocumentInputType
            // field holds non-empty recognised text. When the type is NotDetected, that field is
            // never consulted.
            DocumentInputType documentInputType = CiClassBase.Document.DocumentInputType;
            if (documentInputType != DocumentInputType.NotDetected)
            {
                Field fieldDocumentInputType = _fields.FirstOrDefault(c => c.InternalName == "DocumentInputType");

                if (fieldDocumentInputType != null)
                {
                    RecognitionResult recognitionResultDocumentInputType = CiClassBase.Document.GetFinalResult(fieldDocumentInputType);

                    if (recognitionResultDocumentInputType != null && !string.IsNullOrEmpty(recognitionResultDocumentInputType.Text))
                    {
                        // The recognised text is matched to an enum name ignoring case. Text that
                        // names no member leaves the document's own value in place.
                        DocumentInputType parsedDocumentInputType;
                        if (System.Enum.TryParse(recognitionResultDocumentInputType.Text, true, out parsedDocumentInputType))
                        {
                            documentInputType = parsedDocumentInputType;
                        }
                    }
                }
            }

            // Each container is validated with identical settings; only the header results and the
            // line-item table differ.
            foreach (var container in data)
            {
                ValidationResultContainer result = validator.Validate(container, taxRateColumnField,
                    taxRateField1, taxRateField2, recognizedTableGrossField, recognizedTableTotalPriceField, taxRateKeyField, _table, recognizedTableDebitAndCreditSignField, employee, documentInputType, CiClassBase.Profile);

                results.Add(result);
            }

            if (results.Any())
            {
                // The result with the most Safe entries wins. OrderByDescending is stable, so ties
                // keep Collect's order: barcode, then OCR, then input screen. Collect always adds
                // the barcode container, so the list is not empty.
                ValidationResultContainer bestResult = results.OrderByDescending(c => c.SafeCount).First();

                WriteResultsToFinalResults(bestResult);
            }
        }

        /// <summary>
        /// Builds candidate containers that share the same header results and differ only in the
        /// line-item table, taken from barcode, OCR and input-screen recognition in that order.
        /// </summary>
        private IEnumerable<InvoiceValidationContainer> Collect()
        {
            List<InvoiceValidationContainer> containers = new List<InvoiceValidationContainer>();

            InvoiceValidationContainer container = new InvoiceValidationContainer();
            // Each container is filled separately, so every candidate gets its own set of header
            // results.
            FillValidationContainer(container);

            if (_table != null)
            {
                container.RecognizedLineItems = CiClassBase.Document.GetPossibleTable(_table.Id, RecognitionSource.Barcode);
            }

            // The barcode container is added even when no barcode table was found.
            containers.Add(container);

            container = new InvoiceValidationContainer();
            FillValidationContainer(container);

            if (_table != null)
            {
                container.RecognizedLineItems = CiClassBase.Document.GetPossibleTable(_table.Id, RecognitionSource.Ocr);
            }

            // The OCR and input-screen candidates are kept only when they carry a table.
            if (container.RecognizedLineItems != null)
            {
                containers.Add(container);
            }

            container = new InvoiceValidationContainer();
            FillValidationContainer(container);

            if (_table != null)
            {
                container.RecognizedLineItems = CiClassBase.Document.GetPossibleTable(_table.Id, RecognitionSource.InputScreen);
            }

            if (container.RecognizedLineItems != null)
            {
                containers.Add(container);
            }

            return containers;
        }

        private void FillValidationContainer(InvoiceValidationContainer invoiceValidationContainer)
        {
            // Copies the final result of each header amount field into the container; fields
            // missing from the profile give null.
            invoiceValidationContainer.GrossResult = GetResult(_brutField);
            invoiceValidationContainer.NetResult1 = GetResult(_netField);
            invoiceValidationContainer.NetResult2 = GetResult(_netField2);
            invoiceValidationContainer.NetResultTotal = GetResult(_netTotal);
            invoiceValidationContainer.UsedPartsTax = GetResult(_usedPartsTax);
            invoiceValidationContainer.VatResult1 = GetResult(_vatField);
            invoiceValidationContainer.VatResult2 = GetResult(_vatField2);
            invoiceValidationContainer.VatResultTotal = GetResult(_vatTotal);
            invoiceValidationContainer.AdvancePayment = GetResult(_advancePayment);
            invoiceValidationContainer.CostOfLabour = GetResult(_costOfLabour);
            invoiceValidationContainer.CostOfMaterial = GetResult(_costOfMaterial);
            invoiceValidationContainer.CostOfPainting = GetResult(_costOfPainting);
            invoiceValidationContainer.Discount = GetResult(_discountField);
            invoiceValidationContainer.Expenses = GetResult(_expensesField);
        }

        public RecognitionResult GetResult(Field field)
        {
            // Tolerates fields the profile does not define.
            if (field == null)
                return null;
            return CiClassBase.Document.GetFinalResult(field);
        }

        public void WriteResultsToFinalResults(ValidationResultContainer container)
        {
            // Applies the chosen validation result: header results become Safe and are stored as
            // final results, cell results are marked Safe, and the table is stored.
            LineItemDataTable lineItemData = container.LineItemDataTable;

            foreach (RecognitionResult result in container.SafeResults)
            {
                result.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.CaptureIntelligence);
                // The field is fetched by the result's FieldId so the result is re-added as the
                // final result under that same field.
                Field field = Kernel.Instance.Get<IFieldService>().GetField(result.FieldId);
                CiClassBase.Document.AddFinalResult(field, result);
            }

            // Cell results are only marked, not added as final results; they belong to the table
            // stored below.
            foreach (RecognitionResult result in container.SafeCellResults)
            {
                result.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.CaptureIntelligence);
            }

            // The table is stored even when no result was found Safe.
            CiClassBase.Document.AddFinalTable(container.LineItemDataTable);
        }
    }
}
