/*
 * Post-processes a recognized document in a fixed order: ensures the module's database tables
 * exist, caches the document, barcode and archive id in fields, copies every search field's value
 * into its paired field, and then validates invoice date and invoice number. The caching must come
 * first, because the copy and validation methods read _document and the log helper reads _barcode
 * and _archiveId. The validation outcome sets the document's AllSafe flag and decides whether a
 * success or a failure entry is logged.
 */
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Translation;
using valreza.VersionUpdater.VersionUpdates;
using Newtonsoft.Json;
using Ninject;


namespace valreza.Nornetix.Recognition
{
	[Programmability("Postprocessing für Nornetix", PostProcessingPosition.APPEND_LATE)]
	public class PostProcessingNornetix : ProgrammabilityBase, IPostProcessing
	{
	    #region Fields

	    private readonly ILogService _logService = Kernel.Instance.Get<ILogService>();
	    #endregion

	    #region Public Methods
	    private string _barcode;
	    private string _archiveId;

		public void Process(RecognitionDocument recognitionDocument, Profile profile)
		{
		    _document = recognitionDocument;

            var nornetixUpdater = new NornetixUpdater();
		    // NornetixUpdater keeps a static flag, so the table script runs successfully at most
		    // once per process rather than once per document.
		    nornetixUpdater.ExecuteUpdate();

            _barcode = GetFieldValueUnsafe("Barcode").ToString();
            _archiveId = recognitionDocument.ArchiveId;

            ICIService CIService = Kernel.Instance.Get<ICIService>();
		    // A null or empty grouping skips only the copying step; validation below still runs.
		    var groupedSearchFieldAndField = CIService.GetGroupedSearchFieldAndField();
            // Felder normalisieren z.B. Zahlen/Kommazahlen
		    if (groupedSearchFieldAndField != null && 
                groupedSearchFieldAndField.Count > 0)
		    {
		        foreach (var groupedField in groupedSearchFieldAndField)
		        {
		            NormalizeAndWriteFieldToValueListField(groupedField.Key, groupedField.Value);
		        }
		    }

            Validate(recognitionDocument);
		}

        /// <summary>
        /// Schreibt den Wert des Suchfelds in das zugehörige Feld
        /// </summary>
        /// <param name="searchField"></param>
        /// <param name="completionField"></param>
        private void NormalizeAndWriteFieldToValueListField(Field searchField, Field completionField)
        {
            // Holds the search field's value whatever that field is; a null value or one whose
            // text is empty leaves the paired field untouched and logs nothing.
            object gross = GetFieldValue(searchField.Name);
            if (gross != null && !string.IsNullOrEmpty(gross.ToString()))
            {
                WriteLog(null, null, Constants.FieldFound, new[] { searchField.InternalName, gross.ToString() });

                string val = gross.ToString();
                if (!string.IsNullOrEmpty(val))
                {
                    //Avanti V9 #196637 - Wenn leistungsdatum gefüllt aber rechnungsdatum leer : <> (ungefüllt) wird als Leistungsdatum angezeigt; also Rechnungsdatum beim Leistungsdatum in Stammdatenfelder mappen und beim rechnungsdatum Recognitionssource,x,y übertragen
                    if (completionField.Name == "Leistungsdatum")
                    {
                        Field invoiceDateF = Kernel.Instance.Get<IFieldService>().GetField(Constants._invoiceDateFieldName);
                        if (invoiceDateF != null)
                        {
                            RecognitionResult resultRechnungsdatum = _document.GetFinalResult(invoiceDateF);
                            if (resultRechnungsdatum != null)
                            {
                                RecognitionResult rStammdaten = _document.GetFinalResult(searchField);
                                // Cloning leaves the invoice date's own result unchanged while the
                                // copy gets the completion field's id, name and position.
                                var clone = (RecognitionResult)resultRechnungsdatum.Clone();
                                clone.FieldId = completionField.Id;
                                clone.FieldName = completionField.Name;
                                if (rStammdaten != null)
                                {
                                    clone.Region = rStammdaten.Region;
                                    clone.Page = rStammdaten.Page;
                                }
                                _document.AddFinalResult(completionField, clone);
                                return;
                            }
                        }

                    }
                    AddResult(completionField.Name, val, searchField.Name);
                }
                else
                {
                    WriteLog(null, null, Constants.NormalizationFailed, new[] { completionField.InternalName },
                        LogStates.Error);
                }
            }
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Entries reach the log service only when a barcode was read; each carries the archive id,
        /// the current user name and the Erkennung category text.
        /// </summary>
        private void WriteLog(string message, string logtype = LogStates.Info)
	    {
	        if (!string.IsNullOrEmpty(_barcode))
	        {
	            _logService.Insert(_archiveId, message, _barcode, logtype, EnvironmentTools.UserName,
	                "Erkennung");
	        }
	    }

        private void Validate(RecognitionDocument document)
        {
            bool success = true;
            // The &= operator evaluates both checks even when the first fails, so both fields
            // always get a log entry; AllSafe is true only if both pass.
            success &= ValidateInvoiceDate();
            success &= ValidateInvoiceNumber();
            document.AllSafe = success;

            if (success)
            {
                WriteLog(TranslationKeys.DocumentSuccess, LogStates.Success);
            }
            else
            {
                WriteLog(TranslationKeys.DocumentFailed, LogStates.Error);
            }
	    }

        /// <summary>
        /// Rechnungsdatum -> Validity Check
        /// </summary>
        private bool ValidateInvoiceDate()
        {
            // The date passes only when a final result with an internal value exists and its
            // RecognitionSource is None; it is then marked Safe by an implicit safety check. Any
            // other source fails with a TU entry that points to sender field training.
            Field invoiceDateField = Kernel.Instance.Get<IFieldService>().GetField(Constants._invoiceDateFieldName);
            RecognitionResult invoiceDate = _document.GetFinalResult(invoiceDateField);
	        if (invoiceDate != null && invoiceDate.InternalValue != null)
            {
                string[] translationParameter = new [] { invoiceDateField.InternalName, invoiceDate.InternalValue.ToString() };
	            if (invoiceDate.RecognitionSource == RecognitionSource.None)
                {
                    invoiceDate.Validity = new ValidityContainer(ValidityState.Safe,
                        ValiditySource.ImplicitSafetyCheck, MatchingValidity.None);
                    WriteLog(null, null, TranslationKeys.p0p1_uber_Training_erkannt_sicher, translationParameter, LogStates.Success, null);
	                return true;
                }
                WriteLog(LogStates.Error, null, TranslationKeys.p0p1_nicht_uber_Training_erkannt, translationParameter, "TU", 
                    ResolveAction.TU_Absender_Feldertraining_pruefen);
            }
            else
            {
                WriteLog(LogStates.Error, null, TranslationKeys.Feld_p0_nicht_erkannt, new []{invoiceDateField.InternalName}, null, null);
            }
            return false;
        }

        /// <summary>
        /// Rechnungsnummer -> Validity Check
        /// </summary>
        private bool ValidateInvoiceNumber()
        {
            // Unlike the date check, this one also requires non-empty text and leaves the result's
            // validity unchanged on success.
            Field invoiceNumberField = Kernel.Instance.Get<IFieldService>().GetField(Constants._invoiceNoFieldName);
            RecognitionResult invoiceNumber = _document.GetFinalResult(invoiceNumberField);
	        // The number needs non-empty text and an internal value.
	        if (invoiceNumber != null && invoiceNumber.Text != "" && invoiceNumber.InternalValue != null)
            {
	            string[] translationParameter = new[] {invoiceNumberField.InternalName, invoiceNumber.InternalValue.ToString()};
                if (invoiceNumber.RecognitionSource == RecognitionSource.None)
                {
                    WriteLog(null, null, TranslationKeys.p0p1_uber_Training_erkannt_sicher, translationParameter, LogStates.Success, null);
                    return true;
                }
                WriteLog(null, null, TranslationKeys.p0p1_nicht_uber_Training_erkannt, translationParameter, LogStates.Error, null);
            }
            else
            {
                WriteLog(LogStates.Error, null, TranslationKeys.Feld_p0_nicht_erkannt, new[] { invoiceNumberField.InternalName }, null, null);
            }
            return false;
        }
     /// <summary>
     /// Assigned at the start of Process; the other methods read it, so they work only after
     /// Process has set it.
     /// </summary>
     private RecognitionDocument _document= null;
        #endregion
    }
}
