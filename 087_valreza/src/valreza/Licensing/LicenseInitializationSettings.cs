/*
 * Holds the product id, product name, major and minor version, and four key strings used to set up
 * licensing. All values are fixed in the constructor and exposed only through get-only properties,
 * so an instance never changes after creation.
 */
namespace valreza.Licensing {
    /// <summary>
    /// Product definition and keys handed to the QLM licence library; the keys in the code are placeholders.
    /// </summary>
    public class LicenseInitializationSettings {
        /// <summary>
        /// Arguments are stored exactly as passed, with no validation or trimming.
        /// </summary>
        public LicenseInitializationSettings(int productId, string product, int majorVersion, int minorVersion,
            string encryptionKey, string persistenceKey, string communicationKey, string publicKey) {
            ProductId = productId;
            Product = product;
            MajorVersion = majorVersion;
            MinorVersion = minorVersion;
            EncryptionKey = encryptionKey;
            PersistenceKey = persistenceKey;
            CommunicationKey = communicationKey;
            PublicKey = publicKey;
        }

        public int ProductId { get; }
        public string Product { get; }
        public int MajorVersion { get; }
        public int MinorVersion { get; }
        public string EncryptionKey { get; }
        public string PersistenceKey { get; }
        public string CommunicationKey { get; }
        public string PublicKey { get; }
    }
}
