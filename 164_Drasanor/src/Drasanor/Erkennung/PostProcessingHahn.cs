/*
 * Runs post-recognition validations for one recognized invoice document and decides whether it may
 * be processed dark (without user review). Process stores the document, barcode and archive id in
 * instance fields, clears earlier log entries for that archive id, then calls RunValidations.
 * RunValidations runs five checks in a fixed order, then translates the document into a
 * DocumentContainer, applies custom settings and writes the result back. The document is marked
 * AllSafe only if every check passed and the custom settings leave CanProcessDark set. Every step
 * reports through WriteLog, which writes nothing while no barcode is known.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.DocumentTranslation;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.CaptureThis.Common.Recognition;
using valreza.AF.Common.Tools;
using valreza.Workflow.Core;
using Ninject;

namespace Drasanor.Erkennung
{
    [Programmability("Validierungen für den Drasanor Prozess (Hahn)")]
	public class PostProcessingHahn : ProgrammabilityBase, IPostProcessing
	{

		#region Private Variables

		/// <summary>
		/// Set by Process and read by the validation methods through GetResult and GetFinalResult,
		/// so those methods need Process to have run first on this instance.
		/// </summary>
		RecognitionDocument _document = null;
		/// <summary>
		/// WriteLog writes an entry only when this is non-empty, so it must be set before any
		/// validation logs.
		/// </summary>
		private string _barcode;
		/// <summary>
		/// Key for clearing and inserting log entries; ClearLogByArchiveId in Process removes
		/// entries from earlier runs of the same document.
		/// </summary>
		private string _archiveId;
		
		#endregion


		#region Constructors

		static readonly ILog _log = LogManager.GetLogger(typeof(PostProcessingHahn));
		

		#endregion

		#region Public Methods and Operators

		/// <summary>
		/// Entry point per document; instance state is overwritten on each call, so one instance
		/// handles one document at a time.
		/// </summary>
		public void Process(RecognitionDocument recognitionDocument, Profile profile)
		{
			_document = recognitionDocument;
			// Runs before the barcode field is read through the base class helper.
			Initialize(recognitionDocument);
			_barcode = GetFieldValueUnsafe("Barcode").ToString();
			_archiveId = recognitionDocument.ArchiveId;
			_logService.ClearLogByArchiveId(_archiveId);
			Doctype doctype = null;
            ValidityContainer validity4doctype = null;

			// The out values for doctype and its validity are received here but not used
			// afterwards; only the boolean result decides AllSafe.
			if (RunValidations(recognitionDocument, profile, out doctype, out validity4doctype))
			{
				recognitionDocument.AllSafe = true;
			}
		}

		

		#endregion
		#region Private Methods

		/// <summary>
		/// Runs all validations and applies the custom settings to the document.
		/// </summary>
		/// <param name="recognizedDoctype">Out Value of doctype</param>
		/// <returns>True if all verification succed and the document can be processed dark.</returns>
		private bool RunValidations(RecognitionDocument document, Profile profile, out Doctype recognizedDoctype, out ValidityContainer validity4doctype)
		{

			// Starts true and can only be switched to false below. Every check runs even after an
			// earlier one fails, so all failures are logged in one pass.
			bool runSuccsessfull = true;

			// Dokumenttyperkennung Validierung
			var boolResultDocumentType = ValidateDoctype(out recognizedDoctype, out validity4doctype);
			runSuccsessfull = !boolResultDocumentType ? false : runSuccsessfull;
			if (!boolResultDocumentType)
			{
				this.WriteLog("Fehler in der Dokumenttyp Validierung", "Error", "Erkennung");
			}


	   		// Rechnungsdatum Validierung
			var boolResultInvoiceDate = this.ValidateInvoiceDate();
			runSuccsessfull = !boolResultInvoiceDate ? false : runSuccsessfull;
			if (!boolResultInvoiceDate)
			{
				this.WriteLog("Fehler in der Rechnungsdatums Validierung", "Error", "Erkennung");
			}

			// Rechnungsnummer Validierung
			var boolResultInvoiceNumber = this.ValidateInvoiceNumber();
			runSuccsessfull = !boolResultInvoiceNumber ? false : runSuccsessfull;
			if (!boolResultInvoiceNumber)
			{
				this.WriteLog("Fehler in der Rechnungsnummern Validierung", "Error", "Erkennung");
			}

			// Steuersatz Betrag Validierung
			var boolResultTaxRateAmount = this.ValidateTaxRateAndAmount();
			runSuccsessfull = !boolResultTaxRateAmount ? false : runSuccsessfull;
			if (!boolResultTaxRateAmount)
			{
				this.WriteLog("Fehler in der Betrags Validierung", "Error", "Erkennung");
			}

			// Liegenschaftsvalidierung
			var boolResultLiegenschaft = this.ValidateLiegenschaft();
			runSuccsessfull = !boolResultLiegenschaft ? false : runSuccsessfull;
			if (!boolResultLiegenschaft)
			{
				this.WriteLog("Fehler in der Liegenschafts Validierung", "Error", "Erkennung");
			}

			//Setzen der Option Dunkel und Custumsetting
			DocumentContainer documentContainer = null;
			// Translation, custom settings and write-back share one try block. If the custom
			// settings throw after translation succeeded, documentContainer stays non-null but
			// nothing is written back to the document.
			try
            {
				RecognitionDocumentToDocumentContainer translator = new RecognitionDocumentToDocumentContainer();
				documentContainer = translator.Translate(document, profile);
				//Run Customsettings
				var iCustomSettingProcessor = Kernel.Instance.Get<ICustomSettingProcessor>();
                // The reaction object is not read; the effect used later is CanProcessDark on
                // documentContainer.
                CustomSettingReaction reaction = iCustomSettingProcessor.RunCustomSettings("PostRecognition", 4, documentContainer);
				translator.WriteBackToRecognitionDocument(documentContainer, document);

			}
			catch(Exception e)
            {
				// Exceptions are only logged, so a failed translation leaves documentContainer
				// null. That null makes CanProcessDark false below instead of ending the run.
				_log.Error(e);
            }

			if (runSuccsessfull)
			{
				(document.DocumentContainer as DocumentContainer).CanProcessDark = documentContainer != null && documentContainer.CanProcessDark;
				if (documentContainer != null && documentContainer.CanProcessDark)
				{
					this.WriteLog("Das Dokument kann durchlaufen", "Success", "Erkennung");
				}
				else
				{
					this.WriteLog("Das Dokument wurde über die Benutzereinstellungen nicht auf Dunkel geschaltet", "Error", "Erkennung");
				}
				this.WriteLog("Dokument konnte vollständig validiert werden", "Success", "Erkennung");
			}
			else
			{
				this.WriteLog("Dokument konnte nicht vollständig validiert werden", "Error", "Erkennung");
			}
			// True needs three things: all five checks passed, the translation produced a
			// container, and the custom settings left CanProcessDark set.
			return runSuccsessfull && documentContainer != null && documentContainer.CanProcessDark;
		}



		/// <summary>
		/// Validiert die Liegenschaft.
		/// </summary>
		private bool ValidateLiegenschaft()
		{
			// Null or an empty string fails; any other value, including whitespace, passes.
			object liegenschaft = this.GetFieldValue("Liegenschaft");

			if (liegenschaft != null && liegenschaft.ToString() != "")
			{
				WriteLog(string.Format("Liegenschaft gefunden {0}", liegenschaft.ToString()), "Success", "Erkennung");
				return true;
			}

			WriteLog("Keine Liegenschaft gefunden", "Error", "Erkennung");

			return false;
		}

		/// <summary>
		/// Validiert die Rechnungsbrutto Spalte.
		/// </summary>
		private bool ValidateTaxRateAndAmount()
		{
			// Only the "Gross" field is passed, so the result depends solely on AllFieldsSafe for
			// that one field.
			List<string> fieldNames = new List<string>();
			fieldNames.Add("Gross");

			bool allSave = AllFieldsSafe(fieldNames);

			if (allSave)
			{
				WriteLog("Rechnungsbeträge sind sicher", "Success", "Erkennung");
			}
			else
			{
				WriteLog("Brutto Betrag ist nicht sicher", "Error", "Erkennung");
			}
			return allSave;
		}

		// Kreditoren Validierung
		private bool ValidateSupplier()
		{
			var supplierResult = _document.GetResult("Kreditor");
			var supplier = supplierResult != null ? supplierResult.Text : null;

			
			if (!String.IsNullOrEmpty(supplier)) WriteLog(String.Format("Feld {0} gefunden: Wert '{1}'", "Kreditor aus Erkennung", supplier), "Info", "Erkennung");

			// Starts true, so a result from a source other than training or an allowed security
			// stage can still pass. Only multiple creditors or a missing result set it to false.
			bool result = true;

			if (supplierResult != null)
			{
				if (supplierResult.RecognitionSource == RecognitionSource.XmlTraining)
				{
					result = true;
					WriteLog(String.Format("Kreditoren Erkennung stammt aus Training. Kreditorennummer ist sicher {0}", supplierResult.Text), "Success", "Erkennung");
				}

				if (supplierResult.SecurityStageType == SecurityStageType.Start || supplierResult.SecurityStageType == SecurityStageType.SecurityIBANCreditor)
				{
					result = true;
					WriteLog(String.Format("Kreditoren Bankdaten sind korrekt {0}", supplierResult.Text), "Success", "Erkennung");

				}
			}

			//Prüfe ob nur ein Kreditor gefunden wurde
			List<string> creditors = this.GetFieldValuesAsString("Kreditor");
			// With two creditors "A" and "B" the loop builds "A;B". The separator is added only
			// once the string is non-empty.
			if (creditors.Count > 1)
			{
				string creditorsString = "";
				foreach (var creditor in creditors)
				{
					if (!String.IsNullOrEmpty(creditorsString))
						creditorsString += ";";
					creditorsString += creditor;
				}
				WriteLog("Es wurde mehr als ein Kreditor ermittelt " + creditorsString, "Error", "Erkennung");
				result = false;
			}


			if (supplierResult != null)
			{
				if (result)
				{
					// The result is marked as user-validated only when it exists and no failure
					// was found.
					supplierResult.Validity = ValidityContainer.ValidatedByUser;
				}

				WriteLog(supplierResult.Text, "Field", "Kreditor");

			}
			else
			{
				WriteLog("leer", "Field", "Kreditor");
				WriteLog("Kreditor wurde nicht gefunden", "Error", "Erkennung");
				result = false;
			}


			return result;
		}

		/// <summary>
		/// Validiert die Rechnungsdatums Spalte.
		/// </summary>
		private bool ValidateInvoiceDate()
		{
			var fieldService = Kernel.Instance.Get<IFieldService>();

			Field field = fieldService.GetFieldByInternalName("InvoiceDate");

			RecognitionResult invoiceDateResultFromInvoice = _document.GetFinalResult(field);
			// A missing result, or one without an internal value, returns true at once; no date
			// check is made.
			if (invoiceDateResultFromInvoice != null && invoiceDateResultFromInvoice.InternalValue != null)
			{
				// Only Training or Script sources are accepted. Any other source fails the
				// check.
				if (invoiceDateResultFromInvoice.RecognitionSource == RecognitionSource.XmlTraining || invoiceDateResultFromInvoice.RecognitionSource == RecognitionSource.Script)
				{
					// The date must lie fewer than this many days in the past. An invoice 59 days
					// old gives date plus 60 one day after now, so it passes; at 61 days it fails.
					int days = 60;
					// When this machine condition holds, the window widens to 10000 days, so older
					// test invoices still pass.
					if (System.Environment.MachineName == "VALREZA-PC4" || DebugTools.IsValrezaPC())
					{
						// Laufzeitumgebung
						days = 10000;
					}

					 

					// Assumes InternalValue holds a DateTime; the cast throws otherwise.
					DateTime time = ((DateTime)invoiceDateResultFromInvoice.InternalValue).AddDays(days);

					if (time > DateTime.Now)
					{
						// Only an accepted date is marked user-validated; a rejected date keeps
						// its validity and falls through to return false.
						invoiceDateResultFromInvoice.Validity = ValidityContainer.ValidatedByUser;
						WriteLog(String.Format("Rechnungsdatum sicher {0}", ((DateTime)invoiceDateResultFromInvoice.InternalValue).ToString()), "Success", "Erkennung");
						return true;
					}
					
					WriteLog(String.Format("Rechnungsdatum liegt mehr als {0} Tage in der Vergangenheit {1}", 
						days, ((DateTime)invoiceDateResultFromInvoice.InternalValue).ToString()),"Error","Erkennung");
				}
				
				else
				{
					WriteLog(String.Format("Rechnungsdatum {0} stammt aus der falschen Quelle", ((DateTime)invoiceDateResultFromInvoice.InternalValue).ToString()), "Error", "Erkennung");
				}
			}
			else return true; //Sonderfall, keine Validierung

            return false;
		}

		/// <summary>
		/// Validiert die Rechnungsnummer Spalte.
		/// </summary>
		private bool ValidateInvoiceNumber()
		{
			var fieldService = Kernel.Instance.Get<IFieldService>();

			Field field = fieldService.GetFieldByInternalName("InvoiceNumber");

			RecognitionResult invoiceNumberResultFromInvoice = _document.GetFinalResult(field);
			// A null result or a Text of exactly "" returns true without checking. A null Text is
			// not equal to "" and goes on to the source check.
			if (invoiceNumberResultFromInvoice != null && invoiceNumberResultFromInvoice.Text != "")
			{
				// Only Training or Script sources pass. The number is not marked
				// ValidatedByUser.
				if (invoiceNumberResultFromInvoice.RecognitionSource == RecognitionSource.XmlTraining || invoiceNumberResultFromInvoice.RecognitionSource == RecognitionSource.Script)
				{
					WriteLog(String.Format("Rechnungsnummer erkannt", invoiceNumberResultFromInvoice.Text), "Success", "Erkennung");
					return true;
				}

                WriteLog(String.Format("Rechnungsnummer {0} stammt aus der falschen Quelle", invoiceNumberResultFromInvoice.Text), "Error", "Erkennung");

			}
			else return true; //Sonderfall, keine Validierung

		    

			return false;
		}

		
	   /// <summary>
        /// Validiert den erkannten Dokumenttyp des Dokuments.
        /// </summary>
        /// <param name="doctype">Out Value of doctype</param>
        /// <param name="validity4Doctype">Out Value of the doctype validity</param>
        /// <returns>True if a doctype was recognized.</returns>
        private bool ValidateDoctype(out Doctype doctype, out ValidityContainer validity4Doctype)
        {
	        // Both out values are cleared first so every path leaves them defined, including a
	        // missing result.
	        doctype = null;
	        validity4Doctype = null;

	        RecognitionResult doctypeResult = _document.GetResult("Dokumenttyp");
            
	        if (doctypeResult != null)
	        {
		        // A direct doctype id is preferred. Otherwise a field id is resolved, and only a
		        // field flagged as a doctype field yields a doctype.
		        if (doctypeResult.DoctypeId > 0)
		        {
			        var doctypeService = Kernel.Instance.Get<valreza.Learning.Core.IServices.IDoctypeService>();
					doctype = doctypeService.GetDoctype(doctypeResult.DoctypeId);

		        }
				else if (doctypeResult.FieldId > 0)
		        {
			        var fieldService = Kernel.Instance.Get<valreza.Learning.Core.IServices.IFieldService>();
			        var field = fieldService.GetField(doctypeResult.FieldId);

			        if (field != null && field.IsDoctypeField)
			        {
				        var doctypeService = Kernel.Instance.Get<valreza.Learning.Core.IServices.IDoctypeService>();
						doctype = doctypeService.GetDoctype(field.DoctypeId);

			        }
		        }


				// Reads the validity before a training result overwrites it below, so the caller
				// receives the earlier value.
				validity4Doctype = doctypeResult.Validity;
            }


	        // Any non-null result passes. Training results are additionally marked user-validated,
	        // while others are only logged as script-recognized. The looked-up doctype plays no
	        // part in the return value.
	        if (doctypeResult != null && doctypeResult.RecognitionSource == RecognitionSource.XmlTraining)
	        {
		        WriteLog(String.Format("Dokumenttyp sicher {0}", doctypeResult.Text), "Success", "Erkennung");
		        doctypeResult.Validity = ValidityContainer.ValidatedByUser;
		        return true;
	        }

	        if (doctypeResult != null)
	        {
				WriteLog(String.Format("Dokumenttyp '{0}' wurde aus Script erkannt.", doctypeResult.Text), "Success", "Erkennung");
				return true;
	        }
	        else
	        {
		        WriteLog("Kein Dokumenttyp gefunden", "Error", "Erkennung");
		        return false;
	        }
            
        }


		private void WriteLog(string message, string logtype = "Info", string stationName = "Erkennung")
		{
			// An empty or null message is replaced by "leer" so no blank entry is inserted.
			if (String.IsNullOrEmpty(message)) message = "leer";

			if (!String.IsNullOrEmpty(_barcode))
			{
				// Records the current Windows user name with each entry. Without a barcode the
				// message is silently dropped.
				_logService.Insert(_archiveId, message, _barcode, logtype, Environment.UserName, stationName);
			}
			
			
		}
		#endregion






	}
}
