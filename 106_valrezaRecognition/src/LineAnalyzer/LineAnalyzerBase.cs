using System;
using System.Collections.Generic;
using valreza.AF.Common.PageOcr;

namespace valreza.Recognition.LineAnalyzer
{
    /// <summary>
    /// Basis für die linienweise Analyse im Gegensatz zur wortweisen Analyse
    /// </summary>
    [Serializable]
    public abstract class LineAnalyzerBase : RecognitionObjectBase, ILineAnalyzer
    {
        /// <summary>
        /// Analysiert eine Liste von Zeilen. Es sind die Zeilen, die dem aufgelösten Template entsprechen.
        /// </summary>
        /// <param name="lines">Abschnitt einer Seite der verwendeten OCR</param>
        /// <returns>Gibt bei Erfolg true, sonst false</returns>
        public virtual bool Analyze(List<OcrLine> lines)
        {
            // Default for analyzers without line logic: nothing found.
            return false;
        }
    }
}
