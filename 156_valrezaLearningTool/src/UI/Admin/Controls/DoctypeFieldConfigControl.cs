/*
 * Edits, for one document type, which fields of a main category are assigned, in what order, how
 * they are trained and whether they are mandatory. Initialize matches the category's field
 * definitions to known fields by internal name and builds one DoctypeFieldConfigModel per match,
 * and these models are the state everything else shares. FillGrid turns the models into rows whose
 * Tag points back at each model. Grid_CellValueChanged writes cell edits into the models, and
 * MoveSelected reorders the assigned ones. SaveChanges writes the models through services from the
 * Ninject kernel and then calls Initialize again, so it needs a prior Initialize with a stored
 * document type.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ninject;
using valreza.CaptureThis.Common.Presentation;
using valreza.FieldDefinitions;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.FieldBehaviour;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;
using valreza.LearningTool.UI.Admin.Controls.Interfaces;

namespace valreza.LearningTool.UI.Admin.Controls
{
    /// <summary>
    /// The fields of one main category (classification or head data fields) for a document type:
    /// which are assigned to it, how they are trained, whether they are mandatory in the
    /// completion, and their order. The default view edits the values, the sort view moves the
    /// assigned fields up and down. Fields that are not configurable are assigned by their field
    /// definition; one that is present on a document type it does not belong to is shown in red.
    /// SaveChanges stores the edits for the document type given to Initialize.
    /// </summary>
    public class DoctypeFieldConfigControl : ControlBase, ISupportsFieldConfigSort
    {
        private readonly DataGridView _grid = new DataGridView
        {
            Name = "gridFields", Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false,
            RowHeadersVisible = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect, MultiSelect = false,
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill, EditMode = DataGridViewEditMode.EditOnEnter
        };
        private readonly DataGridViewCheckBoxColumn _colAssigned = new DataGridViewCheckBoxColumn { Name = "colAssigned", HeaderText = "Zugewiesen", FillWeight = 15 };
        private readonly DataGridViewTextBoxColumn _colDisplayName = new DataGridViewTextBoxColumn { Name = "colDisplayName", HeaderText = "Feld", ReadOnly = true, FillWeight = 35 };
        private readonly DataGridViewTextBoxColumn _colInternalName = new DataGridViewTextBoxColumn { Name = "colInternalName", HeaderText = "Interner Name", ReadOnly = true, FillWeight = 30 };
        private readonly DataGridViewComboBoxColumn _colTraining = new DataGridViewComboBoxColumn { Name = "colTraining", HeaderText = "Training", FillWeight = 20, DataSource = Enum.GetValues(typeof(TrainingBehaviour)), ValueType = typeof(TrainingBehaviour) };
        private readonly DataGridViewCheckBoxColumn _colMandatory = new DataGridViewCheckBoxColumn { Name = "colMandatory", HeaderText = "Pflichtfeld", FillWeight = 15 };
        private readonly FlowLayoutPanel _sortButtons = new FlowLayoutPanel { Name = "pnlSortButtons", Dock = DockStyle.Right, Width = 40, FlowDirection = FlowDirection.TopDown, Visible = false };
        /// <summary>
        /// Case-insensitive, so "Amount" and "amount" find the same field; when several fields
        /// share an internal name, only the first one returned by the field service is kept.
        /// </summary>
        private readonly Dictionary<string, Field> _fieldsByInternalName = new Dictionary<string, Field>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Rows never hold their own copy of a value: each row's Tag is one of these objects, so an
        /// edit in the grid changes the model that SaveChanges later reads.
        /// </summary>
        private List<DoctypeFieldConfigModel> _models = new List<DoctypeFieldConfigModel>();
        private Doctype _doctype;
        private MainCategory _mainCategory;
        private bool _classificationFields;
        /// <summary>
        /// Set while FillGrid adds rows, so filling the grid is not mistaken for user edits.
        /// </summary>
        private bool _filling;

        public DoctypeFieldConfigControl()
        {
            _grid.Columns.AddRange(_colAssigned, _colDisplayName, _colInternalName, _colTraining, _colMandatory);
            _grid.CellValueChanged += Grid_CellValueChanged;
            // Commits a check box or combo change as soon as the cell is dirty. CellValueChanged
            // then fires at once instead of only when the cell loses focus.
            _grid.CurrentCellDirtyStateChanged += (sender, e) => { if (_grid.IsCurrentCellDirty) _grid.CommitEdit(DataGridViewDataErrorContexts.Commit); };
            // Errors the grid raises while formatting or parsing a cell value are not rethrown.
            _grid.DataError += (sender, e) => e.ThrowException = false;
            var up = new Button { Name = "btnUp", Text = "▲", Width = 32 };
            var down = new Button { Name = "btnDown", Text = "▼", Width = 32 };
            // Up moves the selected field one place earlier (offset -1) and down one place later
            // (+1).
            up.Click += (sender, e) => MoveSelected(-1);
            down.Click += (sender, e) => MoveSelected(1);
            _sortButtons.Controls.Add(up);
            _sortButtons.Controls.Add(down);
            Controls.Add(_grid);
            Controls.Add(_sortButtons);
        }

        /// <summary>
        /// Whether the training behaviour of the fields is shown and can be edited.
        /// </summary>
        public bool ShowTrainableColumn
        {
            get { return _colTraining.Visible; }
            set { _colTraining.Visible = value; }
        }

        /// <summary>
        /// Resets all state first, so a null doctype leaves an empty grid and SaveChanges does
        /// nothing.
        /// </summary>
        public void Initialize(Doctype doctype, MainCategory mainCategory, bool classificationFields)
        {
            _doctype = doctype;
            _mainCategory = mainCategory;
            _classificationFields = classificationFields;
            _models = new List<DoctypeFieldConfigModel>();
            _fieldsByInternalName.Clear();
            if (doctype == null)
            {
                FillGrid();
                return;
            }

            // The services are taken from the kernel on every call rather than held in fields.
            var kernel = AF.Common.IoC_Kernel.Kernel.Instance;
            var fieldService = kernel.Get<IFieldService>();
            var doctypeService = kernel.Get<IDoctypeService>();
            var completionFieldBehaviorService = kernel.Get<ICompletionFieldBehaviorService>();

            foreach (var field in fieldService.GetFields().Where(f => !string.IsNullOrEmpty(f.InternalName)))
            {
                if (!_fieldsByInternalName.ContainsKey(field.InternalName))
                    _fieldsByInternalName.Add(field.InternalName, field);
            }

            // A document type with Id 0 or less has no stored fields. Its assignment comes from
            // ActiveFieldIds instead, and every field's completion behaviour is taken as optional.
            var doctypeFields = doctype.Id > 0 ? doctypeService.GetDoctypeFields(doctype.Id) : new List<DoctypeField>();
            var assignedFieldIds = doctype.Id > 0 ? doctypeFields.Select(df => df.FieldId).ToList() : doctype.ActiveFieldIds;
            var definitions = classificationFields ? mainCategory.GetClassificationFieldDefinitions() : mainCategory.GetHeadDataFieldDefinitions();

            foreach (var definition in definitions)
            {
                Field field;
                // A definition whose internal name matches no known field gets no row, so
                // SaveChanges never touches it.
                if (!_fieldsByInternalName.TryGetValue(definition.InternalName, out field))
                    continue;

                var behaviour = doctype.Id > 0 ? completionFieldBehaviorService.Get(field.Id, doctype.Id) : CompletionFieldBehavior.OptionalField;
                var doctypeField = doctypeFields.FirstOrDefault(df => df.FieldId == field.Id);
                var model = new DoctypeFieldConfigModel
                {
                    FieldCategory = definition.FieldCategory,
                    InternalName = field.InternalName,
                    DisplayName = field.DisplayName,
                    Assigned = assignedFieldIds.Contains(field.Id),
                    Assignable = definition.Configurable,
                    Trainable = definition.Trainable,
                    TrainingBehaviour = field.GetTrainingBehaviour(),
                    CanBeMandatory = definition.CanBeMandatory,
                    Completable = definition.Completable,
                    CompletionBehaviour = behaviour,
                    MandatoryField = behaviour == CompletionFieldBehavior.MandatoryField,
                    MandatoryFieldOriginal = behaviour == CompletionFieldBehavior.MandatoryField,
                    DefaultPriority = definition.Order,
                    Priority = doctypeField?.Priority ?? definition.Order
                };

                // A field that is not configurable belongs to the document types its definition
                // names; present anywhere else it is marked, and can be taken off.
                if (!definition.Configurable)
                {
                    // IsFixedAssigned leaves Assignable false, so a field that belongs here stays
                    // read-only and is shown in grey.
                    var belongsToDoctype = definition.Doctypes.Any(name => string.Equals(name, doctype.InternalName, StringComparison.OrdinalIgnoreCase));
                    if (belongsToDoctype)
                        model.IsFixedAssigned = true;
                    else if (model.Assigned)
                    {
                        model.IsIncorrectlyPresent = true;
                        model.Assignable = true;
                    }
                }
                _models.Add(model);
            }

            // Assigned fields come first, each group ordered by Priority and then by the
            // definition order. For example, assigned A (priority 2), assigned B (1) and
            // unassigned C (1) give B, A, C.
            _models = _models.OrderBy(m => m.Assigned ? 0 : 1).ThenBy(m => m.Priority).ThenBy(m => m.DefaultPriority).ToList();
            FillGrid();
        }

        /// <summary>
        /// Stores assignments, order, training behaviour and mandatory state of the edited fields
        /// for the document type, and reloads them.
        /// </summary>
        public void SaveChanges()
        {
            // An unsaved document type has no Id to store against, so the edits stay in the models
            // only.
            if (_doctype == null || _doctype.Id <= 0)
                return;

            var kernel = AF.Common.IoC_Kernel.Kernel.Instance;
            var fieldService = kernel.Get<IFieldService>();
            var doctypeService = kernel.Get<IDoctypeService>();
            var completionFieldBehaviorService = kernel.Get<ICompletionFieldBehaviorService>();
            var storedFields = doctypeService.GetDoctypeFields(_doctype.Id);
            // Assigned fields are renumbered 1, 2, 3… in model order. Stored priorities 2, 5 and 9
            // become 1, 2 and 3, and only the rows whose number changed are updated.
            var priority = 0;

            foreach (var model in _models)
            {
                Field field;
                if (!_fieldsByInternalName.TryGetValue(model.InternalName, out field))
                    continue;

                var stored = storedFields.FirstOrDefault(df => df.FieldId == field.Id);
                if (model.Assigned)
                {
                    priority++;
                    if (stored == null)
                        doctypeService.AddFieldToDoctype(field.Id, _doctype.Id, priority);
                    else if (stored.Priority != priority)
                    {
                        stored.Priority = priority;
                        doctypeService.UpdateDoctypeField(stored);
                    }
                    // The in-memory document type is kept in step with what was written, whether
                    // the field is added or removed.
                    _doctype.AddField(field);
                }
                else
                {
                    if (stored != null)
                        doctypeService.RemoveFieldFromDoctype(field.Id, _doctype.Id);
                    _doctype.RemoveField(field);
                }

                // The training behaviour is written only when the column is visible, the field is
                // trainable and the value changed. It is stored on the Field itself through
                // IFieldService.Update.
                if (model.Trainable && ShowTrainableColumn && field.GetTrainingBehaviour() != model.TrainingBehaviour)
                {
                    field.ApplyTrainingBehaviour(model.TrainingBehaviour);
                    fieldService.Update(field);
                }

                if (model.MandatoryField != model.MandatoryFieldOriginal)
                {
                    // The field's setting container and the per-document-type setting inside it
                    // are each created when missing, then the whole container is inserted or
                    // updated.
                    var container = completionFieldBehaviorService.GetSettingContainer(field.Id) ?? new DoctypeDisplaySettingContainer { FieldId = field.Id };
                    var setting = container[_doctype.Id] ?? new DoctypeDisplaySetting(_doctype.Id) { FieldId = field.Id };
                    setting.DisplayBehaviour = FieldDisplayBehaviour.GetFieldBehaviour(model.MandatoryField ? CompletionFieldBehavior.MandatoryField : CompletionFieldBehavior.OptionalField);
                    container.Set(setting);
                    completionFieldBehaviorService.InsertOrUpdate(container);
                }
            }

            // Reloading makes MandatoryFieldOriginal and the priorities match what was just
            // stored; FillGrid keeps whichever view is active.
            Initialize(_doctype, _mainCategory, _classificationFields);
        }

        public bool IsDefaultViewActive() => !_sortButtons.Visible;

        public void ActivateDefaultView()
        {
            _sortButtons.Visible = false;
            FillGrid();
        }

        public void ActivateSortView()
        {
            _sortButtons.Visible = true;
            FillGrid();
        }

        /// <summary>
        /// The sort view lists only assigned models, in _models order, with every check box and
        /// combo read-only, so only the arrow buttons can change anything there.
        /// </summary>
        private void FillGrid()
        {
            _filling = true;
            try
            {
                var sortView = _sortButtons.Visible;
                _grid.Rows.Clear();
                foreach (var model in _models.Where(m => !sortView || m.Assigned))
                {
                    // The values are passed in the order the columns were added in the
                    // constructor.
                    var index = _grid.Rows.Add(model.Assigned, model.DisplayName, model.InternalName, model.TrainingBehaviour, model.MandatoryField);
                    var row = _grid.Rows[index];
                    row.Tag = model;
                    row.Cells[_colAssigned.Index].ReadOnly = sortView || !model.Assignable;
                    row.Cells[_colTraining.Index].ReadOnly = sortView || !model.Trainable;
                    // A mandatory mark can be set only when the definition allows both mandatory
                    // and completable.
                    row.Cells[_colMandatory.Index].ReadOnly = sortView || !model.CanBeMandatory || !model.Completable;
                    // Red for an incorrectly present field wins over grey for a field that cannot
                    // be assigned.
                    if (model.IsIncorrectlyPresent)
                        row.DefaultCellStyle.ForeColor = Color.Red;
                    else if (!model.Assignable)
                        row.DefaultCellStyle.ForeColor = Color.Gray;
                }
            }
            finally
            {
                _filling = false;
            }
        }

        private void Grid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Rows added by FillGrid and the header row (index -1) are ignored.
            if (_filling || e.RowIndex < 0)
                return;
            var row = _grid.Rows[e.RowIndex];
            var model = row.Tag as DoctypeFieldConfigModel;
            if (model == null)
                return;
            var value = row.Cells[e.ColumnIndex].Value;
            // Any value that is not a bool counts as false, for both check box columns.
            if (e.ColumnIndex == _colAssigned.Index)
                model.Assigned = value is bool assigned && assigned;
            else if (e.ColumnIndex == _colMandatory.Index)
                model.MandatoryField = value is bool mandatory && mandatory;
            else if (e.ColumnIndex == _colTraining.Index && value is TrainingBehaviour trainingBehaviour)
                model.TrainingBehaviour = trainingBehaviour;
        }

        /// <summary>
        /// Works on the assigned models only, in _models order. In the sort view, where the buttons
        /// are visible, the grid shows exactly that list, so a model's index here equals its row
        /// index.
        /// </summary>
        private void MoveSelected(int offset)
        {
            var model = _grid.CurrentRow?.Tag as DoctypeFieldConfigModel;
            if (model == null)
                return;
            var assigned = _models.Where(m => m.Assigned).ToList();
            var index = assigned.IndexOf(model);
            var target = index + offset;
            // Moving the first field up or the last one down does nothing.
            if (index < 0 || target < 0 || target >= assigned.Count)
                return;
            assigned.RemoveAt(index);
            assigned.Insert(target, model);
            // Priorities are renumbered from 1 at once. For [A, B, C], moving C up gives [A, C, B]
            // with priorities 1, 2, 3.
            for (var i = 0; i < assigned.Count; i++)
                assigned[i].Priority = i + 1;
            // Unassigned models follow the assigned ones in their current order.
            _models = assigned.Concat(_models.Where(m => !m.Assigned)).ToList();
            FillGrid();
            // Selects the moved row again, so repeated clicks keep moving the same field.
            _grid.CurrentCell = _grid.Rows[target].Cells[_colDisplayName.Index];
        }
    }
}
