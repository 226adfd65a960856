/*
 * Serializable map from an integer key to a FieldCounter; it starts empty, so callers need no
 * initialization.
 */
using System.Collections.Generic;

namespace valreza.CaptureThis.Common.Recognition
{
    [System.Serializable]
    public class FieldCountContainer
    {
        private Dictionary<int, FieldCounter> _fields = new Dictionary<int, FieldCounter>();
        public Dictionary<int, FieldCounter> Fields { get { return _fields; } set { _fields = value; } }
    }
}
