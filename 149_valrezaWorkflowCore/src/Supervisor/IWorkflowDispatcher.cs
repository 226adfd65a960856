/*
 * Exposes one router and one decision maker read-only, beside an Initialize taking settings and
 * workflow configuration.
 */
using System.Collections.Generic;
using valreza.Workflow.Core.Domain;

namespace valreza.Workflow.Core.Supervisor
{
    public interface IWorkflowDispatcher
    {
        void Initialize(Dictionary<string, string> settingsIn, WorkflowFullConfigData config);

        IRoutingRules Router { get; }
        IDecisionMaker DecisionMaker { get; }

    }
}
