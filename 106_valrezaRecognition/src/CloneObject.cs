using valreza.AF.Common.Serialization;

namespace valreza.Recognition
{
    /// <summary>
    /// Deep copy of a serializable script object (a step, validator or pre-correction with its settings):
    /// serialized and read back, so the copy shares no settings with the original; the run-time references
    /// ([NonSerialized]) start empty in the copy.
    /// </summary>
    public class CloneObject
    {
        public object Clone(object source)
        {
            if (source == null)
                return null;
            return BinarySerializer.Deserialize(BinarySerializer.Serialize(source));
        }
    }
}
