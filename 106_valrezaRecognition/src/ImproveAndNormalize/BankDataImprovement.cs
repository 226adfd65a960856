/*
 * Works on the page's multi-value BankCode and AccountNo recognition results, where results that
 * share an array index form one bank entry. InitializeFields marks each such result invalid and
 * groups them by index into BankData entries of an AddressData. FinalizeBankData merges lookup
 * entries from an AddressImproveResults into that list, creates results for missing fields and
 * marks the kept results valid again, relying on the Valid flags that InitializeFields cleared.
 * RemoveNonValidFields deletes results still marked invalid when foundRefId is set. Improve
 * returns a result built with false and runs RemoveNonValidFields in its finally block.
 */
using System;
using System.Linq;

using System.Data;

using valreza.Core;
using valreza.Core.DataConnection;
using valreza.CaptureThis.Common.Recognition;
using Ninject;

using valreza.AF.Common;
using valreza.AF.Common.Static;
using valreza.AF.Common.Attributes;

using valreza.Recognition;
using valreza.Recognition.Attributes;
using valreza.Recognition.Improvements;

namespace valreza.Recognition.ImproveAndNormalize
{
    [Serializable]
    public class BankDataImprovement : ImprovementBase
    {
        /// <summary>
        /// Index of the data connection chosen in the SelectDataConConfiguration form; it is
        /// serialized to the script together with the other configured values.
        /// </summary>
        private int connectionIndex = 0;
        [SerializeToScript()]
        [ShowConfiguration(typeof(valreza.Recognition.ConfigurationForms.SelectDataConConfiguration), Header = "Data connection", InfoText = "Select the data connection", Order = 0)]
        public int ConnectionIndex
        {
            get { return this.connectionIndex; }
            set { this.connectionIndex = value; }
        }

        /// <summary>
        /// For each lookup entry not marked Found, this looks for a local invalid BankData with the
        /// same bank code, and otherwise for one with the same non-empty account number; if neither
        /// exists, a new BankData is made. The entry then takes the lookup values and is marked
        /// valid, and its CreateField flags record which fields still have no recognition result on
        /// the page.
        /// </summary>
        private void FinalizeBankData(AddressData addressData, AddressImproveResults addressImproveResult)
        {
            // The query is lazy, so Any and the foreach each evaluate the filter again.
            var notFoundBankDatas = addressImproveResult.BankDatas.Where(v => v.Found == false);
            if (notFoundBankDatas.Any())
            {
                foreach (var bankResult in notFoundBankDatas)
                {
                    // Only entries that are still invalid can match, so an entry that was
                    // validated further down in an earlier iteration cannot be claimed a second
                    // time.
                    BankData bankData = addressData.BankDatas.Where(v => v.Valid == false && v.BankCode.Value == bankResult.BankCode.DataValue).FirstOrDefault();
                    bool foundByBankCode = false;
                    bool foundByAccountNo = false;

                    if (bankData == null)
                    {
                        // The fallback needs a non-empty lookup account number, so an empty value
                        // never matches a local entry whose account number is also empty.
                        bankData = addressData.BankDatas.Where(v => v.Valid == false && !string.IsNullOrEmpty(bankResult.AccountNo.DataValue) && v.AccountNo.Value == bankResult.AccountNo.DataValue).FirstOrDefault();
                        if (bankData != null)
                            foundByAccountNo = true;
                    }
                    else
                    {
                        foundByBankCode = true;
                        
                        //Wenn die Bankdaten gefunden werden aber die Kontonummer nicht, dann im Queryergebnis war keine Kontonummer Vorhanden
                        //Um das Feld anzulegen wenn der Bankcode in der Datenbank Vorhanden ist wird bool zugewiesen
                        if(!string.IsNullOrEmpty(bankResult.AccountNo.DataValue))
                        {
                            bankData.AccountNo.CreateField = true;
                        }
                    }

                    if (bankData == null)
                        bankData = new BankData();

                    // An entry not matched by account number has no existing account result to
                    // reuse, so the field is flagged for creation whenever the lookup supplies a
                    // value.
                    if (!foundByAccountNo)
                    {
                        if (!string.IsNullOrEmpty(bankResult.AccountNo.DataValue))
                        {
                            bankData.AccountNo.CreateField = true;
                        }

                    }

                    if(!foundByBankCode)
                    {
                        if (!string.IsNullOrEmpty(bankResult.BankCode.DataValue))
                        {
                            bankData.BankCode.CreateField = true;
                        }
                    }

                    // Both values are overwritten even when only one field matched; for example,
                    // an entry matched by bank code "12345678" with local account "999" and lookup
                    // account "1000" ends up with account "1000".
                    bankData.AccountNo.Value = bankResult.AccountNo.DataValue;
                    bankData.AccountNo.Valid = true;
                    bankData.BankCode.Value = bankResult.BankCode.DataValue;
                    bankData.BankCode.Valid = true;
                    bankData.Valid = true;

                    // Matched entries are already in the list, so only newly built ones are added.
                    if (!foundByBankCode && !foundByAccountNo)
                    {
                        addressData.BankDatas.Add(bankData);
                    }
                }
            }

            // Second pass: each valid entry either gets new results created or has its existing
            // results marked valid again.
            foreach (var v in addressData.BankDatas)
            {
                if (v.Valid)
                {
                    bool invalidCreated = false;

                    //Wenn es den Bankcode gibt aber die Kontonummer nicht, dann muss dort das Fehlerfeld hinzugefügt werden
                    if(v.AccountNo.CreateField && v.BankCode.CreateField)
                    {
                        // Both flags are set when neither field exists on the page, so the pair
                        // needs a fresh index.
                        invalidCreated = true;
                    }
                    else if (v.AccountNo.CreateField)
                    {
                        // The new account number is placed at the array index of the existing
                        // bank-code result, so the two stay paired; if that result cannot be found
                        // by name, a fresh pair is created instead.
                        var bankCode = _results.GetResult(v.BankCode.Name, Page);
                        if (bankCode != null)
                        {
                            _results.CreateMultiRecognitionResult(v.AccountNo.Value, RecognitionType.Manual, null, Page, Identifier, bankCode.ArrayIndex, "AccountNo");
                        }
                        else
                        {
                            invalidCreated = true;
                        }
                    }
                    else if(v.BankCode.CreateField)
                    {
                        // This mirrors the branch above: the new bank code takes the array index
                        // of the existing account-number result.
                        var accountNo = _results.GetResult(v.AccountNo.Name, Page);
                        if (accountNo != null)
                        {
                            _results.CreateMultiRecognitionResult(v.BankCode.Value, RecognitionType.Manual, null, Page, Identifier, accountNo.ArrayIndex, "BankCode");
                        }
                        else
                        {
                            invalidCreated = true;
                        }
                    }

                    if (invalidCreated)
                    {
                        // Both new results share the index that GetNextIndex returns for BankCode,
                        // which keeps the bank code and the account number paired.
                        var index = _results.GetNextIndex("BankCode");
                        var customerIdResult = _results.CreateMultiRecognitionResult(v.BankCode.Value, RecognitionType.Manual, null, Page, Identifier, index, "BankCode");
                        var customerAccnoResult = _results.CreateMultiRecognitionResult(v.AccountNo.Value, RecognitionType.Manual, null, Page, Identifier, index, "AccountNo");
                        customerIdResult.Valid = true;
                        customerAccnoResult.Valid = true;
                    }
                    else
                    {
                        //Ansonsten normal setzten
                        var bankCode = _results.GetMultiResult("BankCode", v.Index, Page);
                        // Marking the results at the entry's own index valid again keeps
                        // RemoveNonValidFields from deleting them.
                        if (bankCode != null)
                        {
                            bankCode.Valid = true;
                        }

                        var accountNo = _results.GetMultiResult("AccountNo", v.Index, Page);
                        if (accountNo != null)
                        {
                            accountNo.Valid = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds one BankData per array index: each BankCode result starts an entry, and each
        /// AccountNo result joins the entry with its index or starts a new one. For example, bank
        /// codes at indexes 0 and 1 plus account numbers at 1 and 2 give entries 0, 1 and 2, and
        /// only entry 1 holds both fields.
        /// </summary>
        private AddressData InitializeFields()
        {
            AddressData addressData = new AddressData();
            var bankCodes = _results.GetMultiResults("BankCode", Page);
            var accountNos = _results.GetMultiResults("AccountNo", Page);

            if (bankCodes != null)
            {
                foreach (var bc in bankCodes)
                {
                    // Each visited result is marked invalid here, so only results that are
                    // explicitly re-validated later survive RemoveNonValidFields.
                    bc.Valid = false;
                    var v = new BankData();
                    v.Index = bc.ArrayIndex;
                    v.BankCode.Name = bc.ItemName;
                    v.BankCode.Value = bc.Text;
                    addressData.BankDatas.Add(v);
                }
            }

            if (accountNos != null)
            {
                foreach (var accountNo in accountNos)
                {
                    // If two bank codes share an index, the account number joins the first entry
                    // with that index.
                    var v = addressData.BankDatas.Where(c => c.Index == accountNo.ArrayIndex).FirstOrDefault();
                    accountNo.Valid = false;
                    if (v == null)
                    {
                        v = new BankData();
                        addressData.BankDatas.Add(v);
                    }
                    v.Index = accountNo.ArrayIndex;
                    v.AccountNo.Name = accountNo.ItemName;
                    v.AccountNo.Value = accountNo.Text;
                }
            }

            return addressData;
        }

        bool foundRefId = false;
        /// <summary>
        /// Removes by item name every page BankCode and AccountNo result whose Valid flag is false,
        /// but only while foundRefId is true; otherwise no result is touched.
        /// </summary>
        private void RemoveNonValidFields()
        {
            if (foundRefId)
            {
                var bankCodes = _results.GetMultiResults("BankCode",Page);
                var accountNos = _results.GetMultiResults("AccountNo",Page);

                if (bankCodes != null)
                {
                    foreach (var v in bankCodes)
                    {
                        if (v.Valid == false)
                        {
                            _results.RemoveResult(v.ItemName, Page);
                        }
                    }
                }

                if (accountNos != null)
                {
                    foreach (var v in accountNos)
                    {
                        if (v.Valid == false)
                        {
                            _results.RemoveResult(v.ItemName, Page);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Name of the fuzzy set that InitializeFuzzyImprovementSet looks up in the configuration.
        /// </summary>
        private string fuzzySet = "Absender Daten ermitteln";
        [SerializeToScript()]
        [ShowConfiguration(typeof(valreza.Recognition.ConfigurationForms.StringConfiguration), Order = 8, InfoText = "Fuzzy Set:", Header = "")]
        public string FuzzySet
        {
            get { return this.fuzzySet; }
            set { this.fuzzySet = value; }
        }

        private FuzzyImprovementSet set = null;
        private bool initialized = false;
        /// <summary>
        /// The lookup runs only once: initialized is set even when there is no configuration or no
        /// set with that name, so set stays null and the lookup is not repeated.
        /// </summary>
        private void InitializeFuzzyImprovementSet()
        {
            if (this.initialized == false)
            {
                if (Configuration != null && Configuration.FuzzyConfig != null)
                {
                    this.set = this.Configuration.FuzzyConfig.Sets.FirstOrDefault(c => c.Name == this.fuzzySet);
                }

                this.initialized = true;
            }
        }

        /// <summary>
        /// The finally block runs RemoveNonValidFields before the result is handed back; the
        /// trailing return null is reached only if the try block throws.
        /// </summary>
        public override ImprovementResult Improve()
        {
            try
            {
                return new ImprovementResult(false);
            }
            catch
            {

            } 
            finally
            {
                RemoveNonValidFields();
            }

            return null;
        }

        private string BuildQuery(string supplierRefId)
        {
            // Each single quote in the supplier id is doubled so it stays inside the quoted
            // literal, e.g. A'B becomes 'A''B'; a null id produces SupplierId = ''.
            return "select AccountNo,BankCode from " + this.table + "  where SupplierId = '" + (supplierRefId ?? "").Replace("'", "''") + "'";
        }

        /// <summary>
        /// The table name is inserted into the query text as it is, without quoting.
        /// </summary>
        private string table = "SupplierDataSoundex";
    }
}
