using System.Collections.Generic;

namespace valreza.AF.Common.Comparer
{
    ///<summary>
    ///Expose comparer and compare logic for accurate word comparison
    ///</summary>
    public interface IComparer : System.Collections.Generic.IComparer<string>
    {
        ///<summary>
        ///Compares the given words and returns the matching quote
        ///</summary>
        ///<param name="referenceWord">a known value</param>
        ///<param name="wordFromRecognition">the value that should be compared with the known one</param>
        ///<returns>matching quote for the given words</returns>
        int GetMatchingQuote(string referenceWord, string wordFromRecognition);
    }
}
