/*
 * Finds earlier records that match the current document's invoice number, creditor, amount and
 * claim number. It reads these through the field access it inherits, which must be bound with
 * `Intialize` first. Matches are returned as a list of record ids, and the action is set to
 * ShowMessage. No match gives an empty list and None.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

using valreza.CaptureThis.Common.Recognition;
using valreza.PropertyExpert.Helper;
using valreza.PropertyExpert.PropertyExpert.Domain;
using valreza.Learning.Core.IServices.Log;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.IoC_Kernel;
using PropertyExpert.DataLayer.Load;
using valreza.Data;
using valreza.ValnoVia;

namespace valreza.PropertyExpert.Completion
{
    public class DuplicateChecker : ProgrammabilityHelper
    {
        private ILogService _logService = Kernel.Instance.Get<ILogService>();
        private string _barcode;
        private string _archiveId;
        private string _userName;
        private bool _fromCompletion = false;

        /// <summary>
        /// Without `Intialize`, every field reads as string.Empty, so the invoice test fails and
        /// the method returns an empty list with None.
        /// </summary>
        public List<string> GetDuplicate(bool fromCompletion, string barcode, string archiveId, string userName, out DuplicateRecordAction action)
        {
            // The call arguments are kept in fields for later use by `WriteLog`.
            _fromCompletion = fromCompletion;
            _barcode = barcode;
            _archiveId = archiveId;
            _userName = userName;
            List<string> result = new List<string>();
          
            object invoice = GetFieldValue(Constants.InvoiceNumberFieldName);
            object creditor = GetFieldValue(Constants.KreditorFieldName);
            object damageNumber = GetFieldValue(Constants.Schadennummer_Fieldname);
            object amount = GetFieldValue(Constants.BetragFieldName);

            // Creditor must parse as an integer and amount must already be a boxed decimal, or the
            // call below throws. A missing claim number is checked as an empty one.
            if (invoice != null && invoice.ToString() != "" && creditor != null && creditor.ToString() != "" && amount != null)
            {
                LoadBelegFromDatabase load = new LoadBelegFromDatabase();
                var dopplerList = load.CheckDoppler(Convert.ToString(damageNumber), Int32.Parse(creditor.ToString()), invoice.ToString(), (decimal)amount);
                // A null or empty result falls through to the None branch.
                if (dopplerList != null && dopplerList.Count > 0)
                {
                    action = DuplicateRecordAction.ShowMessage;
                    foreach (var x in dopplerList)
                    {
                        // For matches with record ids 17 and 42, the result is ["17", "42"].
                        result.Add(x.BelegId.ToString());
                    }
                    return result;
                }
            }
            action = DuplicateRecordAction.None;
            return new List<string>();


        }

        /// <summary>
        /// Writes only when a barcode was supplied to the last `GetDuplicate` call, and keys the
        /// log entry by that barcode.
        /// </summary>
        private void WriteLog(string message, string logtype = "Info")
        {
            if (!string.IsNullOrEmpty(_barcode))
            {
                _logService.Insert(_archiveId, message, _barcode, logtype, _userName, "Nacherfassung");
            }

        }


    }
}
