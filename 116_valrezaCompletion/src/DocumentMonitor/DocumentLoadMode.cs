/*
 * Document load modes; the default value, Unknown, means no mode was set.
 */
namespace valreza.Completion.DocumentMonitor
{
    public enum DocumentLoadMode
    {
        Unknown  = 0,
        Training = 1,
        Completion = 2
    }
}
