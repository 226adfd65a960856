/*
 * Bundles an IRoutingRules and an IDecisionMaker behind IWorkflowDispatcher and exposes both
 * through read-only properties. On Initialize it hands the same settings and configuration to each
 * of them.
 */
using System;
using System.Collections.Generic;

using valreza.AF.Common.Logging;

using valreza.Workflow.Core;
using valreza.Workflow.Core.Domain;
using valreza.Workflow.Core.Supervisor;

namespace valreza.Workflow.Dispatcher
{
    public class WorkflowDispatcherImpl : IWorkflowDispatcher
    {
        #region Private Fields

        private readonly IRoutingRules _router;
        private readonly IDecisionMaker _decisionMaker;
        
        #endregion Private Fields

        /// <summary>
        /// Both collaborators are required: null for either throws ArgumentNullException, so an
        /// instance always holds two non-null parts.
        /// </summary>
        public WorkflowDispatcherImpl( IRoutingRules routerImplIn, IDecisionMaker decisionMakerImplIn)
        {
            if (routerImplIn == null) throw new ArgumentNullException("routerImplIn");
            if (decisionMakerImplIn == null) throw new ArgumentNullException("decisionMakerImplIn");

            _router = routerImplIn;
            _decisionMaker = decisionMakerImplIn;
        }

        public IRoutingRules Router
        {
            get { return _router; }
        }

        public IDecisionMaker DecisionMaker
        {
            get { return _decisionMaker; }
        }

        #region Members

        /// <summary>
        /// Forwards settings and config to the router and the decision maker; the router receives
        /// null for customSettings.
        /// </summary>
        public virtual void Initialize(Dictionary<string, string> settingsIn, WorkflowFullConfigData config)
        {
            if (_router != null) _router.Initialize(settingsIn, config, null);
            if (_decisionMaker != null) _decisionMaker.Initialize(settingsIn, config);
        }
 
        #endregion Members
    }
}
