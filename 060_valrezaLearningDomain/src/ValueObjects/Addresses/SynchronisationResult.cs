using System;
using System.Collections.Generic;
using valreza.CaptureThis.Common.Addresses.ImportExport;

namespace valreza.Learning.Domain.ValueObjects.Addresses
{
    /// <summary>
    /// What synchronising an imported address with the stored one will do; a conflict asks the user first.
    /// </summary>
    [Serializable]
    public class SynchronisationResult
    {
        public SynchronizationAction SynchronizationAction { get; set; }
        public object Imported { get; set; }
        public object Original { get; set; }
        public bool HasConflict { get; set; }
        public Dictionary<string, object> CustomData { get; } = new Dictionary<string, object>();
    }
}
