/*
 * Holds the workflow host, port and HTTPS flag together with a document manager;
 * InitializeWorkflow returns its outcome as a bool.
 */
using valreza.Workflow.Core;

namespace valreza.Learning.Core.IServices;

public interface IWorkflowSession
{
    string WorkFlowHost { get; set; }
    string WorkFlowPort { get; set; }
    bool UseHttps { get; set; }
    IDocumentManager WorkflowDocumentManager { get; set; }
    bool InitializeWorkflow();
}
