/*
 * Collects the options for loading a document: archive identity, client ids, a user name filter,
 * the document container and the workstation identity. ArchiveId, ArchiveGuid and
 * DocumentContainer all write the same identity, so the last one set wins, and the setters keep
 * the string and Guid forms in step.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Domain;

namespace valreza.Learning.Core.IServices.Completion
{
    public class DocumentLoadOptions
    {
        private string _archiveId;
        /// <summary>
        /// Starts as Guid.Empty and stays so until a parsable id, a Guid or a container is
        /// assigned.
        /// </summary>
        private Guid _archiveGuid = new Guid();
        private bool _throwExceptions = true;
        private bool _fromButton = false;
        private List<int> _clientIds;

        public string ArchiveId
        {
            get { return _archiveId; }
            set
            {
                _archiveId = value;
                if (!string.IsNullOrWhiteSpace(_archiveId))
                {
                    // TryParse writes Guid.Empty when parsing fails, so a malformed id clears any
                    // earlier Guid; a null or blank id skips this and leaves the earlier Guid in
                    // place.
                    Guid.TryParse(_archiveId, out _archiveGuid);
                }
            }
        }
        public Guid ArchiveGuid
        {
            get { return _archiveGuid; }
            set
            {
                _archiveGuid = value;
                // The id string takes the Guid's default hyphenated 36-character form.
                _archiveId = _archiveGuid.ToString();
            }
        }
        public bool ThrowExceptions
        {
            get { return _throwExceptions; }
            set { _throwExceptions = value; }
        }


        public bool FromButton
        {
            get { return _fromButton; }
            set { _fromButton = value; }
        }

        public List<int> ClientIds
        {
            get { return _clientIds; }
            set { _clientIds = value; }
        }
        private List<string> _usernameFilter;

        public List<string> UsernameFilter
        {
            get { return _usernameFilter; }
            set { _usernameFilter = value; }
        }

        private DocumentContainer _documentContainer;
        public DocumentContainer DocumentContainer
        {
            get { return _documentContainer; }
            set
            {
                // Assigning the same container again does nothing; a null container is stored but
                // leaves ArchiveId and ArchiveGuid as they were.
                if (_documentContainer != value)
                {
                    _documentContainer = value;
                    if (_documentContainer != null)
                    {
                        ArchiveGuid = _documentContainer.Header.DocumentId;
                    }
                }
            }
        }

        private WorkstationConfigData _identity;
        public WorkstationConfigData Identity
        {
            get { return _identity; }
            set
            {
                _identity = value;
            }
        }
    }
}
