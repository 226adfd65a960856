/*
 * Binds one document control action to an Execute callback. Before the callback sends a
 * DocumentContainer, its header is stamped with that action and a requested-data mask. Prepare
 * lets the caller choose the mask and whether to merge it into the existing one. PrepareAndExecute
 * always replaces the mask with StandardRequestData and then invokes the callback.
 */
using valreza.AF.Common.Logging;
using System;

namespace valreza.Workflow.Core.Stations
{
    /// <summary>
    /// Signature des Calls eines Commands
    /// </summary>
    public class DocumentCommand
    {
        public Func<DocumentContainer, RemoteCallResult> Execute;

        private readonly DocumentControlAction _action = DocumentControlAction.None;

        private RelevantDocumentData _standardRequestData = RelevantDocumentData.None;
        public RelevantDocumentData StandardRequestData
        {
            get { return _standardRequestData; }
            set { _standardRequestData = value; }
        }

        public DocumentCommand(DocumentControlAction cmdAction)
        {
            _action = cmdAction;
        }

        public virtual DocumentContainer Prepare(DocumentContainer container, RelevantDocumentData requested, bool replace = true)
        {
            if (container == null)
                throw new ArgumentNullException("container");

            // The action comes from the constructor and cannot change afterwards, so one
            // DocumentCommand always stamps the same action.
            container.Header.CurrentAction = _action;

            // Replace : does not combine with older values
            if (replace)
                container.Header.ItemizedMemberList = requested;
            else // add
                container.Header.ItemizedMemberList |= requested;
            
            return container;
        }
        
        public RemoteCallResult PrepareAndExecute(DocumentContainer container)
        {
            // With no Execute callback, the header is left untouched and a CommunicationError
            // result is returned instead of an exception.
            if (Execute != null)
            {
                container.Header.CurrentAction = _action;

                container.Header.ItemizedMemberList = this._standardRequestData;

                if (_log.IsDebugEnabled)
                    _log.Debug("PrepareAndExecute");
                
                return this.Execute(container);
            }
            else
            {
                _log.Warn("No 'Execute' Function appended");
                return new RemoteCallResult(CallReturnValue.CommunicationError, string.Empty, "");
            }
        }

        private static readonly ILog _log = LogManager.GetLogger(typeof(DocumentCommand));
    }

}
