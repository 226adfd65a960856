/*
 * Names which of three labels was clicked: files, correct or wrong.
 */
namespace valreza.LineItemQs
{
    public enum ClickedLabel
    {
        Files,
        Correct,
        Wrong
    }
}
