/*
 * Per-step policy: Decide yields a document's status at a step, and CanDelete and the instance
 * limit are also asked per step.
 */
using System.Collections.Generic;
using valreza.Workflow.Core.Domain;

namespace valreza.Workflow.Core.Supervisor
{
    public interface IDecisionMaker
    {
        bool Initialize(Dictionary<string, string> settingsIn, WorkflowFullConfigData config);

        DocumentStatus Decide(DocumentContainer documentContainer, int stepIn);

        bool CanDelete(DocumentStatus statusIn, int stepIn);

        int MaxConcurrentlyLoadedDocumentInstances(int stepIn);
    }
}
