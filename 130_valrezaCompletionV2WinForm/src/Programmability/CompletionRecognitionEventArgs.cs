#region

using System;
using System.Windows.Forms;
using valreza.CaptureThis.Common.Recognition;
using valreza.CompletionV2.WinForm.Base.BaseControls;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Workflow.Core;

#endregion

namespace valreza.CompletionV2.WinForm.Programmability
{
    /// <summary>
    /// Wraps the control that received focus; the control is required, so a null argument throws at
    /// construction and CompletionControl is never null.
    /// </summary>
    public class OnControlEnterEventArgs : EventArgs
    {
        private readonly ICompletionControl _completionControl;

        public OnControlEnterEventArgs(ICompletionControl completionControl)
        {
            if (completionControl == null)
                throw new ArgumentNullException("completionControl");

            _completionControl = completionControl;
        }

        public ICompletionControl CompletionControl
        {
            get { return _completionControl; }
        }
    }

    /// <summary>
    /// Exactly one of Table or Field is set, depending on which constructor was used; the other
    /// stays null, so handlers should check which one they got.
    /// </summary>
    public class OnValidityChangedEventArgs : EventArgs
    {
        private readonly LineItemTable _table;
        private readonly Field _field;
        private readonly ValidityContainer _validity;

        public OnValidityChangedEventArgs(LineItemTable table, ValidityContainer validity)
        {
            if (table == null)
                throw new ArgumentNullException("table");

            // The table constructor keeps the validity as passed, so Validity may be null for
            // table events.
            _table = table;
            _validity = validity;
        }

        public OnValidityChangedEventArgs(Field field, ValidityContainer validity)
        {
            if (field == null)
                throw new ArgumentNullException("field");

            _field = field;

            // The field constructor swaps a null validity for an empty ValidityContainer, so field
            // events always carry a non-null Validity.
            if (validity == null)
                validity = new ValidityContainer();

            _validity = validity;
        }

        public LineItemTable Table
        {
            get { return _table; }
        }

        public ValidityContainer Validity
        {
            get { return _validity; }
        }

        public Field Field
        {
            get { return _field; }
        }
    }

    /// <summary>
    /// Field, flags, row, table and user are fixed at construction; Cancel, Message, Value,
    /// InternalValue and Validity are writable so a handler can report its result back to the
    /// caller.
    /// </summary>
    public class FieldLeavingEventArgs : EventArgs
    {
        private ValidityContainer _validity;

        /// <summary>
        /// Passes null for row and table, so Row and Table are only set when the longer constructor
        /// is used.
        /// </summary>
        public FieldLeavingEventArgs(Field field, object internalValue, string value, bool fieldLeaving, bool documentLoading, string userName, bool? textChanged = null)
            : this(field, internalValue, value, fieldLeaving, documentLoading, userName, textChanged, null, null)
        { }

        public FieldLeavingEventArgs(Field field, object internalValue, string value, bool fieldLeaving, bool documentLoading, string userName, bool? textChanged, DataGridViewRow row, LineItemTable table)
        {
            Field = field;
            InternalValue = internalValue;
            Value = value;
            FieldLeaving = fieldLeaving;
            DocumentLoading = documentLoading;
            Username = userName;
            Row = row;
            Table = table;

            // Null means the caller did not say whether the text changed, which is not the same as
            // false.
            TextChanged = textChanged;
        }
        public bool? TextChanged { get; private set; }

        public bool FieldLeaving { get; private set; }

        public bool DocumentLoading { get; private set; }

        public Field Field { get; private set; }

        public bool Cancel { get; set; }

        public string Message { get; set; }

        public object InternalValue { get; set; }

        public string Value { get; set; }

        [Obsolete("Use Validity")]
        public bool CanCommit { get; set; }

        /// <summary>
        /// The getter creates an empty container on first read, and again after null has been
        /// assigned, so it never returns null.
        /// </summary>
        public ValidityContainer Validity
        {
            get { return _validity ?? (_validity = new ValidityContainer()); }
            set { _validity = value; }
        }

        public DataGridViewRow Row { get; private set; }

        public LineItemTable Table { get; private set; }

        public string Username { get; private set; }
    }

    /// <summary>
    /// Cancel defaults to false, so loading goes ahead unless a handler sets it.
    /// </summary>
    public class PreDocumentLoadingEventArgs : EventArgs
    {
        /// <summary>
        /// If set to true, the loading of a document is aborted.
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        /// Set the document id to load
        /// </summary>
        public Guid DocumentIdToLoad { get; set; }
    }

    /// <summary>
    /// During document completion, after loading the document, you can access this object to do additionally programmability with the loaded document.
    /// </summary>
    public class PostDocumentLoadingEventArgs : EventArgs
    {
        public PostDocumentLoadingEventArgs(DocumentContainer document, string userName)
        {
            Username = userName;
            DocumentContainer = document;
        }

        public DocumentContainer DocumentContainer { get; set; }

        public string Username { get; set; }
    }

    /// <summary>
    /// During save of a document, before saving the document this event args is triggered. 
    /// It can be used to cancel saving.
    /// The document can not be manipulated, cause it is already prepared for saving. Any manipulation of the document wont be saved.
    /// </summary>
    public class PreDocumentSavingEventArgs : EventArgs
    {
        public PreDocumentSavingEventArgs(DocumentContainer document, string userName)
        {
            Username = userName;
            DocumentContainer = document;
        }

        /// <summary>
        /// Defaults to false; saving is only stopped when a handler sets it.
        /// </summary>
        public bool Cancel { get; set; }

        public string Message { get; set; }

        public DocumentContainer DocumentContainer { get; set; }

        public string Username { get; set; }
    }

    public class OnKeyPressEventArgs : EventArgs
    {
        public OnKeyPressEventArgs(Profile profile, DocumentContainer documentContainer, string userName)
        {
            Username = userName;
            Profile = profile;
            DocumentContainer = documentContainer;
        }

        public Profile Profile { get; set; }

        public DocumentContainer DocumentContainer { get; set; }

        public string Username { get; set; }
        /// <summary>
        /// Defaults to false; a handler sets it to mark the key press as dealt with.
        /// </summary>
        public bool Handled { get; set; }
    }

    public class OnTextChangedEventArgs : EventArgs
    {

        public OnTextChangedEventArgs(Profile profile, Field field, string userName, Control control)
        {
            Username = userName;

            Profile = profile;
            Field = field;
            Control = control;
        }

        public Profile Profile { get; set; }

        /// <summary>
        /// Returns the Username of the current User
        /// </summary>        
        public string Username { get; set; }

        /// <summary>
        /// Defining, wether this is a internal unnessecary event. This can be cancelled. 
        /// </summary>
        public bool SkipCaptureThisInternalEvents { get; set; }

        /// <summary>
        /// Returns the field for the TextBox, where the TextChange was recorded
        /// </summary>
        public Field Field { get; set; }

        /// <summary>
        /// Returns the Control, where the TextChange was recorded
        /// </summary>
        public Control Control { get; set; }
    }
}
