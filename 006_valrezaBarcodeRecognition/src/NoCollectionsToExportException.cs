/*
 * Exception that carries only a message and adds no data of its own to Exception.
 */
using System;

namespace valreza.BarcodeRecognition
{
    public class NoCollectionsToExportException : Exception
    {
        public NoCollectionsToExportException(string message)
            : base(message)
        {
        }
    }
}
