namespace Pelvotor
{
    /// <summary>
    /// One field of a PelvotorMappingRow: the key it is matched by and the value read for it.
    /// </summary>
    public class PelvotorObject
    {
        public PelvotorObject(string key)
        {
            Key = key;
        }

        public string Key { get; }

        public string Value { get; set; }

        public override string ToString()
        {
            return Value;
        }
    }
}
