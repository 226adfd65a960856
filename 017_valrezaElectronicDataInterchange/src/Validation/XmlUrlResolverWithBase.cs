/*
 * Resolves every relative URI against the fixed base given at construction, ignoring the base
 * passed by the caller.
 */
using System;
using System.Xml;

namespace valreza.ElectronicDataInterchange.Validation;

public class XmlUrlResolverWithBase : XmlUrlResolver
{
    private readonly Uri _baseUri;

    public XmlUrlResolverWithBase(Uri baseUri)
    {
        _baseUri = baseUri;
    }
    
    public override Uri ResolveUri(Uri baseUri, string relativeUri)
    {
        return new Uri(_baseUri, relativeUri);
    }
}
