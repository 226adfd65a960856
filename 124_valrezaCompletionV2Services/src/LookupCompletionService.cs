using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.Completion.Converter;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Workflow.Core;

namespace valreza.CompletionV2.Services
{
    /// <summary>
    /// Runs the lookup rules on the document in completion and offers the lookup tables of a field
    /// for training. The rules themselves run in the lookup recognition service, on a recognition
    /// document converted from the container; its results are written back into the container.
    /// </summary>
    public class LookupCompletionService : ILookupCompletionService
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(LookupCompletionService));

        /// <summary>
        /// The lookup tables, read once and shared by all instances until <see cref="Clear"/>.
        /// </summary>
        private static IList<LookupTable> _lookupTables;

        public event OnChoosePossibleLookupTablesEventHandler ChoosePossibleLookupTables;

        public event OnLookupTableForTrainingChosenEventHandler LookupTableForTrainingChosen;

        public List<LookupCheckResultWrapper> AllLookupCheckResults { get; set; } = new List<LookupCheckResultWrapper>();

        public IDictionary<string, bool> ConditionResults { get; set; } = new Dictionary<string, bool>();

        public List<int> LookupRuleIdsToCheckForRecognition { get; set; } = new List<int>();

        /// <summary>
        /// Drops the shared lookup tables, so the next use reads them again (after a login or a
        /// profile change).
        /// </summary>
        public static void Clear()
        {
            _lookupTables = null;
        }

        public void Initialize()
        {
            AllLookupCheckResults = new List<LookupCheckResultWrapper>();
            ConditionResults = new Dictionary<string, bool>();
            LookupRuleIdsToCheckForRecognition = new List<int>();
            _lookupTables = Kernel.Instance.Get<ILookupTableService>().GetLookupTables();
        }

        public void ReinitializeByBackgroundWorker()
        {
            var worker = new BackgroundWorker();
            worker.DoWork += (sender, e) => Initialize();
            worker.RunWorkerCompleted += (sender, e) => { if (e.Error != null) _log.Error(e.Error); };
            worker.RunWorkerAsync();
        }

        public void CheckLookups(int conditionFieldId = 0, object internalValue = null, int rowId = -1, int tableId = -1,
                                 string internalTableNameToCheck = null)
        {
            var session = CompletionSession.Instance;
            CheckLookups(conditionFieldId, internalTableNameToCheck, rowId, tableId, session.ChosenProfile, session.CurrentDocument, null);
        }

        /// <summary>
        /// Runs the rules of the named lookup table, or of all tables when no name is given, and
        /// writes the changed fields back into the container. Nothing runs when the profile turns
        /// the lookup feature off.
        /// </summary>
        public void CheckLookups(int conditionFieldId, string internalTableNameToCheck, int rowId, int tableId,
                                 Profile profile, DocumentContainer container, List<string> usedFormalCheckFieldInternalNames)
        {
            if (profile == null || container == null) return;
            if (!profile.GetCustomSettingValue(ProfileCustomSettingConstants.EnableLookupFeature, true)) return;

            var converter = new RecognitionDocumentConverter();
            var recognitionDocument = converter.Convert(new RecognitionDocument { ProfileId = profile.Id }, container);

            var lookupRecognitionService = Kernel.Instance.Get<ILookupRecognitionService>();
            lookupRecognitionService.UsedFormalCheckFieldInternalNames = usedFormalCheckFieldInternalNames ?? new List<string>();

            if (string.IsNullOrEmpty(internalTableNameToCheck))
            {
                lookupRecognitionService.RecognizeLookupRules(recognitionDocument);
            }
            else
            {
                var lookupTable = Kernel.Instance.Get<ILookupTableService>().GetLookupTable(internalTableNameToCheck);
                if (lookupTable == null)
                {
                    _log.WarnFormat("CheckLookups: no lookup table {0}", internalTableNameToCheck);
                    return;
                }
                lookupRecognitionService.RecognizeLookupRules(recognitionDocument, lookupTable);
            }

            AllLookupCheckResults = lookupRecognitionService.AllLookupCheckResults ?? new List<LookupCheckResultWrapper>();
            ConditionResults = lookupRecognitionService.ConditionResults ?? new Dictionary<string, bool>();

            converter.Convert(container, recognitionDocument);
        }

        /// <summary>
        /// Writes what the user has entered on the completion screen into the fields of the
        /// container; without a completion screen the container stays as it is.
        /// </summary>
        public void GetDocumentFieldValueFromCompletion(DocumentContainer container)
        {
            var current = CompletionSession.Instance.CompletionLayoutContainer?.GetCurrentContainer();
            if (container == null || current == null || ReferenceEquals(current, container)) return;
            foreach (var field in current.FieldCollection.Values.ToList())
                container.AddOrReplaceDocumentField(field);
        }

        /// <summary>
        /// Runs the formal check rules on the container and returns its formal check fields.
        /// </summary>
        public IEnumerable<DocumentField> GetFormalCheckResults(DocumentContainer documentContainer)
        {
            var profileService = Kernel.Instance.Get<IProfileService>();
            var profile = documentContainer.Header.AssignedProfileId > 0
                ? profileService.GetById(documentContainer.Header.AssignedProfileId)
                : profileService.GetByName(documentContainer.Header.AssignedProfileName);

            CheckLookups(-1, "FormalCheck", -1, -1, profile, documentContainer, null);

            return documentContainer.FieldCollection.Values
                .Where(x => InternalNameFieldMapper.GetFormalCheckFields().Contains(x.InternalNameOfField))
                .ToList();
        }

        /// <summary>
        /// The active lookup tables that use the field; an unknown field gives an empty list.
        /// </summary>
        public List<LookupTable> GetLookupTables(int fieldId)
        {
            return GetAllLookupTables()
                .Where(table => table.IsActive && table.Fields.Concat(table.VirtualFields).Any(field => field.Id == fieldId))
                .OrderByDescending(table => table.Prio)
                .ToList();
        }

        /// <summary>
        /// Offers the tables of the field first and the other active tables after them.
        /// </summary>
        public void TryToAddLookup(int fieldId, Point screenPosition, int rowId, int tableId)
        {
            var recommended = GetLookupTables(fieldId);
            var others = GetAllLookupTables().Where(table => table.IsActive && !recommended.Contains(table)).ToList();

            ChoosePossibleLookupTables?.Invoke(this, new OnChoosePossibleLookupTablesEventArgs(recommended, others, fieldId, tableId, rowId));
        }

        public void ChooseTableForLookupTraining(LookupTable lookupTable, int fieldId, int tableId, int rowId,
                                                 Point screenPosition, int lookupRuleId = -1,
                                                 List<LookupFormSearchContainer> initContainers = null, bool runSearch = false)
        {
            LookupTableForTrainingChosen?.Invoke(this,
                new OnLookupTableForTrainingChosenEventArgs(lookupTable, fieldId, tableId, rowId, screenPosition, initContainers, runSearch, lookupRuleId));
        }

        public void ChooseTableForLookupTraining(object sender, OnLookupTableForTrainingChosenEventArgs args)
        {
            ChooseTableForLookupTraining(args.LookupTable, args.FieldId, args.TableId, args.RowId, args.ScreenPosition,
                args.LookupRuleId, args.LookupFormSearchContainers, args.RunSearch);
        }

        public bool IsBusinessRuleAreaActive(string lookupTableInternalName)
        {
            return Kernel.Instance.Get<ILookupTableService>().IsBusinessRuleAreaActive(lookupTableInternalName);
        }

        /// <summary>
        /// True when an active rule of the table has an active output mapping to the field.
        /// </summary>
        public bool AnyOutpuMappingsActive(string lookupTableInternalName, string targetFieldInternalName)
        {
            var lookupTable = Kernel.Instance.Get<ILookupTableService>().GetLookupTable(lookupTableInternalName);
            if (lookupTable == null) return false;

            var targetField = Kernel.Instance.Get<IFieldService>().TryGetFieldByInternalName(targetFieldInternalName);
            if (targetField == null) return false;

            var rules = Kernel.Instance.Get<ILookupRuleService>().GetLookupRulesForLookupTable(lookupTable, false);
            return rules.Where(rule => rule.IsActive)
                .SelectMany(rule => rule.OutputMappingGroups)
                .SelectMany(group => group.OutputMappings)
                .Any(mapping => mapping.IsActive && mapping.FieldId == targetField.Id);
        }

        private static IList<LookupTable> GetAllLookupTables()
        {
            if (_lookupTables == null)
            {
                _lookupTables = Kernel.Instance.Get<ILookupTableService>().GetLookupTables();
            }
            return _lookupTables ?? new List<LookupTable>();
        }
    }
}
