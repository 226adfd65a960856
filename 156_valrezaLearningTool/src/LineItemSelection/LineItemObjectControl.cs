/*
 * Implements the line-item training panel: the user picks a line-item type, selects OCR words on
 * the document viewer, and assigns each selection to a column, a static text or an undefined cell
 * through a context menu. Initialize loads a table and an optional existing TrainedLineItem;
 * selecting a type rebuilds the menu and one LineItemCellControl per trained cell. OcrSelect
 * stores the current selection in _items and _completeText and opens the menu, and the menu
 * handlers turn that selection into cell controls through AddComboBox. Every edit ends in
 * OnTrainedLineItemChanged, which runs UiToModel to copy all cell controls back into
 * _trainedLineItem and then raises OnTrainedTrainedLineItemChanged. The _eventController gate
 * suppresses that write-back while the control is filling itself.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.Exceptionhandling.Exceptions;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.ImageViewer;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Training;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.FieldBehaviour;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;
using valreza.Learning.Domain.ValueObjects.Recognition.LineItems;
using valreza.LearningTool.LineItems.V2;
using valreza.LearningTool.UI;
using valreza.Translation;
using valreza.VectorFingerprints.Services;

namespace valreza.LearningTool.LineItemSelection
{
    /// <summary>
    /// A user control holding the trained line item being edited. Its cell controls live in
    /// trainedCellsPanel and are the source of truth that UiToModel writes into the model.
    /// </summary>
    public class LineItemObjectControl : ControlBase
    {
        #region Member-Variables
        #region Fields

        /// <summary>
        /// One logger shared by all instances. Missing display settings, duplicate field names and
        /// caught exceptions are written here.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(LineItemObjectControl));

        /// <summary>
        /// Created in the constructor for this control. Initialize disables it while filling the
        /// UI, and handlers check AreEventsEnabled so that programmatic changes do not trigger
        /// UiToModel.
        /// </summary>
        private readonly IEventController _eventController;

        /// <summary>
        /// Maps a field name to its field id for the current line-item type. It is rebuilt in
        /// InitializeColumnsForType and read by contextMenuStrip_ItemClicked, which receives only
        /// the field's name from the menu item.
        /// </summary>
        private Dictionary<string, int> _columnNames;

        /// <summary>
        /// Text of the last viewer selection, set by OcrSelect and passed into AddComboBox when a
        /// menu entry is clicked. It is reset to null at the start of every OcrSelect.
        /// </summary>
        private string _completeText;

        /// <summary>
        /// OCR items of the last viewer selection, prepared by OcrSelect (merged through
        /// ConnectItems when several items arrive). It stays null when nothing usable was selected;
        /// AddComboBox then returns without adding a cell.
        /// </summary>
        private OcrItem[] _items;

        /// <summary>
        /// Reference to the owning list control, stored by Initialize.
        /// </summary>
        private LineItemListControl _lineItemControl;

        /// <summary>
        /// Type currently chosen in cbLineItemTypes, captured by InitializeColumnsForType.
        /// AddComboBox and GetDisplayName look fields up through it, so it must be set before any
        /// cell is added.
        /// </summary>
        private LineItemType _lineItemType;

        private int _originalWidth;

        /// <summary>
        /// Allowed formats per field id for the current type, from ILineItemService. AddComboBox
        /// reads the entry for a format field by its id.
        /// </summary>
        private Dictionary<int, List<Format>> _possibleFormats;

        /// <summary>
        /// Region passed to Initialize; it is drawn in yellow on the viewer when not empty.
        /// </summary>
        private Rectangle _selectedRegion;

        /// <summary>
        /// Table whose line-item types fill the combo box. Its Id becomes TableId of the trained
        /// item in UiToModel and is used for display-setting lookups.
        /// </summary>
        private LineItemTable _table;

        /// <summary>
        /// The model being edited. It is either passed in by Initialize or created fresh in
        /// InitializeColumnsForType when none exists, and UiToModel overwrites most of its fields
        /// on every change.
        /// </summary>
        private TrainedLineItem _trainedLineItem;

        private ToolTip _toolTip;

        private string _translatedUndefinierteZeileMenuItemText;

        private string _translatedStaticLineitemText;

        private string _translatedUndefinedLineitemText;

        private bool _trainedSomething;

        #endregion

        #region Controls;
        private ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.FlowLayoutPanel trainedCellsPanel;
        private System.Windows.Forms.ComboBox cbLineItemTypes;
        private System.Windows.Forms.Panel lineItemTypePanel;
        private System.Windows.Forms.Label lineItemTypeLabel;
        private System.Windows.Forms.Panel additionalConfigPanel;
        private DevExpress.XtraEditors.CheckEdit chkIgnoreLineCount;
        private DevExpress.XtraEditors.CheckEdit chkCanContainUndefined;
        private Label _lblIgnoreLineCount;
        private Label _lblCanContainUndefined;
        private TableLayoutPanel tableLayoutPanel2;
        private Label trainedLineItemIdLabel;
        #endregion
        #endregion

        #region events

        /// <summary>
        /// Raised after UiToModel has refreshed the model, so subscribers always see the state
        /// written from the current cell controls.
        /// </summary>
        public event EventHandler OnTrainedTrainedLineItemChanged;

        /// <summary>
        /// Exposes the same object that UiToModel fills. Replacing it from outside does not rebuild
        /// the cell controls.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TrainedLineItem Rule
        {
            get { return _trainedLineItem; }
            set { _trainedLineItem = value; }
        }

        #endregion

        /// <summary>
        /// Translates the visible labels and caches three strings. _translatedStaticLineitemText is
        /// also used as a key: contextMenuStrip_ItemClicked and AddComboBox compare menu text
        /// against it to recognize the static-text entry.
        /// </summary>
        private void Translate()
        {
            TranslationService.Translate(lineItemTypeLabel);
            TranslationService.Translate(chkCanContainUndefined);
            TranslationService.Translate(chkIgnoreLineCount);
            _translatedUndefinierteZeileMenuItemText = TranslationService.Translate(TranslationKeys.Undefinierte_Zeile);
            _translatedStaticLineitemText = TranslationService.Translate(TranslationKeys.Statischer_Text);
            _translatedUndefinedLineitemText = TranslationService.Translate(TranslationKeys.Undefinierte_Zelle);   
        }

        #region Constructors

        /// <summary>
        /// Translate runs right after InitializeComponent, so the cached menu strings exist before
        /// any menu is built.
        /// </summary>
        public LineItemObjectControl()
        {
            InitializeComponent();
            Translate();
            _eventController = new EventController(this);
            // Tooltips and info icons are set up only at runtime outside Visual Studio. In the
            // designer the labels keep the resource image assigned in InitializeComponent.
            if (!DesignMode && !DebugTools.IsVisualStudio)
            {
                _toolTip = new ToolTip
                {
                    Active = true,
                    AutomaticDelay = 30,
                    AutoPopDelay = 30000,
                    InitialDelay = 30,
                    ReshowDelay = 200,
                    ShowAlways = true
                };
                _toolTip.SetToolTip(_lblCanContainUndefined, TranslationService.Translate(valreza.Translation.TranslationKeys.TT_undefinierte_Woerter));
                _toolTip.SetToolTip(_lblIgnoreLineCount, TranslationService.Translate(valreza.Translation.TranslationKeys.TT_vertikaler_Abstand));
                // The info icon comes from the current layout container when it provides one;
                // otherwise the bundled info resource is used.
                var layoutContainer = LayoutContainer.CurrentLayoutContainer;
                if (layoutContainer.InfoIconSmall != null)
                {
                    _lblCanContainUndefined.Image = layoutContainer.InfoIconSmall;
                    _lblIgnoreLineCount.Image = layoutContainer.InfoIconSmall;
                }
                else
                {
                    _lblCanContainUndefined.Image = Properties.Resources._109_AllAnnotations_Info_16x16_72;
                    _lblIgnoreLineCount.Image = Properties.Resources._109_AllAnnotations_Info_16x16_72;
                }
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Width value stored for callers; no code here reads it back.
        /// </summary>
        public int OriginalWidth
        {
            get { return _originalWidth; }
            set { _originalWidth = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public LineItemTable Table
        {
            get { return _table; }
            set { _table = value; }
        }

        #endregion

        /// <summary>
        /// Loads a table and an optional trained item into the panel. table must not be null;
        /// trainedItem may be null for a new line item. recommended is not read here. Pass
        /// initializeColumns true to force the columns and cells to be rebuilt even when the combo
        /// selection does not change.
        /// </summary>
        public void Initialize(Rectangle selectedRegion, LineItemTable table, LineItemListControl lineItemControl, TrainedLineItem trainedItem, bool recommended, bool initializeColumns = false)
        {
            if (table == null) throw new ArgumentNullException("table");
            try
            {
                // Events stay disabled until the finally block, so checkbox and selection changes
                // made while loading never run UiToModel. The finally re-enables them even if
                // loading throws.
                _eventController.DisableEvents();
                _table = table;
                _lineItemControl = lineItemControl;
                SuspendLayout();
                _selectedRegion = selectedRegion;
                _trainedLineItem = trainedItem;
                // Earlier highlights are removed before the new selection region is drawn.
                WorkingObject.Instance.Viewer.ClearRegions();

                // With no trained item, page is -1 and the viewer stays on its current page.
                // Otherwise it jumps to the page of the trained data before the yellow highlight
                // is drawn on that page.
                int page = trainedItem == null ? -1 : trainedItem.Data.GetPage();
                if (page > -1)
                {
                    WorkingObject.Instance.Viewer.Page = page;
                }
                if (selectedRegion != Rectangle.Empty)
                {
                    WorkingObject.Instance.Viewer.DrawRectangle(new HighlightRegion("selectedRegion", selectedRegion, Color.Yellow, WorkingObject.Instance.Viewer.Page));
                }
                trainedCellsPanel.Controls.Clear();

                LineItemType selectedType = null;
                // Types are listed in the order given by GetSortIndexForUser for their
                // InternalName, not in table order. The type matching the trained item's
                // LineItemTypeId is remembered while adding them.
                if (table.Types.Count > 0)
                {
                    IEnumerable<LineItemType> types =
                        table.Types.OrderBy(x => InternalNameLineItemTypeMapper.GetSortIndexForUser(x.InternalName));

                    foreach (var type in types)
                    {
                        if (_trainedLineItem != null && _trainedLineItem.LineItemTypeId == type.Id)
                        {
                            selectedType = type;
                        }
                        cbLineItemTypes.Items.Add(type);
                    }
                }

                // Setting SelectedItem to a different index raises SelectedIndexChanged, which
                // runs InitializeColumnsForType right away; with events disabled, its final
                // OnTrainedLineItemChanged does nothing.
                if (selectedType != null)
                {
                    cbLineItemTypes.SelectedItem = selectedType;
                }
                else
                {
                    // Without a matching trained type, the default is chosen in this order: the
                    // only entry if there is exactly one, the type with InternalName "Data", a
                    // type with an empty InternalName, or no selection if none of these exist.
                    if (cbLineItemTypes.Items.Count == 1)
                    {
                        cbLineItemTypes.SelectedItem = cbLineItemTypes.Items[0];
                    }
                    else
                    {
                        selectedType = cbLineItemTypes.Items.Cast<LineItemType>().FirstOrDefault(x => x.InternalName == "Data");
                        if (selectedType == null) selectedType = cbLineItemTypes.Items.Cast<LineItemType>().FirstOrDefault(x => string.IsNullOrWhiteSpace(x.InternalName));
                        cbLineItemTypes.SelectedItem = selectedType;
                    }
                }

                // An existing item shows its own flags and "#" plus its Id. A new one takes both
                // flags from the profile's custom settings, which default to true when unset.
                if (_trainedLineItem != null)
                {
                    chkCanContainUndefined.Checked = _trainedLineItem.AllowUndefinedCells;
                    chkIgnoreLineCount.Checked = _trainedLineItem.IgnoreLineCount;
                    trainedLineItemIdLabel.Text = "#" + _trainedLineItem.Id;
                }
                else
                {

                    Profile profile = WorkingObject.Instance.ChosenProfile;

                    chkCanContainUndefined.Checked = profile.GetCustomSettingValue(
                        ProfileCustomSettingConstants.LineItemTraining_AllowUndefinedCellsDefaultValue, true);
                    chkIgnoreLineCount.Checked = profile.GetCustomSettingValue(
                        ProfileCustomSettingConstants.LineItemTraining_IgnoreLineCountDefaultValue, true);
                    trainedLineItemIdLabel.Text = "";
                }
                // Needed when SelectedItem did not change index, because then no
                // SelectedIndexChanged fires and the cells would not be built.
                if (initializeColumns)
                    InitializeColumnsForType();
            }//all ins try above here
            finally
            { _eventController.EnableEvents(); }
        }

        /// <summary>
        /// Rebuilds the context menu and all cell controls for the selected type. It fills the
        /// field menu and _columnNames, adds the static-text and undefined-cell entries, and then
        /// recreates one cell control per trained cell, static text and undefined cell of
        /// _trainedLineItem. Ends with ResumeLayout, matching the SuspendLayout of Initialize.
        /// </summary>
        private void InitializeColumnsForType()
        {
            // May be null when no type is selected. In that case the menu and panel are only
            // cleared and no cells are built.
            _lineItemType = cbLineItemTypes.SelectedItem as LineItemType;

            trainedCellsPanel.Controls.Clear();
            contextMenuStrip.Items.Clear();
            _columnNames = new Dictionary<string, int>();

            if (_lineItemType != null)
            {
                var lineItemService = IoC_Kernel.Kernel.Instance.Get<ILineItemService>();
                // Formats are loaded once per type change and reused by every AddComboBox call
                // until the next change.
                this._possibleFormats = lineItemService.GetPossibleFormatsForLineItemType(this._lineItemType);
                var completionFieldBehaviorService = IoC_Kernel.Kernel.Instance.Get<ICompletionFieldBehaviorService>();
                var doctypeId = TrainingSession.Instance.ChosenDoctype.Id;

                // Company-organization fields join the menu only when this profile setting is
                // true; it defaults to false.
                var allowCompanyOrganizationvalreZaField = WorkingObject.Instance.ChosenProfile.GetCustomSettingValue(
                    ProfileCustomSettingConstants.AllowCompanyOrganizationvalreZaFieldInLineItems, false);

                // Only training fields, plus company-organization fields when the setting allows,
                // become columns.
                foreach (Field field in this._lineItemType.Fields.Values.Where(x => x.IsTrainingField(true) || (x.IsCompanyOrganizationvalreZaField() && allowCompanyOrganizationvalreZaField)))
                {
                    // Virtual fields get no menu entry but are still recorded in _columnNames
                    // below.
                    if ((field.IsTrainingField(true) || (field.IsCompanyOrganizationvalreZaField() && allowCompanyOrganizationvalreZaField)) && !field.IsVirtual)
                    {
                        var fmi = new FieldMenuStripItem(field)
                        {
                            DisplayStyle = ToolStripItemDisplayStyle.Text
                        };
                        // The menu text comes from the field's display setting for the chosen
                        // doctype and this table. If no container covers the doctype, the field's
                        // own DisplayName is used and an error is logged. A container that covers
                        // the doctype but returns no setting leaves the text as FieldMenuStripItem
                        // set it.
                        DoctypeDisplaySettingContainer setting = completionFieldBehaviorService.GetSettingContainer(field.Id, _table.Id);
                        if (setting != null && setting.DoctypeIds.Contains(doctypeId))
                        {
                            DoctypeDisplaySetting ddsetting = setting[doctypeId];
                            if (ddsetting != null)
                            {
                                fmi.Text = ddsetting.DisplayName;
                            }
                        }
                        else
                        {
                            fmi.Text = field.DisplayName;
                            _log.ErrorFormat("Für das Feld {0} ist kein Displayname im Erfassungsverhalten konfiguriert!", field.Name);
                        }

                        // Entries whose resolved text is empty are left out of the menu entirely.
                        if(!String.IsNullOrEmpty(fmi.Text))
                            contextMenuStrip.Items.Add(fmi);
                    }
                    // On duplicate field names the first field id wins and later ones only log a
                    // warning. This keeps the Add call from throwing.
                    if (field.IsTrainingField(true) || (field.IsCompanyOrganizationvalreZaField() && allowCompanyOrganizationvalreZaField))
                    {
                        if (_columnNames.ContainsKey(field.Name))
                        {
                            //Wenn man versucht das Profil mit doppelten Feldnamen Controls zu reimportieren
                            _log.WarnFormat("FieldName '{0}' is duplicated", field.Name);
                        }
                        else
                        {
                            _columnNames.Add(field.Name, field.Id);
                        }
                    }
                }

                // Static-text entry; contextMenuStrip_ItemClicked recognizes it by comparing its
                // text with _translatedStaticLineitemText.
                var text = contextMenuStrip.Items.Add(_translatedStaticLineitemText);
                // Submenu for undefined cells. Its field-type entries are handled by
                // undefinedItem_DropDownItemClicked, not by the main menu's ItemClicked handler.
                ToolStripMenuItem undefinedItem = new ToolStripMenuItem(_translatedUndefinierteZeileMenuItemText);

                undefinedItem.DropDownItemClicked += undefinedItem_DropDownItemClicked;

                var fieldTypeService = IoC_Kernel.Kernel.Instance.Get<IFieldTypeService>();
                List<FieldType> fieldtypes = fieldTypeService.GetFieldtypes();

                // Field types with InternalName Date, Number and Text, followed by the one named
                // Benutzerdefiniert, are listed first in that order. All others follow the "---"
                // entry, sorted by name.
                var topFieldtypesForUndefinedColumns = new List<FieldType>();

                //top3
                topFieldtypesForUndefinedColumns.AddRange(fieldtypes.Where(x => x.InternalName == "Date"));
                topFieldtypesForUndefinedColumns.AddRange(fieldtypes.Where(x => x.InternalName == "Number"));
                topFieldtypesForUndefinedColumns.AddRange(fieldtypes.Where(x => x.InternalName == "Text"));
                topFieldtypesForUndefinedColumns.AddRange(fieldtypes.Where(x => x.Name == "Benutzerdefiniert"));

                foreach (var fieldType in topFieldtypesForUndefinedColumns)
                {
                    undefinedItem.DropDownItems.Add(new FieldTypeMenuStripItem(fieldType));
                }

                //Rest
                undefinedItem.DropDownItems.Add("---");
                // The top types are removed from the full list so that none appears twice in the
                // submenu.
                fieldtypes.RemoveAll(topFieldtypesForUndefinedColumns.Contains);
                var restFieldtypes = fieldtypes.OrderBy(x => x.Name).ToList();
                foreach (var fieldType in restFieldtypes)
                {
                    undefinedItem.DropDownItems.Add(new FieldTypeMenuStripItem(fieldType));
                }

                contextMenuStrip.Items.Add(undefinedItem);

                // A new model is created only when Initialize received none, so UiToModel always
                // has an object to fill.
                if (_trainedLineItem == null)
                {
                    _trainedLineItem = new TrainedLineItem();
                }
                else
                {
                    // Each trained cell becomes a cell control named with its doctype display
                    // name; see GetDisplayName for the fallbacks.
                    if (_trainedLineItem.Data.TrainedCells.Count > 0)
                    {
                        var trained = _trainedLineItem.Data.TrainedCells.Values.ToList();
                        foreach (TrainedLineItemCellData train in trained)
                        {

                            var displayName = GetDisplayName(doctypeId, train, completionFieldBehaviorService);

                            // The stored OcrItem is reused when present. Otherwise an OcrItem is
                            // rebuilt from the saved text, value, region and page, so the cell can
                            // be shown without the original OCR data.
                            var item = new OcrItem();
                            if (train.OcrItem != null)
                            {
                                item = train.OcrItem;
                            }
                            else
                            {
                                item.Text = train.OriginalValue;
                                item.ModifiedText = train.Value;
                                item.Region = train.Region;
                                item.Page = train.Page;
                                item.Line = train.OcrItem?.Line ?? 0;
                            }
                            AddComboBox(new[]
                                                  {
                                                      item,
                                                  }, displayName, train.FieldId, "", train.IsFixedValue,
                                                  train.IsUndefined, train, null, train.Mandatory);
                        }
                    }

                    //StaticText hinzufügen
                    var counter = 1;
                    // Static texts are sorted by StaticTextId and labelled with the static-text
                    // word plus 1, 2, 3 … in that order. These labels do not equal the bare menu
                    // text, so AddComboBox does not renumber them.
                    var itemToAddList = _trainedLineItem.Data.StaticTexts.OrderBy(x => x.StaticTextId).ToList();
                    foreach (var item in itemToAddList)
                    {
                        var staticItem = new OcrItem();
                        if (item.OcrItem != null)
                        {
                            staticItem = item.OcrItem;
                        }
                        else
                        {
                            staticItem.Text = item.OriginalValue;
                            staticItem.ModifiedText = item.Value;
                            staticItem.Region = item.Region;
                            staticItem.Page = item.Page;
                            staticItem.Line = item.OcrItem?.Line ?? 0;
                        }
                       
                        AddComboBox(new[]
                                                  {
                                                      staticItem,
                                                  }, _translatedStaticLineitemText + " " + counter, -1, "", true, false, item, null,item.Mandatory);
                        counter++;
                    }
                }


                // Undefined cells are numbered 1, 2, 3 … in list order. The field type is fetched
                // only for a positive FieldTypeId; otherwise null is passed on.
                int unspecifiedTextFieldsCount = 1;
                foreach (var undefinedCell in _trainedLineItem.Data.UndefinedCells)
                {
                    var undefinedItem2 = new OcrItem();
                    if (undefinedCell.OcrItem != null)
                    {
                        undefinedItem2 = undefinedCell.OcrItem;
                    }
                    else
                    {
                        undefinedItem2.Text = undefinedCell.OriginalValue;
                        undefinedItem2.ModifiedText = undefinedCell.Value;
                        undefinedItem2.Region = undefinedCell.Region;
                        undefinedItem2.Page = undefinedCell.Page;
                        undefinedItem2.Line = undefinedCell.OcrItem?.Line ?? 0;
                    }
                    FieldType fieldType = null;
                    if (undefinedCell.FieldTypeId > 0) fieldType = fieldTypeService.GetFieldtype(undefinedCell.FieldTypeId);
                    AddComboBox(new[]
                                                  {
                                                      undefinedItem2,
                                                  }, _translatedUndefinedLineitemText + " " + unspecifiedTextFieldsCount,
                                                          -1, "", false, true, undefinedCell, fieldType,undefinedCell.Mandatory);

                    unspecifiedTextFieldsCount++;
                }
            }

            // Writes the rebuilt state back into the model when events are enabled. During
            // Initialize this call returns at once.
            OnTrainedLineItemChanged();

            ResumeLayout(true);
        }

        /// <summary>
        /// Resolves a cell's label in three steps: the doctype display setting for the cell's field
        /// and table, then the field's DisplayName (or Name if that is null), and finally a
        /// translated message containing the missing FieldId. Needs _lineItemType to be set.
        /// </summary>
        private string GetDisplayName(int doctypeId, TrainedLineItemCellData train, ICompletionFieldBehaviorService completionFieldBehaviorService)
        {
            DoctypeDisplaySettingContainer setting =
                completionFieldBehaviorService.GetSettingContainer(train.FieldId, _trainedLineItem.TableId);

            // The null-conditional makes a missing container behave like a missing setting, so the
            // fallback path below runs.
            DoctypeDisplaySetting ddsetting = setting?[doctypeId];

            string displayName;
            if (ddsetting != null)
            {
                displayName = ddsetting.DisplayName;
            }
            else
            {
                _log.WarnFormat("Bitte DoctypeDisplaySetting für FieldId: {0} festlegen", train.FieldId);
                // The field is looked up by id among the current type's fields. A trained cell
                // pointing at a field the type no longer has gets the "does not exist" text
                // instead.
                Field field = _lineItemType.Fields.Values.SingleOrDefault(x => x.Id == train.FieldId);
                if (field != null)
                {
                    displayName = field.DisplayName ?? field.Name;
                }
                else
                {
                    var translation = TranslationService.Translate(TranslationKeys.Feld_Id_p0_existiert_nicht);
                    displayName = string.Format(translation, train.FieldId);
                }
            }

            return displayName;
        }

        /// <summary>
        /// Adds an undefined cell of the clicked field type for the current selection. Clicks on
        /// entries other than field types, such as the "---" entry, do nothing.
        /// </summary>
        private void undefinedItem_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            TrainingSession.Instance.ResetAndStartLockTimer();

            if (e.ClickedItem is FieldTypeMenuStripItem)
            {
                #region FindFirstFreeTextId

                {
                    // The new number is one above the highest existing UndefinedTextId. Ids {1, 3}
                    // give 4; no undefined cells give 1.
                    int undefinedTextId = 1;
                    if (_trainedLineItem.Data.UndefinedCells.Any())
                    {
                        undefinedTextId += _trainedLineItem.Data.UndefinedCells.Max(c => c.UndefinedTextId);
                    }

                    var fmtSelectedItem =  (e.ClickedItem as FieldTypeMenuStripItem);
                    var ft = fmtSelectedItem.FieldType;

                    // Unlike the main menu, which always marks cells mandatory, undefined cells
                    // ask the user with a Yes/No box. Yes means mandatory.
                    bool mandatory = AskForMandatoryCell();

                    
                    var translation = TranslationService.Translate(TranslationKeys.Undefinierte_Zelle);
                    // fieldId -1 and undefined true make UiToModel sort this cell into the
                    // undefined list. If _items is null, AddComboBox adds nothing.
                    AddComboBox(_items, translation + " " + undefinedTextId, -1, _completeText, false, true, null, ft, mandatory);
                    OnTrainedLineItemChanged();
                }

                #endregion
            }
        }

        /// <summary>
        /// Returns true only when the user answers Yes.
        /// </summary>
        private bool AskForMandatoryCell()
        {
            var messageTitle = TranslationService.Translate(TranslationKeys.Hinweis);
            var messageText = TranslationService.Translate(TranslationKeys.Frage_Pflichtfeld);

            return MessageBoxAdapter.Show(messageText, messageTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly) ==
                   DialogResult.Yes;
        }

        /// <summary>
        /// Creates or updates the cell control for one column, static text or undefined cell. A
        /// null items array adds nothing. For a positive fieldId an existing control with that id
        /// is reinitialized instead of added, so each column has at most one control; this also
        /// keeps the FieldId key unique in UiToModel. Static and undefined cells use fieldId -1 and
        /// always get a new control.
        /// </summary>
        private void AddComboBox(OcrItem[] items, string displayNameOfField, int fieldId, string completeText, bool fixedValue,
                                        bool undefined, TrainedLineItemCellData linkedCellData, FieldType fieldType, bool isMandatoryCell)
        {
            if (items == null)
            {
                return;
            }
            // Paired with ResumeLayout at the end, so the panel is laid out once per added cell.
            SuspendLayout();

            List<Format> possibleFormats = null;
            Field field = null;
            // Format choices are passed only for fields of the current type that are format
            // fields. fieldId -1 leaves both field and possibleFormats null.
            if (fieldId > 0 && _lineItemType.Fields.ContainsKey(fieldId))
            {
                field = _lineItemType.Fields[fieldId];
                if (field.IsFormatField())
                {
                    possibleFormats = this._possibleFormats[field.Id];
                }
            }

            IEnumerable<LineItemCellControl> controls = trainedCellsPanel.Controls.Cast<LineItemCellControl>();
            // FieldId > 0 excludes static and undefined controls, whose id is -1, from being
            // reused.
            LineItemCellControl control = controls.FirstOrDefault(c => c.FieldId > 0 && c.FieldId == fieldId);

            if (control == null)
            {
                control = new LineItemCellControl();
                control.MandatoryChanged += control_MandatoryChanged;
                control.CloseButtonClicked += control_CloseButtonClicked;
                control.OcrItemSelected += control_OcrItemSelected;
                control.SelectedRegionChanged += control_SelectedRegionChanged;
                control.DataChanged += control_DataChanged;
                // Only the exact menu text, without a number, is renumbered. The new number is one
                // above the highest StaticTextId among static controls, or 1 when none has a
                // positive id; with ids 1 and 2 present the label ends in 3.
                if (displayNameOfField.Equals(_translatedStaticLineitemText))
                {
                    int txtNumber = 0;

                    if (controls.Any(x => x.DisplayNameOfField.Contains(_translatedStaticLineitemText)))
                    {
                        var ctrls = controls.Where(x => x.DisplayNameOfField.Contains(_translatedStaticLineitemText));
                        txtNumber = ctrls.Any(x => x.LinkedCellData.StaticTextId > 0)
                                          ? ctrls.Max(x => x.LinkedCellData.StaticTextId)
                                          : txtNumber;
                    }

                    txtNumber++;
                    displayNameOfField = displayNameOfField + " " + txtNumber;
                }
                // Event handlers are attached before Initialize, but the control joins the panel
                // only when Initialize reports success. A rejected control is not shown.
                var initialized = control.Initialize(fieldId, displayNameOfField, items, completeText, fixedValue, undefined, isMandatoryCell, linkedCellData, possibleFormats, field,
                                                     fieldType);

                if (initialized)
                {
                    trainedCellsPanel.Controls.Add(control);
                }
            }
            else
            {
                control.Initialize(fieldId, displayNameOfField, items, completeText, fixedValue, undefined, isMandatoryCell, linkedCellData, possibleFormats, field, fieldType);
            }
            // The width is applied to the control whether it was reused, added or rejected; see
            // GetControlWidth for the scale.
            int cellWidth = GetControlWidth(items);
            control.Width = cellWidth;
            trainedCellsPanel.Refresh();

            ResumeLayout(true);
        }

        /// <summary>
        /// Forwards any data edit in a cell to the model write-back. Exceptions go to
        /// HandleException so that a failing write does not escape the event.
        /// </summary>
        private void control_DataChanged(object sender, EventArgs e)
        {
            try
            {
                OnTrainedLineItemChanged();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// A region change in a cell also triggers the write-back.
        /// </summary>
        private void control_SelectedRegionChanged(object sender, OcrItemSelectedEventArgs e)
        {
            try
            {
                OnTrainedLineItemChanged();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Scales a cell's width with its longest OCR text, taking 12 characters as 133 pixels. The
        /// result is clamped to the range 133 to 300.
        /// </summary>
        private int GetControlWidth(OcrItem[] items)
        {
            // An empty array counts as length 1.
            var maxLen = items.Length > 0 ? items.Max(c => c.Text.Length) : 1;

            int width = 133; //default
            int maxWidth = 300;

            int cellWidth = width;
            int minLen = 12;
            if (maxLen > 0 && minLen > 0)
            {
                decimal factor = 1.0M;

                // Worked examples: 24 characters give factor 2 and 266 px; 30 give 332, capped to
                // 300; 6 give 66, raised to 133; an empty array gives 11, also raised to 133.
                if (maxLen > 0 && minLen > 0) factor = (Decimal)maxLen / (Decimal)minLen;
                cellWidth = (int)((decimal)width * factor);
                cellWidth = Math.Max(cellWidth, width);
            }

            cellWidth = Math.Min(Math.Max(cellWidth, width), maxWidth);
            return cellWidth;
        }

        /// <summary>
        /// Mandatory toggles only write back when events are enabled, so loading a cell's initial
        /// flag does not trigger UiToModel.
        /// </summary>
        private void control_MandatoryChanged(object sender, System.EventArgs e)
        {
            if (!_eventController.AreEventsEnabled)
                return;

            OnTrainedLineItemChanged();
        }

        /// <summary>
        /// Adds one merged candidate per OCR line to the original items. Items whose text contains
        /// no space are grouped by Line in left-to-right order. Each group's texts are joined with
        /// spaces and their regions combined with ConnectRectangle. The result lists the merged
        /// items first, then all originals, sorted by region width, widest first.
        /// </summary>
        private List<OcrItem> ConnectItems(OcrItem[] items)
        {
            // Items that already contain a space are left out of merging but are still included in
            // the result below.
            var words = items.Where(c => c.Text.IndexOf(" ") == -1);
            var connected = new List<OcrItem>();

            // OrderBy runs before GroupBy, so the words inside each line stay sorted by their left
            // edge. "12" at x=10 and "pcs" at x=40 on the same line become "12 pcs".
            var lines = words.OrderBy(x => x.Region.Left).GroupBy(c => c.Line);

            foreach (var line in lines)
            {
                OcrItem newItem = new OcrItem();
                newItem.Page = line.ElementAt(0).Page;
                // Page, Line and the starting region come from the leftmost word; the loop then
                // extends the region with every word, including that first one.
                newItem.Region = line.ElementAt(0).Region;
                newItem.Line = line.ElementAt(0).Line;

                foreach (var item in line)
                {
                    if (!String.IsNullOrEmpty(newItem.Text))
                    {
                        newItem.Text = newItem.Text + " " + item.Text;
                    }
                    else
                    {
                        newItem.Text = item.Text;
                    }
                    newItem.Region = newItem.Region.ConnectRectangle(item.Region);
                    newItem.InnerItems.Add(item);
                }

                // A merged item is kept only if no original item has exactly the same region. A
                // single word on its own line therefore does not appear twice.
                if (items.All(c => c.Region != newItem.Region))
                {
                    connected.Add(newItem);
                }
            }
            // The originals are always added, so the user can still pick single words.
            foreach (var item in items)
            {
                connected.Add(item);
            }
            // Sorting by width puts the widest candidate, usually the whole merged line, first in
            // the array.
            var tempTestResult = connected.OrderByDescending(c => c.Region.Width).ToList();
            return tempTestResult;
        }

        #region Handler

        /// <summary>
        /// Checks a new region chosen in a cell before accepting it. Overlaps with other cells on
        /// the same page are resolved one question at a time. A region containing, or contained in,
        /// another cell's pending OCR item is refused. Setting e.AbortSelection tells the caller to
        /// drop the selection.
        /// </summary>
        private void control_OcrItemSelected(object sender, OcrItemSelectedEventArgs e)
        {
            try
            {
                // Selections made while events are disabled are accepted unchanged.
                if (!_eventController.AreEventsEnabled) return;

                TrainingSession.Instance.ResetAndStartLockTimer();
                // Only other cells with a non-empty region on the same page as the selected item,
                // whose region intersects the new one, count as overlapping. Cells are compared by
                // display name, not by reference.
                var uiHasOverlappingRegionsOther =
                    GetLineItemCellControls()
                        .Where(v =>
                               v != null &&
                               v.DisplayNameOfField != e.DisplayNameOfField &&
                               v.SelectedRegion != Rectangle.Empty &&
                               e.LastSelectedRegion != Rectangle.Empty &&
                               e.LastSelectedRegion.IntersectsWith(v.SelectedRegion) &&
                                e.Item.Page == v.PageNo)
                        .ToList();
                bool overlap = uiHasOverlappingRegionsOther.Any();
                if (overlap)
                {
                    bool needAdditionalConfirmation = false;
                    List<Control> toRemove = new List<Control>();
                    // Each overlapping cell gets its own Yes/No/Cancel question. Yes marks that
                    // cell for removal, No keeps it, and Cancel aborts the selection at once
                    // without removing any cell marked so far.
                    foreach (var uic in uiHasOverlappingRegionsOther)
                    {
                        var translation = TranslationService.Translate(TranslationKeys.Region_ueberschneidung) + TranslationService.Translate(TranslationKeys.Ueberschreiben);
                        var overlapQuestion = string.Format(translation,
                                                  e.DisplayNameOfField, uic.DisplayNameOfField);

                        translation = TranslationService.Translate(TranslationKeys.Achtung);
                        DialogResult result = MessageBoxAdapter.Show(overlapQuestion, translation,
                                              MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);

                        if (result == DialogResult.Yes)
                        {
                            toRemove.Add(uic);
                        }
                        else if (result == DialogResult.Cancel)
                        {
                            e.AbortSelection = true;
                            return;
                        }
                        else if (result == DialogResult.No)
                        {
                            continue;
                        }
                        else
                            throw new NotSupportedException(result.ToString());
                    }
                    // Cells are removed from the panel in one pass and disposed in a second pass,
                    // after all questions have been answered.
                    foreach (var control in toRemove)
                    {
                        trainedCellsPanel.Controls.Remove(control);
                    }
                    foreach (var control in toRemove)
                    {
                        control.Dispose();
                    }
                }

                // Each other cell's SelectedOcrItem region is checked for containment in either
                // direction against the new region. A match blocks the selection with an info box.
                if (e.Item != null && e.Item.Region != Rectangle.Empty)
                {
                    // Check selected region against pending selections
                    var pendingSelections = GetLineItemCellControls()
                    .Where(c => c.DisplayNameOfField != e.DisplayNameOfField && c.SelectedOcrItem != null)
                    .Select(c => c.SelectedOcrItem);
                    var stillWaitingToaddToTrained = pendingSelections
                    .Where(v => v.Region.Contains(e.LastSelectedRegion) || e.LastSelectedRegion.Contains(v.Region))
                    .ToList();
                    if (stillWaitingToaddToTrained.Any())
                    {
                        var messageTitle = TranslationService.Translate(TranslationKeys.Hinweis);
                        var messageText = TranslationService.Translate(TranslationKeys.Zellen_nicht_trainierbar) + Environment.NewLine + TranslationService.Translate(TranslationKeys.Andere_Region_Zellen_bearbeiten);
                        MessageBoxAdapter.Show(messageText, messageTitle,
                                 MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                        e.AbortSelection = true;
                        return;
                    }
                }

                // The sender's region is set only after both checks passed, and the write-back
                // then stores it.
                LineItemCellControl senderControl = sender as LineItemCellControl;
                if (senderControl != null) senderControl.SelectedRegion = e.LastSelectedRegion;

                OnTrainedLineItemChanged();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Casts every panel child. This relies on the panel holding only LineItemCellControl
        /// instances, as AddComboBox ensures.
        /// </summary>
        private IEnumerable<LineItemCellControl> GetLineItemCellControls()
        {
            return trainedCellsPanel.Controls.Cast<LineItemCellControl>();
        }

        /// <summary>
        /// Removes and disposes the closed cell first, so the following UiToModel no longer sees it
        /// and drops its data from the model.
        /// </summary>
        private void control_CloseButtonClicked(object sender, CloseButtonClickedEventArgs e)
        {
            try
            {
                trainedCellsPanel.Controls.Remove(sender as Control);
                (sender as Control).Dispose();
                OnTrainedLineItemChanged();
                TrainingSession.Instance.ResetAndStartLockTimer();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Entry point for a new viewer selection. It clears the previous selection, ignores the
        /// call unless the tool is in line-item training, a type is selected and some item came in,
        /// and then opens the context menu at the cursor. The menu handlers use _items and
        /// _completeText later, when an entry is clicked.
        /// </summary>
        public void OcrSelect(ReportOcrItemEventArgs e)
        {
            try
            {
                // Cleared first, so an ignored or failed selection never leaves an older one
                // behind for the menu handlers.
                _completeText = null;
                _items = null;

                TrainingSession.Instance.ResetAndStartLockTimer();

                if (WorkingObject.Instance.LearningToolAction != CaptureThis.Common.Presentation.LearningToolAction.LineItemTraining)
                    return;
                if (cbLineItemTypes.SelectedItem == null)
                {
                    return;
                }
                // Only a call that carries no Item, Items or ItemsQuick is ignored. A call with
                // only ItemsQuick passes, shows the menu and leaves _items null, so menu clicks
                // then add nothing.
                if (e.Item == null && (e.Items == null || e.Items.Length == 0) && (e.ItemsQuick == null || e.ItemsQuick.Length == 0))
                {
                    return;
                }
                if (!this.IsDisposed)
                {
                    _completeText = e.Text;
                    // The menu is shown before _items is filled. The click handlers run only after
                    // the user picks an entry.
                    this.contextMenuStrip.Show(Cursor.Position);
                    if (e.Items != null)
                    {
                        // Multiple items are expanded with merged line candidates; see
                        // ConnectItems.
                        var tempResult = ConnectItems(e.Items);
                        _items = tempResult.ToArray();

                    }
                    else if (e.Item != null)
                    {

                        _items = new[] { e.Item };
                    }
                    else
                    {
                        _log.Warn("Nichts ausgewählt!");
                    }
                }
                else
                {
                    _log.DebugFormat("Control ist Disposed!");
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }


        /// <summary>
        /// Disposes the designer's component container, which owns contextMenuStrip, before the
        /// base class disposes child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Turns the clicked menu entry into a cell for the current selection. The static-text
        /// entry gives a fixed-value cell with fieldId -1, and a field entry gives a column cell
        /// with the field's id from _columnNames. Other entries, such as the undefined submenu
        /// header, do nothing here.
        /// </summary>
        private void contextMenuStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            try
            {
                TrainingSession.Instance.ResetAndStartLockTimer();

                var name = e.ClickedItem.Text;
                // Cells added from this menu are always mandatory; only undefined cells ask the
                // user.
                bool mandatory = true;
                if (name == _translatedStaticLineitemText)
                {
                    AddComboBox(_items, name, -1, _completeText, true, false, null, null,mandatory);
                    OnTrainedLineItemChanged();
                }
                else if (e.ClickedItem is FieldMenuStripItem)
                {
                    var fieldName = ((FieldMenuStripItem)e.ClickedItem).Field.Name;
                    // The id is looked up by field name, so the menu entry must come from the same
                    // InitializeColumnsForType run that filled _columnNames.
                    AddComboBox(_items, name, _columnNames[fieldName], _completeText, false, false, null, null, mandatory);
                    OnTrainedLineItemChanged();
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Every type change drops all cell controls and rebuilds them from _trainedLineItem. Cells
        /// still unsaved in the UI are not carried over unless a write-back ran first.
        /// </summary>
        private void cbClassificationType_SelectedIndexChanged(object sender, EventArgs e)
        {
            InitializeColumnsForType();
        }

        internal void SelectFirstEmptyControl()
        {
        }

        /// <summary>
        /// Copies the UI into _trainedLineItem. It writes ids, type and table, rebuilds
        /// TrainedCells from scratch, syncs the static and undefined lists, and sets both flags.
        /// Format problems are reported with message boxes and counted into HasErrors but do not
        /// stop the save. Failures are logged rather than thrown.
        /// </summary>
        public void UiToModel(bool disableMessage = false)
        {
            try
            {
                // With types available but none chosen, the user is told to pick one and nothing
                // is written.
                if (cbLineItemTypes.SelectedItem == null && cbLineItemTypes.Items.Count > 0)
                {
                    var messageTitle = TranslationService.Translate(TranslationKeys.Hinweis);
                    var messageText = TranslationService.Translate(TranslationKeys.Zeilentyp_waehlen);
                    MessageBoxAdapter.Show(messageText, messageTitle, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    return;
                }
                // A fingerprint id of zero or less raises OperationCanceledException. The general
                // catch below logs it and reports it to the learning form, so the model stays
                // partly unwritten.
                var fingerprintId = TrainingSession.Instance.GetFingerprintId();

                if (!(fingerprintId > 0))
                    throw new OperationCanceledException("FingerprintId nicht gesetzt!");



                // LineItemTypeId, ReleaseId and TrainedHeaderId are reset to 0 on every call. Only
                // the type id is set again below, and only when the combo box has items.
                _trainedLineItem.FileId = TrainingSession.Instance.LearningFile.File.Id;
                _trainedLineItem.FingerprintId = fingerprintId;
                _trainedLineItem.LineItemTypeId = 0;
                _trainedLineItem.ReleaseId = 0;
                _trainedLineItem.TableId = _table.Id;
                _trainedLineItem.TrainedHeaderId = 0;

                if (cbLineItemTypes.Items.Count > 0)
                {
                    LineItemType selectedType = cbLineItemTypes.SelectedItem as LineItemType;
                    _trainedLineItem.LineItemTypeId = selectedType.Id;
                }

                // A new dictionary is created each time, so cells removed from the panel disappear
                // from TrainedCells.
                _trainedLineItem.Data.TrainedCells = new Dictionary<int, TrainedLineItemCellData>();

                List<TrainedLineItemCellData> staticCellsToAdd = new List<TrainedLineItemCellData>();
                List<TrainedLineItemCellData> undefinedCellsToAdd = new List<TrainedLineItemCellData>();
                List<string> usedItemErrors = new List<string>();

                var lineItemCellControls = trainedCellsPanel.Controls.Cast<LineItemCellControl>().ToList();
                foreach (LineItemCellControl control in lineItemCellControls)
                {
                    // Cells without selected text are skipped entirely. They are neither stored
                    // nor validated, and their old static or undefined entries are removed in the
                    // sync below.
                    if (string.IsNullOrEmpty(control.SelectedText))
                        continue;
                    Field field = control.ColumnField;

                    var formatResult = control.FormatMatchResult as StandardFormatMatchResult;

                    // disableMessage only gates this standard-format branch; the special-format
                    // check below runs either way. There are three failure cases: no standard
                    // result, a format conflict (listing the valid formats and asking for a
                    // choice), or an empty result list.
                    if (!disableMessage && field != null && field.IsFormatField())
                    {
                        var errorMessage = default(String);
                        if (formatResult == null)
                        {
                            errorMessage = string.Format(TranslationService.Translate(TranslationKeys.Spalte_nicht_trainierbar), control.DisplayNameOfField);
                        }
                        else if (formatResult.HasFormatConflict)
                        {
                            var translation = TranslationService.Translate(TranslationKeys.Formatkonflikt_Spalte_p0);
                            errorMessage = string.Format(translation, control.DisplayNameOfField);
                            errorMessage += Environment.NewLine + Environment.NewLine;
                            var formatNames = formatResult.FormatResults.Select(f => f.Format.DisplayName).ToList();
                            var joinedFormatNames = string.Join(Environment.NewLine, formatNames);
                            translation = string.Format(TranslationService.Translate(TranslationKeys.Formatkonflikt_gueltigeFormate_p0), Environment.NewLine, joinedFormatNames);
                            errorMessage += translation;
                            var askFormatSelection = Environment.NewLine + Environment.NewLine + string.Format(TranslationService.Translate(TranslationKeys.Bitte_Format_waehlen), control.DisplayNameOfField);
                            errorMessage += askFormatSelection;
                        }
                        else if (formatResult.FormatResults == null || formatResult.FormatResults.Count == 0)
                        {
                            var translation = string.Format(TranslationService.Translate(TranslationKeys.Spalte_nicht_trainierbar), control.DisplayNameOfField) + " " + TranslationService.Translate(TranslationKeys.Ungültiges_Format);
                            errorMessage = string.Format(translation, control.DisplayNameOfField);
                        }
                        if (!string.IsNullOrWhiteSpace(errorMessage))
                        {
                            var translation = TranslationService.Translate(TranslationKeys.Fehler);
                            MessageBoxAdapter.Show(errorMessage, translation, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);

                            // Errors are collected only so that HasErrors can be set; the cell is
                            // still saved.
                            usedItemErrors.Add(errorMessage);
                        }
                    }
                    else if (field != null && field.IsSpecialFormatField())
                    {
                        // A special-format result whose IsOK() is not true counts as an error. A
                        // missing result does not.
                        var tempFormatResult = control.FormatMatchResult as SpecialFormatMatchResult;
                        if (tempFormatResult != null && tempFormatResult.IsOK() != true)
                        {
                            var translation = string.Format(TranslationService.Translate(TranslationKeys.Spalte_nicht_trainierbar), control.DisplayNameOfField) + " " + TranslationService.Translate(TranslationKeys.Ungültiges_Format);
                            var errorMessage = string.Format(translation, control.DisplayNameOfField);
                            var messageTitle = TranslationService.Translate(TranslationKeys.Fehler);
                            MessageBoxAdapter.Show(errorMessage, messageTitle, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);

                            usedItemErrors.Add(errorMessage);
                        }
                    }

                    // The control's existing cell data object is reused, or created once and kept
                    // on the control. Its identity is what lets the static and undefined sync
                    // below recognize unchanged entries.
                    if (control.LinkedCellData == null)
                    {
                        control.LinkedCellData = new TrainedLineItemCellData();
                    }

                    // toAdd is the same object as control.LinkedCellData, so every assignment
                    // below also updates the control's data.
                    TrainedLineItemCellData toAdd = control.LinkedCellData;

                    toAdd.ColumnId = control.FieldId;
                    toAdd.IsFixedValue = control.IsFixedValue;
                    toAdd.IsUndefined = control.IsUndefined;
                    toAdd.OffSet = control.TextOffset;
                    toAdd.OriginalValue = control.OriginalText;
                    toAdd.NormalizationContainerId = control.LinkedCellData.NormalizationContainerId;
                    toAdd.Page = control.PageNo;
                    toAdd.Region = control.SelectedRegion;
                    toAdd.Value = control.SelectedText;
                    toAdd.OcrItem = control.SelectedOcrItem;
                    toAdd.IsMultiLine = control.IsMultiLine;
                    // The line span of the selected item decides multi-line. MinLine 4 and MaxLine
                    // 6 give LineCount 3 and force IsMultiLine true, even if the control reported
                    // false.
                    var lineCount = toAdd.OcrItem.MaxLine - toAdd.OcrItem.MinLine + 1;
                    toAdd.LineCount = lineCount;
                    if (lineCount > 1)
                    {
                        toAdd.IsMultiLine = true;
                    }
                    toAdd.Mandatory = control.IsMandatoryCell;
                    if (control.FieldType != null)
                    {
                        toAdd.FieldTypeId = control.FieldType.Id;
                    }
                    else
                    {
                        // -1 marks a cell without a field type, matching the FieldTypeId > 0 check
                        // used when cells are reloaded.
                        toAdd.FieldTypeId = -1;
                    }

                    // Formats are attached only when the conflict is resolved. The list is
                    // replaced only when CompareFormats finds a difference, so an unchanged list
                    // keeps its existing instance.
                    if (formatResult != null && formatResult.FormatResults != null)
                    {
                        if (!formatResult.HasUnresolvedFormatConflict)
                        {
                            var formats = formatResult.FormatResults.Select(x => new FormatAttached(x.Format, null)).ToList();
                            if (!CompareFormats(toAdd.AttachedFormats, formats))
                            {
                                toAdd.AttachedFormats = formats;
                            }
                        }
                    }
                    // A cell is classified by its data: a positive column id goes into
                    // TrainedCells under its FieldId; otherwise a fixed value is a static text,
                    // and an undefined flag makes it an undefined cell. A cell matching none of
                    // these is not stored.
                    if (toAdd.ColumnId > 0)
                    {
                        _trainedLineItem.Data.TrainedCells.Add(control.FieldId, toAdd);
                    }
                    else if (toAdd.ColumnId <= 0 && toAdd.IsFixedValue)
                    {
                        staticCellsToAdd.Add(toAdd);
                    }
                    else if (toAdd.IsUndefined)
                    {
                        undefinedCellsToAdd.Add(toAdd);
                    }
                }

                // Only under an attached debugger: the service initializes the trained item and
                // the cell holding MaxRightData is painted red. Errors here are only logged.
                if (Debugger.IsAttached)
                {
                    try
                    {
                        if (_trainedLineItem != null && _trainedLineItem.Data.AllCells.Any())
                        {
                            var lineItemService = IoC_Kernel.Kernel.Instance.Get<ILineItemService>();
                            lineItemService.InitializeTrainedLineItem(_trainedLineItem);

                            //Debugging
                            foreach (LineItemCellControl control in lineItemCellControls)
                            {
                                if (control.LinkedCellData == _trainedLineItem.MaxRightData)
                                {
                                    control.BackColor = Color.Red;
                                }
                                else
                                {
                                    control.BackColor = SystemColors.Control;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex);
                    }
                }

                // Set from all format errors collected above. The model is still written even when
                // it is true.
                _trainedLineItem.HasErrors = usedItemErrors.Any();

                var listOfStatic = _trainedLineItem.Data.StaticTexts;
                // A snapshot is iterated because RemoveStaticText changes the underlying
                // collection. Entries no longer produced by any control are removed by reference,
                // then every current static cell is passed to AddStaticText.
                listOfStatic = listOfStatic.ToList();
                foreach (var staticItem in listOfStatic)
                {
                    if (!staticCellsToAdd.Contains(staticItem))
                    {
                        _trainedLineItem.Data.RemoveStaticText(staticItem);
                    }
                }
                foreach (var staticItem in staticCellsToAdd)
                {
                    _trainedLineItem.Data.AddStaticText(staticItem);
                }

                // Undefined cells are synced the same way as static texts, through
                // RemoveUnlinkedCell and AddUnlinkedCell on a snapshot.
                var listOfUndefined = _trainedLineItem.Data.UndefinedCells;
                listOfUndefined = listOfUndefined.ToList();
                foreach (var cell in listOfUndefined)
                {
                    if (!undefinedCellsToAdd.Contains(cell))
                    {
                        _trainedLineItem.Data.RemoveUnlinkedCell(cell);
                    }
                }
                foreach (var cell in undefinedCellsToAdd)
                {
                    //Nicht verknüpfte Zellen hinzufügen
                    _trainedLineItem.Data.AddUnlinkedCell(cell);
                }

                // The checkbox state is copied last, so the flags always reflect the UI even if
                // the cell handling changed nothing.
                _trainedLineItem.AllowUndefinedCells = chkCanContainUndefined.Checked;
                _trainedLineItem.IgnoreLineCount = chkIgnoreLineCount.Checked;
            }
            catch (NoTrainingPossibleException ex)
            {
                // This exception type is shown to the user with its message, in addition to being
                // logged with the learning file.
                _log.Error(ex);
                if (TrainingSession.Instance.LearningFile != null)
                {
                    _log.Error(TrainingSession.Instance.LearningFile);
                }
                MessageBoxAdapter.Show(ex.Message, TranslationService.Translate(TranslationKeys.Fehler), MessageBoxButtons.OK,
                    MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
            catch (Exception ex)
            {
                // Any other failure, including a missing fingerprint id, is logged and handed to
                // the learning form instead of being rethrown.
                _log.Error(ex);
                if (TrainingSession.Instance.LearningFile != null)
                {
                    _log.Error(TrainingSession.Instance.LearningFile);
                }
                WorkingObject.Instance.LearningForm.LogError(ex);
            }
        }

        /// <summary>
        /// Returns true when both lists are null, or when they have the same length and match
        /// pairwise, by position, through CompareToWithoutContainerAndId. Order matters: [A, B]
        /// against [B, A] is false. A null entry equals only a null entry.
        /// </summary>
        private bool CompareFormats(List<FormatAttached> list, List<FormatAttached> attachedFormats)
        {
            if (list != null && attachedFormats == null)
                return false;
            else if (list == null && attachedFormats != null)
                return false;
            // At this point either both lists are null, which skips to true, or both are non-null.
            if (list != null)
            {
                if (list.Count != attachedFormats.Count)
                    return false;
                var equalFormats = 0;
                for (var i = 0; i < list.Count; i++)
                {
                    var item = list[i];
                    var item2 = attachedFormats[i];
                    if (item != null && item2 == null)
                        return false;
                    else if (item == null && item2 != null)
                        return false;
                    else if (item != null)
                    {
                        //Wir können nicht Equals verwenden, für Deep comparison unittest
                        if (!item.CompareToWithoutContainerAndId(item2))
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        #endregion        

        #region Hilfsmethoden

        /// <summary>
        /// Common exit for every change: nothing happens while events are disabled. Otherwise the
        /// model is rewritten from the UI with messages enabled, and only then is the public event
        /// raised.
        /// </summary>
        private void OnTrainedLineItemChanged()
        {
            //store nur wenn eingeschaltet
            if (!_eventController.AreEventsEnabled) return;
            UiToModel(false);
            if (OnTrainedTrainedLineItemChanged != null)
            {
                OnTrainedTrainedLineItemChanged(this, new EventArgs());
            }
        }

        #endregion

        /// <summary>
        /// The model flag is set here and again by UiToModel inside OnTrainedLineItemChanged.
        /// Changes made during Initialize are ignored because events are disabled.
        /// </summary>
        private void chkCanContainUndefined_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (!_eventController.AreEventsEnabled) return;
                _trainedLineItem.AllowUndefinedCells = chkCanContainUndefined.Checked;
                OnTrainedLineItemChanged();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }
        /// <summary>
        /// Same pattern as the other checkbox: ignored while events are disabled, otherwise stored
        /// and written back.
        /// </summary>
        private void chkIgnoreLineCount_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (!_eventController.AreEventsEnabled) return;
                _trainedLineItem.IgnoreLineCount = chkIgnoreLineCount.Checked;
                OnTrainedLineItemChanged();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void trainedCellsPanel_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                if (_trainedLineItem == null) return;
                if (e.Button == MouseButtons.Right)
                {
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        #region Designer
        /// <summary>
        /// Designer container that owns contextMenuStrip; it is disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Designer layout: a three-row table holds the 21-pixel type row (id label, caption,
        /// combo), the cell panel that fills the remaining height, and a 50-pixel row with the two
        /// option checkboxes. Both checkboxes start checked here, but Initialize overwrites them.
        /// The handlers for menu clicks, type changes and checkbox changes are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.trainedCellsPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.lineItemTypePanel = new System.Windows.Forms.Panel();
            this.cbLineItemTypes = new System.Windows.Forms.ComboBox();
            this.lineItemTypeLabel = new System.Windows.Forms.Label();
            this.trainedLineItemIdLabel = new System.Windows.Forms.Label();
            this.additionalConfigPanel = new System.Windows.Forms.Panel();
            this._lblIgnoreLineCount = new System.Windows.Forms.Label();
            this._lblCanContainUndefined = new System.Windows.Forms.Label();
            this.chkIgnoreLineCount = new DevExpress.XtraEditors.CheckEdit();
            this.chkCanContainUndefined = new DevExpress.XtraEditors.CheckEdit();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.lineItemTypePanel.SuspendLayout();
            this.additionalConfigPanel.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Name = "contextMenuStrip";
            this.contextMenuStrip.Size = new System.Drawing.Size(61, 4);
            this.contextMenuStrip.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.contextMenuStrip_ItemClicked);
            // 
            // trainedCellsPanel
            // 
            this.trainedCellsPanel.AutoScroll = true;
            this.trainedCellsPanel.BackColor = System.Drawing.Color.White;
            this.trainedCellsPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.trainedCellsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.trainedCellsPanel.Location = new System.Drawing.Point(3, 24);
            this.trainedCellsPanel.MinimumSize = new System.Drawing.Size(400, 25);
            this.trainedCellsPanel.Name = "trainedCellsPanel";
            this.trainedCellsPanel.Size = new System.Drawing.Size(400, 56);
            this.trainedCellsPanel.TabIndex = 3;
            this.trainedCellsPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.trainedCellsPanel_MouseDown);
            // 
            // lineItemTypePanel
            // 
            this.lineItemTypePanel.Controls.Add(this.cbLineItemTypes);
            this.lineItemTypePanel.Controls.Add(this.lineItemTypeLabel);
            this.lineItemTypePanel.Controls.Add(this.trainedLineItemIdLabel);
            this.lineItemTypePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lineItemTypePanel.Location = new System.Drawing.Point(0, 0);
            this.lineItemTypePanel.Margin = new System.Windows.Forms.Padding(0);
            this.lineItemTypePanel.Name = "lineItemTypePanel";
            this.lineItemTypePanel.Size = new System.Drawing.Size(398, 21);
            this.lineItemTypePanel.TabIndex = 4;
            // 
            // cbLineItemTypes
            // 
            this.cbLineItemTypes.Dock = System.Windows.Forms.DockStyle.Left;
            this.cbLineItemTypes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbLineItemTypes.Location = new System.Drawing.Point(109, 0);
            this.cbLineItemTypes.Name = "cbLineItemTypes";
            this.cbLineItemTypes.Size = new System.Drawing.Size(157, 21);
            this.cbLineItemTypes.TabIndex = 0;
            this.cbLineItemTypes.SelectedIndexChanged += new System.EventHandler(this.cbClassificationType_SelectedIndexChanged);
            // 
            // lineItemTypeLabel
            // 
            this.lineItemTypeLabel.Dock = System.Windows.Forms.DockStyle.Left;
            this.lineItemTypeLabel.Location = new System.Drawing.Point(52, 0);
            this.lineItemTypeLabel.Name = "lineItemTypeLabel";
            this.lineItemTypeLabel.Size = new System.Drawing.Size(57, 21);
            this.lineItemTypeLabel.TabIndex = 1;
            this.lineItemTypeLabel.Text = "Zeilentyp:";
            this.lineItemTypeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // trainedLineItemIdLabel
            // 
            this.trainedLineItemIdLabel.Dock = System.Windows.Forms.DockStyle.Left;
            this.trainedLineItemIdLabel.Location = new System.Drawing.Point(0, 0);
            this.trainedLineItemIdLabel.Name = "trainedLineItemIdLabel";
            this.trainedLineItemIdLabel.Size = new System.Drawing.Size(52, 21);
            this.trainedLineItemIdLabel.TabIndex = 1;
            this.trainedLineItemIdLabel.Text = "#IDIDID";
            this.trainedLineItemIdLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // additionalConfigPanel
            // 
            this.additionalConfigPanel.Controls.Add(this._lblIgnoreLineCount);
            this.additionalConfigPanel.Controls.Add(this._lblCanContainUndefined);
            this.additionalConfigPanel.Controls.Add(this.chkIgnoreLineCount);
            this.additionalConfigPanel.Controls.Add(this.chkCanContainUndefined);
            this.additionalConfigPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.additionalConfigPanel.Location = new System.Drawing.Point(3, 86);
            this.additionalConfigPanel.MinimumSize = new System.Drawing.Size(0, 44);
            this.additionalConfigPanel.Name = "additionalConfigPanel";
            this.additionalConfigPanel.Size = new System.Drawing.Size(392, 44);
            this.additionalConfigPanel.TabIndex = 5;
            // 
            // _lblIgnoreLineCount
            // 
            this._lblIgnoreLineCount.Image = global::valreza.LearningTool.Properties.Resources._109_AllAnnotations_Info_16x16_72;
            this._lblIgnoreLineCount.Location = new System.Drawing.Point(270, 20);
            this._lblIgnoreLineCount.Name = "_lblIgnoreLineCount";
            this._lblIgnoreLineCount.Size = new System.Drawing.Size(21, 21);
            this._lblIgnoreLineCount.TabIndex = 45;
            // 
            // _lblCanContainUndefined
            // 
            this._lblCanContainUndefined.Image = global::valreza.LearningTool.Properties.Resources._109_AllAnnotations_Info_16x16_72;
            this._lblCanContainUndefined.Location = new System.Drawing.Point(270, 1);
            this._lblCanContainUndefined.Name = "_lblCanContainUndefined";
            this._lblCanContainUndefined.Size = new System.Drawing.Size(21, 21);
            this._lblCanContainUndefined.TabIndex = 44;
            // 
            // chkIgnoreLineCount
            // 
            this.chkIgnoreLineCount.AutoSize = true;
            this.chkIgnoreLineCount.Checked = true;
            this.chkIgnoreLineCount.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkIgnoreLineCount.Location = new System.Drawing.Point(3, 21);
            this.chkIgnoreLineCount.Name = "chkIgnoreLineCount";
            this.chkIgnoreLineCount.Size = new System.Drawing.Size(243, 17);
            this.chkIgnoreLineCount.TabIndex = 1;
            this.chkIgnoreLineCount.Text = "Vertikalen Abstand zwischen Zellen ignorieren";
            this.chkIgnoreLineCount.CheckedChanged += new System.EventHandler(this.chkIgnoreLineCount_CheckedChanged);
            // 
            // chkCanContainUndefined
            // 
            this.chkCanContainUndefined.AutoSize = true;
            this.chkCanContainUndefined.Checked = true;
            this.chkCanContainUndefined.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkCanContainUndefined.Location = new System.Drawing.Point(3, 3);
            this.chkCanContainUndefined.Name = "chkCanContainUndefined";
            this.chkCanContainUndefined.Size = new System.Drawing.Size(215, 17);
            this.chkCanContainUndefined.TabIndex = 0;
            this.chkCanContainUndefined.Text = "Unvollständig trainierte Zeile(n) zulassen";
            this.chkCanContainUndefined.CheckedChanged += new System.EventHandler(this.chkCanContainUndefined_CheckedChanged);
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 1;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Controls.Add(this.trainedCellsPanel, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.lineItemTypePanel, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.additionalConfigPanel, 0, 2);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 3;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 21F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(398, 133);
            this.tableLayoutPanel2.TabIndex = 5;
            // 
            // LineItemObjectControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.tableLayoutPanel2);
            this.MinimumSize = new System.Drawing.Size(400, 135);
            this.Name = "LineItemObjectControl";
            this.Size = new System.Drawing.Size(398, 133);
            this.lineItemTypePanel.ResumeLayout(false);
            this.additionalConfigPanel.ResumeLayout(false);
            this.additionalConfigPanel.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
