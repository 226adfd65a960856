/*
 * Concrete file filter that adds nothing to the base behaviour.
 */
namespace valreza.Learning.Domain.ValueObjects.Files.FileLoading
{
    public class MainFileFilter : FileFilterBase
    {
        
    }
}
