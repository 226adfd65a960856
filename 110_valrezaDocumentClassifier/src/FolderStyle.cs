/*
 * Three-valued folder style option with members All, First and Last.
 */
namespace valreza.DocumentClassifier
{
    public enum FolderStyle
    {
        All,
        First,
        Last
    }
}
