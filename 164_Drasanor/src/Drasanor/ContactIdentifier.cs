/*
 * Works out the contact person ("Ansprechpartner") for a document and returns it as a string.
 * GetContact stores the call's context (completion flag, barcode, archive id, station, user) in
 * fields that both WriteLog overloads read, so it must set them before any logging. A value
 * already set by the user is kept; outside completion mode a value set by a lookup rule is also
 * kept while "Projektnummer" is empty. Otherwise it tries supplier plus department, department, AX
 * order number, debtor and project in turn, where the first match wins, then checks that match
 * again with CheckValueList and returns the entry it gives.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data.SqlClient;
using valreza.AF.Common;
using valreza.CaptureThis.Common.Recognition;
using valreza.Data;
using valreza.Learning.Core.Services;
using Ninject;

namespace Drasanor
{
    public class ContactIdentifier : ProgrammabilityHelper
    {
        private string _barcode;
        private string _archiveId;
        private string _statioName;
        private string _userName;
        /// <summary>
        /// Resolved once per instance from the Ninject kernel; every WriteLog call that is not
        /// suppressed ends up in its Insert method.
        /// </summary>
        private readonly valreza.Learning.Core.IServices.Log.ILogService _logService = IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.Log.ILogService>(); 
        /// <summary>
        /// Copied from the GetContact argument on each call; both WriteLog overloads read this
        /// field, not a parameter, to decide whether to log.
        /// </summary>
        private bool _fromCompletion = false;

        public ContactIdentifier()
        {
            
            
        }

        /// <summary>
        /// Throws on a null barcode or archiveId, but an empty barcode is allowed and only turns
        /// logging off. Each call overwrites the context fields, so log entries always carry the
        /// values of the most recent call.
        /// </summary>
        public string GetContact(bool  fromCompletion,  string barcode, string archiveId, string stationName, string userName)
        {
            if (barcode == null)
                throw new ArgumentNullException("barcode");
            if (archiveId == null)
                throw new ArgumentNullException("archiveId");
            _fromCompletion = fromCompletion;
            _archiveId = archiveId;
            _statioName = stationName;
            _userName = userName;

            _barcode = barcode; 
            //Check if Ansprechpartner is already set by user
            var val = GetCurrentContactPersonAtReceiverKey(); 
            // A blank current value skips the keep-or-overwrite decision and goes straight to the
            // lookup chain.
            if (!string.IsNullOrWhiteSpace(val))
            {
                try
                {
                    object obj;
                    var vc = GetValidityAndValue("Ansprechpartner", out obj);
                    // A value the user entered wins in both modes and ends the method before any
                    // lookup runs.
                    if (vc.Source == ValiditySource.User)
                    {
                        if (_log.IsInfoEnabled || !fromCompletion)
                        { 
                            WriteLog(string.Format("Ansprechpartner ist bereits durch den Benutzer auf {0} gesetzt und wird nicht überschrieben!", val), _statioName, _userName, "Info");
                        }
                        return val;
                    }
                    if (!fromCompletion)
                    {
                        // A Lookup source with an empty Projektnummer keeps the earlier value; once
                        // Projektnummer is set, the lookup below may replace it, now that the
                        // project is known.
                        if (vc.Source == ValiditySource.Lookup)
                        {  //d. h. die Ansprechpartnerregel wurde einmal durchlaufen und es wurde ein Wert ermittelt. Beim Aufruf einer Ansprechpartnerregel ist der Projektlookup noch nicht gelaufen - beim ersten Durchlauf wurde der Wert also per Ansprechpartnerregel ermittelt. Beim zweiten Durchlauf (OCR) werden die Lookup-Regeln erneut ausgeführt. Damit der Ansprechpartner nun nicht wieder mit dem 'falschen' Projekt per Ansprechpartnerregel überschrieben wird, wird vor dem Überschreiben genau dies geprüft.
                            var pn = GetFieldValueAsString("Projektnummer");
                            if (string.IsNullOrEmpty(pn))
                            {
                                WriteLog(string.Format("Ansprechpartner ist auf {0} durch eine Lookup Regel gesetzt und wird nicht überschrieben!", val), "Info");
                                return val;
                            }
                        }
                    }
                    // Reaching this point means the existing value may be replaced by the lookup
                    // chain below.
                    if (_log.IsInfoEnabled || !fromCompletion)
                    {
                        string preMessage = string.Format("Ansprechpartner ist bereits auf {0} durch '{1}' gesetzt darf aber überschrieben werden", val, vc);
                        WriteLog(preMessage, "Debug");
                    }
                   
                }
                catch (Exception ex)
                {
                    // If reading the validity fails, the error is logged and the method carries on
                    // into the lookup chain, the same path as an existing value that may be
                    // overwritten.
                    WriteLog(ex.ToString(), "Error");
                }
            }

            var supplier = GetFieldValueAsString("Kreditor");
            var department = GetFieldValueAsString("Abteilung");
            var retVal = string.Empty;
            List<string> valueList; 
            // The combined supplier-and-department check comes first; it needs both values to be
            // non-blank.
            if (!string.IsNullOrWhiteSpace(supplier) &&  
                !string.IsNullOrWhiteSpace(department))
            {
                WriteLog("Prüfe Ansprechpartner mit Kreditor und Abteilung:" + supplier + ";" + department, "Debug");
                if (CheckValueList(supplier, "Supplier", department, "Department", "v_ReceiverSupplier", out valueList))
                {
                    // When several entries match, only the first is used.
                    retVal = valueList.ElementAt(0);
                    WriteLog(string.Format("Ansprechpartner wurde durch Kreditor '{0}' und Abteilung: '{1}' auf '{2}' gesetzt!", supplier, department, retVal), "Info");
                }
            }
            // Each later step runs only while retVal is still blank. Example: Kreditor empty,
            // Abteilung "X" matches, so retVal is set here and the order-number, debtor and
            // project steps are skipped.
            if (string.IsNullOrWhiteSpace(retVal))
            {
                // This test uses IsNullOrEmpty, so a department made only of whitespace, which was
                // skipped above, still reaches CheckValueList here.
                if (!string.IsNullOrEmpty(department))
                {
                    WriteLog("Prüfe Ansprechpartner mit Abteilung: " + department, "Debug");
                    if (CheckValueList(department, "Department", "v_ReceiverDepartment", out valueList))
                    {
                        retVal = valueList.ElementAt(0);

                        WriteLog(string.Format("Ansprechpartner wurde durch Abteilung: '{0}' auf '{1}' gesetzt!", department, retVal), "Info");
                    }
                }
            }
            
            if (string.IsNullOrWhiteSpace(retVal))
            {
                var auftragsnummerAx = GetFieldValueAsString("BestellnummerAX");
                if (!string.IsNullOrEmpty(auftragsnummerAx) )
                {
                    WriteLog("Prüfe Ansprechpartner mit Bestellnummer AX: " + auftragsnummerAx, "Debug");
                    if (CheckValueList(auftragsnummerAx, "PurchaseOrder", "v_ReceiverPurchaseOrder", out valueList))
                    {
                        retVal = valueList.ElementAt(0);

                        WriteLog(string.Format("Ansprechpartner wurde durch Bestellnummer AX: '{0}' auf '{1}' gesetzt!", auftragsnummerAx, retVal), "Info");
                    }
                }
            }
            if (string.IsNullOrWhiteSpace(retVal))
            {
                var empfaenger = GetFieldValueAsString("Debitor");
                if (!string.IsNullOrEmpty(empfaenger))
                {
                    WriteLog("Prüfe Ansprechpartner mit Empfänger: " + empfaenger, "Debug");
                    if (CheckValueList(empfaenger, "Mandant", "v_ReceiverMandant", out valueList))
                    {
                        retVal = valueList.ElementAt(0);

                        WriteLog(string.Format("Ansprechpartner wurde durch Empfänger: '{0}' auf '{1}' gesetzt!", empfaenger, retVal), "Info");
                    }
                }
            }

            if (string.IsNullOrWhiteSpace(retVal))
            {
               
                var project = GetFieldValueAsString("Projektnummer");
                if (!string.IsNullOrEmpty(project))
                {
                    WriteLog("Prüfe Ansprechpartner mit Projektnummer: " + project, "Debug");
                    
                    if (CheckValueList(project, "Project", "v_ReceiverProject", out valueList))
                    {
                        retVal = valueList.ElementAt(0);

                        WriteLog(string.Format("Ansprechpartner wurde durch Projektnummer: '{0}' auf '{1}' gesetzt!", project, retVal), "Info");
                    }
                }
            }
          
            // The contact found is checked once more with CheckValueList; on success retVal
            // becomes the first entry that check returns, and on failure it is cleared.
            if (!string.IsNullOrWhiteSpace(retVal))
            {
                WriteLog("Ansprechpartner ermittelt: " + retVal, "Info"); 
                if (CheckValueList(retVal, "logname", "Ansprechpartner", out valueList))
                {
                     retVal = valueList[0];
                }
                else
                {
                    WriteLog("Ansprechpartner nicht in Ansprechpartner Tabelle vorhanden:" + retVal, "Error"); 
                    retVal = string.Empty;
                }
            }
            // Outside completion mode an empty result falls back to the value read at the start.
            // Example: val "ABC" and no match returns "ABC", while in completion mode the same
            // case returns an empty string.
            if (!fromCompletion)
            {
                if (string.IsNullOrWhiteSpace(retVal))
                {
                    retVal = val;
                }
            }
            return retVal;

  
        }

         
    

        /// <summary>
        /// Reads the key of an IValueRow when the field holds one, and otherwise the field's string
        /// form.
        /// </summary>
        public string GetCurrentContactPersonAtReceiverKey()
        {
            var key =  GetFieldValueAsString("Ansprechpartner");
            var val = GetFieldValue("Ansprechpartner");
            var apRow = val  as valreza.CaptureThis.Common.Recognition.IValueRow;
            if (apRow != null)
                key = apRow.Key;
            return key;
        }
        /// <summary>
        /// Takes station and user as arguments instead of the fields, but the completion flag,
        /// barcode and archive id still come from the last GetContact call.
        /// </summary>
        public void WriteLog(string message, string stationName, string userName, string logtype = "Info")
        {
            if (!_fromCompletion)
            {
                if (!string.IsNullOrEmpty(_barcode))
                {
                _logService.Insert(_archiveId, message, _barcode, logtype,userName,stationName);
                }
            } 
        }
        /// <summary>
        /// Nothing is written in completion mode or while the barcode is empty, so calling this
        /// before GetContact has set the barcode writes nothing.
        /// </summary>
        public void WriteLog( string message,   string logtype = "Info")
        {
            if (!_fromCompletion )
            {
                if (!string.IsNullOrEmpty(_barcode))
                {
 
                    _logService.Insert(_archiveId, message, _barcode, logtype,_userName,_statioName);
                }
            } 
        }
        /// <summary>
        /// Shared by all instances; in this class only its IsInfoEnabled flag is read, to decide
        /// whether some messages are built.
        /// </summary>
        private static readonly valreza.AF.Common.Logging.ILog _log = valreza.AF.Common.Logging.LogManager.GetLogger(typeof(ContactIdentifier));
    }
}
