/*
 * Maps classification names to a group name. Ten fixed variant names that share one prefix resolve
 * to that prefix as their group, and any other name counts as its own group. The table is filled
 * in the constructor and never changes afterwards. ClassificationGroupChecker compares the group
 * resolved from a page's classifier result with a configured group.
 */
using System.Collections.Generic;

namespace valreza.CompletionV2.Common.HighLighting.Jumps
{
    public class ClassicationGroupMap
    {
        private readonly Dictionary<string, string> _classificationGroup = new Dictionary<string, string>();

        public ClassicationGroupMap()
        {
            _classificationGroup.Add("FahrzeugdatenKalkulation_amtl", "FahrzeugdatenKalkulation");
            _classificationGroup.Add("FahrzeugdatenKalkulation_amtliches", "FahrzeugdatenKalkulation");
            _classificationGroup.Add("FahrzeugdatenKalkulation_Block", "FahrzeugdatenKalkulation");
            _classificationGroup.Add("FahrzeugdatenKalkulation_Dekra", "FahrzeugdatenKalkulation");
            _classificationGroup.Add("FahrzeugdatenKalkulation_Dekra_Kurzfassung", "FahrzeugdatenKalkulation");
            _classificationGroup.Add("FahrzeugdatenKalkulation_Fahrzeughalter", "FahrzeugdatenKalkulation");
            _classificationGroup.Add("FahrzeugdatenKalkulation_Sonstige", "FahrzeugdatenKalkulation");
            _classificationGroup.Add("FahrzeugdatenKalkulation_SSH", "FahrzeugdatenKalkulation");
            _classificationGroup.Add("FahrzeugdatenKalkulation_TechDat4", "FahrzeugdatenKalkulation");
            _classificationGroup.Add("FahrzeugdatenKalkulation_TUEV", "FahrzeugdatenKalkulation");
        }

        /// <summary>
        /// Unknown names pass through unchanged; for example, a result equal to a group name maps
        /// to itself. A null argument makes ContainsKey throw.
        /// </summary>
        public string GetGroupForPage(string classificationResult)
        {
            if (_classificationGroup.ContainsKey(classificationResult))
            {
                return _classificationGroup[classificationResult];
            }
            else
                return classificationResult;
        }
    }
}
