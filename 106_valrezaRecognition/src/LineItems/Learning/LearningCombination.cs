/*
 * Serializable pair of a HeaderCache and a TableCache with plain get/set properties and no logic.
 * It is marked Obsolete.
 */
using System;
using System.Xml.Serialization;

namespace valreza.Recognition.LineItems.Learning
{
    [Serializable]
    [Obsolete("Sollte nicht mehr verwendet werden.")]
    internal class LearningCombination
    {
        private HeaderCache headerCache;
        private TableCache tableCache;

        public HeaderCache HeaderCache { get => headerCache; set => headerCache = value; }
        public TableCache TableCache { get => tableCache; set => tableCache = value; }
        
    }
}
