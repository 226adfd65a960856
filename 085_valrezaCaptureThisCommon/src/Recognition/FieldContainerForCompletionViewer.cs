/*
 * Serializable holder of SimpleField lists keyed by an integer; the dictionary starts empty and
 * its setter replaces it wholesale.
 */
using System.Collections.Generic;

namespace valreza.CaptureThis.Common.Recognition
{
    [System.Serializable]
    public class FieldContainerForCompletionViewer
    {
        private Dictionary<int, List<SimpleField>> _fieldsByPage = new Dictionary<int, List<SimpleField>>();
        public Dictionary<int, List<SimpleField>> FieldsByPage { get { return _fieldsByPage; } set { _fieldsByPage = value; } }
    }
}
