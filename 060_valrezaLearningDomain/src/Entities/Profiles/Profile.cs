/*
 * Holds one serializable processing profile as a bag of settings: linked document type ids, lists
 * of type names and event names for processing hooks, an OCR plugin, and several nested
 * configuration objects. WriteDataTo copies this state onto another Profile, and Clone uses it to
 * build a new, mostly independent instance. Nested objects that implement Clone or WriteDataTo get
 * their own copies. Lists and dictionaries are rebuilt. CompareToComparisonResult walks almost the
 * same fields, clearing Equal on any mismatch and setting a few specific flags, and CompareTo
 * reduces that to a bool. Many list and dictionary getters create an empty collection on first
 * read, so reading a property can change the stored state.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.PageOcr.Nuance;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Domain.Entities.Fingerprints;
using valreza.Learning.Domain.ValueObjects.Profiles;
namespace valreza.Learning.Domain.Entities.Profiles
{
	/// <summary>
	/// Fields without NonSerialized travel with the object when it is serialized; _doctypeIds and
	/// the inserted/deleted id lists do not, so the _doctypeIds accessors below recreate that list
	/// whenever they find it null.
	/// </summary>
	[Serializable]
	public class Profile : EntityBase, ICloneable
	{
        /// <summary>
        /// Goes through DisplayName, which already falls back to Name, so the fixed placeholder
        /// text is returned only when both the display name and Name are empty.
        /// </summary>
        public override string ToString()
        {
            if (string.IsNullOrEmpty(DisplayName))
            {
	            return "Kein Profilname definiert";
            }
            return DisplayName;
        }

        private bool enableFreeFormRecognition;
        private List<string> preExportFileTypeNames;
        private List<string> _preExportFileConditionTypeNames;
        private List<string> exportMainRunTypeNames;
        private List<string> _customJalretorExportTypeNames;
        private List<string> _customJalretorWorkflowStepLogicTypeNames;

        /// <summary>
        /// Both configs start non-null; QsConfig can still be set to null through its setter, and
        /// the comparison and copy code handle that case.
        /// </summary>
        private GlobalQsConfig qsConfig = new GlobalQsConfig();
        private VectorFingerprintConfiguration _vectorFingerprintConfig = new VectorFingerprintConfiguration();

        private bool isActive = true;

        private bool recognizeSupplierByVariant = false;

        private bool enableDmsRecognition = true;
        private bool _storeOcrFiles = false;
		/// <summary>
		/// Keyed by int; WriteDataTo rebuilds this dictionary and clones each value, so every value
		/// must be non-null when a copy is made.
		/// </summary>
		private Dictionary<int, DoctypeIdentifier> doctypeIdentifiers = new Dictionary<int, DoctypeIdentifier>();

        private bool nameEqualsArchiveId = true;
        /// <summary>
        /// Among the hook lists and strings below, those with an initializer start empty; the
        /// others start null and are either created lazily by their property or stay null until
        /// set.
        /// </summary>
        private List<string> postProcessingTypeNames = new List<string>();
        private string completionOnLeaveEvents = null;
        private List<string> preInputBatchTypeNames = new List<string>();
        private List<string> preInputFileTypeNames = new List<string>();
        private List<string> completionFieldLeavingEvents;
        private string completionLineItemControl = null;
        private string customOcrTypeName = null;
        private string completionControl = null;
        private string completionCustomInfoControl = null;
        private List<string> completionDocumentLoadingEvents = new List<string>();
        private List<string> completionDocumentSavingEvents = new List<string>();
        private List<string> completionOnKeyPressEvents = new List<string>();
        private List<string> completionPostDocumentLoadingEvents = new List<string>();
        private Dictionary<string, string> customSettings;
        private string getCompletionDataTypeName;

        /// <summary>
        /// Defaults to a Nuance plugin instance; WriteDataTo hands the same instance to the target,
        /// and the comparison looks only at its runtime type.
        /// </summary>
        private IOcrPlugin ocrPlugin = new NuanceOcrPlugin();
        private int scriptId = -1;
        /// <summary>
        /// When the stored display name is null or whitespace, the getter copies Name into the
        /// field and returns it. Example: with _displayName null and Name "A", the getter returns
        /// "A" and stores it; setting Name to "B" afterwards still leaves DisplayName "A".
        /// </summary>
        public string DisplayName
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_displayName))
                    _displayName = Name;
                return _displayName;
            }

            set => _displayName = value;
        }

		public string Name
		{
			get => name;
			set => name = value;
		}

		public string Comment
		{
			get => comment;
			set => comment = value;
		}

        private string name;
        private string comment;
        private string _displayName;
        private int archiveLinkAssemblyId;
        private DarkProcessingData darkProcessingData;
        private Dictionary<int, LineItemConfigLearning> lineItemConfigs;
        private WorkflowConfig workflowConfig;
        private bool _enableMagnifier;
        /// <summary>
        /// Marked Obsolete with error set, so new references to it fail to compile; unlike
        /// _doctypeIds it is not NonSerialized, and in this class it is read only through
        /// OldDoctypeIds.
        /// </summary>
        [Obsolete("use _doctypeIds", true)]
        private List<int> doctypeIds = new List<int>();

        /// <summary>
        /// Not serialized, so this can be null on an instance that was not built by a constructor;
        /// DoctypeIds, AddDoctypeId and RemoveDoctypeId each recreate it before use.
        /// </summary>
        [NonSerialized]
        private List<int> _doctypeIds = new List<int>();

        [Obsolete("Use DoctypeIds")]
        public List<int> OldDoctypeIds => doctypeIds;

        /// <summary>
        /// Returns the live list, so callers that add to it directly skip the duplicate check done
        /// by AddDoctypeId.
        /// </summary>
        public List<int> DoctypeIds
        {
	        get
	        {
		        if (_doctypeIds == null)
		        {
			        _doctypeIds = new List<int>();
		        }

		        return _doctypeIds;
	        }
        }

        /// <summary>
        /// Keeps the ids unique: adding 5 to [3, 5] leaves [3, 5] unchanged, and adding 7 gives [3,
        /// 5, 7].
        /// </summary>
        public void AddDoctypeId(int id)
        {
	        if (_doctypeIds == null)
	        {
		        _doctypeIds = new List<int>();
	        }

	        if (!_doctypeIds.Contains(id))
	        {
		        _doctypeIds.Add(id);
	        }
        }

        /// <summary>
        /// Removing an id that is absent does nothing; List.Remove drops only the first match if
        /// duplicates were added through DoctypeIds.
        /// </summary>
        public void RemoveDoctypeId(int id)
        {
	        if (_doctypeIds == null)
	        {
		        _doctypeIds = new List<int>();
	        }

	        if (_doctypeIds.Contains(id))
	        {
		        _doctypeIds.Remove(id);
	        }
        }

        public string AdditionalContactInformationControl
        {
            get => _additionalContactInformationControl;
            set => _additionalContactInformationControl = value;
        }

        private string _additionalContactInformationControl = null;

		/// <summary>
		/// These four change-tracking lists are not serialized and are copied by WriteDataTo but
		/// not compared by CompareToComparisonResult.
		/// </summary>
		[NonSerialized]
		private List<int> insertedActiveFieldIds = new List<int>();
		[NonSerialized]
		private List<int> deletedActiveFieldIds = new List<int>();
		[NonSerialized]
		[Obsolete("MovedToDoctype")]
		private List<int> insertedActiveTableIds = new List<int>();
		[NonSerialized]
		[Obsolete("MovedToDoctype")]
		private List<int> deletedActiveTableIds = new List<int>();
		private List<string> trainingTabControls;
		private List<string> adminTabControls;
		/// <summary>
		/// Copied and compared as a plain value; it starts at 100 for a new profile.
		/// </summary>
		private int documentsUntilReferenceCheck = 100;
		private Dictionary<string, string> healthMonitorSettings;

		[Obsolete("MovedToDoctype")]
		public List<int> DeletedActiveFieldIds
		{
			get => deletedActiveFieldIds;
			set => deletedActiveFieldIds = value;
		}

		[Obsolete("MovedToDoctype")]
		public List<int> InsertedActiveFieldIds
		{
			get => insertedActiveFieldIds;
			set => insertedActiveFieldIds = value;
		}

		[Obsolete("MovedToDoctype")]
		public List<int> InsertedActiveTableIds
		{
			get => insertedActiveTableIds;
			set => insertedActiveTableIds = value;
		}

		[Obsolete("MovedToDoctype")]
		public List<int> DeletedActiveTableIds
		{
			get => deletedActiveTableIds;
			set => deletedActiveTableIds = value;
		}

		private string workflowName = "Workflow1";
		private string workflowId = "1";
		public int ArchiveLinkAssemblyId
		{
			get => archiveLinkAssemblyId;
			set => archiveLinkAssemblyId = value;
		}

		public int DocumentsUntilReferenceCheck
		{
			get => documentsUntilReferenceCheck;
			set => documentsUntilReferenceCheck = value;
		}

		/// <summary>
		/// Read-only view onto DarkProcessingData that returns 100 when no dark processing data is
		/// set, so two profiles without dark data compare equal here.
		/// </summary>
		public int ReferenceDocumentsPerRule
		{
			get
			{
				if (darkProcessingData != null)
				{
					return darkProcessingData.ReferenceDocumentsPerRule;
				}

				return 100;
			}
		}

		public DarkProcessingData DarkProcessingData
		{
			get => darkProcessingData;
			set => darkProcessingData = value;
		}


		/// <summary>
		/// Stored in the negative form; EnableSupplierLearningRecognition and
		/// DisableSupplierLearningRecognition both read and write this one field.
		/// </summary>
		private bool _disableSupplierLearningRecognition = false;
		private string _getCompletionImageFileTypeName = null;
		private List<string> _postRecognitionTypeNames = null;
		private List<string> _syncMasterDataTypeNames = null;
		private List<string> _customProcessingLogTypeNames = null;
		private string _ignorePageInOcrTypeName = null;
		private string _ignorePageInRecognitionTypeName = null;
		private List<string> _preBookingTableSelectionTypeNames;
		private List<string> _ERPTableCreationTypeNames;
		private FactualCheckSettings _factualCheckSettings;

		[Obsolete("Wird im aktuellen Produkt nicht mehr verwendet!")]
		public Dictionary<int, LineItemConfigLearning> LineItemConfigs
		{
			get => lineItemConfigs;
			set => lineItemConfigs = value;
		}

		public GlobalQsConfig QsConfig
		{
			get => qsConfig;
			set => qsConfig = value;
		}

		/// <summary>
		/// The setter rejects null with an ArgumentException, but WriteDataTo writes the backing
		/// field directly, so a copy can still receive null.
		/// </summary>
		public VectorFingerprintConfiguration VectorFingerprintConfig
		{
			get => _vectorFingerprintConfig;
			set
			{
				if (value == null) throw new ArgumentException("Die Vektorfingerprint-Konfiguration darf nicht leer sein.");

				_vectorFingerprintConfig = value;
			}
		}

		public bool IsActive
		{
			get => isActive;
			set => isActive = value;
		}

		public bool RecognizeSupplierByVariant
		{
			get => recognizeSupplierByVariant;
			set => recognizeSupplierByVariant = value;
		}

		public bool EnableDmsRecognition
		{
			get => enableDmsRecognition;
			set => enableDmsRecognition = value;
		}

		public bool EnableFreeFormRecognition
		{
			get => enableFreeFormRecognition;
			set => enableFreeFormRecognition = value;
		}

		public bool StoreOcrFiles
		{
			get => _storeOcrFiles;
			set => _storeOcrFiles = value;
		}

		public Dictionary<int, DoctypeIdentifier> DoctypeIdentifiers
		{
			get => doctypeIdentifiers;
			set => doctypeIdentifiers = value;
		}

		public bool NameEqualsArchiveId
		{
			get => nameEqualsArchiveId;
			set => nameEqualsArchiveId = value;
		}

		public List<string> PostProcessingTypeNames
		{
			get => postProcessingTypeNames;
			set => postProcessingTypeNames = value;
		}

		public string CompletionOnLeaveEvents
		{
			get => completionOnLeaveEvents;
			set => completionOnLeaveEvents = value;
		}

		public List<string> PreInputBatchTypeNames
		{
			get => preInputBatchTypeNames;
			set => preInputBatchTypeNames = value;
		}

		public List<string> PreInputFileTypeNames
		{
			get => preInputFileTypeNames;
			set => preInputFileTypeNames = value;
		}

		/// <summary>
		/// Overwrites the target's state field by field from this instance and throws
		/// ArgumentNullException for a null target. Lists go through cloneList; dictionaries and
		/// cloneable nested objects are rebuilt. A few members are assigned by reference. For some
		/// members (workflow config and the two tab-control lists), a null value on this instance
		/// leaves the target's current value in place instead of clearing it.
		/// </summary>
		public void WriteDataTo(Profile target)
		{
			if (target == null)
			{
				throw new ArgumentNullException(nameof(target));
			}

			// cloneList returns null for a null list, so a null _doctypeIds stays null on the
			// target; the target's DoctypeIds getter then creates an empty list on first read.
			target._doctypeIds = cloneList(_doctypeIds);
			target.deletedActiveFieldIds = cloneList(deletedActiveFieldIds);
			target.deletedActiveTableIds = cloneList(deletedActiveTableIds);
			target.insertedActiveFieldIds = cloneList(insertedActiveFieldIds);
			target.insertedActiveTableIds = cloneList(insertedActiveTableIds);
			target.getCompletionDataTypeName = getCompletionDataTypeName;
			target.MultipleOcrSources = MultipleOcrSources;
			target.EnableMagnifier = EnableMagnifier;
			target.HelpImprove = HelpImprove;
			target.isActive = isActive;
			target.StoreOcrFiles = StoreOcrFiles;
			// Rebuilt entry by entry so the target gets its own dictionary; the strings themselves
			// are shared, which is harmless since strings are immutable.
			if (customSettings != null)
			{
				target.customSettings = new Dictionary<string, string>();
				foreach (KeyValuePair<string, string> kp in customSettings)
				{
					target.customSettings.Add(kp.Key, kp.Value);
				}
			}
			else
			{
				target.customSettings = null;
			}
			target.PreInputBatchTypeNames = cloneList(PreInputBatchTypeNames);
			target.PreInputFileTypeNames = cloneList(PreInputFileTypeNames);
			// Several lists from here on are read through getters that create an empty list when
			// the field is null, for example PostRecognitionTypeNames,
			// ReferenceSystemTableCreationTypeNames, PreBookingTableSelectionTypeNames and the
			// export, Jalretor, processing-log and sync lists. For those, the target always gets a
			// list, and this instance's field is set to an empty list as a side effect.
			target.PostRecognitionTypeNames = cloneList(PostRecognitionTypeNames);
			target.ReferenceSystemTableCreationTypeNames = cloneList(ReferenceSystemTableCreationTypeNames);
			target.PreBookingTableSelectionTypeNames = cloneList(PreBookingTableSelectionTypeNames);
			target.PostProcessingTypeNames = cloneList(PostProcessingTypeNames);
			// These three are read from the fields or from getters that do not create lists, so a
			// null here stays null on the target.
			target.completionFieldLeavingEvents = cloneList(completionFieldLeavingEvents);
			target.completionDocumentLoadingEvents = cloneList(completionDocumentLoadingEvents);
			target.CompletionPostDocumentLoadingEvents = cloneList(CompletionPostDocumentLoadingEvents);
			target.CompletionOnKeyPressEvents = cloneList(CompletionOnKeyPressEvents);
			target.CompletionDocumentSavingEvents = cloneList(CompletionDocumentSavingEvents);
			target.PreExportFileTypeNames = cloneList(PreExportFileTypeNames);
			target.ExportMainRunTypeNames = cloneList(ExportMainRunTypeNames);
			target.PreExportFileConditionTypeNames = cloneList(PreExportFileConditionTypeNames);
			target.CustomJalretorExportTypeNames = cloneList(CustomJalretorExportTypeNames);
			target.CustomJalretorWorkflowStepLogicTypeNames = cloneList(CustomJalretorWorkflowStepLogicTypeNames);
			target.CustomProcessingLogTypeNames = cloneList(CustomProcessingLogTypeNames);
			target.SyncMasterDataTypeNames = cloneList(SyncMasterDataTypeNames);
			target.archiveLinkAssemblyId = archiveLinkAssemblyId;
			target.comment = comment;
			target.CustomerId = CustomerId;
			// Copied through its own Clone so later edits on either profile's dark processing data
			// do not affect the other.
			if (darkProcessingData == null)
				target.darkProcessingData = null;
			else
				target.darkProcessingData = (DarkProcessingData)darkProcessingData.Clone();
			if (doctypeIdentifiers == null)
				target.doctypeIdentifiers = null;
			else
			{
				target.doctypeIdentifiers = new Dictionary<int, DoctypeIdentifier>();
				foreach (var kp in doctypeIdentifiers)
				{
					// Each DoctypeIdentifier is cloned individually; the int keys are copied as
					// they are.
					target.doctypeIdentifiers.Add(kp.Key, (DoctypeIdentifier)kp.Value.Clone());
				}
			}
			target.documentsUntilReferenceCheck = documentsUntilReferenceCheck;
			target.enableDmsRecognition = enableDmsRecognition;
			target.enableFreeFormRecognition = enableFreeFormRecognition;
			// The entity Id is copied too, so a clone carries the same identity as its source and
			// compares equal on Id.
			target.Id = Id; target.name = name;
			target._displayName = _displayName;
			target.nameEqualsArchiveId = nameEqualsArchiveId;
			// The plugin instance is shared between source and target, not cloned.
			target.ocrPlugin = ocrPlugin;
			target.completionLineItemControl = completionLineItemControl;
			target.completionControl = completionControl;
			target.completionCustomInfoControl = completionCustomInfoControl;
			target.customOcrTypeName = customOcrTypeName;
			if (qsConfig == null)
				target.qsConfig = null;
			else
				target.qsConfig = (GlobalQsConfig)qsConfig.Clone();
			target.scriptId = scriptId;
			target.recognizeSupplierByVariant = recognizeSupplierByVariant;
			// A new WorkflowConfig is filled through its own WriteDataTo; when this instance has
			// none, the target keeps the config it already had.
			if (workflowConfig != null)
			{
				target.workflowConfig = new WorkflowConfig();
				workflowConfig.WriteDataTo(target.workflowConfig);
			}
			// Each LineItemConfigLearning is rebuilt from scratch with only RemoveBadColumns and
			// RemoveBadRows transferred; these are also the only two flags the comparison checks.
			if (lineItemConfigs != null)
			{
				target.lineItemConfigs =
					new Dictionary<int, LineItemConfigLearning>();
				foreach (KeyValuePair<int, LineItemConfigLearning> kp in lineItemConfigs)
				{
					target.lineItemConfigs.Add(kp.Key, new LineItemConfigLearning());
					target.lineItemConfigs[kp.Key].RemoveBadColumns =
						kp.Value.RemoveBadColumns;
					target.lineItemConfigs[kp.Key].RemoveBadRows =
						kp.Value.RemoveBadRows;
				}
			}
			else
			{
				target.lineItemConfigs = null;
			}
			if (null != _vectorFingerprintConfig)
				target._vectorFingerprintConfig =
					(VectorFingerprintConfiguration)_vectorFingerprintConfig.Clone();
			else
				target._vectorFingerprintConfig = null;
			// These two lists have no else branch, so a null source list leaves the target's
			// existing list untouched.
			if (trainingTabControls != null)
			{
				target.trainingTabControls = new List<string>();
				foreach (string s in trainingTabControls)
				{
					target.trainingTabControls.Add(s);
				}
			}
			if (adminTabControls != null)
			{
				target.adminTabControls = new List<string>();
				foreach (string s in adminTabControls)
				{
					target.adminTabControls.Add(s);
				}
			}
			if (healthMonitorSettings != null)
			{
				target.healthMonitorSettings = new Dictionary<string, string>();
				foreach (KeyValuePair<string, string> kp in healthMonitorSettings)
				{
					target.healthMonitorSettings.Add(kp.Key, kp.Value);
				}
			}
			else
			{
				target.healthMonitorSettings = null;
			}

			target.AdditionalContactInformationControl = AdditionalContactInformationControl;
			target.EnableBayes = EnableBayes;
			target.HealthMonitorOnErrorEvent = HealthMonitorOnErrorEvent;
			target._disableSupplierLearningRecognition = _disableSupplierLearningRecognition;
			target._getCompletionImageFileTypeName = _getCompletionImageFileTypeName;

			target._ignorePageInOcrTypeName = _ignorePageInOcrTypeName;
			target._ignorePageInRecognitionTypeName = _ignorePageInRecognitionTypeName;

			// This block works on this instance, not the target: reading FactualCheckSettings
			// creates a settings object if none exists, Distinct is called on it, and the target
			// then receives that same instance.
			if (FactualCheckSettings == null)
			{
				FactualCheckSettings = valreza.Learning.Domain.Entities.Profiles.FactualCheckSettings.CreateDefault();
			}
			FactualCheckSettings.Distinct();
			target.FactualCheckSettings = FactualCheckSettings;
		}

		/// <summary>
		/// Returns null for a null input; otherwise builds a new list in which ICloneable elements
		/// are replaced by their Clone result and all others are added as they are. For strings,
		/// Clone returns the same instance, and value types such as int are copied by value. Null
		/// elements are added as null.
		/// </summary>
		private List<T> cloneList<T>(IEnumerable<T> list)
		{
			if (list == null) return null;
			List<T> ret = new List<T>();
			foreach (T c in list)
			{
				T cc;
				if (c is ICloneable)
				{
					cc = (T) ((ICloneable) c).Clone();
				}
				else
				{
					cc = c;
				}

				ret.Add(cc);
			}

			return ret;
		}

		/// <summary>
		/// A fresh Profile starts with the field initializer defaults, and WriteDataTo then
		/// overwrites everything it copies; members WriteDataTo does not touch keep those defaults.
		/// </summary>
		public object Clone()
		{
			Profile ret = new Profile();
			this.WriteDataTo(ret);
			return ret;
		}

        /// <summary>
        /// Vergleicht die aktuelle Instanz mit einem anderen Profil und gibt die Differenzen als ProfileComparisonResult zurück.
        /// </summary>
        /// <param name="profile">Profil gegen das dieses verglichen werden soll.</param>
        /// <returns>Ergebnis des Vergleichs in Form eines ProfileComparisonResult</returns>
        public ProfileComparisonResult CompareToComparisonResult(Profile profile)
        {
	        // Starts from Equal = true, and every check can only clear it, so all checks run even
	        // after a difference is found. Only some checks also set a specific flag such as
	        // NameDiffers or QsConfigDiffers, so a result with Equal false may carry no flag at
	        // all. A null profile returns Equal false with no flags set.
	        ProfileComparisonResult ret = new ProfileComparisonResult();
            ret.Equal = true;
            if(profile==null)
            {
                ret.Equal = false;
                return ret;
            }
            if (Id != profile.Id) { ret.Equal = false; }
            if(name != profile.name)
            {
                ret.Equal = false;
                ret.NameDiffers = true;
            }
            if(profile.Comment != Comment)
            {
                ret.Equal = false;
                ret.CommentDiffers = true;
            }
            // Compares the raw fields, not the DisplayName fallback. Example: if reading
            // DisplayName has already copied Name "A" into one profile's field while the other's
            // field is still null, DisplayNameDiffers becomes true even though both would show
            // "A".
            if(profile._displayName != _displayName)
            {
                ret.Equal = false;
                ret.DisplayNameDiffers = true;
            }
            if (profile.isActive != isActive)
			{
				ret.Equal = false;
			}
			if (profile.MultipleOcrSources != MultipleOcrSources)
			{
				ret.Equal = false;
			}
			if (profile.HelpImprove != HelpImprove)
			{
				ret.Equal = false;
			}
			if (profile.StoreOcrFiles != StoreOcrFiles)
			{
				ret.Equal = false;
			}
			if (profile.EnableMagnifier != EnableMagnifier)
			{
				ret.Equal = false;
			}

			if (getCompletionDataTypeName != profile.getCompletionDataTypeName)
			{
			    ret.CompletionDataTypeNameChanged = true;
				ret.Equal = false;
			}

            // Uses the == operator on the two configuration objects; any mismatch reported by it
            // sets FingerprintConfigDiffers.
            if (this.VectorFingerprintConfig == profile.VectorFingerprintConfig)
                ret.FingerprintConfigDiffers = false;
            else
            {
                ret.Equal = false;
                ret.FingerprintConfigDiffers = true;
            }

            // The first two blocks treat null and empty as equal: only a non-empty dictionary
            // against null counts as a change. Example: null against an empty dictionary passes
            // all three checks.
            if (this.customSettings != null && this.customSettings.Count > 0)
            {
                if (profile.customSettings == null)
                {
                    ret.CustomSettingsChanged = true;
                    ret.Equal = false;
                }
            }
            if (profile.customSettings != null && profile.customSettings.Count > 0)
            {
                if (this.customSettings == null)
                {
                    ret.CustomSettingsChanged = true;
                    ret.Equal = false;
                }
            }
            // Reading the CustomSettings property here creates an empty dictionary on this
            // instance when the field was null, so the comparison can change this profile's state.
            if (this.CustomSettings != null && profile.customSettings != null)
            {
                if (this.CustomSettings.Count != profile.customSettings.Count)
                {
                    ret.CustomSettingsChanged = true;
                    ret.Equal = false;
                }
                foreach (KeyValuePair<string, string> kp in this.CustomSettings)
                {
                    if (!profile.customSettings.ContainsKey(kp.Key))
                    {
                        ret.CustomSettingsChanged = true;
                        ret.Equal = false;
                    }
                    else if (profile.customSettings[kp.Key] != kp.Value)
                    {
                        ret.CustomSettingsChanged = true;
                        ret.Equal = false;
                    }
                }
            }

            // Every string list compared here reports a difference through PostProcessingChanged,
            // whatever hooks the list holds; some are passed as fields and some through getters
            // that create empty lists on both profiles.
            IsListOfStringEqual(completionFieldLeavingEvents, profile.completionFieldLeavingEvents, ret);
            IsListOfStringEqual(completionDocumentSavingEvents, profile.completionDocumentSavingEvents, ret);
            IsListOfStringEqual(completionDocumentLoadingEvents, profile.completionDocumentLoadingEvents, ret);
            IsListOfStringEqual(completionPostDocumentLoadingEvents, profile.completionPostDocumentLoadingEvents, ret);
            IsListOfStringEqual(completionOnKeyPressEvents, profile.completionOnKeyPressEvents, ret);


            IsListOfStringEqual(PostProcessingTypeNames, profile.PostProcessingTypeNames, ret);
            IsListOfStringEqual(PreInputBatchTypeNames, profile.PreInputBatchTypeNames, ret);
            IsListOfStringEqual(PreInputFileTypeNames, profile.PreInputFileTypeNames, ret);
            IsListOfStringEqual(preExportFileTypeNames, profile.preExportFileTypeNames, ret);
            IsListOfStringEqual(_preExportFileConditionTypeNames, profile._preExportFileConditionTypeNames, ret);
            IsListOfStringEqual(exportMainRunTypeNames, profile.exportMainRunTypeNames, ret);
            IsListOfStringEqual(trainingTabControls, profile.trainingTabControls, ret);
            IsListOfStringEqual(PostRecognitionTypeNames, profile.PostRecognitionTypeNames, ret);
            IsListOfStringEqual(SyncMasterDataTypeNames, profile.SyncMasterDataTypeNames, ret);
            IsListOfStringEqual(adminTabControls, profile.adminTabControls, ret);
            IsListOfStringEqual(CustomJalretorExportTypeNames, profile.CustomJalretorExportTypeNames, ret);
            IsListOfStringEqual(CustomJalretorWorkflowStepLogicTypeNames, profile.CustomJalretorWorkflowStepLogicTypeNames, ret);
            IsListOfStringEqual(CustomProcessingLogTypeNames, profile.CustomProcessingLogTypeNames, ret);
            // Doctype ids are compared as sets, unlike the string lists, which are compared in
            // order.
            IsDoctypeIdListEqual(_doctypeIds, profile._doctypeIds, ret);

            if (recognizeSupplierByVariant != profile.recognizeSupplierByVariant) { ret.Equal = false; }

            if (archiveLinkAssemblyId != profile.archiveLinkAssemblyId) { ret.Equal = false; }

            if (comment != profile.comment) ret.Equal = false;

            if (CustomerId != profile.CustomerId) ret.Equal = false;

            // Both variables hold true when the respective value is null; a mismatch means exactly
            // one side has dark processing data, and the detailed CompareTo runs only when this
            // side has some.
            bool notNull1 = darkProcessingData == null;
            bool notNull2 = profile.darkProcessingData == null;
            if (notNull1 != notNull2)
            {
                ret.Equal = false;
            }
            if (darkProcessingData != null)
            {
                if (!darkProcessingData.CompareTo(profile.darkProcessingData)) ret.Equal = false;
            }

            if (documentsUntilReferenceCheck != profile.documentsUntilReferenceCheck) ret.Equal = false;
            if (enableDmsRecognition != profile.enableDmsRecognition) ret.Equal = false;
            if (enableFreeFormRecognition != profile.enableFreeFormRecognition) ret.Equal = false;

            if (completionLineItemControl != profile.completionLineItemControl) ret.Equal = false;
            if (customOcrTypeName != profile.customOcrTypeName) ret.Equal = false;
            if (completionControl != profile.completionControl) ret.Equal = false;
            if (completionCustomInfoControl != profile.completionCustomInfoControl) ret.Equal = false;
            if (nameEqualsArchiveId != profile.nameEqualsArchiveId) ret.Equal = false;
            // Only the plugins' runtime types are compared, so two instances of the same plugin
            // class with different settings still count as equal. The XOR in the else branch flags
            // the case where exactly one side is null.
            if (ocrPlugin != null && profile.ocrPlugin != null)
            {
                if (ocrPlugin.GetType() != profile.ocrPlugin.GetType())
                {
                    ret.Equal = false;
                }
            }
            else
            {
                bool wert1 = ocrPlugin == null;
                bool wert2 = profile.ocrPlugin == null;
                if (wert1 ^ wert2)
                {
                    ret.Equal = false;

                }
            }

            // Same null-or-compare pattern as for dark processing data, but here both the null
            // mismatch and a failed CompareTo set QsConfigDiffers.
            notNull1 = qsConfig == null;
            notNull2 = profile.qsConfig == null;
            if (notNull1 ^ notNull2)
            {
                ret.Equal = false;
                ret.QsConfigDiffers = true;
            }
            if (qsConfig != null)
            {
                if (!qsConfig.CompareTo(profile.qsConfig))
                {
                    ret.Equal = false;
                    ret.QsConfigDiffers = true;
                }
            }
        
            if (ReferenceDocumentsPerRule != profile.ReferenceDocumentsPerRule) ret.Equal = false;
            if (scriptId != profile.scriptId) ret.Equal = false;

            // Uses the field rather than the WorkflowConfig property, so no config is created
            // lazily here, and a null config differs from an empty one created by that property.
            if (workflowConfig != null && profile.workflowConfig == null)
            {
                ret.Equal = false;
                ret.WorkflowConfigDiffers = true;
            }
            else if (workflowConfig == null && profile.workflowConfig != null)
            {
                ret.Equal = false;
                ret.WorkflowConfigDiffers = true;
            }
            else if (workflowConfig != null && profile.workflowConfig != null)
            {
                if (!workflowConfig.CompareTo(profile.workflowConfig))
                {
                    ret.Equal = false;
                    ret.WorkflowConfigDiffers = true;
                }
            }
            // When both dictionaries exist, the count check runs first; then each key and its two
            // flags are checked, and the loop stops at the first mismatch since no specific flag
            // is recorded.
            if (lineItemConfigs == null && profile.lineItemConfigs != null)
            {
                ret.Equal = false;
            }
            else if (lineItemConfigs != null && profile.lineItemConfigs == null)
            {
                ret.Equal = false;
            }
            else if (lineItemConfigs != null)
            {
                if (lineItemConfigs.Count != profile.lineItemConfigs.Count)
                {
                    ret.Equal = false;
                }
                else
                {
                    foreach (KeyValuePair<int, LineItemConfigLearning> kp in lineItemConfigs)
                    {
                        if (!profile.lineItemConfigs.ContainsKey(kp.Key))
                        {
                            ret.Equal = false;
                            break;
                        }
                        if (profile.lineItemConfigs[kp.Key].RemoveBadColumns != kp.Value.RemoveBadColumns)
                        {
                            ret.Equal = false;
                            break;
                        }
                        if (profile.lineItemConfigs[kp.Key].RemoveBadRows != kp.Value.RemoveBadRows)
                        {
                            ret.Equal = false;
                            break;
                        }
                    }
                }
            }
            if (_additionalContactInformationControl != profile._additionalContactInformationControl) ret.Equal = false;
            // Health monitor data only clears Equal and sets no dedicated flag; see
            // CompareHealthSettings.
            CompareHealthSettings(profile, ret);
            if (profile.EnableBayes != EnableBayes) ret.Equal = false;

            if (profile._getCompletionImageFileTypeName != _getCompletionImageFileTypeName) ret.Equal=false;
            if (profile._ignorePageInOcrTypeName != _ignorePageInOcrTypeName) ret.Equal=false;
            if (profile._ignorePageInRecognitionTypeName != _ignorePageInRecognitionTypeName) ret.Equal=false;
            return ret;
		}

        /// <summary>
        /// Checks that every element of each list appears in the other, so order and duplicates are
        /// ignored. Example: [1, 2, 2] against [2, 1] is equal. Unlike the string lists, null
        /// against an empty list counts as a difference here, and the method returns as soon as a
        /// missing value is found.
        /// </summary>
        private static void IsDoctypeIdListEqual(List<int> l1, List<int> l2, ProfileComparisonResult ret)
        {
            bool b1 = l1 == null;
            bool b2 = l2 == null;
            if (b1 != b2)
            {
                ret.Equal = false;
                ret.LinkedDoctypesDiffers = true;
            }
            else if (l1 != null && l2 != null)
            {
                foreach (int value in l1)
                {
                    if (!l2.Contains(value))
                    {
                        ret.Equal = false;
                        ret.LinkedDoctypesDiffers = true;
                        return;
                    }
                }
                foreach (int value in l2)
                {
                    if (!l1.Contains(value))
                    {
                        ret.Equal = false;
                        ret.LinkedDoctypesDiffers = true;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Null and empty are treated as equal, and otherwise the lists must match in length and in
        /// order. Example: null against [] passes; ["A", "B"] against ["B", "A"] fails at index 0.
        /// Any difference sets PostProcessingChanged and clears Equal.
        /// </summary>
        private static void IsListOfStringEqual(List<string> l1, List<string> l2, ProfileComparisonResult ret)
        {
            if (l1 != null && l1.Count > 0)
            {
                if (l2 == null)
                {
                    ret.PostProcessingChanged = true;
                    ret.Equal = false;
                    return;
                }
            }
            if (l2 != null && l2.Count > 0)
            {
                if (l1 == null)
                {
                    ret.PostProcessingChanged = true;
                    ret.Equal = false;
                    return;
                }
            }
            if (l1 != null && l2 != null)
            {
                if (l1.Count != l2.Count)
                {
                    ret.PostProcessingChanged = true;
                    ret.Equal = false;
                }
                else
                {
                    int i = 0;
                    foreach (string s1 in l1)
                    {
                        if (l2[i] != s1)
                        {
                            ret.PostProcessingChanged = true;
                            ret.Equal = false;
                            return;
                        }
                        i++;
                    }
                }
            }
        }

        /// <summary>
        /// Vergleicht die aktuelle Instanz mit einem anderen Profil und gibt die Differenzen als boolean zurück.
        /// </summary>
        /// <param name="profile">Profil gegen das dieses vergliechen werden soll.</param>
        /// <returns>false wenn die Profile unterschiedlich sind bzw true wenn sie gleich sind</returns>
        public bool CompareTo(Profile profile)
        {
            // Runs the full field-by-field comparison and keeps only Equal, discarding the
            // detailed flags.
            ProfileComparisonResult ret = CompareToComparisonResult(profile);
            return ret.Equal;
        }

		public string WorkflowName
		{
			get => workflowName;
			set => workflowName = value;
		}

		public string WorkflowID
		{
			get => workflowId;
			set => workflowId = value;
		}

		/// <summary>
		/// Creates an empty WorkflowConfig on first read and has no setter, so outside WriteDataTo
		/// this getter is the only path that assigns the field.
		/// </summary>
		public WorkflowConfig WorkflowConfig
		{
			get
			{
				if (workflowConfig == null)
					workflowConfig = new WorkflowConfig();
				return workflowConfig;
			}
		}

		public bool MultipleOcrSources { get; set; }

		public bool HelpImprove { get; set; }

		public bool EnableMagnifier
		{
			get => _enableMagnifier;
			set => _enableMagnifier = value;
		}

        /// <summary>
        /// Never returns null for a caller, because a missing list is created and stored on first
        /// read; assigning null through the setter is undone by the next read.
        /// </summary>
        public List<string> TrainingTabControls
        {
            get => trainingTabControls ?? (trainingTabControls = new List<string>());
            set => trainingTabControls = value;
        }

		public List<string> AdminTabControls
		{
			get => adminTabControls ?? (adminTabControls = new List<string>());
			set => adminTabControls = value;
		}

        /// <summary>
        /// Falls back to OcrType.Advanced when no plugin is set.
        /// </summary>
        public OcrType GetOcrType()
        {
            if (OcrPlugin != null) return OcrPlugin.OcrType;
            return OcrType.Advanced;
        }

        public Dictionary<string, string> HealthMonitorSettings
        {
            get => healthMonitorSettings;
            set => healthMonitorSettings = value;
        }

        /// <summary>
        /// OnError Event-Wert, um das Fehlerverhalten für Geschäftslogik im Health Monitor Client individuell anzupassen.
        /// </summary>
        public string HealthMonitorOnErrorEvent { get; set; }

        /// <summary>
        /// Follows the same rules as the custom settings check: null and empty count as equal, and
        /// otherwise counts, keys and values must match. This method reads only the fields and
        /// therefore creates nothing.
        /// </summary>
        private void CompareHealthSettings(Profile profile, ProfileComparisonResult ret)
        {
            if (HealthMonitorOnErrorEvent != profile.HealthMonitorOnErrorEvent) ret.Equal = false;
            if (healthMonitorSettings != null && healthMonitorSettings.Count > 0)
            {
                if (profile.healthMonitorSettings == null)
                {
                    ret.Equal = false;
                }
            }
            if (profile.healthMonitorSettings != null && profile.healthMonitorSettings.Count > 0)
            {
                if (healthMonitorSettings == null)
                {
                    ret.Equal = false;
                }
            }
            if (healthMonitorSettings != null && profile.healthMonitorSettings != null)
            {
                if (healthMonitorSettings.Count != profile.healthMonitorSettings.Count)
                {
                    ret.Equal = false;
                }
                foreach (KeyValuePair<string, string> kp in healthMonitorSettings)
                {
                    if (!profile.healthMonitorSettings.ContainsKey(kp.Key))
                    {
                        ret.Equal = false;
                    }
                    else if (profile.healthMonitorSettings[kp.Key] != kp.Value)
                    {
                        ret.Equal = false;
                    }
                }
            }
        }

        /// <summary>
        /// Inverted view of _disableSupplierLearningRecognition: setting this to true stores false
        /// in the field.
        /// </summary>
        public bool EnableSupplierLearningRecognition
        {
            get => !_disableSupplierLearningRecognition;
            set => _disableSupplierLearningRecognition = !value;
        }

        public bool DisableSupplierLearningRecognition
        {
            get => _disableSupplierLearningRecognition;
            set => _disableSupplierLearningRecognition = value;
        }

        public bool EnableBayes { get; set; }
        public string GetCompletionImageFileTypeName
        {
            get => _getCompletionImageFileTypeName;
            set => _getCompletionImageFileTypeName = value;
        }

        public string IgnorePageInOcrTypeName
        {
            get => _ignorePageInOcrTypeName;
            set => _ignorePageInOcrTypeName = value;
        }

        public string IgnorePageInRecognitionTypeName
        {
            get => _ignorePageInRecognitionTypeName;
            set => _ignorePageInRecognitionTypeName = value;
        }

        /// <summary>
        /// This getter and the ones after it that use ?? create and store an empty list on first
        /// read, so they never hand null to callers and WriteDataTo always copies a list through
        /// them.
        /// </summary>
        public List<string> PreExportFileTypeNames
        {
	        get => preExportFileTypeNames ?? (preExportFileTypeNames = new List<string>());
	        set => preExportFileTypeNames = value;
        }

        public List<string> PreExportFileConditionTypeNames
        {
	        get => _preExportFileConditionTypeNames ?? (_preExportFileConditionTypeNames = new List<string>());
	        set => _preExportFileConditionTypeNames = value;
        }

        public List<string> ExportMainRunTypeNames
        {
	        get => exportMainRunTypeNames ?? (exportMainRunTypeNames = new List<string>());
	        set => exportMainRunTypeNames = value;
        }

        public List<string> CustomJalretorExportTypeNames
        {
	        get => _customJalretorExportTypeNames ?? (_customJalretorExportTypeNames = new List<string>());
	        set => _customJalretorExportTypeNames = value;
        }

        public List<string> CustomJalretorWorkflowStepLogicTypeNames
        {
	        get => _customJalretorWorkflowStepLogicTypeNames ?? (_customJalretorWorkflowStepLogicTypeNames = new List<string>());
	        set => _customJalretorWorkflowStepLogicTypeNames = value;
        }

        public List<string> PostRecognitionTypeNames
        {
            get => _postRecognitionTypeNames ?? (_postRecognitionTypeNames = new List<string>());
            set => _postRecognitionTypeNames = value;
        }

        public List<string> SyncMasterDataTypeNames
        {
            get => _syncMasterDataTypeNames ?? (_syncMasterDataTypeNames = new List<string>());
            set => _syncMasterDataTypeNames = value;
        }

		public List<string> CustomProcessingLogTypeNames
		{
			get => _customProcessingLogTypeNames ?? (_customProcessingLogTypeNames = new List<string>());
			set => _customProcessingLogTypeNames = value;
		}

		public List<string> PreBookingTableSelectionTypeNames
		{
			get => _preBookingTableSelectionTypeNames ?? (_preBookingTableSelectionTypeNames = new List<string>());
			set => _preBookingTableSelectionTypeNames = value;
		}

		public List<string> ReferenceSystemTableCreationTypeNames
		{
			get => _ERPTableCreationTypeNames ?? (_ERPTableCreationTypeNames = new List<string>());
			set => _ERPTableCreationTypeNames = value;
		}

		public List<string> CompletionFieldLeavingEvents
		{
			get => completionFieldLeavingEvents ?? (completionFieldLeavingEvents = new List<string>());
			set => completionFieldLeavingEvents = value;
		}

		public string CompletionLineItemControl
		{
			get => completionLineItemControl;
			set => completionLineItemControl = value;
		}

		public string CustomOcrTypeName
		{
			get => customOcrTypeName;
			set => customOcrTypeName = value;
		}

		public string CompletionControl
		{
			get => completionControl;
			set => completionControl = value;
		}

		public string CompletionCustomInfoControl
		{
			get => completionCustomInfoControl;
			set => completionCustomInfoControl = value;
		}

		/// <summary>
		/// Unlike the lazily created lists, these four plain accessors return whatever is stored,
		/// including null after a null assignment.
		/// </summary>
		public List<string> CompletionDocumentLoadingEvents
		{
			get => completionDocumentLoadingEvents;
			set => completionDocumentLoadingEvents = value;
		}

		public List<string> CompletionDocumentSavingEvents
		{
			get => completionDocumentSavingEvents;
			set => completionDocumentSavingEvents = value;
		}

		public List<string> CompletionOnKeyPressEvents
		{
			get => completionOnKeyPressEvents;
			set => completionOnKeyPressEvents = value;
		}

		public List<string> CompletionPostDocumentLoadingEvents
		{
			get => completionPostDocumentLoadingEvents;
			set => completionPostDocumentLoadingEvents = value;
		}

		/// <summary>
		/// Creates and stores an empty dictionary when none exists, so the comparison and callers
		/// can enumerate it without a null check.
		/// </summary>
		public Dictionary<string, string> CustomSettings
		{
			get
			{
				if (customSettings == null)
					customSettings = new Dictionary<string, string>();
				return customSettings;
			}
			set => customSettings = value;
		}

		public string GetCompletionDataTypeName
		{
			get => getCompletionDataTypeName;
			set => getCompletionDataTypeName = value;
		}

		public IOcrPlugin OcrPlugin
		{
			get => ocrPlugin;
			set => ocrPlugin = value;
		}

		public int ScriptId
		{
			get => scriptId;
			set => scriptId = value;
		}

		/// <summary>
		/// Second name for CustomerId; both read and write the same auto-property.
		/// </summary>
		public string ShortComment
		{
			get => this.CustomerId;
			set => this.CustomerId = value;
		}

		public string CustomerId { get; set; }

        /// <summary>
        /// Creates a settings object with the plain constructor on first read, so this getter never
        /// returns null.
        /// </summary>
        public FactualCheckSettings FactualCheckSettings
        {
            get => this._factualCheckSettings ?? (this._factualCheckSettings = new FactualCheckSettings());
            set => this._factualCheckSettings = value;
        }
    }
}
