/*
 * Derives the fields an export needs from a captured document and writes them into its field
 * collection. Prepare is the single entry point. It stores the client id, reads the supplier
 * number from the field with internal name SupplierRefId and resolves the names of the GLN fields.
 * It then sets the sender VAT id, the sender and receiver GLNs, the net, gross and tax totals, a
 * copy of the invoice number and a document type code. The totals sum selected rows of the
 * accounting line-item table, and the sign of the gross total marks a credit note, which decides
 * the type code.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Addresses;
using valreza.CaptureThis.Common.GLN;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Booking;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Workflow.Core;

using valreza.Learning.Core.IServices.Recognition;


using Ninject;

namespace valreza.Alexa
{
    public class AlexaFieldPreparer : ProgrammabilityHelper
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(AlexaFieldPreparer));

        private string _rechnungsnummerAlexa = "RechnungsnummerAlexa";
        private string _dokumenttypAlexa;
        private string _rechnungsnummerAlexaGu = "RechnungsnummerAlexaGu";
        private string _steuernummerAbsender = "BillVatId";
        private string _sachkonto = "Sachkonto";
        private string _supplierColumn = "Kreditorennummer";
        /// <summary>
        /// Container field names for the GLNs, resolved in Prepare from internal names and falling
        /// back to those names; SetGLNs needs them set first.
        /// </summary>
        private string _receiverFieldname4GLN;
        private string _senderFieldname4GLN;
        /// <summary>
        /// Set by Prepare; SetVatId uses it to find the supplier address under the right client.
        /// </summary>
        private int _clientId;

        public void Prepare(DocumentContainer container, Profile profile, int clientId)
        {
            _clientId = clientId;
            // kreditorennummer suchen, welche in der Dc steht

            string kreditorNo = GetKreditorNo(container);

            IFieldService fs = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            var field = fs.GetFieldByInternalName("ReceiverGLN");
            _receiverFieldname4GLN = field != null ? field.Name : "ReceiverGLN";

            var field2 = fs.GetFieldByInternalName("SenderGLN");
            _senderFieldname4GLN = field2 != null ? field2.Name : "SenderGLN";

            SetVatId(container, profile, kreditorNo);
            SetGLNs(container, profile, kreditorNo);
            // Must run before SetAlexaDoctypeType, because the credit-note flag derived here picks
            // the type code.
            SetAmounts(container, profile, out var isCreditNote);

            SetInvoiceNo(container, isCreditNote);

            SetAlexaDoctypeType(container, isCreditNote);
        }

        /// <summary>
        /// Copies the text of the field with internal name InvoiceNumber into RechnungsnummerAlexa,
        /// replacing any earlier copy. Nothing is written when no such field is defined or it has
        /// no name.
        /// </summary>
        private void SetInvoiceNo(DocumentContainer container, bool isCreditNote)
        {
            IFieldService fs = IoC_Kernel.Kernel.Instance.Get<IFieldService>();

            var invoiceField = fs.GetFieldByInternalName("InvoiceNumber");

            if (invoiceField != null && invoiceField.Name != null)
            {
                DocumentField df = container.FieldCollection[invoiceField.Name];

                RemoveFieldValue(container, _rechnungsnummerAlexa);

                container.FieldCollection.Add(_rechnungsnummerAlexa, new DocumentField() { Text = df.Text, InternalValue = df.Text });
            }
        }

        /// <summary>
        /// Net and gross are summed separately with the same row filter, and tax is their
        /// difference. Example: net 100 and gross 119 give tax 19. A gross of -119 sets
        /// isCreditNote. Each target field is removed before it is added, so a rerun replaces the
        /// earlier value.
        /// </summary>
        private void SetAmounts(
            DocumentContainer container,
            Profile profile,
            out bool isCreditNote
        )
        {
            decimal netTotal = GetNetTotal(container, profile);
            decimal grossTotal = GetGrossTotal(container, profile);
            decimal vatTotal = grossTotal - netTotal;

            isCreditNote = grossTotal < 0;

            RemoveFieldValue(container, "WarenwertAlexa");
            container.FieldCollection.Add("WarenwertAlexa", new DocumentField() { Text = netTotal.ToString(), InternalValue = netTotal });
            RemoveFieldValue(container, "BruttoAlexa");
            container.FieldCollection.Add("BruttoAlexa", new DocumentField() { Text = grossTotal.ToString(), InternalValue = grossTotal });
            RemoveFieldValue(container, "SteuerAlexa");
            container.FieldCollection.Add("SteuerAlexa", new DocumentField() { Text = vatTotal.ToString(), InternalValue = vatTotal });
        }

        private void SetGLNs(DocumentContainer container, Profile profile, string kreditorNo)
        {
            // Sender GLN is looked up in the value list KreditorGlnNummer: the Key column is
            // matched against the supplier number and the GLN column is returned.
            SetSenderGLN(kreditorNo, "Key", "KreditorGlnNummer", "GLN", _senderFieldname4GLN, container);

            SetReceiverGLN(container, profile);
        }

        /// <summary>
        /// Looks up the supplier number as a customer-type address for this client and profile, and
        /// stores its VAT id in BillVatId marked as database-valid. If no address is found the
        /// field is still written, holding an empty string.
        /// </summary>
        private void SetVatId(DocumentContainer container, Profile profile, string kreditorNo)
        {
            IAddressService addressService = IoC_Kernel.Kernel.Instance.Get<IAddressService>();
            Address address = addressService.GetByClient(kreditorNo, _clientId, profile.Id, valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType.Customer);
            DocumentField vatId = new DocumentField(0, _steuernummerAbsender, "Custom");
            vatId.Validity = CaptureThis.Common.Recognition.ValidityContainer.SafeByDatabase;
            string vatIdText = "";
            if (address != null)
            {
                vatIdText = (string)(address.VatId ?? string.Empty);
            }
            vatId.InternalValue = vatIdText;
            vatId.Text = vatIdText;
            container.AddOrReplaceDocumentField(vatId);
        }

        /// <summary>
        /// Returns the text of the field named after the one with internal name SupplierRefId, or
        /// null when that name is blank.
        /// </summary>
        private static string GetKreditorNo(DocumentContainer container)
        {
            IFieldService fs = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            var field = fs.GetFieldByInternalName("SupplierRefId");

            string kreditorNo = null;
            if (!string.IsNullOrWhiteSpace(field.Name))
            {
                DocumentField df = container.FieldCollection[field.Name];
                kreditorNo = df.Text;
            }
            return kreditorNo;
        }

        /// <summary>
        /// The profile's default receiver is parsed by GLNFormatParser but written only into an
        /// empty receiver field, so a GLN already on the document is kept. A missing field is
        /// created first so the blank check has a field to test.
        /// </summary>
        private void SetReceiverGLN(DocumentContainer container, Profile profile)
        {
            string receiverGln = null;

            if (profile.CustomSettings.ContainsKey(ProfileCustomSettingConstants.ALEXA_DEFAULT_RECEIVER))
            {
                receiverGln = profile.CustomSettings[ProfileCustomSettingConstants.ALEXA_DEFAULT_RECEIVER];
            }

            receiverGln = new GLNFormatParser().Parse(receiverGln);

            // Empfänger GLN auf Wert setzen, wenn noch nicht hinterlegt
            if (!container.FieldCollection.ContainsKey(_receiverFieldname4GLN))
            {
                container.FieldCollection.Add(_receiverFieldname4GLN, new DocumentField() { FieldName = _receiverFieldname4GLN });
            }
            DocumentField receiverGLNField = container.FieldCollection[_receiverFieldname4GLN];
            if (string.IsNullOrWhiteSpace(receiverGLNField.Text))
            {
                receiverGLNField.Text = receiverGln;
                receiverGLNField.InternalValue = receiverGln;
            }
        }

        /// <summary>
        /// Stores 381 for credit notes and 380 otherwise in Dokumenttyp_Alexa. The field is removed
        /// first, so the ContainsKey guards find it absent and the new code takes the old one's
        /// place.
        /// </summary>
        private void SetAlexaDoctypeType(DocumentContainer container, bool isCreditNote)
        {
            _dokumenttypAlexa = "Dokumenttyp_Alexa";
            RemoveFieldValue(container, _dokumenttypAlexa);

            if (isCreditNote == false)
            {
                if (!container.FieldCollection.ContainsKey(_dokumenttypAlexa)) container.FieldCollection.Add(_dokumenttypAlexa, new DocumentField() { Text = "380", InternalValue = "380", FieldName = _rechnungsnummerAlexa });
            }
            else
            {
                if (!container.FieldCollection.ContainsKey(_dokumenttypAlexa)) container.FieldCollection.Add(_dokumenttypAlexa, new DocumentField() { Text = "381", InternalValue = "381", FieldName = _rechnungsnummerAlexa });
            }
        }

        /// <summary>
        /// Net total from the PostingNet column, filtered and signed as in ExtractValueForAccounts.
        /// </summary>
        private decimal GetNetTotal(DocumentContainer container, Profile profile)
        {
            string netInternalName = "PostingNet";

            return ExtractValueForAccounts(container, profile, netInternalName);
        }

        /// <summary>
        /// Gross total from the PostingGross column, with the same row filter as the net total.
        /// </summary>
        private decimal GetGrossTotal(DocumentContainer container, Profile profile)
        {
            string grossInternalName = "PostingGross";

            return ExtractValueForAccounts(container, profile, grossInternalName);
        }

        /// <summary>
        /// Sums one amount column of the AccountingTable line items. It returns 0 when the table,
        /// this container's rows for it, the amount field or the PostingAccount field is missing. A
        /// row counts if its amount is set and the profile includes all accounts or lists its
        /// account text. Rows whose sign cell equals the credit-note sign are negated. Example:
        /// goods account 3400 with 3400 at 100, 3400 at 20 marked credit, and 4800 at 50 gives 80.
        /// </summary>
        private static decimal ExtractValueForAccounts(
            DocumentContainer container,
            Profile profile,
            string internalNameOfAmountField)
        {
            var total = 0m;

            IFieldService fs = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            var idxField = fs.GetFieldByInternalName(internalNameOfAmountField);

            string[] accountsToIncludeInTotal = profile.GetCustomSettingValues(ProfileCustomSettingConstants.ALEXA_GOODS_ACCOUNTS);
            bool allAccountsShallBeIncludedInTotal = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.BTE_WRITE_VALUES_FOR_ALL_ACCOUNTS, false);

            ILineItemService lfs = IoC_Kernel.Kernel.Instance.Get<ILineItemService>();
            var lineItemTable = lfs.GetTable("AccountingTable");
            if (lineItemTable != null)
            {
                if (container.LineItemData.ContainsKey(lineItemTable.Id))
                {
                    var basicTable = container.LineItemData[lineItemTable.Id];
                    if (basicTable != null)
                    {
                        var fieldAccountNo = fs.GetFieldByInternalName("PostingAccount");
                        if (fieldAccountNo != null && idxField != null)
                        {
                            ICreditDebitSignService debitCreditService = IoC_Kernel.Kernel.Instance.Get<ICreditDebitSignService>();
                            // The credit-note sign is fetched once per call and compared as text
                            // against each row's sign cell.
                            var creditSign = debitCreditService.GetCreditDebitSignForCreditNote(CaptureThis.Common.Doctypes.DocumentInputType.PmFile, profile);
                            Field debitCreditSignField = fs.GetFieldByInternalName("DebitAndCreditSign");


                            foreach (CaptureThis.Common.Recognition.LineItems.LineItemDataRow row in basicTable.Rows)
                            {
                                CaptureThis.Common.Recognition.LineItems.LineItemDataCell amountCell = row[idxField.Name];
                                // Rows without an amount are skipped silently, before any account
                                // test.
                                if (amountCell != null &&
                                    amountCell.InternalValue != null)
                                {
                                    CaptureThis.Common.Recognition.LineItems.LineItemDataCell accountCell = row[fieldAccountNo.Name];

                                    var filterValues = accountsToIncludeInTotal;

                                    if (allAccountsShallBeIncludedInTotal
                                        || (accountCell != null &&
                                           filterValues.Contains(accountCell.Text)))
                                    {
                                        var amountValue = Convert.ToDecimal(amountCell.InternalValue);
                                        // revert sign
                                        if (debitCreditSignField != null)
                                        {
                                            var debitCreditSignCell = row[debitCreditSignField.Name];
                                            if (debitCreditSignCell != null)
                                            {
                                                var lineItemSign = debitCreditSignCell.Text;
                                                if (creditSign == lineItemSign)
                                                {
                                                    amountValue *= -1;
                                                }
                                            }
                                        }

                                        total += amountValue;
                                    }
                                    else
                                    {
                                        // Excluded rows only produce log entries: a warning for a
                                        // blank account, an info entry naming any other account.
                                        if(accountCell == null || string.IsNullOrWhiteSpace(accountCell.Text))
                                        {
                                            _log.WarnFormat("Das zugewiesene Sachkonto '{0}' ist leer");
                                        }
                                        else
                                        {
                                            _log.InfoFormat("Das zugewiesene Sachkonto '{0}' ist kein Warenwert Konto", accountCell.Text);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return total;
        }

        private static void RemoveFieldValue(DocumentContainer container, string fieldName)
        {
            if (container.FieldCollection.ContainsKey(fieldName)) container.FieldCollection.Remove(fieldName);
        }

        /// <summary>
        /// Gives the stored decimal the requested sign: its absolute value, negated for credit
        /// notes. Example: -5 with creditNote false becomes 5. Absent or null fields are left
        /// alone; otherwise InternalValue must hold a boxed decimal or the cast throws.
        /// </summary>
        public void ToNegativeValue(bool creditNote, string fieldName, DocumentContainer container)
        {
            if (!container.FieldCollection.ContainsKey(fieldName)) return;

            DocumentField df = container.FieldCollection[fieldName];
            if (df == null) return;

            var v = (decimal)df.InternalValue;

            int sign = creditNote ? -1 : 1;

            v = Math.Abs(v) * sign;

            df.InternalValue = v;
        }

        /// <summary>
        /// Looks up kreditorNo in column searchColumnInValueList of list valueListName and takes
        /// the first value of column returnColumnForTargetField. With a blank supplier number or no
        /// match, an empty string goes to the parser.
        /// </summary>
        public void SetSenderGLN(
            string kreditorNo,
            string searchColumnInValueList,
            string valueListName,
            string returnColumnForTargetField,
            string targetFieldName,
            DocumentContainer dc
        )
        {
            string preferredSender = "";
            if (!string.IsNullOrWhiteSpace(kreditorNo))
            {

                var returnValues = GetColumnValuesFromValueList(kreditorNo, searchColumnInValueList, valueListName, returnColumnForTargetField);
                if (returnValues.Count > 0)
                {
                    preferredSender = returnValues.ElementAt(0)?.ToString() ?? "";
                }
            }

            preferredSender = new GLNFormatParser().Parse(preferredSender);

            // Unlike the receiver GLN, the sender field is replaced even when the lookup gave
            // nothing.
            RemoveFieldValue(dc, targetFieldName);
            if (!dc.FieldCollection.ContainsKey(targetFieldName)) dc.FieldCollection.Add(targetFieldName, new DocumentField() { Text = preferredSender, InternalValue = preferredSender, FieldName = targetFieldName });
        }
    }
}
