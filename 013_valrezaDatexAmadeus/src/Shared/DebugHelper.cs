/*
 * Declares an empty public class that has no members or behavior.
 */
namespace valreza.DatexAmadeus.Shared
{
    public class DebugHelper
    {
    }
}
