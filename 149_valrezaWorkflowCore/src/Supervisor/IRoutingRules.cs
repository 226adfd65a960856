/*
 * Evaluate turns the DocumentStatus that IDecisionMaker.Decide yields, plus a document and step,
 * into a RouteLocation.
 */
using System.Collections.Generic;
using valreza.Workflow.Core.Domain;

namespace valreza.Workflow.Core.Supervisor
{
    public interface IRoutingRules
    {
        bool Initialize(Dictionary<string, string> settingsIn, WorkflowFullConfigData config, string customSettings);

        RouteLocation Evaluate(DocumentStatus statusIn, DocumentContainer documentContainer, int stepIn);
    }
}
