/*
 * Builds the booking table for invoice-type documents and stores it as the document's final table.
 * Recognize drives one pass: it checks a profile switch and the doctype, sets up per-document
 * state in Initialize, and then prepares up to three candidate tables. One candidate comes from
 * header fields and amounts, one from the ERP table named CommoditiesManagementDelivered, and one
 * from the invoice line items; the last two go through the same line-item conversion. A rule value
 * read from the DataSourceToExport field picks a candidate, and GetBookingTableToUseFallback and
 * GetBookingTable fall back on the success flags and on which tables exist. Helpers add supplier
 * defaults, posting text and header status values, and they log through WriteLog, which reads the
 * barcode, archive id and station name that Initialize stores in instance fields.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Supplier;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Booking;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.Services.LineItems.Recognition;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Workflow.Core;
using Ninject;
using System;
using System.Collections.Generic;
using System.Linq;
using Field = valreza.Learning.Domain.Entities.Recognition.Field;


namespace valreza.Learning.Core.Services.Booking
{
    /// <summary>
    /// The fields below the injected services are overwritten by every Recognize call and read by
    /// the private helpers, so the helpers depend on Recognize having run Initialize for the
    /// current document first.
    /// </summary>
    public class BookingTableRecognitionService : IBookingTableRecognitionService
    {
        /// <summary>
        /// Class-wide logger for diagnostic output that does not go to the log service.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(BookingTableRecognitionService));

        #region Private fields

        private readonly IProfileService _profileService;
        private readonly IFieldService _fieldService;
        private readonly ILineItemService _lineItemService;
        private readonly IValueListService _valueListService;
        private readonly IDoctypeService _doctypeService;
        private readonly ICellsByFieldValueUpdater _cellsByFieldValueUpdater;
        private readonly IFieldByCellsValueUpdater _fieldByCellsValueUpdater;
        private readonly ITaxRateService _taxRateService;
        private readonly ILogService _logService;
        /// <summary>
        /// One factory per instance creates every candidate table here and is also handed to the
        /// cell updater, so all candidate tables are built from the AccountingTable structure in
        /// the same way.
        /// </summary>
        private readonly Domain.Entities.Recognition.LineItems.LineItemDataTableFactory _lineItemDataTableFactory = new Domain.Entities.Recognition.LineItems.LineItemDataTableFactory();

        /// <summary>
        /// Set from the document passed to the current Recognize call.
        /// </summary>
        private RecognitionDocument _document;
        private Domain.Entities.Profiles.Profile _profile;

        /// <summary>
        /// Log context for both WriteLog overloads, filled in Initialize from the current document.
        /// </summary>
        private string _barcode;
        private string _archiveId;
        /// <summary>
        /// Derived from the document's manager mode in Initialize and used as the default station
        /// for log entries.
        /// </summary>
        private string _stationName;

        /// <summary>
        /// Created anew per Recognize call and shared by the booking manager and by the supplier
        /// and Sachkonto managers that the helpers create.
        /// </summary>
        private BookingProgrammability _bookingProgrammability;
        /// <summary>
        /// Built from the programmability object, the client id and the profile; it fills the
        /// amounts table and updates the converted line-item rows.
        /// </summary>
        private BookingManager _bookingManager;

        #endregion


        #region Constructor

        public BookingTableRecognitionService(IProfileService profileService, IFieldService fieldService, ILineItemService lineItemService, IValueListService valueListService
            , IDoctypeService doctypeService, ICellsByFieldValueUpdater cellsByFieldValueUpdater, IFieldByCellsValueUpdater fieldByCellsValueUpdater, ITaxRateService taxRateService, ILogService logService)
        {
            // Every dependency is required, so a null fails at construction and not inside a later
            // recognition step.
            _profileService = profileService ?? throw new ArgumentNullException(nameof(profileService));
            _fieldService = fieldService ?? throw new ArgumentNullException(nameof(fieldService));
            _lineItemService = lineItemService ?? throw new ArgumentNullException(nameof(lineItemService));
            _valueListService = valueListService ?? throw new ArgumentNullException(nameof(valueListService));
            _doctypeService = doctypeService ?? throw new ArgumentNullException(nameof(doctypeService));
            _cellsByFieldValueUpdater = cellsByFieldValueUpdater ?? throw new ArgumentNullException(nameof(cellsByFieldValueUpdater));
            _fieldByCellsValueUpdater = fieldByCellsValueUpdater ?? throw new ArgumentNullException(nameof(fieldByCellsValueUpdater));
            _taxRateService = taxRateService ?? throw new ArgumentNullException(nameof(taxRateService));
            _logService = logService ?? throw new ArgumentNullException(nameof(logService));
        }

        #endregion

        /// <summary>
        /// Helper column names that are added to the cloned line-item table and passed to
        /// CreateBookingTable for grouping and row selection.
        /// </summary>
        public const string GroupIdentifierColumnName = "__GruppenId";
        public const string SelectedColumnName = "__SelectedRow";

        /// <summary>
        /// The order of steps matters: the doctype check runs before Initialize, Initialize runs
        /// before any step that logs or uses _bookingManager, and all candidate tables are built
        /// before one is chosen. When the profile setting is off, the method returns after storing
        /// the document and profile and leaves the document unchanged.
        /// </summary>
        public void Recognize(RecognitionDocument recognitionDocument, Domain.Entities.Profiles.Profile profile)
        {
            _document = recognitionDocument ?? throw new ArgumentNullException(nameof(recognitionDocument));
            _profile = profile ?? throw new ArgumentNullException(nameof(profile));

            // The setting defaults to true, so a profile without it still runs booking table
            // recognition.
            if (!profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.Recognition_EnableBookingTable, true))
            {
                return;
            }

            // Only the doctypes Rechnung, Teilrechnung, Schlussrechnung and Gutschrift continue;
            // any other doctype returns before Initialize.
            if (!CheckDoctype(recognitionDocument))
            {
                _log.Info("BookingTable recognition cannot execute for this Doctype.");
                return;
            }

            Initialize(recognitionDocument, profile);

            // Runs for every accepted document, before any table is built and even when no booking
            // table results.
            BookingPeriodHelper.AdjustBookingPeriod(recognitionDocument, profile);

            // Column layout shared by the amounts, ERP and line-item candidate tables.
            var bookingTableStructure = _lineItemService.GetTable("AccountingTable");


            // The existing final AccountingTable is reused with its rows cleared, so a repeated
            // run rebuilds the amounts table instead of adding more rows; in BookingDownload mode
            // a filled table is kept and a new one is built.
            var bookingTableFromAmounts = GetOrCreateAmountBookingTable(recognitionDocument, bookingTableStructure);

            // The doctype and its validity are passed to every fill step; both can be null when no
            // doctype result exists and the profile has no default doctype.
            var (recognizedDoctype, validityforDoctype) = GetDoctypeAndValidity(recognitionDocument, profile);

            // Unknown when the rule field is not defined, not set, or holds a key that is not a
            // BookingTableToUse value.
            var bookingTableToUseByLookup = GetBookingTableToUseByLookup(recognitionDocument);

            // Runs for every rule value. The booking manager is asked only for Unknown, Amounts or
            // Error, but cell filling and supplier defaults always run on the amounts table.
            var fillBookingTableFromFieldsSuccessful = FillBookingTableFromFields(recognitionDocument, recognizedDoctype, bookingTableFromAmounts, validityforDoctype, bookingTableToUseByLookup, bookingTableStructure);

            // The rule can force grouping on or off; otherwise the profile decides. The flag
            // affects only the ERP and line-item conversions.
            var groupBookingTable = GetMustGroupBookingTable(bookingTableToUseByLookup);

            // Defaults to true and only decides whether some warnings are written; it does not
            // change which table is chosen.
            var isDarkProcessingEnabled = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.EnableDarkProcessingFeature, true);

            // False here makes GetBookingTableToUseFallback choose Amounts whatever the rule says,
            // and it also skips the line-item candidate.
            var withLineItems = AreLineItemsUsedOnDoctype();

            // Produces a table only for ERP rule values when the profile allows it; otherwise the
            // out table is null and the result is false.
            var fillBookingTableFromERPSuccessful = FillBookingTableFromERP(recognitionDocument, profile, bookingTableToUseByLookup, bookingTableStructure, recognizedDoctype, validityforDoctype, groupBookingTable, out LineItemDataTable bookingTableFromERP);

            // Produces a table only when the profile has line items and the rule names line items;
            // a cent difference that cannot be solved leaves the out table null.
            var fillBookingTableFromLineItemsSuccessful = FillBookingTableFromLineItems(recognitionDocument, profile, withLineItems, bookingTableToUseByLookup, bookingTableStructure, recognizedDoctype, validityforDoctype, groupBookingTable, isDarkProcessingEnabled, out LineItemDataTable bookingTableFromLineItems);

            // Turns Unknown or Undefined into a concrete choice based on the success flags, and
            // forces Amounts when the profile has no line items.
            var bookingTableToUseFallback = GetBookingTableToUseFallback(bookingTableToUseByLookup, withLineItems, isDarkProcessingEnabled, fillBookingTableFromFieldsSuccessful, fillBookingTableFromERPSuccessful, fillBookingTableFromLineItemsSuccessful);

            // The resolved choice is stored on the document even when the matching table later
            // turns out to be null or empty.
            recognitionDocument.BookingTableToUse = bookingTableToUseFallback;

            // The amounts table is non-null here, so the fallback inside GetBookingTable returns a
            // table even for Error. The row-count check below is what catches an empty result.
            var bookingTable = GetBookingTable(bookingTableToUseFallback, bookingTableFromLineItems, bookingTableFromAmounts, bookingTableFromERP);

            var isModeBooking = recognitionDocument.Mode == ManagerMode.Booking;
            var isModeDownload = recognitionDocument.Mode == ManagerMode.BookingDownload;
            var isModeBookingResult = recognitionDocument.Mode == ManagerMode.RabBooking;

            if (bookingTable != null && bookingTable.Rows.Count > 0)
            {
                // Copies the posting account, cost centres, cost object and project into header
                // fields by way of the field updater.
                SaveFieldValueToHeaderFieldIfAllValuesAreEqualInTableForField(bookingTable, recognitionDocument);

                UpdateHeadlineStatusFieldsForFactualChecks(bookingTable, recognitionDocument);

                // The document's current booking table. In BookingDownload mode this can be a
                // filled table that GetOrCreateAmountBookingTable left in place.
                var bt = recognitionDocument.GetBookingTable();
                var bookingtablefoundInBookingModule = bt != null && bt.Rows.Count > 0;

                // Booking and RabBooking always publish the new table. BookingDownload publishes
                // it only when the document has no filled booking table yet, so an existing
                // downloaded table is not replaced.
                if (isModeBooking || isModeBookingResult || (isModeDownload && !bookingtablefoundInBookingModule))
                {
                    // The published table is marked Unsafe and becomes the only candidate stored
                    // under its Id, replacing any earlier candidates for that Id.
                    bookingTable.RecognitionSource = RecognitionSource.Unsafe;
                    recognitionDocument.PossibleDataTables[bookingTable.Id] = new List<LineItemDataTable> { bookingTable };

                    // BookingTable final for document
                    recognitionDocument.AddFinalTable(bookingTable);
                }
            }
            else if (!isModeDownload)
            {
                // An empty result removes the document's booking table, except in BookingDownload
                // mode, where an existing table is kept.
                recognitionDocument.RemoveBookingTable();
            }
        }

        /// <summary>
        /// Returns false and writes a Debug entry through the log service when the document matches
        /// none of the four accepted doctypes.
        /// </summary>
        public bool CheckDoctype(RecognitionDocument recognitionDocument)
        {
            if (!DoctypeHelper.IsOfDoctype(recognitionDocument, "Rechnung") &&
                !DoctypeHelper.IsOfDoctype(recognitionDocument, "Teilrechnung") &&
                !DoctypeHelper.IsOfDoctype(recognitionDocument, "Schlussrechnung") &&
                !DoctypeHelper.IsOfDoctype(recognitionDocument, "Gutschrift"))
            {
                WriteLog("BookingPostProcessing is not valid for this Doctype", "Debug");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Stores every message, with or without a barcode, using the stored station name. The
        /// message comes first here, while the other overload takes the log type first; a call with
        /// exactly two strings binds to this overload.
        /// </summary>
        protected void WriteLog(string message, string logtype = "Info")
        {
            _logService.Insert(_archiveId, message, _barcode, logtype, EnvironmentTools.UserName, _stationName);
        }

        /// <summary>
        /// Fills in defaults and then stores the entry only when a barcode is known. With only an
        /// archive id, or with neither, the message goes to the class logger alone. For example,
        /// with no barcode and archive id A, the logger gets "A: message" and nothing is stored.
        /// </summary>
        protected void WriteLog(string logtype, string stationName, string message, string[] messageParameter = null, string documentIssueClass = null, string documentResolveAction = null)
        {
            if (string.IsNullOrWhiteSpace(message))
            {
                // A blank message is replaced by the translation key Leer, so a stored entry
                // always has a message text.
                message = valreza.Translation.TranslationKeys.Leer;
            }
            if (string.IsNullOrWhiteSpace(stationName))
            {
                // A blank station falls back to the station derived from the document's mode in
                // Initialize.
                stationName = _stationName;
            }
            if (string.IsNullOrWhiteSpace(logtype))
            {
                logtype = "Info";
            }
            if (string.IsNullOrEmpty(documentResolveAction))
            {
                documentResolveAction = "";
            }
            if (messageParameter == null || messageParameter.Length == 0)
            {
                // A null or empty parameter array becomes an array with one empty string before it
                // is stored.
                messageParameter = new[] { "" };
            }
            if (string.IsNullOrEmpty(documentIssueClass))
            {
                documentIssueClass = "";
            }

            if (!string.IsNullOrWhiteSpace(_barcode))
            {
                _log.InfoFormat("{0}: {1}", _barcode, message);
                // The message is trimmed only for the stored entry, after it has been written to
                // the class logger.
                message = message.Trim();
                _logService.Insert(_archiveId, message, _barcode, logtype, EnvironmentTools.UserName, stationName, messageParameter, documentIssueClass, documentResolveAction);
            }
            else if (!string.IsNullOrWhiteSpace(_archiveId))
            {
                _log.InfoFormat("{0}: {1}", _archiveId, message);
            }
            else
            {
                // Neither barcode nor archive id is known, which includes calls made before
                // Initialize has set them.
                _log.InfoFormat("???: {0}", message);
            }
        }

        /// <summary>
        /// Stamps the profile id on the document and sets up the log context and the booking
        /// objects. Every Recognize call gets new booking objects instead of reusing those of the
        /// previous document.
        /// </summary>
        private void Initialize(RecognitionDocument recognitionDocument, Domain.Entities.Profiles.Profile profile)
        {
            recognitionDocument.ProfileId = profile.Id;

            _barcode = recognitionDocument.GetBarcode();
            _archiveId = recognitionDocument.ArchiveId;
            // The station name depends on the manager mode, so log entries from Booking,
            // BookingDownload and RabBooking runs can be told apart.
            _stationName = LogServiceStationNames.GetStationNameByManagerMode(recognitionDocument.Mode);

            _bookingProgrammability = new BookingProgrammability();
            // The programmability object is initialized with the document before the booking
            // manager is built on it.
            _bookingProgrammability.Initialize(recognitionDocument);

            _bookingManager = new BookingManager(_bookingProgrammability, recognitionDocument.ClientId, profile);
        }

        #region Create Booking Tables

        /// <summary>
        /// Returns the document's existing AccountingTable with its rows cleared and missing
        /// columns added, or a new table. In BookingDownload mode a filled existing table is kept
        /// and a new table is returned. In both cases it is marked Unsafe.
        /// </summary>
        private LineItemDataTable GetOrCreateAmountBookingTable(RecognitionDocument recognitionDocument, Domain.Entities.Recognition.LineItems.LineItemTable bookingTableStructure)
        {
            LineItemDataTable bookingTableFromAmounts = recognitionDocument.GetFinalTable("AccountingTable");

            if (bookingTableFromAmounts != null && recognitionDocument.Mode == ManagerMode.BookingDownload && bookingTableFromAmounts.Rows.Count > 0)
            {
                bookingTableFromAmounts = null;
            }

            if (bookingTableFromAmounts != null)
            {
                // The reused table keeps its object and columns but loses all rows, so the fill
                // steps start from an empty table.
                bookingTableFromAmounts.ClearRows();
            }

            if (bookingTableFromAmounts == null)
            {
                bookingTableFromAmounts = _lineItemDataTableFactory.CreateTable(bookingTableStructure);
            }
            else
            {
                // Adds the structure's columns that the reused table lacks, so the fill steps find
                // every column they write to.
                _lineItemDataTableFactory.CreateMissingColumns(bookingTableStructure, bookingTableFromAmounts);
            }

            // The amounts table starts as Unsafe whether it was reused or newly created.
            bookingTableFromAmounts.RecognitionSource = RecognitionSource.Unsafe;

            return bookingTableFromAmounts;
        }

        /// <summary>
        /// Prefers the doctype id on the final Dokumenttyp result, then the DoctypeId of a doctype
        /// field named by that result. The result's validity is taken even when no doctype
        /// resolves. Without a result, the profile's default doctype is used with UnsafeByDatabase,
        /// and both values stay null if there is no default.
        /// </summary>
        private (Domain.Entities.Doctypes.Doctype recognizedDoctype, ValidityContainer validityforDoctype) GetDoctypeAndValidity(RecognitionDocument recognitionDocument, Domain.Entities.Profiles.Profile profile)
        {
            Domain.Entities.Doctypes.Doctype recognizedDoctype = null;
            ValidityContainer validityforDoctype = null;

            var doctypeResult = recognitionDocument.GetFinalResult("Dokumenttyp");
            if (doctypeResult != null)
            {
                if (doctypeResult.DoctypeId > 0)
                {
                    recognizedDoctype = _doctypeService.GetDoctype(doctypeResult.DoctypeId);
                }
                else if (doctypeResult.FieldId > 0)
                {
                    // Only a field marked IsDoctypeField carries a doctype; any other field id
                    // leaves the doctype null.
                    var dicField = _fieldService.GetField(doctypeResult.FieldId);
                    if (dicField != null && dicField.IsDoctypeField)
                    {
                        recognizedDoctype = _doctypeService.GetDoctype(dicField.DoctypeId);
                    }
                }

                validityforDoctype = doctypeResult.Validity;
            }
            else
            {
                recognizedDoctype = _doctypeService.GetDefaultDoctype(profile);
                if (recognizedDoctype != null)
                {
                    validityforDoctype = ValidityContainer.UnsafeByDatabase;
                }
            }

            return (recognizedDoctype, validityforDoctype);
        }

        /// <summary>
        /// Parses the key of the value row held by the DataSourceToExport field's final result,
        /// ignoring case; a key "erpgrouped" gives ERPGrouped. A numeric key also parses, as
        /// Enum.TryParse accepts integer strings. Each failure is logged and leaves Unknown, and a
        /// field that is not defined returns Unknown without any log entry.
        /// </summary>
        private BookingTableToUse GetBookingTableToUseByLookup(RecognitionDocument recognitionDocument)
        {
            var bookingTableToUseByRule = BookingTableToUse.Unknown;
            var bookingTableToUseField = _fieldService.GetFieldByInternalName("DataSourceToExport");
            if (bookingTableToUseField != null)
            {
                var bookingTableToUseResult = recognitionDocument.GetFinalResult(bookingTableToUseField);
                if (bookingTableToUseResult != null && bookingTableToUseResult.InternalValue != null)
                {
                    if (bookingTableToUseResult.InternalValue is IValueRow valueRow)
                    {
                        if (Enum.TryParse(valueRow.Key, true, out BookingTableToUse btu))
                        {
                            bookingTableToUseByRule = btu;
                            _log.InfoFormat("Use {0} by Businessrule", bookingTableToUseByRule);
                        }
                        else
                        {
                            var message = "Can not Parse " + valueRow.Key + " as BookingTableToUse";
                            _log.ErrorFormat(message);
                            // Stops an attached debugger once, so a bad key is noticed during
                            // development without halting production runs.
                            DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(message);
                        }
                    }
                    else
                    {
                        var message = $"{bookingTableToUseResult} is not an ValueRow";
                        _log.ErrorFormat(message);
                        DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(message);
                    }
                }
                else
                {
                    // The field exists but has no final value; this is logged as an error and the
                    // result stays Unknown.
                    var message = $"{bookingTableToUseField} is not set";
                    _log.ErrorFormat(message);
                }

            }

            return bookingTableToUseByRule;
        }

        /// <summary>
        /// Does nothing when SupplierRefId is blank. Otherwise it sets the posting account first
        /// and then seven supplier fields, each taken from its named supplier value list, into
        /// empty cells or into header results.
        /// </summary>
        private void AddDefaultAccountForSenderToBookingTableIfCellIsEmpty(RecognitionDocument document, LineItemDataTable bookingTable)
        {
            var senderNumber = document.GetFinalValueByInternalName<string>("SupplierRefId");

            if (!string.IsNullOrWhiteSpace(senderNumber))
            {
                WriteLog("Set Reference Data by: " + senderNumber + " ...", "Debug");

                // The service is taken from the global kernel and not from the injected
                // _lineItemService. The structure is looked up by the table's own TableId, so the
                // method works for the amounts table and for the cloned line-item table.
                var lineItemTableService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<ILineItemService>();
                var lineItemTableStructure = lineItemTableService.GetTable(bookingTable.TableId);

                // Unlike SetSupplierField, SetSupplierPostingAccount has no catch, so its
                // exceptions leave this method and reach the caller.
                SetSupplierPostingAccount(document, lineItemTableStructure, bookingTable, senderNumber);
                SetSupplierField(document, lineItemTableStructure, bookingTable, senderNumber, "CostCentre", "SupplierCostCentre1");
                SetSupplierField(document, lineItemTableStructure, bookingTable, senderNumber, "CostCentre2", "SupplierCostCentre2");
                SetSupplierField(document, lineItemTableStructure, bookingTable, senderNumber, "CostObject", "SupplierCostObject");
                SetSupplierField(document, lineItemTableStructure, bookingTable, senderNumber, "Project", "SupplierProject");
                SetSupplierField(document, lineItemTableStructure, bookingTable, senderNumber, "SubDoctype", "SupplierSubDoctype");
                SetSupplierField(document, lineItemTableStructure, bookingTable, senderNumber, "PaymentType", "SupplierPaymentType");
                SetSupplierField(document, lineItemTableStructure, bookingTable, senderNumber, "PaymentConditionDocument", "SupplierPaymentCondition");

                WriteLog("Set Reference Data by: " + senderNumber + " finished", "Debug");

            }
        }

        /// <summary>
        /// When the table structure has no column for the field, the supplier value goes into the
        /// document's header result. Otherwise it goes into every row whose cell is empty, and the
        /// column is added to the data table first if needed. Any exception is logged as Error
        /// through the log service and swallowed, so one failing field does not stop the next one.
        /// </summary>
        private void SetSupplierField(RecognitionDocument document, Domain.Entities.Recognition.LineItems.LineItemTable tableStructure, LineItemDataTable bookingTable, string senderNumber, string fieldToSet, string supplierFieldValueList)
        {
            try
            {
                var field = _fieldService.GetFieldByInternalName(fieldToSet);
                // A field that is not defined is skipped without logging.
                if (field == null) return;

                var supplierFieldManager = new SupplierFieldManager(_bookingProgrammability, document.ClientId, null);
                // Null when the supplier has no default value in the named list, which leads to
                // the Debug message below.
                var supplierField = supplierFieldManager.GetAndSetSupplierField(senderNumber, document.ClientId, fieldToSet, supplierFieldValueList, false);

                if (supplierField != null)
                {
                    // The structure is searched by internal name, while the data table check below
                    // compares column names with the field's Name.
                    var column = tableStructure.GetColumnByInternalName(field.InternalName);

                    if (column == null)
                    {
                        var result = document.GetOrCreateFinalResult(field);

                        // Header results are set without the emptiness check that is applied to
                        // cells.
                        result.Set(supplierField);

                        WriteLog(fieldToSet + " wurde gesetzt über " + supplierFieldValueList + ". Das " + fieldToSet + " " + supplierField.DisplayValue + " ist fest mit dem Absender " + senderNumber + " verknüpft.", "Info");
                    }
                    else
                    {
                        //Eine zweite Buchungstabelle auf Column hat keinen Sinn, prüfen auf existenz 

                        if (bookingTable.Columns.All(x => x.ColumnName != field.Name))
                        {
                            //Alle Spalten in bookingTable schone drin, es kann nur alles, Part oder gar kein Spalten einer Column vorhanden sein 
                            //deswegen wird hier column mit ColumnName = field.name ;
                            var newColumn = new LineItemDataColumn()
                            {
                                ColumnName = field.Name,
                                FieldId = field.Id,
                                InternalNameOfField = field.InternalName
                            };
                            // The new column carries the field's id and internal name, so later
                            // lookups by either one find it.
                            bookingTable.Columns.Add(newColumn);
                        }
                        foreach (LineItemDataRow row in bookingTable.Rows)
                        {

                            // A null cell or a cell without InternalValue counts as empty; a
                            // filled cell keeps its value.
                            LineItemDataCell cell = row.GetOrCreateCell(field.Name);

                            if (cell?.InternalValue == null)
                            {
                                // Written with empty rectangles and ValidatedByUser validity, as
                                // the value comes from supplier data and has no position on the
                                // page.
                                row.AddDataCell(field.Name, supplierField.DisplayValue, supplierField, System.Drawing.Rectangle.Empty, System.Drawing.Rectangle.Empty, ValidityContainer.ValidatedByUser);

                                // One log entry is written for each row that gets filled.
                                WriteLog(fieldToSet + " wurde gesetzt über " + supplierFieldValueList + ". Das " + fieldToSet + " " + supplierField.DisplayValue + " ist fest mit dem Absender " + senderNumber + " verknüpft.", "Info");
                            }
                            else
                            {
                                _log.Debug($"{fieldToSet} bereits mit {cell.InternalValue} befüllt");
                            }
                        }
                    }
                }
                else
                {
                    _log.Debug("Für den Absender " + senderNumber + " ist kein Default " + fieldToSet + " hinterlegt");
                }
            }
            catch (Exception e)
            {

                WriteLog(e.ToString(), "Error");

            }
        }

        /// <summary>
        /// Does the same per-row fill as SetSupplierField for the PostingAccount field, with the
        /// value taken from SachkontoManager. The value always goes into the table, never into a
        /// header result, and there is no catch around it.
        /// </summary>
        private void SetSupplierPostingAccount(RecognitionDocument document, Domain.Entities.Recognition.LineItems.LineItemTable tableStructure, LineItemDataTable bookingTableFromAmounts, string supplierNumber)
        {
            Domain.Entities.Recognition.Field accountField = _fieldService.GetFieldByInternalName("PostingAccount");

            var sachkontoManager = new SachkontoManager(_bookingProgrammability, document.ClientId, null);
            var sachkonto = sachkontoManager.GetAndSetSachkonto(supplierNumber, document.ClientId, false);

            if (sachkonto != null)
            {

                // Adds the posting account column when the table has none with the field's name,
                // so every row can take the cell.
                if (!bookingTableFromAmounts.Columns.Any(x => x.ColumnName == accountField.Name))
                {
                    var newColumn = new LineItemDataColumn();
                    newColumn.ColumnName = accountField.Name;
                    newColumn.FieldId = accountField.Id;
                    newColumn.InternalNameOfField = accountField.InternalName;
                    bookingTableFromAmounts.Columns.Add(newColumn);
                }

                foreach (LineItemDataRow row in bookingTableFromAmounts.Rows)
                {
                    var cell = row.GetOrCreateCell(accountField.Name);

                    // Only empty cells are filled; an account already written by the field or
                    // line-item steps is kept and logged at Debug.
                    if (cell == null || cell.InternalValue == null)
                    {
                        row.AddDataCell(accountField.Name, sachkonto.DisplayValue, sachkonto, System.Drawing.Rectangle.Empty, System.Drawing.Rectangle.Empty, ValidityContainer.ValidatedByUser);

                        WriteLog($"Sachkonto wurde gesetzt über Absendersachkonten. Das Sachkonto {sachkonto.DisplayValue} ist fest mit dem Absender {supplierNumber} verknüpft.", "Info");
                    }
                    else
                    {
                        _log.DebugFormat("Sachkonto bereits mit {0} befüllt", cell.InternalValue);
                    }
                }
            }
            else
            {
                // No account is stored for this supplier, so the table is left unchanged.
                _log.DebugFormat("Für den Absender {0} ist kein Default Sachkonto hinterlegt", supplierNumber);
            }
        }


        /// <summary>
        /// MustGroup on the rule returns a nullable. When it gives no answer, the profile decides,
        /// and grouping is on unless COMPLETION_DISABLE_LINEITEM_GROUPING is true. For example, no
        /// answer from the rule and the setting left at its default false gives true.
        /// </summary>
        private bool GetMustGroupBookingTable(BookingTableToUse bookingTableToUseByRule)
        {
            var mustGroup = bookingTableToUseByRule.MustGroup() ?? !_profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.COMPLETION_DISABLE_LINEITEM_GROUPING, false);
            return mustGroup;
        }

        /// <summary>
        /// Asks the profile service for the profile's relevant tables with the AccountingTable
        /// included; any table at all gives true.
        /// </summary>
        private bool AreLineItemsUsedOnDoctype()
        {
            var relevantTablesForProfileIncludingAccountingTable = _profileService.GetRelevantTablesForProfile(_profile, true);

            var withLineItems = relevantTablesForProfileIncludingAccountingTable.Any();

            return withLineItems;
        }

        /// <summary>
        /// Returns the booking manager's result, or false when the rule skips the manager. The
        /// amounts table is changed in place and stays the candidate either way.
        /// </summary>
        private bool FillBookingTableFromFields(RecognitionDocument recognitionDocument, Domain.Entities.Doctypes.Doctype recognizedDoctype, LineItemDataTable bookingTableFromAmounts, ValidityContainer validityforDoctype, BookingTableToUse bookingTableToUseByRule, Domain.Entities.Recognition.LineItems.LineItemTable bookingTableStructure)
        {
            var fillBookingTableFromFieldsSuccessful = false;


            // Other rule values, Undefined and the ERP and line-item values among them, skip the
            // manager, and the result stays false.
            if (bookingTableToUseByRule == BookingTableToUse.Unknown || bookingTableToUseByRule == BookingTableToUse.Amounts || bookingTableToUseByRule == BookingTableToUse.Error)
            {
                fillBookingTableFromFieldsSuccessful = _bookingManager.CheckToFillBookingTable(recognitionDocument.ClientId, recognizedDoctype, bookingTableFromAmounts, validityforDoctype, _profile);
                if (!fillBookingTableFromFieldsSuccessful)
                {
                    // A failure is written as a BUT document issue with a resolve action that
                    // points to field training.
                    WriteLog(
                        "Error",
                        _stationName,
                        Translation.TranslationKeys.PostProcessing_CreateBookingFromFieldsFailed2,
                        null,
                        "BUT",
                        ResolveAction.BUT_Felder_Training
                    );
                }
                else
                {
                    WriteLog(
                        "Success",
                        _stationName,
                        Translation.TranslationKeys.PostProcessing_CreateBookingFromFieldsSuccessful2
                    );
                }
            }

            // Runs even when the manager was skipped or failed, so header field values still reach
            // the cells of the amounts table.
            _cellsByFieldValueUpdater.FillCellsByFieldValues(recognitionDocument, bookingTableStructure, _lineItemDataTableFactory, bookingTableFromAmounts);

            // Runs after the field values; because it only fills empty cells, values already
            // written take precedence over supplier defaults.
            AddDefaultAccountForSenderToBookingTableIfCellIsEmpty(recognitionDocument, bookingTableFromAmounts);

            return fillBookingTableFromFieldsSuccessful;
        }

        /// <summary>
        /// Builds the ERP table only when CanFillPositionsFromCommoditiesManagement, which defaults
        /// to true, is on and the rule is an ERP value. Without a CommoditiesManagementDelivered
        /// table the out table stays as created and the result is false. With one, the out table is
        /// whatever the shared conversion leaves, which is null if the cent difference cannot be
        /// solved.
        /// </summary>
        private bool FillBookingTableFromERP(RecognitionDocument recognitionDocument, Domain.Entities.Profiles.Profile profile, BookingTableToUse bookingTableToUseByRule, Domain.Entities.Recognition.LineItems.LineItemTable bookingTableStructure, Domain.Entities.Doctypes.Doctype recognizedDoctype, ValidityContainer validityforDoctype, bool groupBookingTable, out LineItemDataTable bookingTableFromERP)
        {
            bookingTableFromERP = null;
            var fillBookingTableFromERPSuccessful = false;

            if (profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.CanFillPositionsFromCommoditiesManagement, true))
            {
                if (bookingTableToUseByRule.IsERP())
                {
                    bookingTableFromERP = _lineItemDataTableFactory.CreateTable(bookingTableStructure);

                    var commoditiesManagementDelivered = recognitionDocument.GetFinalTable("CommoditiesManagementDelivered");
                    if (commoditiesManagementDelivered != null)
                    {
                        fillBookingTableFromERPSuccessful = FillBookingTableFromLineItems(recognitionDocument, profile, commoditiesManagementDelivered, ref bookingTableFromERP, recognizedDoctype, validityforDoctype, groupBookingTable);
                    }
                }
            }
            else
            {
                if (bookingTableToUseByRule.IsERP())
                {
                    // The profile forbids the ERP source while the rule asks for it, which is
                    // logged as an error through the log service.
                    WriteLog("Profile-Config CanFillPositionsFromCommoditiesManagement=false but ERP Table should used for BookingTable", "Error");
                }
                else
                {
                    _log.DebugFormat("FillCommoditiesManagementDelivered ist deaktiviert!");
                }
            }

            return fillBookingTableFromERPSuccessful;
        }

        /// <summary>
        /// Runs only when the profile has relevant tables and the rule's AreLineItems() holds, with
        /// the final "Invoice Line Items" table as the source. The out table is null in every other
        /// case.
        /// </summary>
        private bool FillBookingTableFromLineItems(RecognitionDocument recognitionDocument, Domain.Entities.Profiles.Profile profile, bool withLineItems, BookingTableToUse bookingTableToUseByLookup, Domain.Entities.Recognition.LineItems.LineItemTable bookingTableStructure, Domain.Entities.Doctypes.Doctype recognizedDoctype, ValidityContainer validityforDoctype, bool groupBookingTable, bool isDarkProcessingEnabled, out LineItemDataTable bookingTableFromLineItems)
        {
            var fillBookingTableFromLineItemsSuccessful = false;
            bookingTableFromLineItems = null;
            if (withLineItems)
            {
                if (bookingTableToUseByLookup.AreLineItems())
                {
                    WriteLog("Start FillBookingTableFromLineItems", "Debug");

                    bookingTableFromLineItems = _lineItemDataTableFactory.CreateTable(bookingTableStructure);
                    bookingTableFromLineItems.RecognitionSource = RecognitionSource.Unsafe;

                    var lineItemDataTable = recognitionDocument.GetFinalTable("Invoice Line Items");
                    fillBookingTableFromLineItemsSuccessful = FillBookingTableFromLineItems(recognitionDocument, profile, lineItemDataTable, ref bookingTableFromLineItems, recognizedDoctype, validityforDoctype, groupBookingTable);

                    if (!fillBookingTableFromLineItemsSuccessful)
                    {
                        // The warning is written only with dark processing enabled and a line-item
                        // table that came from learning; the conversion writes its own messages
                        // for the other failures.
                        if(isDarkProcessingEnabled)
                        {
                            if (lineItemDataTable != null && lineItemDataTable.RecognitionSource.IsLearning())
                            {
                                WriteLog(
                                        "Warning",
                                        _stationName,
                                        Translation.TranslationKeys.PostProcessing_CreateBookingFromLineItemsFailed2
                                    );
                            }
                        }
                    }
                    else
                    {
                        WriteLog(
                                "Success",
                                _stationName,
                                Translation.TranslationKeys.PostProcessing_CreateBookingFromLineItemsSuccessful2
                            );
                    }
                }
            }

            // The conversion sets the table to null when the cent difference cannot be solved,
            // which skips this follow-up. A table that failed on its source or on empty input
            // stays non-null and is still processed here.
            if (bookingTableFromLineItems != null)
            {
                _cellsByFieldValueUpdater.FillCellsByFieldValues(recognitionDocument, bookingTableStructure, _lineItemDataTableFactory, bookingTableFromLineItems);

                // HB2-123: add fields for line categories for 1st and 2nd column and their tax value 1st and 2nd column
                var lineCategoryToFieldWriter = new LineCategoryToFieldWriter();
                // Computes line category sums from the line-item booking table and writes them
                // into header fields.
                lineCategoryToFieldWriter.CalculateLineCategorySumsAndSetFields(recognitionDocument, profile, bookingTableFromLineItems, recognizedDoctype);
            }

            return fillBookingTableFromLineItemsSuccessful;
        }

        /// <summary>
        /// Converts a line-item table into booking rows in the caller's table. The table is passed
        /// by ref because UpdateLineItems returns a replacement and an unsolved cent difference
        /// sets it to null. Returns true only when the difference is solved; empty input, a source
        /// not counted for statistics, no data rows after filtering, or any exception gives false.
        /// </summary>
        private bool FillBookingTableFromLineItems(RecognitionDocument recognitionDocument, Domain.Entities.Profiles.Profile profile, LineItemDataTable lineItemDataTable, ref LineItemDataTable bookingTableFromLineItems, Domain.Entities.Doctypes.Doctype recognizedDoctype, ValidityContainer validityforDoctype, bool groupTable)
        {
            try
            {
                // A missing target table throws inside the try, so the catch below turns it into
                // false.
                if (bookingTableFromLineItems == null) throw new ArgumentNullException(nameof(bookingTableFromLineItems));

                if (lineItemDataTable != null && lineItemDataTable.Rows.Count > 0)
                {
                    // Sources not counted for statistics are rejected with a BUT document issue
                    // that names the source.
                    if (!new CountRecognizedValueForStatistic().RecognizedForStatistic(lineItemDataTable.RecognitionSource))
                    {
                        WriteLog(
                            "Warning",
                            _stationName,
                            Translation.TranslationKeys.Positionstabelle_falsche_Quelle,
                            new[] { lineItemDataTable.RecognitionSource.ToString() },
                            "BUT",
                            DocumentIssueConstants.BUT_ResolveAction_PositionDataHasWrongSource
                        );

                        return false;
                    }

                    //HB2-537: avoid side-effects
                    lineItemDataTable = (LineItemDataTable)lineItemDataTable.Clone();

                    WriteLog("Start RemoveNonDataRows", "Debug");
                    var dataTableFilter = new LineItemDataRowFilter();
                    // Non-data rows are removed from the clone, so the document's own line-item
                    // table keeps its rows.
                    dataTableFilter.RemoveNonDataRows(lineItemDataTable, null);

                    // If filtering leaves no rows, false is returned without the missing-data
                    // warning.
                    if (lineItemDataTable.Rows.Count > 0)
                    {
                        // Supplier defaults are written into the cloned line rows before
                        // conversion, not into the booking table.
                        AddDefaultAccountForSenderToBookingTableIfCellIsEmpty(recognitionDocument, lineItemDataTable);

                        // add new columns to table
                        if (!lineItemDataTable.Columns.Contains(GroupIdentifierColumnName))
                            lineItemDataTable.Columns.Add(GroupIdentifierColumnName);

                        // The helper columns are added only if missing, so a table that already
                        // has them does not get duplicate columns.
                        if (!lineItemDataTable.Columns.Contains(SelectedColumnName))
                            lineItemDataTable.Columns.Add(SelectedColumnName);

                        // The copy is taken after the helper columns are added, so it has them
                        // too; it is handed to CreateBookingTable together with the clone.
                        var bookingTableFromLineItemsTemp = (LineItemDataTable)lineItemDataTable.Clone();

                        #region PostingText

                        // Resolved before conversion, so every booking row can be given the same
                        // posting text.
                        var postingText = GetAndSetPostingText(recognitionDocument, profile);

                        #endregion

                        //Prepare BookingTable with MDD structure

                        var createBookingTableFromItems = new CreateBookingTableFromLineItemTable();

                        WriteLog("Start CreateBookingTable", "Debug");

                        // Builds the booking rows with the input marked as ExtractedByMachine and
                        // with grouping switched by groupTable.
                        createBookingTableFromItems.CreateBookingTable(GroupIdentifierColumnName, SelectedColumnName, recognizedDoctype, recognitionDocument.ClientId, profile, DocumentInputType.ExtractedByMachine,
                            lineItemDataTable, bookingTableFromLineItemsTemp, bookingTableFromLineItems, groupTable,
                            postingText, recognitionDocument, true);

                        // Rows with a zero amount are removed unless
                        // ACCOUNTING_REMOVE_ROWS_WITH_ZERO_AMOUNT is set to false; it defaults to
                        // true.
                        if (profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.ACCOUNTING_REMOVE_ROWS_WITH_ZERO_AMOUNT, true))
                        {
                            WriteLog("Start RemoveRowsWithZeroAmount", "Debug");

                            var removeRowsWithZeroAmount = new RemoveRowsWithZeroAmount();
                            removeRowsWithZeroAmount.Execute(bookingTableFromLineItems);
                        }


                        // The manager's result replaces the caller's table through the ref
                        // parameter.
                        bookingTableFromLineItems = _bookingManager.UpdateLineItems(recognitionDocument.ClientId, recognizedDoctype, bookingTableFromLineItems, validityforDoctype, _profile);

                        WriteLog("Start CentDifferenceSolverForDocument", "Debug");

                        var centDifferenceSolver = new CentDifferenceSolverForDocument(recognitionDocument);

                        // The allowed gap defaults to 1.0 when the profile does not set
                        // MaxAmountDiffernceToSolve.
                        var maxGap = profile.GetCustomSettingValue<decimal>(ProfileCustomSettingConstants.MaxAmountDiffernceToSolve, 1.0M);
                        var solvedWithoutRowelims = centDifferenceSolver.SolveDifference(bookingTableFromLineItems, maxGap, out string message, out string[] details);

                        if (!solvedWithoutRowelims)
                        {
                            // The issue text combines the split prefix, the difference key, the
                            // separator and the solver's message; the solver's details become the
                            // message parameters.
                            var msg = Domain.Entities.Log.DocumentIssueControlConstants.Prefix_SplitMessage + " " +
                                      Translation.TranslationKeys.Betraege_Buchungstabelle_Differenzen +
                                      Domain.Entities.Log.DocumentIssueControlConstants.SeparatorChar + message;

                            WriteLog("Error", _stationName, msg, details, "BNOK", ResolveAction.BNOK_Tabellen_Training);

                            // The table is discarded, so no unbalanced table is chosen later;
                            // GetBookingTable then falls back to another candidate.
                            bookingTableFromLineItems = null;

                            return false;
                        }
                        return true;
                    }
                }
                else
                {
                    // Written only when the source table is missing or has no rows before
                    // filtering.
                    WriteLog("Warning", _stationName, Translation.TranslationKeys.Keine_Positionsdaten);
                }

                return false;
            }
            catch (Exception e)
            {
                // Any exception is logged and swallowed, and an attached debugger is stopped, so
                // recognition continues with the other candidates.
                _log.Error(e);
                DebugTools.BreakIfDebuggerIsAttached();

                return false;
            }
        }

        #endregion

        #region PostingText

        /// <summary>
        /// Returns the text of the PostingText result when it is set. If it is blank and
        /// ACCOUNTING_USE_SENDERNAME_FOR_POSTINGTEXT is on (the default), it uses SenderName and
        /// writes it back into the PostingText result. Returns an empty string when the PostingText
        /// field is not defined.
        /// </summary>
        private string GetAndSetPostingText(RecognitionDocument document, Domain.Entities.Profiles.Profile profile)
        {
            if (document == null) throw new ArgumentNullException(nameof(document));

            string result = string.Empty;

            // PostingText über Dic laden, die das Kontext Recognition ermöglicht.
            Field postingTextField = _fieldService.GetFieldByInternalName("PostingText");
            if (postingTextField == null)
            {
                return result;
            }

            RecognitionResult postingTextFieldValue = document.GetOrCreateFinalResult(postingTextField);
            if (postingTextFieldValue != null)
            {
                result = postingTextFieldValue.Text;
            }

            if (string.IsNullOrWhiteSpace(result))
            {
                if (profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.ACCOUNTING_USE_SENDERNAME_FOR_POSTINGTEXT, true))
                {
                    result = document.GetFinalValueByInternalName<string>("SenderName");

                    if (!string.IsNullOrWhiteSpace(result))
                    {
                        // The field identity is set before the value, so the written result
                        // belongs to PostingText.
                        postingTextFieldValue.FieldId = postingTextField.Id;
                        postingTextFieldValue.FieldName = postingTextField.Name;
                        postingTextFieldValue.InternalFieldName = postingTextField.InternalName;

                        postingTextFieldValue.Set(result);
                    }
                }
            }

            // Can still be blank when neither the posting text nor the sender name has a value.
            return result;
        }

        #endregion

        #region BookingTableToUse

        /// <summary>
        /// Without line items the answer is always Amounts. With line items, only Unknown and
        /// Undefined are changed: the first successful source wins in the order fields, ERP, line
        /// items, and otherwise Error with a logged issue. Example: rule Unknown, fields failed,
        /// ERP succeeded gives ERPGrouped. Any other rule value, Error included, passes through
        /// unchanged even when its fill failed.
        /// </summary>
        private BookingTableToUse GetBookingTableToUseFallback(BookingTableToUse bookingTableToUseByLookup, bool withLineItems, bool isDarkProcessingEnabled, bool fillBookingTableFromFieldsSuccessful, bool fillBookingTableFromERPSuccessful, bool fillBookingTableFromLineItemsSuccessful)
        {

            var bookingTableToUse = bookingTableToUseByLookup;

            if (!withLineItems)
            {
                bookingTableToUse = BookingTableToUse.Amounts;
            }
            else
            {
                switch (bookingTableToUse)
                {
                    case BookingTableToUse.Unknown:
                    case BookingTableToUse.Undefined:
                        {
                            if (isDarkProcessingEnabled)
                            {
                                // The missing rule is reported only when dark processing is
                                // enabled; the choice itself is made either way.
                                WriteLog(
                                    "Warning",
                                    _stationName,
                                    Translation.TranslationKeys.PostProcessing_BookingtableToUseIsNotDefined2
                                );
                            }
                            if (fillBookingTableFromFieldsSuccessful)
                            {
                                bookingTableToUse = BookingTableToUse.Amounts;
                            }
                            else if (fillBookingTableFromERPSuccessful)
                            {
                                bookingTableToUse = BookingTableToUse.ERPGrouped;
                            }
                            else if (fillBookingTableFromLineItemsSuccessful)
                            {
                                bookingTableToUse = BookingTableToUse.LineItems;
                            }
                            else
                            {
                                // No source succeeded; GetBookingTable still falls back to an
                                // existing table for Error.
                                bookingTableToUse = BookingTableToUse.Error;

                                WriteLog(
                                    "Error",
                                    _stationName,
                                    Translation.TranslationKeys.Buchungstabelle_nicht_erzeugt,
                                    null,
                                    "BUT",
                                    ResolveAction.BUT_ResolveAction_BookingTableNotCreated
                                );
                            }
                        }
                        break;
                }
            }

            return bookingTableToUse;
        }

        /// <summary>
        /// Maps the choice to its table and logs which table is used. When the mapped table is
        /// null, or the choice is Error or unsupported, it falls back to the line-item table and
        /// then to the amounts table. Example: ERPGrouped with a null ERP table and a null
        /// line-item table gives the amounts table.
        /// </summary>
        private LineItemDataTable GetBookingTable(BookingTableToUse bookingTableToUse, LineItemDataTable bookingTableFromLineItems, LineItemDataTable bookingTableFromAmounts, LineItemDataTable bookingTableFromERP)
        {
            LineItemDataTable bookingTable;

            switch (bookingTableToUse)
            {
                case BookingTableToUse.LineItems:
                case BookingTableToUse.LineItemsRabAddition:
                    bookingTable = bookingTableFromLineItems;
                    if (bookingTableFromLineItems != null)
                    {
                        WriteLog(
                            "Info",
                            _stationName,
                            Translation.TranslationKeys.PostProcessing_UseBookingtableFromLineItems2
                        );
                    }
                    break;
                case BookingTableToUse.Amounts:
                    bookingTable = bookingTableFromAmounts;
                    if (bookingTableFromAmounts != null)
                    {
                        WriteLog(
                            "Info",
                            _stationName,
                            Translation.TranslationKeys.PostProcessing_UseBookingtableFromAmounts2
                        );
                    }
                    break;
                case BookingTableToUse.ERPGrouped:
                case BookingTableToUse.ERPRabAddition:
                    bookingTable = bookingTableFromERP;
                    if (bookingTableFromERP != null)
                    {
                        WriteLog(
                            "Info",
                            _stationName,
                            Translation.TranslationKeys.PostProcessing_UseBookingtableFromERP2
                        );
                    }
                    break;
                case BookingTableToUse.Error:
                    bookingTable = null;
                    break;

                // Values not listed above are logged as a warning, stop an attached debugger once,
                // and fall through to the fallback below.
                default:
                    var msg = $"BookingTableToUse: {bookingTableToUse} is not supported!";
                    _log.WarnFormat(msg);
                    DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(msg);
                    bookingTable = null;
                    break;
            }

            if (bookingTable == null)
            {
                // The line-item table is preferred over the amounts table as the fallback,
                // whatever source was chosen.
                if (bookingTableFromLineItems != null)
                {
                    bookingTable = bookingTableFromLineItems;
                    WriteLog(
                        "Info",
                        _stationName,
                        Translation.TranslationKeys.PostProcessing_UseBookingtableFromLineItems2
                    );
                }
                else if (bookingTableFromAmounts != null)
                {
                    bookingTable = bookingTableFromAmounts;
                    WriteLog(
                        "Info",
                        _stationName,
                        Translation.TranslationKeys.PostProcessing_UseBookingtableFromAmounts2
                    );
                }
            }

            return bookingTable;
        }

        #endregion

        /// <summary>
        /// Each call passes the shared profile and one internal name; the field updater decides per
        /// field whether a header value is written.
        /// </summary>
        private void SaveFieldValueToHeaderFieldIfAllValuesAreEqualInTableForField(LineItemDataTable bookingTable, RecognitionDocument recognitionDocument)
        {
            _fieldByCellsValueUpdater.SaveFieldValueToHeaderFieldIfAllValuesAreEqualInTableForField(bookingTable, recognitionDocument, _profile, "PostingAccount");
            _fieldByCellsValueUpdater.SaveFieldValueToHeaderFieldIfAllValuesAreEqualInTableForField(bookingTable, recognitionDocument, _profile, "CostCentre");
            _fieldByCellsValueUpdater.SaveFieldValueToHeaderFieldIfAllValuesAreEqualInTableForField(bookingTable, recognitionDocument, _profile, "CostCentre2");
            _fieldByCellsValueUpdater.SaveFieldValueToHeaderFieldIfAllValuesAreEqualInTableForField(bookingTable, recognitionDocument, _profile, "CostObject");
            _fieldByCellsValueUpdater.SaveFieldValueToHeaderFieldIfAllValuesAreEqualInTableForField(bookingTable, recognitionDocument, _profile, "Project");
        }

        /// <summary>
        /// Sets the four check status header fields only when the table has rows.
        /// </summary>
        private void UpdateHeadlineStatusFieldsForFactualChecks(LineItemDataTable bookingTable, RecognitionDocument recognitionDocument)
        {
            if (bookingTable != null && bookingTable.Rows.Any())
            {
                SetStatus(recognitionDocument, "ArticleCheckStatus", bookingTable);
                SetStatus(recognitionDocument, "OrderCheckStatus", bookingTable);
                SetStatus(recognitionDocument, "DeliveryCheckStatus", bookingTable);
                SetStatus(recognitionDocument, "JobNumberCheckStatus", bookingTable);
            }
        }


        /// <summary>
        /// Collects the IValueRow values from the cells linked to the column that matches the
        /// field's internal name or name, and sets the worst of them as the header result. Cells
        /// with other values are skipped, and nothing is set when the table has no such column. Any
        /// exception is logged and swallowed, so one status does not stop the others.
        /// </summary>
        private void SetStatus(RecognitionDocument recognitionDocument, string internalName, LineItemDataTable bookingTable)
        {
            try
            {
                var field = _fieldService.GetFieldByInternalName(internalName);
                var result = recognitionDocument.GetOrCreateFinalResult(field);

                var column = bookingTable.GetColumnByInternalNameOrName(field.InternalName);

                if (column != null && column.LinkedDataCells != null)
                {
                    var cells = column.LinkedDataCells;

                    var rows = new List<IValueRow>();

                    foreach (var cell in cells)
                    {
                        if (cell.InternalValue is IValueRow valueRow)
                        {
                            rows.Add(valueRow);
                        }
                    }

                    // The mapper picks the worst check status among the collected rows, so one
                    // failing row decides the header status.
                    var worstRow = InternalNameSimpleCheckStatusMapper.GetWorst(rows);
                    result.Set(worstRow);
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
        }
    }
}
