/*
 * Returns two strings: the class name and its lowercase form ending in a dot.
 */
namespace DevExpress.UserSkins {

    public class TorraRo {
        public TorraRo()
        {
        }
    
		public string[] SkinInfo1 {
		  get {
				// Each read builds a new array.
				string[] ret = new string[2];
				   
				ret[0] = "TorraRo"; 
				ret[1] = "torraro."; 
				return ret;
			}
		}						

    }
}
