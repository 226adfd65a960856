using System.Collections.Generic;
using System.Linq;
using valreza.CaptureThis.Common.DocumentMonitor;
using valreza.Recognition;
using valreza.Workflow.Admin;
using valreza.Workflow.Admin.ObservationProxy;
using valreza.Workflow.Core;

namespace valreza.Completion.DocumentMonitor
{
    /// <summary>
    /// Changes the status, the station or the existence of the workflow's documents that a
    /// monitor filter selects, through the workflow observation service. A filter selects the
    /// documents at one of its processing steps and, when it names states, in one of them.
    /// </summary>
    public class DocumentStatusManager
    {
        private readonly string _workflowId;
        private readonly IObservationManager _observationManager;

        public DocumentStatusManager(string workflowId = "1")
        {
            _workflowId = workflowId;
            _observationManager = WorkflowSession.Instance.WorkflowMonitor;
        }

        public WorkflowAdminActionResult ChangeState(DocumentMonitorFilter filter, DocumentStatus newStatus)
        {
            var documentIds = GetDocumentIds(filter);
            return documentIds.Count == 0 ? null : _observationManager.DocumentActionChangeStatus(documentIds, ((int)newStatus).ToString());
        }

        /// <summary>Moves the documents to the station of the given processing step.</summary>
        public WorkflowAdminActionResult MoveDocuments(DocumentMonitorFilter filter, int processingStep)
        {
            var documentIds = GetDocumentIds(filter);
            return documentIds.Count == 0 ? null : _observationManager.DocumentActionChangeProcessingStep(documentIds, processingStep);
        }

        public WorkflowAdminActionResult DeleteDocuments(DocumentMonitorFilter filter)
        {
            var documentIds = GetDocumentIds(filter);
            return documentIds.Count == 0 ? null : _observationManager.DocumentActionDelete(documentIds);
        }

        private List<string> GetDocumentIds(DocumentMonitorFilter filter)
        {
            return (_observationManager.GetDocuments(_workflowId, "") ?? new List<DocumentViewDataRowSource>())
                .Where(d => filter.ProcessingSteps.Count == 0 || filter.ProcessingSteps.Contains(d.ProcessingStep))
                .Where(d => filter.States.Count == 0 || (int.TryParse(d.Status, out var status) && filter.States.Contains(status)))
                .Select(d => d.DocumentId)
                .ToList();
        }
    }
}
