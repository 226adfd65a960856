/*
 * Contract for building a configured layout container from a profile and a document type.
 */
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.CompletionV2.Common.ConfiguredLayout
{
    public interface ILayoutFactory
    {
        ConfiguredLayoutContainer Create(Profile profile, Doctype doctype);
    }
}
