/*
 * Contexts the code can run in, each with a fixed numeric value.
 */
namespace valreza.SplitThis.DocumentProcessing
{
    public enum RunType
    {
        Service = 0,
        Ui = 1,
        UnitTest = 2
    }
}
