using System;
using System.Collections.Generic;
using System.Linq;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.QA;
using Ninject;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.AF.Presentation;
using valreza.FieldDefinitions;
using valreza.Translation.Domain;

namespace valreza.Learning.Domain.Entities.Recognition
{
    /// <summary>
    /// Diese Klasse stellt matchingrelevante Felder dar (letzteres spielt beim fix-Tool 
    /// nur eine untergeordnete Rolle)
    /// </summary>
    [Serializable]
    public sealed class Field : EntityBase, ICloneable
    {
        public Field()
            : this(-1)
        {
        }



        [NonSerialized]
        [Obsolete]
        private CompletionAndTrainingSettingContainer completionAndTrainingsSettings = new CompletionAndTrainingSettingContainer();

        public Field(int id)
        {
            Id = id;
            fixedValue = new Dictionary<int, string>();
            fixedValuesToAdd = new Dictionary<int, string>();
            fixedValuesToDelete = new List<int>();
            fixedValuesToUpdate = new Dictionary<int, string>();
            ValueType = FieldValueType.DefaultValueType;
            _fieldTypes = new List<FieldType>();
            InternalName = "Custom";
        }

        #region Fields
        private string name;
        private string customValidator;
        private string addition;
        private Dictionary<int, string> fixedValue;
        private List<int> fixedValuesToDelete;
        private Dictionary<int, string> fixedValuesToUpdate;
        private Dictionary<int, string> fixedValuesToAdd;
        private DarkProcessingData darkProcessingData;
        private List<CiRule> normalizations = null;

        private bool _IsGroupingField = false;
        private GroupingAction _groupingAction = GroupingAction.Unknown;

        /// <summary>
        /// Gibt an, ob das Feld auf dem aktuellen Dokument vorhanden ist. Das heißt der Wert des Feldes wird durch den
        /// RecognitionService ermittelt.
        /// </summary>
        public bool IsVirtual { get; set; }

        /// <summary>
        /// Gibt an, ob der Wert des Feldes auf dem Dokument ermittelt werden kann bzw ermittelt wird. Entspricht grundsätzlich dem
        /// invertierten Wert des Property IsVirtual. Die Zweiteilung existiert aus historischen Gründen bzw der Abwärtskompatibilität.
        /// </summary>
        public bool IsValueOnDocument
        {
            get
            {
                return !IsVirtual;
            }
            set
            {
                IsVirtual = !value;
            }
        }

        private bool _doNotShowInTraining = false;
        /// <summary>
        /// Indicates whether the field appears in the training tool - for all field types.
        /// This property was introduced for DocumentQa, which does manual adjustments on fields such as DocumentNumber, but these need
        /// not be considered at all in the training creation, as there are already different QA-Controls available for this.
        /// The display could theoretically be specified as a whitelist - but for the few fields and fairly static purposes, the
        /// blacklisting via this property is sufficient.
        /// </summary>
        public bool DoNotShowInTraining
        {
            // These internal names are always hidden from training, whatever was assigned;
            // ShowInTraining reads only the backing field and therefore can disagree with this
            // property for them.
            get
            {
                if (InternalName == "DocumentNumber" || InternalName == "DocumentDate")
                    return true;
                if (InternalName == "DocumentSenderFingerprint")
                    return true;
                return _doNotShowInTraining;
            }
            set { _doNotShowInTraining = value; }
        }

        /// <summary>
        /// Gives the field access to the training if the field should not be trainable - see DoNotShowInTraining
        /// </summary>
        public bool ShowInTraining
        {
            get { return !_doNotShowInTraining; }
        }

        /// <summary>
        /// Gibt an, ob das Feld von den verschiedenen CT Werkzeugen berücksichtigt wird.
        /// </summary>
        public bool IsActive
        {
            get { return !IsInvisible; }
            set { IsInvisible = !value; }
        }

        private bool _isInvisible = false;
        /// <summary>
        /// Gibt an, ob das Feld aktiv ist.
        /// </summary>
        public bool IsInvisible
        {
            get { return _isInvisible; }
            set { _isInvisible = value; }
        }
        
        private bool _allowMultiLine;
        /// <summary>
        /// Indicates whether the content in a field can be in one or multiple lines. False means, that there can only be one line of content.
        /// </summary>
        public bool AllowMultiLine
        {
            get { return _allowMultiLine; }
            set { _allowMultiLine = value; }
        }


        /// <summary>
        /// Die Container-Eigenschaft serialisierbar, damit dieser per JSON transportiert werden kann.
        /// </summary>
        public string DisplayNameTranslationCSV
        {
            get
            {
                return new DisplayNameTranslationContainerCSVConverter().ToCSV(DisplayNameTranslationContainer);
            }
            set
            {
                DisplayNameTranslationContainer = new DisplayNameTranslationContainerCSVConverter().FromCSV(value);
            }
        }

        /// <summary>
        /// Hilfsproperty für GetterOnlyToJSONConverter. Dieses nutzt dieses Property als Template
        /// für um die JSON-Strings zu generieren.
        /// </summary>
        private DisplayNameTranslationContainer _displayNameTranslationContainer;
        public DisplayNameTranslationContainer DisplayNameTranslationContainer
        {
            get
            {
                // Created lazily from Name; if Name changes after the first read, the container is
                // not rebuilt.
                if (_displayNameTranslationContainer == null)
                {
                    _displayNameTranslationContainer = new DisplayNameTranslationContainer().Init(Name, false);
                }

                return _displayNameTranslationContainer;
            }
            set
            {
                _displayNameTranslationContainer = value;
            }
        }
        /// <summary>
        /// Diese Eigenschaft wurde nur ins Domain übernommen, damit wir uns nicht im Frontend referenzieren müssen (Template-Datei).
        /// Vorher wurde es in SelectOption.cs gekapselt, wo dann aber ein Zugriff auf diese nicht möglich ist.
        /// </summary>
        public string DisplayName
        {
            get
            {
                string displayName = DisplayNameTranslationContainer.TextForCurrentCulture;

                // Falls back to Name when no translation exists for the current culture, so
                // DisplayName and ToString can still be null if Name is null.
                if (string.IsNullOrWhiteSpace(displayName)) displayName = Name;

                return displayName;
            }
        }

        /// <summary>
        /// Diese Eigenschaft wurde nur ins Domain übernommen, damit wir uns nicht im Frontend referenzieren müssen (Template-Datei).
        /// Vorher wurde es in SelectOption.cs gekapselt, wo dann aber ein Zugriff auf diese nicht möglich ist.
        /// </summary>
        public string AdminDisplayName
        {
            get { return DisplayNameWithInternalName; }
        }

        /// <summary>
        /// Diese Eigenschaft wurde nur ins Domain übernommen, damit wir uns nicht im Frontend referenzieren müssen (Template-Datei).
        /// Vorher wurde es in SelectOption.cs gekapselt, wo dann aber ein Zugriff auf diese nicht möglich ist.
        /// </summary>
        public string DisplayNameWithInternalName
        {
            get { return DisplayName + " (" + InternalName + ")"; }
        }

        /// <summary>
        /// Maximale Länge des Wertes in dem Feld / Tag. 
        /// 0 Werte werden als 1000 interpretiert.
        /// </summary>
        private int _maxValueLength;
        public int MaxValueLength
        {
            get
            {
                // A value of zero or less is replaced by 1000 on first read and stored, so a
                // negative setting reads back as 1000 and CompareTo/WriteDataTo always see a
                // positive length.
                if ((_maxValueLength <= 0))
                {
                    _maxValueLength = 1000;
                }

                return _maxValueLength;
            }
            set
            {
                _maxValueLength = value;
            }
        }

        public QALevel QaLevelForAdminTool
        {
            get
            {
                return qaLevelForAdminTool;
            }
            set
            {
                qaLevelForAdminTool = value;
            }
        }
        private QALevel qaLevelForAdminTool;


        #region GroupFields

        public bool IsGroupingField
        {
            get { return _IsGroupingField; }
            set { _IsGroupingField = value; }
        }

        public GroupingAction GroupingAction
        {
            get { return _groupingAction; }
            set { _groupingAction = value; }
        }

        #endregion GroupFields

        /// <summary>
        /// Gibt zurück, welche Einstellungen für dieses Feld existieren. Damit z.B. für den CT nach dem "Diktat"
        /// dargestellt werden kann, welche Einstellungen sich geändert haben.
        /// Das Feld "CompleteAfterTraining" enthält die Einstellungen welche sich erst NACH dem Einspielen des Diktats
        /// auswirken werden.
        /// Das Feld "DictateCompleted" bezieht sich auf die Einstellungen, welche beim Einspielen des Diktates gesetzt
        /// wurden bzw. welche im bestehenden Training für das Feld bestehen.
        /// </summary>
        [Obsolete("Nach Feldtypumstellung entfernen -> QS!? (Durch was ersetzen!?)")]
        public CompletionAndTrainingSettingContainer CompletionAndTrainingsSettings
        {
            get { return completionAndTrainingsSettings; }
            set { completionAndTrainingsSettings = value; }
        }

        /// <summary>
        /// Der interne Name dieses Feldes
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Gibt an, wo genau auf einer Zeile der Text gesucht wird. (EWS)
        /// </summary>
        public string Addition
        {
            get { return addition; }
            set { addition = value; }
        }

        private bool _useForCustomSettings = false;

        /// <summary>
        /// Gibt an, ob das Feld für Individualeinstellungen zur Verfügung steht.
        /// </summary>
        public bool UseForCustomSettings
        {
            get { return _useForCustomSettings; }
            set { _useForCustomSettings = value; }
        }

        public bool UseForRecognition { get; set; }

        /// <summary>
        /// Der Validator zum Feld. Wenn dieser Wert gesetzt ist muss der Wert strikt mit diesem übereinstimmen. Ansonsten ist die Erkennung verworfen.
        /// </summary>
        public string CustomValidator
        {
            get { return customValidator; }
            set { customValidator = value; }
        }



        /// <summary>
        /// Gibt an, ob das Feld auf die OCR-Grobschriftlogik überprüft werden soll.
        /// </summary>
        [Obsolete("Alt nicht verwendet!?")]
        public DarkProcessingData DarkProcessingData
        {
            get { return darkProcessingData; }
            set { darkProcessingData = value; }
        }

        /// <summary>
        /// ID des dem Feld zugeordneten NormalizationContainers
        /// </summary>
        public int NormalizationContainerId
        {
            get
            {
                return normalizationContainerId;
            }
            set
            {
                normalizationContainerId = value;
            }
        }
        private int normalizationContainerId;

        /// <summary>
        /// Diese Eigenschaft gibt an, dass der Wert dieses Feldes gleich der Varianten-Id sein soll. Zum Beispiel existiert im 
        /// DOCpro Routing die Möglichkeit an Receiver-Container anzuhängen, welche auf die richtige Ablage linken. Dieser 
        /// Wert wird nicht von der Erkennung geschrieben, sondern muss durch diese Eigenschaft gesetzt werden.
        /// Ein Feld kann auch nur ein DoctypeFeld sein, wenn für ein Bestellung und Rechnung die Positionen nicht so ähnlich
        /// sind, dass diese ein Feld nutzen können. In dem Fall kann ein zusätzliches Feld angelegt werden, welches dann 
        /// als Dokumenttyp fungiert. Ein Feld diesen Typs darf aber vom ERO nicht verwendet werden und sollte daher für den
        /// Kunden nicht sichtbar sein. Es muss im gesamten Erkennungsdurchlauf nur diese Eigenschaft gesetzt haben. Es wird 
        /// daher niemals im CPMeB-Log oder im Ergebnisdocument auftauchen.
        /// </summary>
        private int _doctypeId;
        public int DoctypeId
        {
            get { return _doctypeId; }
            set { _doctypeId = value; }
        }
        private bool doctypeField = false;
        public bool IsDoctypeField
        {
            get { return doctypeField; }
            set { doctypeField = value; }
        }

        public bool TrainingSettingsNull { get; set; }

        public bool IsFullTextSearchEnabled { get; set; }



        public bool AllowOcrSelect { get; set; }

        public FieldValueType ValueType { get; set; }

        public Type DotNetValueType
        {
            get
            {
                // Only the first field type decides the .NET type; with no field types or a null
                // ValueType it is string.
                if (FieldTypes.Any())
                    return FieldTypes[0].ValueType ?? typeof(string);
                else
                    return typeof(string);
            }
        }


        public bool IsFullTextKeywordSearchEnabled { get; set; }

        private List<int> _fieldTypeIds = new List<int>();
        public List<int> FieldTypeIds
        {
            get
            {
                // Ids are derived from loaded field types when there are any; otherwise the
                // ids set directly (e.g. after deserialization) are returned.
                if (FieldTypes.Any())
                {
                    _fieldTypeIds = FieldTypes.Select(v => v.Id).ToList();
                }
                return _fieldTypeIds ?? (_fieldTypeIds = new List<int>());
            }
            set
            {
                _fieldTypeIds = value;
            }
        }

        private List<FieldType> _fieldTypes;
        public List<FieldType> FieldTypes
        {
            get { return _fieldTypes ?? (_fieldTypes = new List<FieldType>()); }
            set { _fieldTypes = value; }
        }

        public bool IsValueList
        {
            get { return ValueType.ValueType == FieldValueType.Value.ValueList; }
        }

        private List<IValueList> _valueLists = null;


        /// <summary>
        /// Value Lists der ausgewählten Valuelist-ID.
        /// Wenn man ein Feld hat, welches die Id eines Valuelists übergibt, kommen hier die ValuesLists raus. Auch die mehrere.
        /// </summary>
        /// <remarks>
        /// Momentan ist diese Property Top-Down aufgebaut. D.h. von einem Feld kommen einzelne Value Lists zurück 
        /// Eine ValueList kennt dann die enthaltenen Field-Items.
        /// 
        /// Wenn wir das aber Bottom-Up haben, dann braucht es weniger DB-Zugriffe, weil die ValueLists vorab schon eingelesen sind.
        /// Anderes Beispiel:
        /// Momentan wird bei den Wertreihenfelder bei jeder Aktion nach dem passenden Wert gesucht.
        /// Normalerweise sind aber die Suchergebnisse zwischen den Aktionsaufrufen absolut gleich.
        /// D.h. es könne schon Fields im Vorraus den Value Lists zugewiesen werden. 
        /// 
        /// The approach for the ValueLists is now bottom-up, but the Arachitecture in General is mixed at the moment.
        /// </remarks>
        public List<IValueList> ValueLists
        {
            get
            {
                // Non value-list fields always get a fresh empty list, so adding to the returned
                // list has no effect on them and a stored list is hidden but kept.
                if (IsValueList)
                {
                    return _valueLists ?? (_valueLists = new List<IValueList>());
                }

                return new List<IValueList>();
            }
            set
            {
                _valueLists = value;
            }
        }

        private List<int> _valueListIds = new List<int>();
        public List<int> ValueListIds
        {
            get
            {
                if (IsValueList)
                {
                    // Ids are derived from loaded value lists when there are any; otherwise the
                    // ids set directly (e.g. after deserialization) are returned.
                    if (ValueLists != null && ValueLists.Any())
                        _valueListIds = ValueLists.Select(v => v.Id).ToList();

                    return _valueListIds ?? (_valueListIds = new List<int>());
                }
                else
                    return new List<int>();
            }
            set
            {
                _valueListIds = value;
            }
        }

        public string InternalName { get; set; }

        [NonSerialized]
        private bool? _isAmountTypeInternalForLineItemPerformance;
        /// <summary>
        /// Buffering Proprty for Performance Optimization in Line Items.
        /// </summary>
        public bool? IsAmountTypeInternalForLineItemPerformance
        {
            get { return _isAmountTypeInternalForLineItemPerformance; }
            set { _isAmountTypeInternalForLineItemPerformance = value; }
        }

        private bool _allowedForInFieldSearch = false;
        /// <summary>
        /// Gibt an, ob das Feld für die InFieldSuche genutzt werden kann.
        /// </summary>
        public bool AllowedForInFieldSearch
        {
            get { return _allowedForInFieldSearch; }
            set
            {
                _allowedForInFieldSearch = value;
            }
        }


        private bool _isInFieldSearchEnabled = false;
        /// <summary>
        /// Gibt an, ob das Feld für die InFieldSuche hinzugefügt ist.
        /// </summary>
        public bool IsInFieldSearchEnabled
        {
            get { return _isInFieldSearchEnabled; }
            set
            {
                _isInFieldSearchEnabled = value;
            }
        }


        private string _inFieldSearchFieldIds;
        /// <summary>
        /// Gibt die internen Feldnamen an, welche bei der InFieldSuche des jeweiligen Feldes gesucht werden soll. Die Feldnamen sind durch
        /// Komma ohne Leerzeichen getrennt.
        /// </summary>
        public string InFieldSearchFieldIds
        {
            get { return _inFieldSearchFieldIds; }
            set { _inFieldSearchFieldIds = value; }
        }

        [NonSerialized]
        private DateTime _lastValueListLoad;
        public DateTime LastValueListLoad
        {
            get { return _lastValueListLoad; }
            set { _lastValueListLoad = value; }
        }

        [NonSerialized]
        private bool _valueListsInitialized = false;
        public bool ValueListsInitialized
        {
            get { return _valueListsInitialized; }
            set { _valueListsInitialized = value; }
        }

        /// <summary>
        /// Gibt an, dass das Feld bei der statistischen Auswertung nicht berücksichtigt werden soll.
        /// </summary>
        public bool IgnoreForStatistic { get; set; }

        /// <summary>
        /// Gibt an, dass das Feld bei der statistischen Auswertung berücksichtigt werden soll. (Gegenstück zu IgnoreForStatistic)
        /// </summary>
        public bool RelevantForDecisions
        {
            get { return !IgnoreForStatistic; }
            set
            {
                IgnoreForStatistic = !value;
            }
        }

        private string _lineCategory;
        /// <summary>
        /// Gibt an, dass das Feld als Etikett in den Verwaltungsoberflächen genutzt werden soll.
        /// </summary>
        public string LineCategory
        {
            get { return _lineCategory; }
            set { _lineCategory = value; }
        }

        /// <summary>
        /// Gibt an, ob der Mandantenfilter für bestimmte Organisationsebenen-Felder anhand des Feldnamens ignoriert werden soll.
        /// </summary>
        public bool IgnoreClientFilter
        {
            get
            {
                if (InternalName == "CompanyOrganizationvalreZa2" ||
                    InternalName == "CompanyOrganizationvalreZa3" ||
                    InternalName == "ReceiverOrganizationvalreZa2") return true;
                return false;
            }
        }

        /// <summary>
        /// Indicates whether the settings of the field should be overridden in the documentUpdater by client-specific rules
        /// </summary>
        private bool _ignoreStandardSettingsInUpdater = false;
        public bool IgnoreStandardSettingsInUpdater
        {
            get { return _ignoreStandardSettingsInUpdater; }
            set
            {
                _ignoreStandardSettingsInUpdater = value;
            }
        }

        /// <summary>
        /// Aktuell wird nur <see cref="InternalName"/> für die Überprüfung der Gültigkeit verwendet.
        /// </summary>
        public bool IsValidForPostDistributorProduct()
        {
            if (//interne Felder 
                InternalName == "ExternalClientNumber" ||
                InternalName == "Barcode" ||
                InternalName == "SupplierRefId" ||
                InternalName == "ContactAtReceiver" ||
                InternalName == "DocumentNumber" ||
                InternalName == "DocumentDate" ||
                InternalName == "SubDoctype" ||
                //Absender
                InternalName == "ReceiverRegion" ||
                InternalName == "OrderNo" ||
                InternalName == "JobNumber" ||
                InternalName == "DeliveryNoteNumber" ||
                //Absender - User defined
                InternalName == "UserDefined1" ||
                InternalName == "UserDefined2" ||
                InternalName == "UserDefined3" ||
                InternalName == "UserDefined4" ||
                InternalName == "UserDefined5" ||
                InternalName == "UserDefined6" ||
                InternalName == "UserDefined7" ||
                InternalName == "UserDefined8" ||
                InternalName == "UserDefined9" ||
                InternalName == "UserDefined10" ||
                InternalName == "JobNumber" ||
                InternalName == "JobReference1" ||
                InternalName == "JobReference2" ||
                InternalName == "JobReference3" ||
                InternalName == "MainJobNumber1" ||
                InternalName == "MainJobNumber2" ||
                InternalName == "MainJobNumber3" ||
                InternalName == "Date_01" ||
                InternalName == "Date_02" ||
                InternalName == "Date_03" ||
                InternalName == "Date_04" ||
                InternalName == "Date_05" ||
                InternalName == "Text_01" ||
                InternalName == "Text_02" ||
                InternalName == "Text_03" ||
                InternalName == "ValueList_01" ||
                InternalName == "ValueList_02" ||
                InternalName == "ValueList_03" ||
                InternalName == "ValueList_04" ||
                InternalName == "ValueList_05" ||
                InternalName == "ValueList_06" ||
                InternalName == "ValueList_07" ||
                InternalName == "ValueList_08" ||
                InternalName == "ValueList_09" ||
                InternalName == "ValueList_10" ||
                InternalName == "Decimal_01" ||
                InternalName == "Decimal_02" ||
                InternalName == "Decimal_03" ||
                InternalName == "Currency_01" ||
                InternalName == "Currency_02" ||
                InternalName == "Currency_03" ||
                //Absender 
                InternalName == "CompanyOrganizationvalreZa2" ||
                InternalName == "CompanyOrganizationvalreZa3" ||
                InternalName == "CompanyOrganizationvalreZa4" ||
                InternalName == "CompanyOrganizationvalreZa5" ||
                InternalName == "CompanyOrganizationvalreZa6" ||
                InternalName == "CompanyOrganizationvalreZa7" ||
                InternalName == "ReceiverOrganizationvalreZa2" ||
                InternalName == "ReceiverOrganizationvalreZa3" ||
                InternalName == "ReceiverOrganizationvalreZa4" ||
                InternalName == "ReceiverOrganizationvalreZa5" ||
                InternalName == "ReceiverOrganizationvalreZa6" ||
                InternalName == "ReceiverOrganizationvalreZa7" ||
                InternalName == "ReceiverDepartment" ||
                InternalName == "ReceiverSalutation" ||
                InternalName == "ReceiverDescription" ||
                InternalName == "ReceiverCompany" ||
                InternalName == "ReceiverCountry" ||
                InternalName == "ReceiverSurname" ||
                InternalName == "ReceiverName" ||
                InternalName == "ReceiverZip" ||
                InternalName == "ReceiverCity" ||
                InternalName == "ReceiverStreet" ||
                InternalName == "ReceiverTitle" ||
                InternalName == "ReceiverFirstName" ||
                InternalName == "ReceiverRegion" ||
                InternalName == "ImportBatchNumber" ||
                //Tarifen
                InternalName == "PageNumber" ||
                InternalName == "SenderGroup" ||
                //Export direkt per E-Mail
                InternalName == "ExportEmailSubject" ||
                //DocuwareFileCabinet
                InternalName == "DocuwareFileCabinet")
                return true;
            return false;
        }

        #endregion

        /// <summary>
        /// Überprüft, ob der Rule zum Container passt. 
        /// Übergeben wird der Container, welcher beim Erkennungsdurchlauf angefallen ist.
        /// </summary>
        public bool MustProcessCiRule(CiDbContentContainer containerFromRecognition, CiRule rule)
        {
            return rule.ValidityContainer.CompareWithRecognitionContainer(containerFromRecognition);
        }

        /// <summary>
        /// Dieser Wert ist das ERGEBNIS nach dem Dark-Processing und dem CI-Schritt.
        /// Hier wird versucht, den OCR-Wert auf einen (durch die Definitionen bestimmten) Default-Wert umzuwandeln.
        /// D.h. dies ist komplett unabhängig von der Erkennung entstanden, daher MUSS der Wert auch genau eindeutig
        /// gesetzt sein, weil er darf dann nicht durch die Erkennung zerlegt werden, oder wenn er zerlegt wird muss 
        /// er auf jeden Fall so gesetzt sein.
        /// </summary>
        public string GetFixedValue(int fingerprintId)
        {
            if (fixedValue.ContainsKey(fingerprintId))
                return fixedValue[fingerprintId];
            else return null;
        }

        public Dictionary<int, string> GetFixedValues(List<int> fingerprintIds)
        {
            if (fingerprintIds == null) throw new ArgumentNullException("fingerprintIds");

            Dictionary<int, string> values = new Dictionary<int, string>();

            foreach (int fpId in fingerprintIds)
            {
                if (fixedValue.ContainsKey(fpId))
                    values.Add(fpId, fixedValue[fpId]);
            }

            return values;
        }

        public Dictionary<int, string> GetAllFixedValues()
        {
            // Returns a new dictionary, so callers can modify it without changing this field.
            return fixedValue.ToDictionary(v => v.Key, y => y.Value);
        }

        public List<int> GetFingerprintsForFixedValue(string value)
        {
            // An empty string is rejected too, even though the exception type names only null.
            if (string.IsNullOrEmpty(value)) throw new ArgumentNullException("value");

            // Value comparison is ordinal and case-sensitive; a null stored value would throw
            // here.
            return fixedValue.Where(v => v.Value.Equals(value)).Select(c => c.Key).ToList();
        }

        public bool HasFixedValue(int fingerprintId)
        {
            return fixedValue.ContainsKey(fingerprintId);
        }

        public bool FixedValueExists(string value)
        {
            if (string.IsNullOrEmpty(value)) throw new ArgumentNullException("value");
            return fixedValue.ContainsValue(value);
        }

        public void ChangeFixedValue(int fingerprintId, string value)
        {
            if (string.IsNullOrEmpty(value)) throw new ArgumentNullException("value");

            if (fixedValue.ContainsKey(fingerprintId))
            {
                fixedValue[fingerprintId] = value;
                // A value that is still pending as an addition stays in the add set with its new
                // value instead of also entering the update set, so the persisting caller inserts
                // it once with the latest text. Ids absent from fixedValue are silently ignored.
                if (!fixedValuesToUpdate.ContainsKey(fingerprintId))
                {
                    if (fixedValuesToAdd.ContainsKey(fingerprintId))
                        fixedValuesToAdd[fingerprintId] = value;
                    else
                        fixedValuesToUpdate.Add(fingerprintId, value);
                }
                else
                    fixedValuesToUpdate[fingerprintId] = value;
            }
        }

        /// <summary>
        /// Nimmt die angegebenen Varianten und die jeweiligen neuen Werte entgegen und speichert diese.
        /// </summary>
        /// <param name="fixedValues"></param>
        public void ChangeFixedValues(Dictionary<int, string> fixedValues)
        {
            foreach (KeyValuePair<int, string> kvp in fixedValues)
            {
                // Entries with a null or empty value, or for a fingerprint without an existing
                // fixed value, are skipped without error, unlike ChangeFixedValue which throws on
                // an empty value.
                if (fixedValue.ContainsKey(kvp.Key) && !String.IsNullOrEmpty(kvp.Value))
                {
                    fixedValue[kvp.Key] = kvp.Value;
                    // Same bookkeeping as ChangeFixedValue: an id already pending as an update is
                    // overwritten there, an id pending as an addition is overwritten in the add
                    // set, otherwise it becomes a new update.
                    if (fixedValuesToUpdate.ContainsKey(kvp.Key))
                        fixedValuesToUpdate[kvp.Key] = kvp.Value;
                    else
                    {
                        if (fixedValuesToAdd.ContainsKey(kvp.Key))
                            fixedValuesToAdd[kvp.Key] = kvp.Value;
                        else
                            fixedValuesToUpdate.Add(kvp.Key, kvp.Value);
                    }
                }
            }
        }

        public void AddFixedValue(int fingerprintId, string value)
        {
            // Duplicates throw instead of overwriting; changing an existing value goes through
            // ChangeFixedValue so the update set stays correct.
            if (fixedValue.ContainsKey(fingerprintId))
                throw new InvalidOperationException("Für diese Variante existiert bereits ein Fixwert");

            fixedValue.Add(fingerprintId, value);
            fixedValuesToAdd.Add(fingerprintId, value);
        }

        public void AddFixedValues(Dictionary<int, string> fixedValues)
        {
            // All keys are checked before anything is added, so a conflict throws with fixedValue
            // and the add set left unchanged rather than half-filled.
            foreach (int key in fixedValues.Keys)
            {
                if (fixedValue.ContainsKey(key))
                    throw new InvalidOperationException("Für eine oder mehrere der angegebenen Varianten existiert bereits ein Fixwert");
            }
            foreach (KeyValuePair<int, string> kvp in fixedValues)
            {
                // Null or empty values are dropped without error, whereas AddFixedValue stores
                // whatever value it gets, including null.
                if (!string.IsNullOrEmpty(kvp.Value))
                {
                    fixedValue.Add(kvp.Key, kvp.Value);
                    fixedValuesToAdd.Add(kvp.Key, kvp.Value);
                }
            }
        }

        public RecognitionResult CreateRecognitionResult()
        {
            RecognitionResult recognitionResult = new RecognitionResult();

            //es gibt 2 Fälle: DoctypeField oder richtiges Feld 
            recognitionResult.FieldId = Id;
            // A doctype field reports fixed names instead of its own, so results carry "Doctype"
            // as internal name whatever InternalName holds.
            if (IsDoctypeField)
            {
                recognitionResult.InternalNameOfField = "Doctype";
                recognitionResult.FieldName = "Dokumenttyp";
            }
            else
            {
                recognitionResult.InternalNameOfField = InternalName;
                recognitionResult.FieldName = Name;
            }

            recognitionResult.DoctypeId = DoctypeId;

            recognitionResult.ValueType = this.GetValueType();

            return recognitionResult;
        }

        /// <summary>
        /// Returns null when the fingerprint has no fixed value. Otherwise the result is marked
        /// valid by CI both before and after merge, on page 1, with no learning field (-1), because
        /// the text does not come from recognition.
        /// </summary>
        public RecognitionResult RecognizeFixedValue(int fingerprintId, RecognitionSource source)
        {
            if (fixedValue.ContainsKey(fingerprintId))
            {
                RecognitionResult rec = new RecognitionResult(source, Id, Name, null);
                // Only the display name is replaced for doctype fields; InternalNameOfField keeps
                // the field's own InternalName, unlike CreateRecognitionResult which sets it to
                // "Doctype".
                if (IsDoctypeField)
                    rec.FieldName = "Dokumenttyp";
                rec.LearningFieldId = -1;
                rec.InternalNameOfField = InternalName;
                rec.Page = 1;
                rec.RecognitionType = RecognitionType.FixedValue;
                rec.ValueType = this.GetValueType();
                rec.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.CaptureIntelligence, MatchingValidity.Unknown, null);

                rec.ValidAfterMerge = true;
                rec.ValidBeforeMerge = true;

                rec.Text = fixedValue[fingerprintId];

                return rec;
            }

            return null;
        }

        public void DeleteFixedValue(int fingerprintId)
        {
            // The id is queued for deletion even when no fixed value existed for it, and it is not
            // removed from the add or update sets, so a value added and deleted before persisting
            // appears in both the add and delete sets.
            fixedValue.Remove(fingerprintId);
            fixedValuesToDelete.Add(fingerprintId);
        }

        public void DeleteFixedValues(List<int> fingerprintIds)
        {
            if (fingerprintIds == null) throw new ArgumentNullException("fingerprintIds");

            foreach (int id in fingerprintIds)
            {
                fixedValue.Remove(id);
            }
            // Every passed id is queued, including ids that had no fixed value, and repeated ids
            // are added again.
            fixedValuesToDelete.AddRange(fingerprintIds);
        }

        public void ClearFixedValues()
        {
            // Keys are captured before Clear, otherwise nothing would be queued for deletion. The
            // add and update sets are left as they are.
            fixedValuesToDelete.AddRange(fixedValue.Keys);
            fixedValue.Clear();
        }

        public void ResetFixedValuesAdded()
        {
            fixedValuesToAdd.Clear();
        }

        public void ResetFixedValuesUpdated()
        {
            fixedValuesToUpdate.Clear();
        }

        public void ResetFixedValuesDeleted()
        {
            fixedValuesToDelete.Clear();
        }

        /// <summary>
        /// Returns the live dictionary; changes made by the caller affect this field's pending set.
        /// </summary>
        public Dictionary<int, string> GetFixedValuesToUpdate()
        {
            return fixedValuesToUpdate;
        }
        public Dictionary<int, string> GetFixedValuesToAdd()
        {
            return fixedValuesToAdd;
        }
        public List<int> GetFixedValuesToDelete()
        {
            return fixedValuesToDelete;
        }

        /// <summary>
        /// Replaces the dictionary reference directly without touching the pending sets, so this is
        /// meant for loading stored values, not for recording changes. The passed dictionary is
        /// shared, not copied.
        /// </summary>
        public void SetFixedValue(Dictionary<int, string> fixedValues)
        {
            fixedValue = fixedValues;
        }
        #region TrainingBehaviour-Migration-Block

        /// <summary>
        /// Hidden wins over NotTrainable: a field that is both excluded from training and virtual
        /// reports Hidden.
        /// </summary>
        public TrainingBehaviour GetTrainingBehaviour()
        {
            if (DoNotShowInTraining)
            {
                return TrainingBehaviour.Hidden;
            }
            else if (IsVirtual)
            {
                return TrainingBehaviour.NotTrainable;
            }
            return TrainingBehaviour.Trainable;
        }

        public void ApplyTrainingBehaviour(TrainingBehaviour trainingBehaviour)
        {
            switch (trainingBehaviour)
            {
                case TrainingBehaviour.Trainable:
                    {
                        DoNotShowInTraining = false;
                        IsVirtual = false;

                        break;
                    }
                case TrainingBehaviour.NotTrainable:
                    {
                        DoNotShowInTraining = false;
                        IsVirtual = true;

                        break;
                    }
                case TrainingBehaviour.Hidden:
                    {
                        // Hidden clears IsVirtual, so applying the value returned by
                        // GetTrainingBehaviour does not round-trip a field that was hidden and
                        // virtual.
                        DoNotShowInTraining = true;
                        IsVirtual = false;

                        break;
                    }
            }
        }

        #endregion

        #region ToString
        public override string ToString()
        {
            return DisplayName;
        }
        #endregion

        #region Copy

        /// <summary>
        /// Copies settings into an existing target. Fixed values are copied into a new dictionary,
        /// but the pending add, update and delete sets, the NonSerialized caches and the obsolete
        /// settings container are not copied.
        /// </summary>
        public void WriteDataTo(Field target)
        {
            target.addition = addition;
            target.customValidator = customValidator;
            target.IsGroupingField = IsGroupingField;
            target.GroupingAction = GroupingAction;


            if (darkProcessingData != null)
            {
                if (target.darkProcessingData == null)
                {
                    target.darkProcessingData = new DarkProcessingData();
                }
                darkProcessingData.WriteDataTo(target.darkProcessingData);
            }
            else
                target.darkProcessingData = null;

            if (fixedValue == null)
                target.fixedValue = null;
            else
            {
                target.fixedValue = new Dictionary<int, string>();
                foreach (var kvp in fixedValue)
                {
                    target.fixedValue.Add(kvp.Key, kvp.Value);
                }
            }

            target.Id = Id;
            target.name = name;
            target.TrainingSettingsNull = TrainingSettingsNull;
            target.IsVirtual = IsVirtual;
            target.NormalizationContainerId = NormalizationContainerId;

            target.ValueType = (FieldValueType)ValueType.Clone();

            #region Copy FieldTypes

            // Target lists are emptied first so repeated copies into the same target do not
            // accumulate entries.
            target.FieldTypes.Clear();
            if (_fieldTypeIds != null)
                target._fieldTypeIds.Clear();

            //copy fieldTypes first
            foreach (var fieldType in _fieldTypes)
            {
                target._fieldTypes.Add((FieldType)fieldType.Clone());
            }
            /*
             * Make sure, FieldtypeIds are cloned only, if no FieldType objects have been cloned and are in target object.
             * If we run clone (again) on an object LearningField (which has empty _fieldTypes but actual _fieldTypeIds) this
             * condition will be fulfilled.
             * 
             * WriteDataTo results in empty lists in target object (properties) if they are empty in the source object.
             */
            if (_fieldTypes == null || _fieldTypes.Count == 0)
            {
                if (_fieldTypeIds != null)
                {
                    foreach (var x in _fieldTypeIds)
                    {
                        target._fieldTypeIds.Add(x);
                    }
                }
            }

            #endregion
            #region Copy ValueLists

            if (target._valueListIds != null)
                target._valueListIds.Clear();

            // Goes through the ValueLists property, so for a target that is not a value list the
            // Clear and Add act on a throwaway list and nothing is stored. The target's ValueType
            // is already set above so this reflects the source's type.
            target.ValueLists.Clear();
            foreach (IValueList iValueList in ValueLists)
            {
                target.ValueLists.Add((IValueList)iValueList.Clone());
            }

            // As with field types, raw ids are copied only when there are no value list objects to
            // derive them from.
            if (ValueLists == null || ValueLists.Count == 0)
            {
                foreach (var x in _valueListIds)
                {
                    target._valueListIds.Add(x);
                }
            }

            #endregion
            #region Copy QALevels

            if (qaLevelForAdminTool != null)
            {
                if (target.qaLevelForAdminTool == null)
                    target.qaLevelForAdminTool = new QALevel();

                qaLevelForAdminTool.WriteDataTo(target.qaLevelForAdminTool);
            }
            else
                target.qaLevelForAdminTool = null;

            #endregion
            #region Copy Normalization

            if (normalizations != null)
            {
                // The list reference is shared, not cloned, and a null source leaves the target's
                // list untouched.
                target.normalizations = normalizations;
            }

            #endregion
            target._doctypeId = _doctypeId;
            target.IsFullTextSearchEnabled = IsFullTextSearchEnabled;
            target.IsFullTextKeywordSearchEnabled = IsFullTextKeywordSearchEnabled;
            target.AllowOcrSelect = AllowOcrSelect;
            target._useForCustomSettings = _useForCustomSettings;
            target.InternalName = InternalName;
            target._allowedForInFieldSearch = _allowedForInFieldSearch;
            target.IsInFieldSearchEnabled = IsInFieldSearchEnabled;
            target.InFieldSearchFieldIds = InFieldSearchFieldIds;
            target.IgnoreForStatistic = IgnoreForStatistic;
            target.IsInvisible = IsInvisible;
            // Reading the property, not the backing field, means the target stores true for the
            // internal names that are always hidden.
            target.DoNotShowInTraining = DoNotShowInTraining;
            target.AllowMultiLine = AllowMultiLine;
            // Reading through the property normalises a non-positive length to 1000 on the source
            // before copying.
            target.MaxValueLength = MaxValueLength;
            target.LineCategory = LineCategory;
            // The getter creates a container from Name when none exists, so the target always
            // receives a container.
            target.DisplayNameTranslationContainer = (DisplayNameTranslationContainer)DisplayNameTranslationContainer?.Clone();
            target.UseForRecognition = UseForRecognition;
        }

        public object Clone()
        {
            // The parameterless constructor gives Id -1, which WriteDataTo then overwrites with
            // the source id.
            Field neu = new Field();
            this.WriteDataTo(neu);
            return neu;
        }
        #endregion Copy

        #region CompareTo
        /// <summary>
        /// Value-based comparison of the settings relevant to this class; it does not compare the
        /// pending change sets, field types, value lists, QA level, normalizations or the obsolete
        /// container, and ValueType only by its kind.
        /// </summary>
        public bool CompareTo(Field field)
        {
            if (field == null)
                return false;

            if (field.addition != addition)
                return false;
            if (!(field.NormalizationContainerId == NormalizationContainerId))
                return false;
            if (field.customValidator != customValidator)
                return false;

            // An xor of the two null flags rejects the case where exactly one side has data; after
            // this, both are null or both are set.
            bool arenull = (field.darkProcessingData == null);
            bool isnull = (darkProcessingData == null);

            if (arenull ^ isnull)
                return false;

            if (field.darkProcessingData != null)
            {
                if (!field.darkProcessingData.CompareTo(this.darkProcessingData))
                    return false;
            }

            arenull = (field.fixedValue == null);
            isnull = (fixedValue == null);
            if (arenull ^ isnull)
                return false;
            if (fixedValue != null)
            {
                if (field.fixedValue.Count != fixedValue.Count)
                    return false;

                // With equal counts, a full intersection means both sides have the same
                // fingerprint ids; e.g. keys {1,2} and {1,3} intersect to {1}, so the count check
                // fails.
                List<int> foundIds = fixedValue.Keys.Intersect(field.fixedValue.Keys).ToList();

                if (field.fixedValue.Count != foundIds.Count)
                    return false;

                if (fixedValue.Count != foundIds.Count)
                    return false;

                foreach (int id in foundIds)
                {
                    // String inequality here is ordinal, so values differing only in case count as
                    // different.
                    if (field.fixedValue[id] != fixedValue[id])
                        return false;
                }
            }

            if (field.IsVirtual != IsVirtual)
                return false;
            if (field.Id != Id)
                return false;
            if (field.name != name)
                return false;
            // Both sides lazily create their container from Name if missing, so this never
            // compares against null.
            if (!DisplayNameTranslationContainer.Equals(field.DisplayNameTranslationContainer))
                return false;
            if (field.TrainingSettingsNull != TrainingSettingsNull)
                return false;
            if (_doctypeId != field._doctypeId)
                return false;
            if (IsFullTextSearchEnabled != field.IsFullTextSearchEnabled)
                return false;
            if (IsFullTextKeywordSearchEnabled != field.IsFullTextKeywordSearchEnabled)
                return false;

            if (ValueType.ValueType != field.ValueType.ValueType)
                return false;
            if (_groupingAction != field._groupingAction)
                return false;
            if (_IsGroupingField != field._IsGroupingField)
                return false;
            if (AllowOcrSelect != field.AllowOcrSelect)
                return false;
            if (_useForCustomSettings != field._useForCustomSettings)
                return false;
            if (!string.Equals(InternalName, field.InternalName, StringComparison.Ordinal))
                return false;
            if (_allowedForInFieldSearch != field._allowedForInFieldSearch)
                return false;
            if (InFieldSearchFieldIds != field.InFieldSearchFieldIds)
                return false;
            if (IsInFieldSearchEnabled != field.IsInFieldSearchEnabled)
                return false;
            if (IgnoreForStatistic != field.IgnoreForStatistic)
                return false;
            if (IsInvisible != field.IsInvisible)
                return false;
            if (DoNotShowInTraining != field.DoNotShowInTraining)
                return false;
            if (AllowMultiLine != field.AllowMultiLine)
                return false;
            if (MaxValueLength != field.MaxValueLength)
                return false;
            if (LineCategory != field.LineCategory)
                return false;
            if (!(UseForRecognition == field.UseForRecognition))
                return false;

            return true;
        }


        #endregion Compare
    }

}
