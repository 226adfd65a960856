/*
 * Kinds of workflow health check, numbered 0–11 by position; the obsolete entries keep their
 * places, so the later values do not shift.
 */
using System;

namespace valreza.CaptureThis.Common.Workflow
{
    public enum HealthCheckType
    {
        [Obsolete("Not implemented yet")] Memory,
        ActiveStations,
        StationsNotStarted,
        ErrorDocuments,
        DocumentsInSystemTime,
        SuspendedDocuments,
        [Obsolete("Not implemented yet")] License,
        [Obsolete("Not implemented yet")] DatabaseSize,
        InvalidStateDocuments,
        DiskSpace,
        LockedDocuments,
        NewDocumentsAvailable
    }
}
