using valreza.SerializationUpdater.Versions;

namespace valreza.VectorFingerprints.Services.Serialization
{
    /// <summary>
    /// Type mapping for reading vector fingerprints and DMS parameters serialized by older versions
    /// (valreza.Classification, valreza.ClientBase). The current mapping is that of Updater_300,
    /// which holds the fingerprint, vector and parameter types.
    /// </summary>
    public class UpdaterVectorFingerprints : Updater_300
    {
    }
}
