using System.Collections.Generic;
using valreza.CaptureThis.Common;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.FieldBehaviour;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Learning.Core.IServices.Events
{
    #region Trainer events

    /// <summary>
    /// Event types raised by the trainer when mappings, rules, doctypes, tables, fields or profiles
    /// change.
    /// </summary>
    public delegate void OutputMappingChangedEventHandler(object sender, OutputMappingChangedEventArgs e);

#if OLDER_COPY // older copy of OutputMappingChangedEventArgs; the class the callers use stands in OutputMappingChangedEventArgs.cs
    /// <summary>
    /// Event that denotes changes to an output mapping:
    /// Each mapping entry reports outgoing mapping changes to the level above on a certain level. In the end the learning trainer, that holds the group of output mapping entries of the current lookup table rule,
    /// can listen to this one event. This events raises an event of a mapping group, that contains the output mapping entries that have been 
    /// changed.
    /// </summary>
    public class OutputMappingChangedEventArgs : Events.EventArgs
    {
        public IEnumerable<IService> UnsatisfiedOutgoingConnections { get; set; }
    }
#endif

    //**************

    public delegate void OutputMappingGroupChangedEventHandler(object sender, OutputMappingGroupChangedEventArgs e);

#if OLDER_COPY // older copy of OutputMappingGroupChangedEventArgs; the class the callers use stands in OutputMappingGroupChangedEventArgs.cs
    /// <summary>
    /// Event that denotes that a change of a group of mapping entries (resulting of a change of many or at least one output mapping) occured.
    /// </summary>
    public class OutputMappingGroupChangedEventArgs : Events.EventArgs
    {
        public string OutMappingGroup { get; set; }
        public IEnumerable<IService> UnsatisfiedOutgoingConnections { get; set; }
    }
#endif

    //**************

    public delegate void LearningRuleDeletedEventHandler(object sender, LearningRuleDeletedEventArgs e);

#if OLDER_COPY // older copy of LearningRuleDeletedEventArgs; the class the callers use stands in LearningRuleDeletedEventArgs.cs
    public class LearningRuleDeletedEventArgs : Events.EventArgs
    {
        public int RuleId { get; set; }
    }
#endif

    //**************

    public delegate void LookupRuleChangedEventHandler(object sender, LookupRuleChangedEventArgs e);
    
#if OLDER_COPY // older copy of LookupRuleChangedEventArgs; the class the callers use stands in LookupRuleChangedEventArgs.cs
    /// <summary>
    /// LookupRuleId is nullable, so a change can be raised without naming a rule.
    /// </summary>
    public class LookupRuleChangedEventArgs : Events.EventArgs
    {
        public int? LookupRuleId { get; set; }
    }
#endif
    #endregion

    public delegate void RuleConditionChangedEventHandler(object sender, RuleConditionChangedEventArgs e);

#if OLDER_COPY // older copy of RuleConditionChangedEventArgs; the class the callers use stands in RuleConditionChangedEventArgs.cs
    /// <summary>
    /// A null TableId means the condition field is not tied to a line-item table.
    /// </summary>
    public class RuleConditionChangedEventArgs : Events.EventArgs
    {
        public string FieldInternalName { get; set; }
        public int? TableId { get; set; }

        public RuleConditionChangedEventArgs(string fieldInternalName, int? tableId)
        {
            FieldInternalName = fieldInternalName;
            TableId = tableId;
        }
    }
#endif

    //**************

    public delegate void DoctypeDeletedEventHandler(object sender, DoctypeDeletedEventArgs e);

#if OLDER_COPY // older copy of DoctypeDeletedEventArgs; the class the callers use stands in DoctypeDeletedEventArgs.cs
    public class DoctypeDeletedEventArgs
    {
        public Doctype DeletedDoc { get; set; }
    }
#endif

    //**************

    public delegate void DoctypeCreatedEventHandler(object sender, DoctypeCreatedEventArgs e);

#if OLDER_COPY // older copy of DoctypeCreatedEventArgs; the class the callers use stands in DoctypeCreatedEventArgs.cs
    public class DoctypeCreatedEventArgs
    {
        public Doctype CreatedDoc { get; set; }
    }
#endif

    //**************

    public delegate void TableDeletedEventHandler(object sender, TableDeletedEventArgs e);

#if OLDER_COPY // older copy of TableDeletedEventArgs; the class the callers use stands in TableDeletedEventArgs.cs
    public class TableDeletedEventArgs
    {
        public LineItemTable DeletedTable { get; set; }
    }
#endif

    //**************

    public delegate void TableCreatedEventHandler(object sender, TableCreatedEventArgs e);

#if OLDER_COPY // older copy of TableCreatedEventArgs; the class the callers use stands in TableCreatedEventArgs.cs
    public class TableCreatedEventArgs
    {
        public LineItemTable CreatedTable { get; set; }
    }
#endif

    //**************

    public delegate void FieldDeletedEventHandler(object sender, FieldDeletedEventArgs e);

#if OLDER_COPY // older copy of FieldDeletedEventArgs; the class the callers use stands in FieldDeletedEventArgs.cs
    public class FieldDeletedEventArgs
    {
        public Field DeletedField { get; set; }
    }
#endif

    //**************

    public delegate void FieldCreatedEventHandler(object sender, FieldCreatedEventArgs e);

#if OLDER_COPY // older copy of FieldCreatedEventArgs; the class the callers use stands in FieldCreatedEventArgs.cs
    public class FieldCreatedEventArgs
    {
        public Field CreatedField { get; set; }
    }
#endif

    //**************

    public delegate void FieldElementControlInitializedEventHandler(object sender, FieldElementControlInitializedEventArgs e);

#if OLDER_COPY // older copy of FieldElementControlInitializedEventArgs; the class the callers use stands in FieldElementControlInitializedEventArgs.cs
    /// <summary>
    /// Raised with the field id once a field element control is initialised.
    /// </summary>
    public class FieldElementControlInitializedEventArgs
    {
        public int FieldId { get; set; }
    }
#endif

    //**************

    public delegate void AddedDoctypesToProfileEventHandler(object sender, AddedDoctypesToProfileEventArgs e);

    public delegate void AddedFieldsToProfileEventHandler(object sender, AddedFieldsToProfileEventArgs e);

    public delegate void AddedTablesToProfileEventHandler(object sender, AddedTablesToProfileEventArgs e);

    public delegate void RemovedDoctypesFromProfileEventHandler(object sender, RemovedDoctypesFromProfileEventArgs e);

    public delegate void RemovedFieldsFromProfileEventHandler(object sender, RemovedFieldsFromProfileEventArgs e);

    public delegate void RemovedTablesFromProfileEventHandler(object sender, RemovedTablesFromProfileEventArgs e);

    public delegate void ProfileDeletedEventHandler(object sender, ProfileDeletedEventArgs e);

    public delegate void ProfileUpdatedEventHandler(object sender, ProfileUpdatedEventArgs e);

    //**************

    public delegate void ConflictButtonClickedEventHandler(object sender, ConflictButtonClickedEventArgs e);

    public delegate void ConflictsSolvedEventHandler(object sender, ConflictsSolvedEventArgs e);

    public delegate void DifferentVersionsFoundEventHandler(object sender, DifferentVersionsFoundEventArgs e);

    public delegate void FileLoadingNeedUserReactionEventHandler(object sender, FileLoadingNeedUserReactionEventArgs e);

    //**************

    public delegate void FieldEventHandler(object sender, FieldEventArgs e);

    //**************

    public delegate void PageRecognitionStartedEventHandler(object sender, PageRecognitionStartedEventArgs e);

    public delegate void PageRecognitionCompletedEventHandler(object sender, PageRecognitionCompletedEventArgs e);

    /// <summary>
    /// Explicit values fix the step order from OCR through field training to line-item training.
    /// Keep them stable if they are stored or compared.
    /// </summary>
    public enum RecognitionStep
    {
        Ocr = 0,
        TrainingFields = 1,
        TrainingLineItems = 2,
    }

    //**************

    public delegate void ProgressStartsEventHandler(object sender, ProgressStartsEventArgs e);

    public delegate void ProgressEndsEventHandler(object sender, ProgressEndsEventArgs e);

    public delegate void ReportProgressEventHandler(object sender, ReportProgressEventArgs e);

    public delegate void StatisticReportProgressEventHandler(object sender, StatisticReportProgressEventsArgs e);

    public delegate void SupplierStatisticReadyEventHandler(object sender, SupplierStatisticReadyEventsArgs e);

    //**************

    public delegate void TrainingDocumentFlowEventHandler(object sender, TrainingDocumentFlowEventArgs e);

    public delegate void TrainingEventHandler(object sender, TrainingEventArgs e);
}
