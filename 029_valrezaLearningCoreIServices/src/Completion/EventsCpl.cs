using System.Collections.Generic;
using System.Drawing;
using valreza.AF.Common.ImageViewer;
using valreza.Learning.Domain.Entities.Lookup;

namespace valreza.Learning.Core.IServices.Completion
{
    //##########################################################
    #region declarations

    public delegate void OnLookupTableForTrainingChosenEventHandler(object sender,
                                                                    OnLookupTableForTrainingChosenEventArgs e);

#if OLDER_COPY // older copy of OnLookupTableForTrainingChosenEventArgs; the class the callers use stands in OnLookupTableForTrainingChosenEventArgs.cs
    /// <summary>
    /// LookupTableId is not set by the constructor, so it keeps its default of 0 unless assigned
    /// afterwards.
    /// </summary>
    public class OnLookupTableForTrainingChosenEventArgs
    {
        public int FieldId { get; set; }
        public LookupTable LookupTable { get; set; }
        public int TableId { get; set; }
        public int RowId { get; set; }
        public int LookupTableId { get; set; }
        public int LookupRuleId { get; set; }

        public List<LookupFormSearchContainer> SearchFormContainer { get; set; }

        /// <summary>
        /// initializes a new eventarg-Object
        /// </summary>
        /// <param name="lookupRuleId">Learning Rule Id</param>
        /// <param name="initContainers">Initialization values for lookup entity maks</param>
        public OnLookupTableForTrainingChosenEventArgs(int fieldId, LookupTable lookupTable, int tableId, int rowId,
                                                       int lookupRuleId, List<LookupFormSearchContainer> initContainers)
        {
            FieldId = fieldId;
            LookupTable = lookupTable;
            TableId = tableId;
            RowId = rowId;
            LookupRuleId = lookupRuleId;
            SearchFormContainer = initContainers;
        }
    }
#endif

    //******************

    public delegate void OnChoosePossibleLookupTablesEventHandler(object sender, OnChoosePossibleLookupTablesEventArgs e);

#if OLDER_COPY // older copy of OnChoosePossibleLookupTablesEventArgs; the class the callers use stands in OnChoosePossibleLookupTablesEventArgs.cs
    /// <summary>
    /// Arguments used to offer the user a choice among possible lookup tables.
    /// </summary>
    public class OnChoosePossibleLookupTablesEventArgs
    {
        /// <summary>
        /// null means user has to choose, otherwise one table will be auto-opened 
        /// </summary>
        public int? LookupTableIdToOpen { get; set; }

        public List<LookupTable> PossibleLookupTables { get; set; }

        public int FieldId { get; set; }
        public int TableId { get; set; }
        public int RowId { get; set; }
        public List<LookupFormSearchContainer> SearchFormContainer { get; set; }
        public int LookupRuleId { get; set; }

        /// <summary>
        /// initializes a new eventarg-Object
        /// </summary>
        /// <param name="lookupRuleId">Learning Rule Id</param>
        public OnChoosePossibleLookupTablesEventArgs(int? lookupTableIdToOpen, List<LookupTable> possibleLookupTables,
                                                     int fieldId, int tableId,
                                                     int rowId, int lookupRuleId,
                                                     List<LookupFormSearchContainer> initContainers)
        {
            LookupTableIdToOpen = lookupTableIdToOpen;
            PossibleLookupTables = possibleLookupTables;
            FieldId = fieldId;
            TableId = tableId;
            RowId = rowId;
            LookupRuleId = lookupRuleId;
            SearchFormContainer = initContainers;
        }
    }
#endif

    //******************

    public delegate void OnCustomSettingTableForTrainingChosenEventHandler(object sender,
                                                                           OnCustomSettingTableForTrainingChosenEventArgs
                                                                               e);

#if OLDER_COPY // older copy of OnCustomSettingTableForTrainingChosenEventArgs; the class the callers use stands in OnCustomSettingTableForTrainingChosenEventArgs.cs
    /// <summary>
    /// The constructor parameter TrainingRuleId is stored in CustomSettingRuleId.
    /// </summary>
    public class OnCustomSettingTableForTrainingChosenEventArgs
    {
        public int FieldId { get; set; }
        public int TableId { get; set; }
        public int RowId { get; set; }
        public Point ScreenPosition { get; set; }
        public int CustomSettingRuleId { get; set; }

        /// <summary>
        /// initializes a new eventarg-Object
        /// </summary>
        /// <param name="TrainingRuleId">Learning Rule Id</param>
        public OnCustomSettingTableForTrainingChosenEventArgs(int fieldId, int tableId, int rowId, Point screenPosition,
                                                              int TrainingRuleId)
        {
            FieldId = fieldId;
            TableId = tableId;
            RowId = rowId;
            ScreenPosition = screenPosition;
            CustomSettingRuleId = TrainingRuleId;
        }
    }
#endif

    //******************

    public delegate void OnDocumentClosing(object sender, DocumentClosingEventArgs e);

#if OLDER_COPY // older copy of DocumentClosingEventArgs; the class the callers use stands in DocumentClosingEventArgs.cs
    /// <summary>
    /// Carries no data. The event only signals that the document is closing.
    /// </summary>
    public class DocumentClosingEventArgs
    {
    }
#endif

    //******************

    public delegate void OnDocumentLoading(object sender, DocumentLoadingEventArgs e);

    public delegate void OnDocumentDoctypeChanged(object sender, OnDocumentDoctypeChangedEventArgs args);

#if OLDER_COPY // older copy of DocumentLoadingEventArgs; the class the callers use stands in DocumentLoadingEventArgs.cs
    /// <summary>
    /// CanLoadDocument starts as false, so a handler must set it to true to allow loading.
    /// </summary>
    public class DocumentLoadingEventArgs
    {
        public bool CanLoadDocument { get; set; }
    }
#endif

    #endregion
}
