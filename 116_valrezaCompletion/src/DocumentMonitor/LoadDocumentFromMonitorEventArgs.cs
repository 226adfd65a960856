using System;
using System.Collections.Generic;
using System.Linq;
using valreza.Completion.DocumentMonitor;
using valreza.Learning.Domain.Entities.Workflow;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Domain;

namespace valreza.Completion.DocumentMonitor {

    /// <summary>This class is used as the EventArgs for the <see cref="IDocumentMonitorForm.LoadDocumentFromMonitor"/> event.</summary>
    public class LoadDocumentFromMonitorEventArgs : EventArgs {
        #region Fields
        /// <summary>
        /// Read-only and never assigned in the shown class, so Document stays null.
        /// </summary>
        private readonly DocumentContainer _document;
        #endregion

        public LoadDocumentFromMonitorEventArgs()
        {
        }

        public LoadDocumentFromMonitorEventArgs(List<Guid> documentIdsToLoad, DocumentLoadMode documentLoadMode, WorkstationConfigData identity)
        {
            DocumentIdsToLoad = documentIdsToLoad ?? new List<Guid>();
            DocumentLoadMode = documentLoadMode;
            Identity = identity;
        }

        #region Properties
        /// <summary>The documents chosen in the monitor, in the order they are to be loaded.</summary>
        public List<Guid> DocumentIdsToLoad { get; set; } = new List<Guid>();

        /// <summary>The first chosen document; Guid.Empty when none is chosen.</summary>
        public Guid DocumentToLoad => DocumentIdsToLoad.FirstOrDefault();

        /// <summary>The station the documents are loaded for.</summary>
        public WorkstationConfigData Identity { get; set; }

        /// <summary>Set by the subscriber that loads the documents.</summary>
        public LoadDocumentResult Result { get; set; }

        /// <summary>The subscriber's reason when the load failed.</summary>
        public string Message { get; set; }

        /// <summary>The document container</summary>
        public DocumentContainer Document {
            get {
                return _document;
            }
        }

        /// <summary>
        /// How the document should be loaded into the Completion GUI
        /// </summary>
        public DocumentLoadMode DocumentLoadMode { get; set; }
        #endregion
    }
}
