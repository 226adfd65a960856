using System;

namespace valreza.Recognition.Analyzer
{
    /// <summary>
    /// Basis für die Analyzer einer AnalyzingGroup
    /// </summary>
    [Serializable]
    public abstract class AnalyzerBase : RecognitionObjectBase, IAnalyzer
    {
        /// <summary>
        /// Ends an analysis that ran through: the analyzers hand their last step to this.
        /// </summary>
        /// <returns>true</returns>
        public virtual bool Analyze()
        {
            return true;
        }

        public override string ToString()
        {
            return "Analyzer";
        }
    }
}
