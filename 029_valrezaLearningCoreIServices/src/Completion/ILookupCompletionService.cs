using System.Collections.Generic;
using System.Drawing;
using valreza.Learning.Core.IServices.Events;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;

namespace valreza.Learning.Core.IServices.Completion
{
    /// <summary>
    /// Runs lookups and formal checks during completion and starts lookup training.
    /// </summary>
    public interface ILookupCompletionService
    {
        void Initialize();

        /// <summary>
        /// Every parameter is optional. With conditionFieldId left at 0 no single triggering field
        /// is named.
        /// </summary>
        void CheckLookups(int conditionFieldId = 0, object internalValue = null, int rowId = -1, int tableId = -1,
                          string internalTableNameToCheck = null);

        event OnChoosePossibleLookupTablesEventHandler ChoosePossibleLookupTables;

        event OnLookupTableForTrainingChosenEventHandler LookupTableForTrainingChosen;

        void ChooseTableForLookupTraining(LookupTable lookupTable, int fieldId, int tableId, int rowId,
                                          Point screenPosition, int lookupRuleId = -1,
                                          List<LookupFormSearchContainer> initContainers = null, bool runSearch = false);

        /// <summary>
        /// Has an event handler signature, so it can be attached directly to
        /// LookupTableForTrainingChosen.
        /// </summary>
        void ChooseTableForLookupTraining(object sender, OnLookupTableForTrainingChosenEventArgs args);

        void TryToAddLookup(int fieldId, Point screenPosition, int rowId, int tableId);

        List<LookupTable> GetLookupTables(int fieldId);
        
        void ReinitializeByBackgroundWorker();

        List<LookupCheckResultWrapper> AllLookupCheckResults { get; set; }

        IDictionary<string, bool> ConditionResults { get; set; }

        List<int> LookupRuleIdsToCheckForRecognition { get; set; }

        /// <summary>
        /// Returns the Results of a FormalCheck as DocumentFields.
        /// When an exception is thrown by a script, this is a DatabaseRequestResultMissingException
        /// which has to be handled by the client layer the right way (try again in background,
        /// streamline by discarding or abort completion process).
        /// </summary>
        IEnumerable<DocumentField> GetFormalCheckResults(DocumentContainer documentContainer);

        /// <summary>
        /// Overload that works on an explicit profile and container instead of the session's state.
        /// </summary>
        void CheckLookups(int conditionFieldId, string internalTableNameToCheck, int rowId, int tableId,
                          Profile profile,
                          DocumentContainer container, List<string> usedFormalCheckFieldInternalNames);

        bool IsBusinessRuleAreaActive(string lookupTableInternalName);
        
        bool AnyOutpuMappingsActive(string lookupTableInternalName, string targetFieldInternalName);
    }
}
