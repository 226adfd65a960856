using System;
using valreza.CaptureThis.Common.Addresses.ImportExport;

namespace valreza.Learning.Domain.ValueObjects.Addresses
{
    /// <summary>
    /// What synchronising an address with its external data source did.
    /// </summary>
    [Serializable]
    public class SynchronisationResult
    {
        public SynchronizationAction SynchronizationAction { get; set; }
        public bool Imported { get; set; }
        public object CustomData { get; set; }
    }
}
