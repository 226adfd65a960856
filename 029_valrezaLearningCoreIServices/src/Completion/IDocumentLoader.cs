namespace valreza.Learning.Core.IServices.Completion
{
    /// <summary>
    /// Loads a document with the given options. The bool result reports whether loading took place.
    /// </summary>
    public interface IDocumentLoader
    {
        bool LoadDocument(DocumentLoadOptions documentLoadOptions);
    }

#if OLDER_COPY // older copy of DocumentLoadOptions; the class the callers use stands in DocumentLoadOptions.cs
    /// <summary>
    /// Carries no options yet. It is kept as a parameter type so options can be added without
    /// changing the signature.
    /// </summary>
    public class DocumentLoadOptions
    {
    }
#endif
}
