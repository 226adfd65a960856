using System;
using valreza.CaptureThis.Common.Recognition.CI;


namespace valreza.Learning.Domain.Entities.CI
{
    /// <summary>
    /// Indicates to the client how the RegEx list element is interpreted 
    /// </summary>
    public enum RegexListElementAction
    {
        /// <summary>
        /// use this RE list as the only one with this InternalName and delete/replace everything else
        /// </summary>
        DeleteAndInsert = 0,

        /// <summary>
        /// just insert this RE list
        /// </summary>
        Insert,

        /// <summary>
        /// replaces existing list
        /// </summary>
        Update,

        /// <summary>
        /// deletes the list (only identifying values like Id or names have to be set)
        /// </summary>
        Delete,
        Unknown = -1,
        Add = Insert,
        Modify = Update,
        Remove = Delete,
        // used by the learning services (030)
        AllowInsert = 4,
        Nothing = 5
    }
}
