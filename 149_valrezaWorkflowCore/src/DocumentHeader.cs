/*
 * Holds the identity and state of a document: its Guid, tracking id, assigned profile, client,
 * storage location and the control action in progress. Clear and CreateNew reset these to known
 * defaults, and the constructor starts from Clear. CurrentActionToString turns the action into a
 * short word, and the ClientId setter logs when a client id that was already set is replaced.
 */
using System;
using valreza.CaptureThis.Common.Tools;
using Convert = System.Convert;

namespace valreza.Workflow.Core
{
    [Serializable]
    public class DocumentHeader
    {
        public bool NewDocInStorageAvailable { get; set; }

        /// <summary>
        /// Document Storage Path used for searching e.g. known documents by PON
        /// Real path in Config-File is called DocStoreEngine
        /// </summary>
        public string StorageLocation { get; set; }
        [Obsolete]
        public int FileId { get; set; }

        public Guid DocumentId { get; set; }

        public string DocumentName { get; set; }

        public string DocumentFileName { get; set; }
        public Guid TrackingId { get; set; }

        public string AssignedProfileName { get; set; }
        public int AssignedProfileId { get; set; }

        /// <summary>
        /// True after Clear and the constructor, false once CreateNew has assigned a fresh Guid.
        /// </summary>
        public bool DocumentIdIsEmpty { get { return DocumentId == Guid.Empty; } }

        public DocumentControlAction CurrentAction { get; set; }

        /// <summary>
        /// Maps each action to a one-word label. SetDocumentErrorStatus becomes "Invalidate", and
        /// any value without a case becomes "Unknown".
        /// </summary>
        public string CurrentActionToString()
        {
            var retVal = string.Empty;
            switch (CurrentAction)
            {
                case DocumentControlAction.CloseDocument:
                    retVal = "Close";
                    break;

                case DocumentControlAction.CreateDocument:
                    retVal = "Create";
                    break;

                case DocumentControlAction.DeleteDocument:
                    retVal = "Delete";
                    break;

                case DocumentControlAction.OpenDocument:
                    retVal = "Open";
                    break;

                case DocumentControlAction.RecoverDocument:
                    retVal = "Recover";
                    break;

                case DocumentControlAction.ReopenDocument:
                    retVal = "Reopen";
                    break;

                case DocumentControlAction.SaveDocument:
                    retVal = "Save";
                    break;

                case DocumentControlAction.SetDocumentErrorStatus:
                    retVal = "Invalidate";
                    break;

                case DocumentControlAction.SuspendDocument:
                    retVal = "Suspend";
                    break;

                case DocumentControlAction.ValidateDocument:
                    retVal = "Validate";
                    break;

                case DocumentControlAction.None:
                    retVal = "None";
                    break;

                default:
                    retVal = "Unknown";
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// Itemized data of the related files that are saved to physical storage / WF-Data from remote call.
        /// </summary>
        public RelevantDocumentData ItemizedMemberList { get; set; }

        /// <summary>
        /// Used when we work on storage and won't be able to create another version
        /// </summary>
        public bool IsLatestDocumentVersion { get; set; }

        private int _clientId;

        public int ClientId
        {
            get { return _clientId; }
            set
            {
                // Only a replacement of a positive id is logged. Setting -1 over 5, as Clear does,
                // is logged, but setting 5 over -1 is not.
                if (_clientId > 0 && value != _clientId)
                {
                    DebugCTTools.WriteLine4Debug(string.Format("Change ClientId of {0} from {1} to {2}", DocumentId, _clientId, value), true);
                }
                _clientId = value;
            }
        }

        public int Revison { get; set; }

        /// <summary>
        /// Runs Clear, so a new header starts with empty Guids, -1 for profile and client, action
        /// None and ItemizedMemberList set to None.
        /// </summary>
        public DocumentHeader()
        {
            Clear();
        }

        /// <summary>
        /// Only these members are reset. DocumentName, DocumentFileName, NewDocInStorageAvailable,
        /// IsLatestDocumentVersion, Revison and FileId keep their values.
        /// </summary>
        public void Clear()
        {
            DocumentId = Guid.Empty;
            TrackingId = Guid.Empty;
            StorageLocation = string.Empty;
            AssignedProfileName = string.Empty;
            AssignedProfileId = -1;
            ClientId = -1;
            CurrentAction = DocumentControlAction.None;
            ItemizedMemberList = RelevantDocumentData.None;
        }

        /// <summary>
        /// Clear runs first and only DocumentId gets a new Guid, so TrackingId stays Guid.Empty.
        /// </summary>
        public void CreateNew()
        {
            Clear();
            DocumentId = Guid.NewGuid();
        }
    }
}
