/*
 * Provides the interactive workstation that ExportAfterDeleteHelper uses to open, stamp and close
 * deleted documents. The constructor stores the current user and the document manager in fields
 * inherited from InteractiveWorkstationBase. Initialize adds command setup after the base
 * initialization, so the caller must run Initialize before opening documents.
 */
using valreza.AF.Presentation.Forms;
using valreza.FieldDefinitions;
using valreza.Imaging;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Document;
using valreza.Workflow.Core.Stations;
using System.Windows.Forms;
using valreza.CaptureThis.Common;
using valreza.Learning.Domain.Entities;

namespace valreza.Completion.WorkstationImpl
{
    public class WorkStationCompletionImpl : InteractiveWorkstationBase
    {
        #region Constructor

        public WorkStationCompletionImpl(string currentUser, string workflowId, IDocumentManager documentManager)
        {
            _cur_user = currentUser;
            _doc_manager = documentManager;
        }

        #endregion
        #region Overrides of InteractiveWorkstationBase

        /// <summary>
        /// Initializes the workstation (either an interactive- or a scanworkstation) by the given parameter(s).
        /// </summary>
        /// <param name="station"></param>
        public override void Initialize(string station = null)
        {
            // Base initialization runs first and InitializeCommands second, so the commands are
            // set up on an already initialized station.
            base.Initialize(station);
            InitializeCommands();
        }

        #endregion
    }
}
