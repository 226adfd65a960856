using System.Linq;

namespace valreza.Learning.Core.Services.TextTools
{
    public static class TextTools
    {
        /// <summary>
        /// The characters of all texts together; null counts none.
        /// </summary>
        public static int GetCharCount(params string[] texts)
        {
            return texts.Sum(text => text?.Length ?? 0);
        }
    }
}
