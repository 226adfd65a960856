/*
 * Pairs a formula string with an integer id.
 */
namespace valreza.CaptureThis.Common.CaptureIntelligence
{
    public class CiFormulaElement
    {
        private string formula;
        private int internalId;

        public string Formula
        {
            get { return formula; }
            set { formula = value; }
        }

        /// <summary>
        /// Internal, so only code in this assembly can read or set the id; it starts at 0.
        /// </summary>
        internal int InternalId
        {
            get { return internalId; }
            set { internalId = value; }
        }
    }
}
