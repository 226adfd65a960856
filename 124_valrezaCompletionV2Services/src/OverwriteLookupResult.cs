/*
 * Holds two overwrite flags, for a single item and for all items.
 */
namespace valreza.CompletionV2.Services
{
    public class OverwriteLookupResult
    {
        public bool Overwrite { get; set; }

        public bool OverwriteAll { get; set; }
    }
}
