/*
 * String constants naming record line types, each constant's value identical to its own name.
 */
namespace valreza.Alexa
{
    public class BTELineType
    {
        public const string BTEINV = "BTEINV";
        public const string INVKOP = "INVKOP";
        public const string INVKO2 = "INVKO2";
        public const string INVPOS = "INVPOS";
        public const string INVSUM = "INVSUM";

    }
}
