using System;

namespace valreza.Learning.Domain.Entities.Licensing
{
    /// <summary>
    /// The licence data of a database as read from it; it is handed on unchanged.
    /// </summary>
    [Serializable]
    public class LicensingData
    {
        public LicensingData(byte[] scriptVersions, byte[] scriptRef, byte[] assemblyVersions, byte[] assemblyRef, byte[] token, byte[] verification, byte[] publicKey, int id, Guid clientId)
        {
            ScriptVersions = scriptVersions;
            ScriptRef = scriptRef;
            AssemblyVersions = assemblyVersions;
            AssemblyRef = assemblyRef;
            Token = token;
            Verification = verification;
            PublicKey = publicKey;
            Id = id;
            ClientId = clientId;
        }

        public byte[] ScriptVersions { get; }
        public byte[] ScriptRef { get; }
        public byte[] AssemblyVersions { get; }
        public byte[] AssemblyRef { get; }
        public byte[] Token { get; }
        public byte[] Verification { get; }
        public byte[] PublicKey { get; }
        public int Id { get; set; }
        public Guid ClientId { get; }
        public int CryCount { get; set; }
        public string CryDat { get; set; }
        public int IVCount { get; set; }
        public string IVDat { get; set; }
        public int KeyCount { get; set; }
        public string KeyDat { get; set; }
        public string SecurityKey { get; set; }

        /// <summary>
        /// The client id of the row that counts the documents of all clients together.
        /// </summary>
        public static readonly Guid ValbeNorlientId = Guid.Empty;

        /// <summary>
        /// The recognized documents counted for this client, and when the row was last written.
        /// </summary>
        public int Count { get; set; }
        public DateTime Date { get; set; }
    }
}
