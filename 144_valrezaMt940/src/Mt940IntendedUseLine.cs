/*
 * One subfield of an :86: text: its '?nn' key and value.
 */
namespace valreza.Mt940
{
    public class Mt940IntendedUseLine
    {
        public string Key;
        public string Value;

        public override string ToString()
        {
            return Key;
        }
    }
}
