using System;

namespace valreza.LearningTool
{
    /// <summary>
    /// Keyboard shortcuts as data: a KeyControl is one key combination; copied to the clipboard, its type's full name is its clipboard format.
    /// </summary>
    public static class KeyboardFactory
    {
        [Serializable]
        public class KeyControl
        {
        }
    }
}
