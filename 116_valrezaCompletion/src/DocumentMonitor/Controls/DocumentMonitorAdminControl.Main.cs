/*
 * Runs the document monitor grid. Initialize stores the profile, user, client filter and
 * permissions, resolves the organisational-level fields and loads the grid. RefreshDocumentDisplay
 * rebuilds the rows from IDocumentService, filtering by client, status and search text while
 * keeping checked rows checked. Row helpers read archive ids and client ids from cells.
 * CanComplete and ShowSearchForField drive the completion of a cell through a value-list search
 * form, and the Open button raises LoadDocumentFromMonitor for the selected documents. Initialize
 * must run before any refresh, because the profile and user it sets are needed there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.DocumentMonitor;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Profiles;
using valreza.CompletionV2.Services;
using valreza.CompletionV2.WinForm.Controls;
using valreza.CompletionV2.WinForm.ErrorHandler;
using valreza.AF.Presentation.Forms;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Login;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Support;
using valreza.Recognition;
using valreza.Translation;
using valreza.Workflow.Core;
using Ninject;

namespace valreza.Completion.DocumentMonitor.Controls
{
    /// <summary>
    /// The document monitor: lists the documents of the profile (Documents table), lets the user
    /// complete organisational levels, personal account, input type and assigned user of the
    /// selected rows, and asks its form to open the chosen documents.
    /// </summary>
    public sealed partial class DocumentMonitorAdminControl
    {
        // Grid columns carry the names of the Documents table's columns. A level's key column is
        // its name with a leading "__"; the plain column shows the level's text.
        private const string _archiveIdColumnName = "Id";
        /// <summary>
        /// Each name serves as both the grid column name and its header text in
        /// InitializeComponent, and columns whose name starts with "__" are hidden there.
        /// </summary>
        private const string _barcodeColumnName = "Barcode";
        private const string _clientIdColumnName = "ClientId";
        private const string _documentSelectColumnName = "Select";
        private const string _workingStepColumnName = "Station";
        private const string _documentIssueColumnName = "DocumentIssue";
        private const string _senderNumberColumnName = "SenderNumber";
        private const string _senderNameColumnName = "SenderName";
        private const string _assignedUserColumnName = "AssignedUser";
        private const string _documentInputTypeColumnName = "DocumentInputType";
        private const string _documentInputTypeKeyColumnName = "__DocumentInputType";
        private const string _personalAccountColumnName = "PersonalAccount";
        private const string _personalAccountKeyColumnName = "__PersonalAccount";
        private const string _companyOrganizationvalreZa2ColumnName = "CompanyOrganizationvalreZa2";
        private const string _companyOrganizationvalreZa2KeyColumnName = "__CompanyOrganizationvalreZa2";
        private const string _companyOrganizationvalreZa3ColumnName = "CompanyOrganizationvalreZa3";
        private const string _companyOrganizationvalreZa3KeyColumnName = "__CompanyOrganizationvalreZa3";
        private const string _companyOrganizationvalreZa4ColumnName = "CompanyOrganizationvalreZa4";
        private const string _companyOrganizationvalreZa4KeyColumnName = "__CompanyOrganizationvalreZa4";
        private const string _companyOrganizationvalreZa5ColumnName = "CompanyOrganizationvalreZa5";
        private const string _companyOrganizationvalreZa5KeyColumnName = "__CompanyOrganizationvalreZa5";
        private const string _companyOrganizationvalreZa6ColumnName = "CompanyOrganizationvalreZa6";
        private const string _companyOrganizationvalreZa6KeyColumnName = "__CompanyOrganizationvalreZa6";
        private const string _companyOrganizationvalreZa7ColumnName = "CompanyOrganizationvalreZa7";
        private const string _companyOrganizationvalreZa7KeyColumnName = "__CompanyOrganizationvalreZa7";

        /// <summary>Key column of each organisational level, mapped to the level's field name.</summary>
        private readonly Dictionary<string, string> _companyOrganizationvalreZaColumns = new Dictionary<string, string>
        {
            { _companyOrganizationvalreZa2KeyColumnName, _companyOrganizationvalreZa2ColumnName },
            { _companyOrganizationvalreZa3KeyColumnName, _companyOrganizationvalreZa3ColumnName },
            { _companyOrganizationvalreZa4KeyColumnName, _companyOrganizationvalreZa4ColumnName },
            { _companyOrganizationvalreZa5KeyColumnName, _companyOrganizationvalreZa5ColumnName },
            { _companyOrganizationvalreZa6KeyColumnName, _companyOrganizationvalreZa6ColumnName },
            { _companyOrganizationvalreZa7KeyColumnName, _companyOrganizationvalreZa7ColumnName },
        };

        /// <summary>
        /// Issue detail windows opened from this monitor, by string key; Close closes every one of
        /// them.
        /// </summary>
        private readonly Dictionary<string, frmDocumentIssueDetails> _openDocumentIssueDetails = new Dictionary<string, frmDocumentIssueDetails>();
        private readonly List<string> documentsToDeleteTraining = new List<string>();
        private readonly int _showSplashScreenThreshold = 10;
        private readonly bool _removeO3WithoutSenderCheck = false;
        private readonly bool _showTooltips = true;
        /// <summary>
        /// The three services stay null in design mode and when DebugTools.IsVisualStudio is set,
        /// so no method that uses them may run there.
        /// </summary>
        private readonly IDocumentService _documentService;
        private readonly IUserLoginService _userLoginService;
        private readonly IFieldService _fieldService;
        /// <summary>
        /// Level fields keyed by internal name. CanComplete looks cells up here by column name, so
        /// a level's plain column matches and its "__" key column does not.
        /// </summary>
        private Dictionary<string, Field> _companyOrganizationvalreZaFields = new Dictionary<string, Field>();
        private List<string> _fieldsToCompleteToMoveForRecognition = new List<string>();
        private IList<LookupTable> _lookupTables;
        private Profile _profile;
        private User _user;
        /// <summary>
        /// Null or empty means documents of every client are shown.
        /// </summary>
        private List<int> _clientIds;
        private DocumentMonitorFilter _documentMonitorFilter;
        private string _captionHint;
        private bool _moveToRecognitionAfterCompletion;
        private bool _canMoveDocToRec;
        private bool _canChangeStation;

        public DocumentMonitorAdminControl()
        {
            InitializeComponent();
            if (!DesignMode && !DebugTools.IsVisualStudio)
            {
                _documentService = Kernel.Instance.Get<IDocumentService>();
                _userLoginService = Kernel.Instance.Get<IUserLoginService>();
                _fieldService = Kernel.Instance.Get<IFieldService>();
            }
        }

        /// <summary>
        /// Raised by the Open button with the ids to open in completion.
        /// </summary>
        public event LoadDocumentFromMonitorEventHandler LoadDocumentFromMonitor;

        /// <summary>Text the document list is filtered by.</summary>
        public string SearchText
        {
            get => txtSearch.Text;
            // Null clears the search box.
            set => txtSearch.Text = value ?? "";
        }

        /// <summary>Set by the form once it is shown.</summary>
        public bool CanRefreshSplitPanel { get; set; }

        public void Initialize(Profile profile, StationInitializationContainer initializationContainer, User user, List<int> clientIds = null, bool canOpen = false, bool isAdminControl = true, DocumentMonitorFilter documentMonitorFilter = null, List<string> selectedClientNumbers = null)
        {
            _profile = profile;
            _user = user;
            _clientIds = clientIds;
            _documentMonitorFilter = documentMonitorFilter;
            _captionHint = TranslationService.Translate(TranslationKeys.Hinweis);
            // A null initialization container counts as allowing; the button also needs canOpen.
            btnOpen.Visible = canOpen && (initializationContainer?.CanOpenDocument ?? true);
            // Changing stations needs an admin control, a container that allows moving (or none),
            // and the CanChangeStation permission.
            _canChangeStation = isAdminControl && (initializationContainer?.AllowMoveDocuments ?? true) && _userLoginService.HasPermission(user, Permissions.CanChangeStation);
            _canMoveDocToRec = _userLoginService.HasPermission(user, Permissions.CanMoveDocToRec);
            // A setting of " Barcode, ClientId ,," yields Barcode and ClientId; any entry at all
            // switches moving to recognition after completion on.
            _fieldsToCompleteToMoveForRecognition = profile.GetCustomSettingValue(ProfileCustomSettingConstants.MOVE_TO_RECOGNITION_FIELDS_TO_COMPLETE, "")
                .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(f => f.Trim()).ToList();
            _moveToRecognitionAfterCompletion = _fieldsToCompleteToMoveForRecognition.Count > 0;
            // Level names without a field are left out, so only existing levels become
            // completable.
            _companyOrganizationvalreZaFields = _companyOrganizationvalreZaColumns.Values
                .Select(name => _fieldService.GetFieldByInternalName(name)).Where(f => f != null)
                .ToDictionary(f => f.InternalName);
            RefreshDocumentDisplay();
        }

        /// <summary>Reloads the documents and keeps the checked rows checked.</summary>
        public void RefreshDocumentDisplay()
        {
            // Checked ids are read before the rows are cleared and handed to SetCheckedArchiveIds
            // after rebuilding, so checks survive a refresh.
            var checkedArchiveIds = GetCheckedArchiveIds();
            dgFiles.Rows.Clear();
            IEnumerable<Document> documents = _documentService.GetDocuments();
            if (_clientIds != null && _clientIds.Count > 0)
                documents = documents.Where(d => _clientIds.Contains(d.ClientId));
            // A filter with no states lets every status through.
            if (_documentMonitorFilter != null && _documentMonitorFilter.States.Count > 0)
                documents = documents.Where(d => _documentMonitorFilter.States.Contains(d.Status));
            // The search text is trimmed, so surrounding spaces do not count, and an empty text
            // keeps every row.
            var searchText = SearchText.Trim();
            foreach (var document in documents)
            {
                // Values must follow the column order of InitializeComponent. That order is:
                // select box, id, barcode, station, client, sender number, sender name and
                // assigned user; then text and key of input type, personal account and levels 2 to
                // 7; then the issue column. Steps below 1 show as step 1, and sender name,
                // assigned user and issue start empty.
                var values = new object[] { false, document.Id, document.Barcode, ProcessingStepConstants.Parse(Math.Max(1, document.NextStep)), document.ClientId,
                    document.SenderNumber, "", "", document.DocumentInputType, document.DocumentInputType, document.PersonalAccountText, document.PersonalAccount,
                    document.CompanyOrganizationvalreZa2Text, document.CompanyOrganizationvalreZa2, document.CompanyOrganizationvalreZa3Text, document.CompanyOrganizationvalreZa3,
                    document.CompanyOrganizationvalreZa4Text, document.CompanyOrganizationvalreZa4, document.CompanyOrganizationvalreZa5Text, document.CompanyOrganizationvalreZa5,
                    document.CompanyOrganizationvalreZa6Text, document.CompanyOrganizationvalreZa6, document.CompanyOrganizationvalreZa7Text, document.CompanyOrganizationvalreZa7, "" };
                // A row stays when any of its values contains the search text ignoring case: "12"
                // keeps a row with barcode A123.
                if (searchText.Length == 0 || values.Any(v => v?.ToString().IndexOf(searchText, StringComparison.OrdinalIgnoreCase) >= 0))
                    dgFiles.Rows.Add(values);
            }
            SetCheckedArchiveIds(checkedArchiveIds);
        }

        /// <summary>Closes the document issue windows that this monitor opened.</summary>
        public void Close()
        {
            // A copy is iterated, so the dictionary may change while windows close.
            foreach (var details in _openDocumentIssueDetails.Values.ToList())
                details.Close();
        }

        /// <summary>The checked rows when <paramref name="checkedRows"/> is set, else the selected ones.</summary>
        private List<DataGridViewRow> GetSelectedRows(bool checkedRows = false)
        {
            // New rows are skipped; the grid has none anyway, since AllowUserToAddRows is off.
            var rows = dgFiles.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow);
            // Checked means the select cell holds true; selected means the row or any of its cells
            // is selected.
            return checkedRows
                ? rows.Where(r => r.Cells[_documentSelectColumnName].Value is bool b && b).ToList()
                : rows.Where(r => r.Selected || r.Cells.Cast<DataGridViewCell>().Any(c => c.Selected)).ToList();
        }

        private int GetClientId(DataGridViewRow row)
        {
            // A missing row, an empty cell or a non-number gives Client.NonClientId.
            return int.TryParse(row?.Cells[_clientIdColumnName].Value?.ToString(), out var clientId) ? clientId : Client.NonClientId;
        }

        private void MoveDocumentsWithDisplayRefresh(List<string> archiveIds, int processingStep, bool refreshDisplay = true)
        {
            // With refreshDisplay false, the grid keeps its old rows until the next refresh.
            WorkflowSession.Instance.WorkflowMonitor.DocumentActionChangeProcessingStep(archiveIds, processingStep);
            if (refreshDisplay)
                RefreshDocumentDisplay();
        }

        /// <summary>A cell can be completed when its column holds a value-list field and the user may complete.</summary>
        private bool CanComplete(DataGridViewCell cell, bool showMessage)
        {
            var columnName = cell.OwningColumn.Name;
            // Only the plain level columns, personal account, input type and assigned user are
            // editable; the column name alone decides this.
            var editable = _companyOrganizationvalreZaFields.ContainsKey(columnName) || columnName == _personalAccountColumnName
                || columnName == _documentInputTypeColumnName || columnName == _assignedUserColumnName;
            var allowed = editable && _userLoginService.HasPermission(_user, Permissions.Completion);
            // The missing-permission message appears only for editable cells; other cells return
            // false silently.
            if (editable && !allowed && showMessage)
                MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Erfassen_keine_Berechtigung), _captionHint);
            return allowed;
        }

        /// <summary>Opens the value-list search for the cell's field; false when the field has none.</summary>
        private bool ShowSearchForField(string searchText, DataGridViewCell cell)
        {
            var field = _fieldService.GetFieldByInternalName(cell.OwningColumn.Name);
            // Only value-list and address fields get a search form.
            if (field == null || !(field.IsValueList || field.IsAddressType()))
                return false;
            var helper = new DatabaseSearchCacheHelper();
            // The list starts with the row's client and is passed by reference, so the helper and
            // the level filter may change which clients the form searches.
            var clientIds = new List<int> { GetClientId(cell.OwningRow) };
            var databaseSearchCache = helper.GetDatabaseSearchCache(field, ref clientIds, _profile.Id);
            if (databaseSearchCache == null)
                return false;
            // Only organisational levels get a filter; other fields search without one.
            var filter = _companyOrganizationvalreZaFields.ContainsKey(field.InternalName)
                ? GetCompanyOrganizationvalreZaFilter(field, databaseSearchCache, helper, ref clientIds) : null;
            var searchForm = DatabaseSearchFormWithGrid.Create(databaseSearchCache, clientIds, CompletionSession.Instance.Viewer, null, true, filter, field);
            // The form is shown modeless, and its outcome reaches this control through the Closing
            // handler, not as a return value.
            searchForm.Closing += searchForm_Closing;
            searchForm.SearchText = searchText;
            // Show(this) makes the monitor the owner of the search form.
            searchForm.Show(this);
            return true;
        }

        /// <summary>A container that opens the stored document with its properties and fields.</summary>
        private DocumentContainer CreateDocumentContainerForLookups(string archiveId)
        {
            var documentContainer = new DocumentContainer();
            // Guid.Parse throws when the id is not a GUID.
            documentContainer.Header.DocumentId = Guid.Parse(archiveId);
            documentContainer.Header.ItemizedMemberList = RelevantDocumentData.DocHeader | RelevantDocumentData.Properties | RelevantDocumentData.Pages | RelevantDocumentData.Fields | RelevantDocumentData.LineItems;
            documentContainer.Header.CurrentAction = DocumentControlAction.Nothing;
            return documentContainer;
        }

        private void btnRefresh_Click(object sender, EventArgs e) => RefreshDocumentDisplay();

        /// <summary>Asks the form to open the selected documents in completion.</summary>
        private void btnOpen_Click(object sender, EventArgs e)
        {
            // Ids that are not GUIDs are dropped, and the event is raised even when no id is left.
            var ids = GetSelectedRows().Select(r => Guid.TryParse(r.Cells[_archiveIdColumnName].Value?.ToString(), out var id) ? id : Guid.Empty)
                .Where(id => id != Guid.Empty).ToList();
            LoadDocumentFromMonitor?.Invoke(this, new LoadDocumentFromMonitorEventArgs(ids, DocumentLoadMode.Completion, null));
        }
    }
}
