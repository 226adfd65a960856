using System;
using System.Collections.Generic;

namespace valreza.Recognition.ImproveAndNormalize
{
    /// <summary>
    /// Diese Klasse enthält Details für das FuzzyImprovement/FuzzyMatching
    /// </summary>
    [Serializable]
    public class FuzzyImprovementDetails
    {
        /// <summary>
        /// Eine Liste von Messages, die angezeigt werden sollen
        /// </summary>
        public List<string> Messages
        {
            get { return messages; }
            set { messages = value; }
        }

        /// <summary>
        /// Eine Sublist von FuzzyImprovementDetails
        /// </summary>
        public List<FuzzyImprovementDetails> Details
        {
            // Nested entries form a tree of diagnostics; each level has its own messages.
            get { return details; }
            set { details = value; }
        }

        /// <summary>
        /// Both lists start empty so messages and nested details can be added without a null check,
        /// unless a setter assigns null.
        /// </summary>
        private List<string> messages = new List<string>();
        private List<FuzzyImprovementDetails> details = new List<FuzzyImprovementDetails>();
    }
}
