/*
 * Treats a field behaviour as must-be-safe when it is MustBeSafe or MustBeSafeIfNoSuggestion;
 * every other value gives false.
 */
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;

namespace valreza.CompletionV2.Common
{
    public static class CompletionFieldBehaviorAnalyzer
    {
        public static bool MustBeSafe(this CompletionFieldBehavior completionFieldBehavior)
        {
            return completionFieldBehavior == CompletionFieldBehavior.MustBeSafe ||
                   completionFieldBehavior == CompletionFieldBehavior.MustBeSafeIfNoSuggestion;
        }
    }
}
