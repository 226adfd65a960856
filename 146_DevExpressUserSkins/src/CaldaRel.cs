/*
 * Exposes a fixed pair of strings through a property that builds a new array on every read.
 */
namespace DevExpress.UserSkins {
    public class CaldaRel {
        public CaldaRel() {
        }
        public string[] SkinInfo1 {
            get {
                return new string[] {"Nscale_Capture", "nscale_capture." };
            }
        }
    }
}
