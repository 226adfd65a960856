using System;

namespace valreza.Learning.Domain.ValueObjects.Scanning
{
    /// <summary>
    /// A saved scanner profile; it is stored serialized under its name.
    /// </summary>
    [Serializable]
    public class ScanProfile
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Comment { get; set; }
        public DateTime LastChangeOn { get; set; }

        /// <summary>
        /// Whether the other profile holds the same settings (its change date aside).
        /// </summary>
        public bool CompareTo(ScanProfile other)
        {
            return other != null && Id == other.Id && Name == other.Name && Comment == other.Comment;
        }
    }
}
