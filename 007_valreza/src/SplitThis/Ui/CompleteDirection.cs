/*
 * Lists two completion directions, by name or by date.
 */
namespace valreza.SplitThis.Ui
{
    public enum CompleteDirection 
    {
        /// <summary>
        /// Numbering starts at 1, so the default value 0 matches no member.
        /// </summary>
        Name = 1,

        Date = 2
    }

}
