/*
 * Result of one update step: a settable success flag and a read-only message.
 */
using System;

namespace valreza.VersionUpdater.Interfaces
{
    public interface IVersionUpdateResult
    {
        bool Success { get; set; }

        String Message { get; }
    }
}
