/*
 * Control contract taking a working object and Format, plus a settable error flag.
 */
using valreza.Learning.Domain.Entities.CI;

namespace valreza.Learning.CI.Formats
{
    public interface ICiFormatControl
    {
        void Initialize(object workingObject, Format format);
        bool HasErrors { get; set; }
    }
}
