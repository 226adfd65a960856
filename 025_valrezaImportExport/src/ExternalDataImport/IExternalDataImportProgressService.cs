/*
 * Publish-subscribe contract: handlers register per subscriber object, and progress, possibly
 * null, is sent for an object id.
 */
using System;

namespace valreza.ImportExport.ExternalDataImport
{
    public interface IExternalDataImportProgressService
    {
        void Subscribe(object subscriber, Action<ExternalDataImportProgressEventArgs> handler);

        void UnSubscribe(object subscriber);

        void SendProgress(Guid objectId, int? progress);
    }
}
