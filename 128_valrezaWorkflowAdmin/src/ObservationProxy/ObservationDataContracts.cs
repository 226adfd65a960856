/*
 * Data contracts for the results of the workflow observation service: workflow configurations,
 * runtime state, per-step document statistics, document rows, workstation messages, generic action
 * results and a fault. DataContractSerializer matches types by the Name and Namespace in each
 * attribute and not by the C# class name. Renaming a class is therefore harmless, but changing
 * those attribute values stops the data from mapping. WorkflowRuntimeData is the one composite
 * type here. It nests workstation lists and statistics per step, plus global totals. All the other
 * types are flat records of strings, ints and bools.
 */
namespace valreza.Workflow.Admin.ObservationProxy
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    // Datenverträge des Überwachungsdienstes, wie ihn die Dienstreferenz abbildet: Name und Namespace
    // entsprechen den Klassen des Dienstes (valreza.Workflow.Admin.Actions.Data, ObservationLayer).

    [DataContract(Name = "WorkflowShortConfigData", Namespace = "http://schemas.datacontract.org/2004/07/valreza.Workflow.Admin.Actions.Data")]
    public class WorkflowShortConfigData
    {
        /// <summary>
        /// The members carry no explicit Name, so each property name is also its wire element name,
        /// and renaming a property changes the contract.
        /// </summary>
        [DataMember] public string Id { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public string Status { get; set; }
        [DataMember] public string Description { get; set; }
        [DataMember] public string Storage { get; set; }
    }

    /// <summary>
    /// Describes one workstation (application instance) inside a processing step; Running is its
    /// only typed state flag, and everything else travels as text.
    /// </summary>
    [DataContract(Name = "WorkstationRuntimeData", Namespace = "http://schemas.datacontract.org/2004/07/valreza.Workflow.Admin.Actions.Data")]
    public class WorkstationRuntimeData
    {
        [DataMember] public string Id { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public string Type { get; set; }
        [DataMember] public string AppProcess { get; set; }
        [DataMember] public string AppComputerName { get; set; }
        [DataMember] public bool Running { get; set; }
    }

    [DataContract(Name = "DocumentProcessingStatistic", Namespace = "http://schemas.datacontract.org/2004/07/valreza.Workflow.Admin.Actions.Data")]
    public class DocumentProcessingStatistic
    {
        /// <summary>
        /// Only CurrentStep is numeric; the three counts travel as strings, so a consumer doing
        /// arithmetic on them must parse them first.
        /// </summary>
        [DataMember] public int CurrentStep { get; set; }
        [DataMember] public string DocumentCount { get; set; }
        [DataMember] public string ErrorDocumentCount { get; set; }
        [DataMember] public string HaltedDocumentCount { get; set; }
    }

    [DataContract(Name = "DocumentProcessingStatisticGlobal", Namespace = "http://schemas.datacontract.org/2004/07/valreza.Workflow.Admin.Actions.Data")]
    public class DocumentProcessingStatisticGlobal
    {
        /// <summary>
        /// The global totals add DeletedDocumentCount, which the per-step statistic does not have.
        /// </summary>
        [DataMember] public string DocumentCount { get; set; }
        [DataMember] public string ErrorDocumentCount { get; set; }
        [DataMember] public string HaltedDocumentCount { get; set; }
        [DataMember] public string DeletedDocumentCount { get; set; }
    }

    [DataContract(Name = "WorkflowRuntimeData", Namespace = "http://schemas.datacontract.org/2004/07/valreza.Workflow.Admin.Actions.Data")]
    public class WorkflowRuntimeData
    {
        [DataMember] public string Id { get; set; }
        [DataMember] public string Status { get; set; }
        /// <summary>
        /// Both per-step dictionaries are keyed by an int step number; nothing in the contract
        /// forces them to hold the same keys, so a key taken from one can miss in the other.
        /// </summary>
        [DataMember] public Dictionary<int, List<WorkstationRuntimeData>> ProcessingRuntimeDataByStep { get; set; }
        [DataMember] public Dictionary<int, DocumentProcessingStatistic> DocumentProcessingRuntimeStatisticByStep { get; set; }
        /// <summary>
        /// Totals over all steps, kept separately from the per-step dictionary rather than computed
        /// from it.
        /// </summary>
        [DataMember] public DocumentProcessingStatisticGlobal DocumentProcessingRuntimeStatistic { get; set; }
    }

    [DataContract(Name = "DocumentViewDataRowSource", Namespace = "http://schemas.datacontract.org/2004/07/valreza.Workflow.Admin.Actions.Data")]
    public class DocumentViewDataRowSource
    {
        [DataMember] public string DocumentId { get; set; }
        [DataMember] public string DocumentName { get; set; }
        /// <summary>
        /// ProcessingStep is an int here, while WorkstationMessage.Step is a string.
        /// </summary>
        [DataMember] public int ProcessingStep { get; set; }
        [DataMember] public string Status { get; set; }
        [DataMember] public string Priority { get; set; }
        [DataMember] public string InputDate { get; set; }
        /// <summary>
        /// The spelling DokumentType is the wire name, since DataMember without a Name uses the
        /// property name; correcting it would break the mapping.
        /// </summary>
        [DataMember] public string DokumentType { get; set; }
        [DataMember] public string Profile { get; set; }
        [DataMember] public string DocumentNumber { get; set; }
        [DataMember] public string SupplierCreditor { get; set; }
    }

    [DataContract(Name = "WorkstationMessage", Namespace = "http://schemas.datacontract.org/2004/07/valreza.Workflow.Admin.Actions.Data")]
    public class WorkstationMessage
    {
        [DataMember] public string MessageId { get; set; }
        [DataMember] public string MessageTimestamp { get; set; }
        [DataMember] public string MessageType { get; set; }
        [DataMember] public string Message { get; set; }
        [DataMember] public string Result { get; set; }
        [DataMember] public string StationId { get; set; }
        [DataMember] public string DocumentId { get; set; }
        [DataMember] public string DocumentName { get; set; }
        /// <summary>
        /// Step is carried as text, unlike ProcessingStep in DocumentViewDataRowSource.
        /// </summary>
        [DataMember] public string Step { get; set; }
    }

    /// <summary>
    /// Carries both a flag and a text; the contract alone does not say which of the two a given
    /// operation fills.
    /// </summary>
    [DataContract(Name = "WorkflowAdminActionResult", Namespace = "http://schemas.datacontract.org/2004/07/valreza.Workflow.Admin.Actions.Data")]
    public class WorkflowAdminActionResult
    {
        [DataMember] public bool BoolValue { get; set; }
        [DataMember] public string StringValue { get; set; }
    }

    /// <summary>
    /// Fault detail type from a different namespace (ObservationLayer) than all the other
    /// contracts, so its Namespace must not be aligned with theirs.
    /// </summary>
    [DataContract(Name = "ObserverConnectionFault", Namespace = "http://schemas.datacontract.org/2004/07/valreza.Workflow.Admin.ObservationLayer")]
    public class ObserverConnectionFault
    {
        [DataMember] public string Message { get; set; }
    }
}
