using System;
using valreza.Completion.DocumentMonitor;
using valreza.Learning.Domain.Entities.Workflow;
using valreza.Workflow.Core;

namespace valreza.Completion.DocumentMonitor {

    /// <summary>This class is used as the EventArgs for the <see cref="IDocumentMonitorForm.LoadDocumentFromMonitor"/> event.</summary>
    public class LoadDocumentFromMonitorEventArgs : EventArgs {
        #region Fields
        /// <summary>
        /// Read-only and never assigned in the shown class, so Document stays null.
        /// </summary>
        private readonly DocumentContainer _document;
        #endregion

        #region Properties
        /// <summary>The document container</summary>
        public DocumentContainer Document {
            get {
                return _document;
            }
        }

        /// <summary>The stamp container</summary>
        public StampContainer StampContainer { get; set; }

        /// <summary>
        /// How the document should be loaded into the Completion GUI
        /// </summary>
        public DocumentLoadMode DocumentLoadMode { get; set; }

        /// <summary>
        /// The station which was chosen for this document
        /// </summary>
        public Station DocumentStation { get; set; }
        #endregion
    }
}
