using System;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Recognition.CodeAnalyzer
{
    /// <summary>
    /// Basis für die CodeAnalyzer
    /// </summary>
    [Serializable]
    public abstract class CodeAnalyzerBase : RecognitionObjectBase, ICodeAnalyzer
    {
        /// <summary>
        /// Erstellt ein Erkennungsergebnis und fügt es dem ResultSet hinzu
        /// </summary>
        /// <param name="resultSet">Die eigentlichen Ergebnisse</param>
        /// <param name="fieldName">Der Feldname in den der Text geschrieben werden soll</param>
        /// <param name="Text">Der Text, der geschrieben werden soll</param>
        /// <param name="item">Das zugehörige OcrItem</param>
        /// <param name="overwrite">Gibt an, ob ein vorhandenes Ergebnis überschrieben werden soll</param>
        public void CreateRecognitionResult(RecognitionResultSet resultSet,
            string fieldName, 
            string Text, 
            OcrItem item,
            bool overwrite)
        {
            // A null result set silently adds nothing.
            if (resultSet != null)
            {
                RecognitionResult result = new RecognitionResult(RecognitionSource.AllAnalyzer);
                result.LinkedOcrItem = item;
                result.ItemName = fieldName;
                result.Text = Text;
                // Page and Identifier come from this analyzer, so the result belongs to the page
                // being analyzed.
                result.Page = Page;
                result.Identifier = Identifier;


                //no result with this fieldname exists
                if (!resultSet.ContainsField(fieldName, Page))
                {
                    //Add Result
                    if (result != null)
                        resultSet.AddResult(result, false);
                }
                else
                {
                    if (overwrite)
                    {
                        resultSet.AddResult(result, false);
                    }
                }
            }
        }


        /// <summary>
        /// Default for analyzers without item logic: nothing found.
        /// </summary>
        public virtual bool GetResults(OcrItem item)
        {
            return false;
        }


        public override string ToString()
        {
            return "CodeAnalyzer";
        }
    }
}
