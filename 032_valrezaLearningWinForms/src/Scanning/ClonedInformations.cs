/*
 * Pairs a scan profile with its clone and two flags, names the pair by either profile, and raises
 * MustSafe for an Id below 1 or a failed CompareTo.
 */
using valreza.Learning.Domain.ValueObjects.Scanning;

namespace valreza.Learning.WinForms.Scanning
{
    public class ClonedInformations
    {

        public ClonedInformations() { }
        public ScanProfile Profile { get; set; }
        public ScanProfile ClonedProfile { get; set; }
        public bool Created { get; set; }
        public bool Copied { get; set; }
        public override string ToString()
        {
            // Profile's name overrides ClonedProfile's because it is assigned last; with both
            // null, "Unknown" is returned.
            string Name = "Unknown";
            if (ClonedProfile != null) Name = ClonedProfile.Name;
            if (Profile != null) Name = Profile.Name;
            return Name;
        }

        public bool MustSafe
        {
            get
            {
                if (Profile.Id < 1) return true;
                if (!Profile.CompareTo(ClonedProfile)) return true;


                return false;

            }
        }
    }
}
