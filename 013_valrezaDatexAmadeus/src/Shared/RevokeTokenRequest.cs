/*
 * Carries one token string, serialized as a JSON object with a token key under AmadeusApi's
 * formatter.
 */
namespace valreza.DatexAmadeus.Shared
{
    public class RevokeTokenRequest
    {
        public string Token { get; set; }
    }
}
