/*
 * Computes a 32-bit FNV-1a hash over the string's UTF-16 chars, wrapping modulo 2^32 in the
 * default unchecked context; null gives 0, empty gives 2166136261, and "a" gives 0xE40C292C.
 */
namespace valreza.FieldDefinitions
{
    internal static class StringHashHelper
    {
        internal static uint ComputeStringHash(string s)
        {
            uint hashedValue = default;
            if (s != null)
            {
                hashedValue = 2166136261;
                for (int i = 0; i < s.Length; i++)
                {
                    hashedValue = (s[i] ^ hashedValue) * 16777619;
                }
            }
            return hashedValue;
        }
    }
}
