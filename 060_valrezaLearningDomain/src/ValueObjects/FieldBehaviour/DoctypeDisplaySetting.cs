using System;
using System.Diagnostics;
using System.Linq;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Translation.Domain;

namespace valreza.Learning.Domain.ValueObjects.FieldBehaviour
{
    [Serializable]
    public class DoctypeDisplaySetting : ICloneable
    {
        #region variables
        [NonSerialized]
        private Format _exportFormat;
        [NonSerialized]
        private Format _displayFormat;
        [NonSerialized]
        private Field _field;
        private string _exportName;
        private int _doctypeId;
        private int _fieldId;
        private int _exportFormatId;
        private int _displayFormatId;
        private ValueDisplaySettingStateContainer _stateDisplaySettings;
        private ValueDisplaySettingSourceContainer _sourceDisplaySettings;
        private FieldDisplayBehaviour _displayBehaviour;
        private FieldDisplayType _displayType;
        private DisplayNameTranslationContainer _displayNameTranslationContainer;
        private bool _isCustomizedByUser;
        private int? _tableId;
        private string _displayName;

        #endregion variables
        #region properties
        /// <summary>
        /// The field reference
        /// </summary>
        public Field Field
        {
            get => _field;
            set
            {
                _field = value;
                // Assigning null keeps the previous id, so FieldId still names the field.
                if (_field != null)
                    _fieldId = _field.Id;
            }
        }

        /// <summary>
        /// translated name
        /// </summary>
        public string DisplayName => DisplayNameTranslationContainer.TextForCurrentCulture;

        /// <summary>
        /// The display name stored before the translation container; the version updater (046) moves it into the container.
        /// </summary>
        public string OldDisplayName => _displayName;

        /// <summary>
        /// The ExportName is the name, that is used as the tagname for the exported XML File.
        /// the name is read-only for an AddIn-developer
        /// </summary>
        public string ExportName
        {
            get
            {
                // A blank stored name falls back to the field name, or to "Undefined" when there
                // is no field. The stored value itself is not changed.
                if (string.IsNullOrWhiteSpace(_exportName))
                    return _field != null ? _field.Name : "Undefined";
                else
                    return _exportName;
            }
            set => _exportName = value;
        }

        /// <summary>
        /// gets/sets the doctypeId on original doctype on which this fieldventry shall be displayed.
        /// </summary>
        public int DoctypeId
        {
            get => _doctypeId;
            set => _doctypeId = value;
        }

        /// <summary>
        /// gets/sets the fieldId on which this fieldventry belongs
        /// </summary>
        public int FieldId
        {
            get 
            { 
                if (_fieldId <= 0 && Field != null) _fieldId = Field.Id;
                return _fieldId;
            }
            set 
            { 
                _fieldId = value;
                // Drop a Field whose id no longer matches, so Field and FieldId never disagree.
                if (Field != null && Field.Id != _fieldId) Field = null;
            }
        }

        /// <summary>
        /// gets/sets the tableId on original doctype on which this fieldventry shall be displayed.
        /// </summary>
        public int? TableId
        {
            get => _tableId;
            set=> _tableId = value;
        }

        /// <summary>
        /// gets/sets the exportFormatId of the original fieldtype
        /// </summary>
        public int ExportFormatId
        {
            get
            {
                // A cached format supplies the id when none has been set (zero or negative).
                if (_exportFormatId <= 0 && _exportFormat != null) _exportFormatId = _exportFormat.Id;
                return _exportFormatId;
            }
            set 
            { 
                _exportFormatId = value;
                // Drop the cached format when the id changes, so the next ExportFormat read
                // resolves it from the new id.
                if (_exportFormat != null && _exportFormat.Id != _exportFormatId) _exportFormat = null;
            }
        }

        /// <summary>
        /// gets/sets the displayFormatId of the original fieldtype
        /// </summary>
        public int DisplayFormatId
        {
            get
            {
                if (_displayFormatId <= 0 && _displayFormat != null) _displayFormatId = _displayFormat.Id;
                return _displayFormatId;
            }
            set 
            { 
                _displayFormatId = value;
                if (_displayFormat != null && _displayFormat.Id != _displayFormatId) _displayFormat = null;
            }
        }

        /// <summary>
        /// ValueDisplaySettings that affect the state of the value
        /// </summary>
        public ValueDisplaySettingStateContainer StateDisplaySettings
        {
            get => _stateDisplaySettings ??= new ValueDisplaySettingStateContainer();
        }

        /// <summary>
        /// ValueDisplaySettings that affect the source of the value
        /// </summary>
        public ValueDisplaySettingSourceContainer SourceDisplaySettings
        {
            get => _sourceDisplaySettings ??= new ValueDisplaySettingSourceContainer();
        }

        /// <summary>
        /// In which behaviour the Field should be handled when a value is passed to
        /// the Clientsoftware, entered by Operator or passed back to the client
        /// </summary>
        public FieldDisplayBehaviour DisplayBehaviour
        {
            // A null assignment is replaced by the default on the next read, so this never returns
            // null.
            get => _displayBehaviour ??= FieldDisplayBehaviour.DefaultBehaviour;
            set => _displayBehaviour = value;
        }

        /// <summary>
        /// In who it's type the field should be handled in client AP.
        /// </summary>
        public FieldDisplayType DisplayType
        {
            get => _displayType ??= FieldDisplayType.Default;
            set => _displayType = value;
        }

        /// <summary>
        /// The ExportFormat shows in wich data format value is displayed in the database
        /// </summary>
        public Format ExportFormat
        {
            get
            {
                if (_exportFormat == null)
                {
                    // After deserialization _field is null, because it is not serialized, so Field
                    // must be assigned again before this getter resolves a format. Only the ids
                    // survive.
                    Debug.Assert(_field != null, "Feld auf DoctypeDisplaySetting ist null");
                    var formats = _field.FieldTypes.OfType<FormatFieldType>();
                    if (formats.Any())
                    {
                        var assignedFormats = formats.First().AssignedFormats;
                        Format value = null;
                        // Prefer the assigned format matching the stored id and fall back to the
                        // first one. Example: id 7 with assigned formats 3 and 5 gives format 3,
                        // and the stored id becomes 3.
                        if (ExportFormatId > 0)
                            value = assignedFormats.FirstOrDefault(x => x.Id == ExportFormatId);
                        if (value == null)
                            value = assignedFormats.FirstOrDefault();

                        // Going through the setter keeps the id in step with the chosen format. If
                        // no format is assigned, the id becomes -1 and the next read resolves
                        // again.
                        ExportFormat = value;
                        return _exportFormat;
                    }
                }
                // Without a FormatFieldType the result is null and the stored id is left
                // unchanged.
                return _exportFormat;
            }
            set
            {
                _exportFormat = value;
                if (_exportFormat != null)
                {
                    ExportFormatId = _exportFormat.Id;
                }
                else
                {
                    ExportFormatId = -1;
                }
            }
        }

        /// <summary>
        /// Column format to accomplish mandant specific in-/out-format of datevalues
        /// based on system datetimeformat
        /// </summary>
        public Format DisplayFormat
        {
            set
            {
                _displayFormat = value;
                if (_displayFormat != null)
                {
                    DisplayFormatId = _displayFormat.Id;
                }
                else
                {
                    DisplayFormatId = -1;
                }
            }
            get
            {
                if (_displayFormat == null)
                {
                    // Resolved exactly like ExportFormat, but from the display format id.
                    Debug.Assert(_field != null, "Feld auf DoctypeDisplaySetting ist null");
                    var formats = _field.FieldTypes.OfType<FormatFieldType>().ToList();
                    if (formats.Any())
                    {
                        var assignedFormats = formats.First().AssignedFormats;
                        Format value = null;
                        if (DisplayFormatId > 0)
                            value = assignedFormats.FirstOrDefault(x => x.Id == DisplayFormatId);
                        if (value == null)
                            value = assignedFormats.FirstOrDefault();

                        DisplayFormat = value;
                        return _displayFormat;
                    }
                }
                return _displayFormat;
            }
        }

        /// <summary>
        /// Gets/Sets the displayNameTranslations of this Setting 
        /// </summary>
        public DisplayNameTranslationContainer DisplayNameTranslationContainer
        {
            get
            {
                if (_displayNameTranslationContainer == null)
                {
                    // Built once on first read: from the display name, else the field's display
                    // name, else a placeholder with the FieldId. Changing Field later does not
                    // rebuild it.
                    var txt = _displayName;
                    if (string.IsNullOrWhiteSpace(txt))
                    {
                        if (Field != null)
                        {
                            txt = Field.DisplayName;
                        }
                        else
                        {
                            txt = "N/A -> FieldId" + FieldId.ToString();
                        }
                    }
                    _displayNameTranslationContainer = new DisplayNameTranslationContainer().Init(txt, false);
                }
                return _displayNameTranslationContainer;
            }
            set => _displayNameTranslationContainer = value;
        }

        public bool IsCustomizedByUser
        {
            get => _isCustomizedByUser;
            set => _isCustomizedByUser = value;
        }

        #endregion properties
                
        #region ctor

        /// <summary>
        /// Containers and defaults are set here so a new instance never starts with null settings.
        /// Clone then overwrites them.
        /// </summary>
        internal DoctypeDisplaySetting()
        {
            _sourceDisplaySettings = new ValueDisplaySettingSourceContainer();
            DisplayBehaviour = FieldDisplayBehaviour.DefaultBehaviour;
            DisplayType = FieldDisplayType.Default;
            _stateDisplaySettings = new ValueDisplaySettingStateContainer();
        }

        public DoctypeDisplaySetting(int doctypeId)
            : this()
        {
            _doctypeId = doctypeId;
        }
        #endregion ctor

        public DoctypeDisplaySetting Copy()
        { 
            return (DoctypeDisplaySetting)Clone();
        }

        #region Clone

        public object Clone()
        {
            // Field and the cached formats are not carried over, so Field must be
            // set on the copy before its formats are read. ExportName goes through its getter, so
            // the copy stores the fallback name explicitly.
            return new DoctypeDisplaySetting
            {
                DisplayNameTranslationContainer = (DisplayNameTranslationContainer)DisplayNameTranslationContainer.Clone(),
                ExportName = ExportName,
                DoctypeId = DoctypeId,
                _sourceDisplaySettings = (ValueDisplaySettingSourceContainer)SourceDisplaySettings.Clone(),
                DisplayBehaviour = (FieldDisplayBehaviour)DisplayBehaviour.Clone(),
                DisplayType = (FieldDisplayType)DisplayType.Clone(),
                _stateDisplaySettings = (ValueDisplaySettingStateContainer)StateDisplaySettings.Clone(),
                FieldId = FieldId,
                _exportFormatId = ExportFormatId,
                _displayFormatId = DisplayFormatId,
                _tableId = _tableId,
                IsCustomizedByUser = IsCustomizedByUser
            };
        }

        public override string ToString()
        {
            // DisplayName may build the translation container on first call.
            return string.Format("DisplayName: {0}, DoctypeId: {1}, FieldId: {2}", DisplayName, DoctypeId, FieldId);
        }

        #endregion
    }
}
