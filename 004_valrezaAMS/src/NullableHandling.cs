/*
 * Defines a two-member enum whose members have explicit numeric values.
 */
namespace valreza.AMS
{
    public enum NullableHandling
    {
        LeaveEmpty = 1,
        /// <summary>
        /// Value zero makes DontAdd the default for unset fields.
        /// </summary>
        DontAdd = 0,
    }
}
