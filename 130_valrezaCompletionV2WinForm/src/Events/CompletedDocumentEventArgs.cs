using System;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.CompletionV2.WinForm.Events;

/// <summary>
/// Arguments of <see cref="CompletedDocumentEventHandler"/>: the completed document and its profile.
/// </summary>
public class CompletedDocumentEventArgs : EventArgs
{
    public CompletedDocumentEventArgs(string archiveId, Profile profile)
    {
        ArchiveId = archiveId;
        Profile = profile;
    }

    public string ArchiveId { get; private set; }

    public Profile Profile { get; private set; }
}
