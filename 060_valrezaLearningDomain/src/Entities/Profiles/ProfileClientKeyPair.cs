/*
 * Provides an immutable key built from a client id and a profile id, with value equality and
 * hashing so that it can index a dictionary.
 */
namespace valreza.Learning.Domain.Entities.Profiles
{
    /// <summary>
    /// Cache key of a client within a profile.
    /// </summary>
    public class ProfileClientKeyPair
    {
        private readonly int _clientId;
        private readonly int _profileId;

        public ProfileClientKeyPair(int clientId, int profileId)
        {
            _clientId = clientId;
            _profileId = profileId;
        }

        public int ClientId { get { return _clientId; } }

        public int ProfileId { get { return _profileId; } }

        public override bool Equals(object obj)
        {
            var other = obj as ProfileClientKeyPair;
            // The key is equal only to another ProfileClientKeyPair whose client id and profile id
            // both match; order matters, so swapped ids give different keys.
            return other != null && other._clientId == _clientId && other._profileId == _profileId;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Multiplies the client id by 397 and XORs the result with the profile id,
                // wrapping on overflow inside unchecked. For example, client 1 with profile 2
                // gives 397 ^ 2 = 399, while client 2 with profile 1 gives 794 ^ 1 = 795.
                return (_clientId * 397) ^ _profileId;
            }
        }

        public override string ToString()
        {
            return string.Format("ClientId: {0}, ProfileId: {1}", _clientId, _profileId);
        }
    }
}
