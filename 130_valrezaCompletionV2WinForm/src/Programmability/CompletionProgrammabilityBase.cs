/*
 * Lets scripts read and write completion fields without knowing whether a field is on screen. Each
 * field is resolved through the field service by id, internal name or name, and then looked up
 * among the on-screen controls. A control found there is read or written directly; otherwise the
 * value goes to the document field in the container. A row id of zero or more switches to the
 * line-item control of the given table instead. Initialize must supply the container and the
 * controls before use, and Reset clears them again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Lookup.Completion;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CompletionV2.WinForm.Base.BaseControls;
using valreza.CompletionV2.WinForm.BaseControls;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Workflow.Core;

namespace valreza.CompletionV2.WinForm.Programmability
{
    /// <summary>
    /// The scripting API of the completion screen: customer scripts (<see cref="CompletionEventBase"/>,
    /// <see cref="CustomInfoFormBase"/>) read and set field values through it. A field that has a
    /// control on the screen is read from and written to that control; every other field goes to
    /// the document container.
    /// </summary>
    public class CompletionProgrammabilityBase : ICompletionProgrammability
    {
        /// <summary>
        /// Moves from NotInitialized through Initializing to Initialized inside Initialize, and
        /// back to NotInitialized in Reset.
        /// </summary>
        private InitializationState _initializationState = InitializationState.NotInitialized;

        public DocumentContainer DocumentContainer { get; set; }

        public CompletionControlContainer CompletionControlContainer { get; set; }

        public ICompletionSession Session { get; set; }

        public InitializationState InitializationState
        {
            get { return _initializationState; }
        }

        public int ClientId
        {
            // The document's client takes precedence over the session's; with neither, the id is
            // 0, and the value-list queries below receive that 0 as it is.
            get { return DocumentContainer != null ? DocumentContainer.Header.ClientId : Session?.ClientId ?? 0; }
        }

        public void Initialize(DocumentContainer documentContainer, CompletionControlContainer completionControlContainer, ICompletionSession completionSession)
        {
            _initializationState = InitializationState.Initializing;
            DocumentContainer = documentContainer;
            CompletionControlContainer = completionControlContainer;
            Session = completionSession;
            _initializationState = InitializationState.Initialized;
        }

        public void Initialize(DocumentContainer documentContainer, object completionControlContainer, ICompletionSession completionSession)
        {
            // The cast throws InvalidCastException when the object is not a
            // CompletionControlContainer, while null passes through as a null container.
            Initialize(documentContainer, (CompletionControlContainer)completionControlContainer, completionSession);
        }

        public void Reset()
        {
            // The session is kept, so after a reset ClientId falls back to the session's client.
            DocumentContainer = null;
            CompletionControlContainer = null;
            _initializationState = InitializationState.NotInitialized;
        }

        public void ClearContainer()
        {
            CompletionControlContainer?.Clear();
        }

        #region document

        public string GetBarcode()
        {
            return DocumentContainer?.Barcode;
        }

        public string GetArchiveId()
        {
            return DocumentContainer?.ArchiveId;
        }

        public int GetDoctypeId()
        {
            // Returns 0 when no document is set.
            return DocumentContainer?.GetDoctypeId() ?? 0;
        }

        public ManagerMode GetManagerMode()
        {
            // Needs a document container; unlike the other document getters, it has no fallback
            // when none is set.
            return DocumentContainer.Mode;
        }

        public LineItemDataTable GetTable(int tableId)
        {
            return DocumentContainer?.GetTable(tableId);
        }

        #endregion

        #region get values

        public object GetFieldValue(int fieldId)
        {
            return GetFieldValue(fieldId, -1, -1);
        }

        /// <summary>
        /// A row id of 0 or more reads from a line-item control, and a negative table id picks the
        /// first one on screen. For example, GetFieldValue(7, 2, -1) reads field 7 of row 2 in the
        /// first line-item control.
        /// </summary>
        public object GetFieldValue(int fieldId, int rowId = -1, int tableId = -1)
        {
            if (rowId >= 0)
            {
                var lineItemControl = GetLineItemControl(tableId);
                return lineItemControl?.GetFieldValue(fieldId, rowId);
            }

            return GetFieldValue(GetField(fieldId), out _);
        }

        public object GetFieldValue(string fieldName)
        {
            return GetFieldValue(GetField(fieldName), out _);
        }

        /// <summary>
        /// Reads by the given name even when no field of that name is configured.
        /// </summary>
        public object GetFieldValueUnsafe(string fieldName)
        {
            // A field made on the fly has only a Name, so the control lookup falls back to that
            // name and the container lookup uses it as the key.
            return GetFieldValue(GetField(fieldName) ?? new Field { Name = fieldName }, out _);
        }

        public object GetFieldValueByInternalName(string internalName)
        {
            // Behaves the same as reading by name, since GetField tries the internal name first
            // anyway.
            return GetFieldValue(internalName);
        }

        /// <summary>
        /// Returns a DocumentField in every case except a null field, so callers get text, internal
        /// value and validity in one object.
        /// </summary>
        public DocumentField GetFieldValue(Field field, int rowId = -1, int tableId = -1)
        {
            if (field == null)
                return null;
            if (rowId >= 0)
            {
                // A line-item value is put into a new DocumentField that is not stored in the
                // container.
                var documentField = new DocumentField();
                documentField.Set(GetFieldValue(field.Id, rowId, tableId));
                return documentField;
            }

            var control = GetFieldControl(field);
            if (control != null)
            {
                // The control's text and internal value are copied into the container's document
                // field, so reading a value also brings the container in line with the screen.
                var documentField = DocumentContainer.GetOrCreateDocumentField(field.InternalName, field.Name, field.Id);
                documentField.Set(control.CompletionText, control.CompletionInternalValue);
                return documentField;
            }

            // Without a control, the document field is fetched or created in the container, so
            // reading a field that has no entry adds an empty one.
            return GetFinalResult(field.InternalName ?? field.Name);
        }

        public ValidityContainer GetValidityAndValue(string internalName, out object internalValue)
        {
            // An unknown name returns null validity and a null value; a known field goes through
            // the same control-or-container lookup as the other reads.
            var field = GetField(internalName);
            if (field == null)
            {
                internalValue = null;
                return null;
            }

            ValidityContainer validity;
            internalValue = GetFieldValue(field, out validity);
            return validity;
        }

        public List<object> GetColumnValuesFromValueList(string checkValue, string columnName, string valueListName, string returnColumn)
        {
            // All value-list lookups are limited to the current ClientId.
            return ValueListService.GetColumnValuesFromValueList(checkValue, columnName, valueListName, returnColumn, ClientId);
        }

        public List<object> GetColumnValuesFromValueList(string checkValue1, string columnName1, string checkValue2, string columnName2, string valueListName, string returnColumn)
        {
            return ValueListService.GetColumnValuesFromValueList(checkValue1, columnName1, checkValue2, columnName2, valueListName, returnColumn, ClientId);
        }

        public bool CheckValueList(string checkValue, string columnName, string valueListName, out List<string> keys)
        {
            return ValueListService.CheckValueList(checkValue, columnName, valueListName, out keys, ClientId);
        }

        public bool CheckValueList(string checkValue1, string columnName1, string checkValue2, string columnName2, string valueListName, out List<string> keys)
        {
            return ValueListService.CheckValueList(checkValue1, columnName1, checkValue2, columnName2, valueListName, out keys, ClientId);
        }

        public string GetSenderName()
        {
            // The sender key comes from the SupplierRefId field; an empty or whitespace value
            // returns null without an address lookup.
            var value = GetFieldValue("SupplierRefId");
            if (value == null || string.IsNullOrWhiteSpace(value.ToString()))
                return null;

            // Profile id 0 is passed when the session has no chosen profile.
            var profileId = Session?.ChosenProfile?.Id ?? 0;
            Address address = Kernel.Instance.Get<IAddressService>().GetByClient(value.ToString(), ClientId, profileId, AddressType.Customer);
            return address?.Name;
        }

        public DocumentField GetOrCreateFieldResult(string internalName)
        {
            // A known field is keyed by its internal name, with its name and id attached; an
            // unknown name becomes an entry keyed by that name alone.
            var field = GetField(internalName);
            return field != null
                ? DocumentContainer.GetOrCreateDocumentField(field.InternalName, field.Name, field.Id)
                : DocumentContainer.GetOrCreateDocumentField(internalName);
        }

        [Obsolete("Use GetFinalResult")]
        public DocumentField GetFieldResult(string fieldNameOrInternalFieldName)
        {
            return GetFinalResult(fieldNameOrInternalFieldName);
        }

        public DocumentField GetFinalResult(string fieldNameOrInternalFieldName)
        {
            // Creates the entry when it is missing, so this never reads the on-screen control.
            return GetOrCreateFieldResult(fieldNameOrInternalFieldName);
        }

        public ISimpleRecognitionResult GetSimpleRecognitionResult(string internalName)
        {
            // Returns null when no document is set.
            return DocumentContainer?.GetResultByInternalName(internalName);
        }

        #endregion

        #region set values

        public void SetFieldValue(int fieldId, string text, ValidityContainer state = null)
        {
            SetFieldValue(GetField(fieldId), text, null, false, state);
        }

        public virtual void SetFieldValue(string fieldName, string text, ValidityContainer state = null)
        {
            SetFieldValue(GetField(fieldName), text, null, false, state);
        }

        public void SetFieldValue(string fieldName, object internalValue, ValidityContainer state = null)
        {
            // The text written is internalValue.ToString(), so a null value writes null text.
            SetFieldValue(GetField(fieldName), internalValue?.ToString(), internalValue, false, state);
        }

        public void SetFieldValueIfNotAlreadyCompleted(int fieldId, string value)
        {
            // Writes only when the control is empty or, without a control, when the document field
            // has no value yet.
            SetFieldValue(GetField(fieldId), value, null, true);
        }

        public void SetFieldValue(int fieldId, object internalValue, ValidityContainer state = null, int rowId = -1, int tableId = -1, LookupViewResultForCompletion lookupViewResult = null)
        {
            SetFieldValue(GetField(fieldId), internalValue?.ToString(), internalValue, false, state, rowId, tableId, lookupViewResult);
        }

        public void SetFieldValue(int fieldId, object internalValue, ValidityContainer state, int rowId, int tableId, RecognitionSource recognitionSource)
        {
            SetFieldValue(GetField(fieldId), internalValue?.ToString(), internalValue, false, state, rowId, tableId, recognitionSource);
        }

        public void SetFieldValue(Field field, string text, object internalValue = null, bool onlyIfNotCompleted = false, ValidityContainer state = null, int rowId = -1, int tableId = -1, LookupViewResultForCompletion lookupViewResult = null)
        {
            SetFieldValue(field, text, internalValue, onlyIfNotCompleted, state, rowId, tableId, RecognitionSource.Unknown, lookupViewResult);
        }

        public void SetFieldValue(Field field, string text, object internalValue, bool onlyIfNotCompleted, ValidityContainer validity, int rowId, int tableId, RecognitionSource recognitionSource)
        {
            SetFieldValue(field, text, internalValue, onlyIfNotCompleted, validity, rowId, tableId, recognitionSource, null);
        }

        /// <summary>
        /// Every public setter ends here, and the checks run in this order: an unknown field does
        /// nothing, a row id of 0 or more goes to a line-item control, then the on-screen control
        /// is tried, then the document field.
        /// </summary>
        private void SetFieldValue(Field field, string text, object internalValue, bool onlyIfNotCompleted, ValidityContainer validity, int rowId, int tableId, RecognitionSource recognitionSource, LookupViewResultForCompletion lookupViewResult)
        {
            if (field == null)
                return;
            if (rowId >= 0)
            {
                // The line item receives the internal value when one is given, else the text;
                // onlyIfNotCompleted and the recognition source are not passed on.
                GetLineItemControl(tableId)?.SetFieldValue(field.Id, internalValue ?? text, validity, rowId, lookupViewResult);
                return;
            }

            var control = GetFieldControl(field);
            if (control != null)
            {
                // For a control, "completed" means the control is not empty; the stored document
                // field is not consulted.
                if (onlyIfNotCompleted && !control.IsEmpty())
                    return;
                // The control's events stay enabled for this write, and no page or region is
                // attached to the value.
                control.SetText(new SetTextContainer
                {
                    Field = field,
                    Text = text,
                    InternalValue = internalValue,
                    Validity = validity,
                    DataSource = recognitionSource,
                    LookupViewResult = lookupViewResult,
                    IsPageAndRegionSpecified = false,
                    DisableEvents = false
                });
                return;
            }

            // Without a control the value is stored in the container; a null validity keeps the
            // field's earlier validity instead of clearing it.
            var documentField = DocumentContainer.GetOrCreateDocumentField(field.InternalName, field.Name, field.Id);
            if (onlyIfNotCompleted && documentField.HasValue)
                return;
            documentField.Set(text, internalValue);
            if (validity != null)
                documentField.Validity = validity;
        }

        public void SetFieldValidity(Field field, ValidityContainer validity, int rowId = -1, int tableId = -1)
        {
            if (field == null)
                return;
            // A row id of 0 or more skips the control lookup, so the validity lands on the
            // container's document field for that field, not on a line-item row.
            var control = rowId < 0 ? GetFieldControl(field) : null;
            if (control != null)
                control.Validity = validity;
            else
                DocumentContainer.GetOrCreateDocumentField(field.InternalName, field.Name, field.Id).Validity = validity;
        }

        public void SetFieldValidity(int fieldId, ValidityContainer validity, int rowId = -1, int tableId = -1)
        {
            SetFieldValidity(GetField(fieldId), validity, rowId, tableId);
        }

        public void SetFieldValidity(string fieldName, ValidityContainer validity, int rowId = -1, int tableId = -1)
        {
            SetFieldValidity(GetField(fieldName), validity, rowId, tableId);
        }

        /// <summary>
        /// Sets the validity of the tab page (by name or caption) that holds completion controls.
        /// </summary>
        public void SetTabStatus(string tabPageName, ValidityContainer validity)
        {
            // Without a control container no tab can be found, so nothing is set.
            if (CompletionControlContainer == null)
                return;
            foreach (var control in CompletionControlContainer.AllCompletionControls.OfType<Control>())
            {
                // Walks up from each completion control through its parents; validatable ancestors
                // with another name or caption are passed over. The first match gets the validity
                // and ends the search, so a tab page that holds no completion control is never
                // found.
                for (var parent = control.Parent; parent != null; parent = parent.Parent)
                {
                    if (parent is ICanBeValidated page && (parent.Name == tabPageName || parent.Text == tabPageName))
                    {
                        page.Validity = validity;
                        return;
                    }
                }
            }
        }

        #endregion

        #region controls

        public Control GetControl(int fieldId)
        {
            return GetFieldControl(GetField(fieldId)) as Control;
        }

        /// <summary>
        /// The first completion control whose name contains the given part.
        /// </summary>
        public object GetCompletionControl(string namePart)
        {
            // Matching is a case-sensitive substring test: "Amount" matches a control named
            // "txtAmountNet" but not "txtamountNet".
            return CompletionControlContainer?.AllCompletionControls.OfType<Control>()
                .FirstOrDefault(c => c.Name != null && c.Name.Contains(namePart));
        }

        /// <summary>
        /// The line-item control of the accounting table ("AccountingTable"), which the tax completion shows.
        /// </summary>
        public object GetLineItemTaxControl()
        {
            return CompletionControlContainer?.AllCompletionControls.OfType<ILineItemCompletionControl>()
                .FirstOrDefault(c => c.LinkedTable?.TableName == "AccountingTable");
        }

        /// <summary>
        /// The sender's contact control, or null when the screen shows none.
        /// </summary>
        public object GetContactControl()
        {
            // Searches AllControlBaseControls rather than AllCompletionControls, and returns the
            // first contact control for the sender address type.
            return CompletionControlContainer?.AllControlBaseControls.OfType<Supplier.IContactControl>()
                .FirstOrDefault(c => c.AddressType == AddressType.Sender);
        }

        public int GetRowCount(int tableIdFromCondition)
        {
            // The on-screen control's row count takes precedence; otherwise the container table's
            // rows are counted, and the result is 0 when neither exists.
            var lineItemControl = GetLineItemControl(tableIdFromCondition);
            if (lineItemControl != null)
                return lineItemControl.GetRowCount();
            var table = GetTable(tableIdFromCondition);
            return table?.Rows.Count ?? 0;
        }

        #endregion

        #region helpers

        private static IValueListService ValueListService
        {
            // Resolved from the kernel on every access rather than cached.
            get { return Kernel.Instance.Get<IValueListService>(); }
        }

        private static Field GetField(int fieldId)
        {
            return Kernel.Instance.Get<IFieldService>().GetField(fieldId);
        }

        private static Field GetField(string fieldNameOrInternalName)
        {
            var fieldService = Kernel.Instance.Get<IFieldService>();
            // The internal name is tried first, so a value that equals one field's internal name
            // and another field's name resolves to the first field.
            return fieldService.GetFieldByInternalName(fieldNameOrInternalName) ?? fieldService.GetField(fieldNameOrInternalName);
        }

        private IFieldCompletionControl GetFieldControl(Field field)
        {
            if (field == null || CompletionControlContainer == null)
                return null;
            // Controls are matched by the field's internal name first and by its name second.
            return CompletionControlContainer.GetByInternalNameOfField(field.InternalName) ?? CompletionControlContainer.Get(field.Name);
        }

        private IExtendedLineItemCompletionControl GetLineItemControl(int tableId)
        {
            // A negative table id accepts any line-item control, so the first one on screen is
            // used.
            return CompletionControlContainer?.AllCompletionControls.OfType<IExtendedLineItemCompletionControl>()
                .FirstOrDefault(c => tableId < 0 || c.LineItemTableId == tableId);
        }

        private object GetFieldValue(Field field, out ValidityContainer validity)
        {
            validity = null;
            if (field == null)
                return null;

            var control = GetFieldControl(field);
            if (control != null)
            {
                validity = control.Validity;
                // The internal value is preferred and the text is returned only when the internal
                // value is null; the control's validity comes along through the out parameter.
                return control.CompletionInternalValue ?? control.CompletionText;
            }

            // Only reads the container and never creates a document field, unlike the public reads
            // that return a DocumentField.
            var documentField = DocumentContainer?.GetResultByInternalName(field.InternalName ?? field.Name);
            if (documentField == null)
                return null;
            validity = documentField.Validity;
            return documentField.InternalValue ?? documentField.Text;
        }

        #endregion
    }
}
